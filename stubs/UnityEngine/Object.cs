// Stand-in for the Unity engine (UnityEngine), which is not on these machines and which no registry
// serves: objects, components, the scene and the calls the scripts make on them, plain but working, so
// that the game's scripts build and run under a host that drives frames (see Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects, game objects and components live in the host's scene list and follow Unity's null
	/// rules for destroyed objects. Destroy only queues the object on the host, while AddComponent,
	/// turning an object active and Instantiate wake scripts through Host.Despertar.
	/// </summary>
	public class Object
	{
		static int ultimoId;
		readonly int id = ++ultimoId;
		internal bool destruido;

		public virtual string name { get; set; }

		public int GetInstanceID() { return id; }

		static bool Vivo(Object o) { return (object)o != null && !o.destruido; }

		public static bool operator ==(Object a, Object b)
		{
			if (!Vivo(a) || !Vivo(b)) return !Vivo(a) && !Vivo(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Vivo(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && !Vivo(this); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }

		/// <summary>The object leaves the scene at the end of the frame.</summary>
		public static void Destroy(Object o)
		{
			if (Vivo(o)) Host.porDestruir.Add(o);
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return go.Clonar();
			if (original is Component c)
			{
				GameObject clon = c.gameObject.Clonar();
				return clon.componentes[c.gameObject.componentes.IndexOf(c)];
			}
			throw new ArgumentException("Instantiate: nothing to clone");
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> componentes = new List<Component>();
		internal bool enEscena;
		bool activo = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Enganchar(transform);
			enEscena = true;
			Host.escena.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		/// <summary>Unity 3: the object's own flag. Turning it on wakes the scripts that never woke.</summary>
		public bool active
		{
			get { return activo; }
			set
			{
				activo = value;
				if (value && enEscena)
					foreach (Component c in componentes.ToList()) Host.Despertar(c);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform hijo in transform.hijos.ToList()) hijo.gameObject.SetActiveRecursively(state);
		}

		void Enganchar(Component c)
		{
			c.gameObject = this;
			componentes.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Enganchar(c);
			if (activo && enEscena) Host.Despertar(c);
			return c;
		}

		public Component AddComponent(string className) { return AddComponent(Host.BuscarTipo(className)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return componentes.FirstOrDefault(c => !c.destruido && type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type)
		{
			return componentes.FirstOrDefault(c => !c.destruido && c.GetType().Name == type);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		/// <summary>Calls the method on every component that has it; one returning IEnumerator starts as a coroutine.</summary>
		public void SendMessage(string methodName, object value)
		{
			// Unity sends no message to an inactive object and by default reports an error when no
			// component has the method; here each listed component gets it whatever the object's
			// active flag, and a missing method is silently skipped.
			foreach (Component c in componentes.ToList())
			{
				MethodInfo m = Host.Metodo(c.GetType(), methodName, value);
				if (m == null) continue;
				object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
				object r;
				try { r = m.Invoke(c, args); }
				catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
		}

		public static GameObject Find(string name)
		{
			return Host.Activos().FirstOrDefault(g => g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.Activos().Where(g => g.tag == tag).ToArray();
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>A copy of this object, its children and components: public field values copied (arrays
		/// copied, references kept), the active flag kept, and then Awake as for any new object.</summary>
		internal GameObject Clonar()
		{
			GameObject clon = Copiar(this);
			clon.name = name + "(Clone)";
			clon.DespertarTodo();
			return clon;
		}

		static GameObject Copiar(GameObject o)
		{
			GameObject c = new GameObject(o.name) { tag = o.tag, layer = o.layer };
			c.activo = o.activo;
			c.transform.CopiarDe(o.transform);
			foreach (Component comp in o.componentes.Skip(1))
			{
				Component nuevo = (Component)Activator.CreateInstance(comp.GetType());
				Host.CopiarCampos(comp, nuevo);
				c.Enganchar(nuevo);
				nuevo.CopiarDe(comp);
			}
			foreach (Transform h in o.transform.hijos)
			{
				GameObject hijo = Copiar(h.gameObject);
				hijo.transform.padre = c.transform;
				c.transform.hijos.Add(hijo.transform);
			}
			return c;
		}

		void DespertarTodo()
		{
			if (activo) foreach (Component comp in componentes.ToList()) Host.Despertar(comp);
			foreach (Transform h in transform.hijos.ToList()) h.gameObject.DespertarTodo();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public Animation animation { get { return gameObject.animation; } }

		/// <summary>After Instantiate has copied the public fields: engine components copy their own state.</summary>
		internal virtual void CopiarDe(Component original) { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool despierto;
		internal bool iniciado;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { rutina = routine, duenio = this };
			Host.corrutinas.Add(c);
			Host.Avanzar(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.Metodo(GetType(), methodName, value);
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return StartCoroutine((IEnumerator)m.Invoke(this, args));
		}

	}

	public sealed class Coroutine
	{
		internal IEnumerator rutina;
		internal MonoBehaviour duenio;
		internal float hasta;
		internal bool terminada;
		internal float marco = -1;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float segundos;
		public WaitForSeconds(float seconds) { segundos = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The attribute does nothing here, so AddComponent adds only the requested type, while
		/// Unity also adds each component that RequireComponent names.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

}
