// Stand-in for the Unity engine's player loop (not on these machines, served by no registry): the
// scene, the one entry that the host (a test or the example) calls once per frame, and the host's own
// set-up calls (prefabs, clearing the scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> escena = new List<GameObject>();
		internal static readonly List<Object> porDestruir = new List<Object>();
		internal static readonly List<Coroutine> corrutinas = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> metodos = new Dictionary<string, MethodInfo>();
		const BindingFlags Todos = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Empties the scene, the prefabs, input and time, for a new level or test.</summary>
		public static void Reset()
		{
			escena.Clear();
			porDestruir.Clear();
			corrutinas.Clear();
			Resources.prefabs.Clear();
			Input.touches.Clear();
			Input.keys.Clear();
			GUI.record.Clear();
			GUI.skin = null;
			Time.time = 0;
			AudioListener.volume = 1;
			Random.seed = 0;
		}

		/// <summary>Takes the object and its children out of the scene (Find and the frame loop don't see
		/// them, Awake doesn't run); with a path, Resources.Load finds it there.</summary>
		public static GameObject MakePrefab(GameObject prefab, string path = null)
		{
			FueraDeEscena(prefab);
			if (path != null) Resources.prefabs[path] = prefab;
			return prefab;
		}

		static void FueraDeEscena(GameObject g)
		{
			g.enEscena = false;
			escena.Remove(g);
			foreach (Transform h in g.transform.hijos) FueraDeEscena(h.gameObject);
		}

		/// <summary>One frame: FixedUpdate, rigidbodies slow by their drag and move (not below y = 0),
		/// Update, coroutines, animations, LateUpdate, OnGUI, destroyed objects leave, time grows.</summary>
		public static void Frame()
		{
			Llamar("FixedUpdate");
			foreach (GameObject g in Activos())
				foreach (Rigidbody r in g.componentes.OfType<Rigidbody>())
				{
					r.velocity = r.velocity * Math.Max(0, 1 - r.drag * Time.fixedDeltaTime);
					Vector3 p = g.transform.position + r.velocity * Time.fixedDeltaTime;
					p.y = Math.Max(0, p.y);
					g.transform.position = p;
				}
			Llamar("Update");
			foreach (Coroutine c in corrutinas.ToList())
				if (!c.terminada && Time.time >= c.hasta && c.marco != Time.time) Avanzar(c);
			corrutinas.RemoveAll(c => c.terminada);
			foreach (GameObject g in Activos())
				foreach (Animation a in g.componentes.OfType<Animation>().ToList())
					if (a.enabled && !a.destruido) a.Avanzar(Time.deltaTime);
			Llamar("LateUpdate");
			GUI.record.Clear();
			GUI.usados.Clear();
			Llamar("OnGUI");
			Destruir();
			Time.time += Time.deltaTime;
		}

		/// <summary>The objects now in the scene, active or not.</summary>
		public static IEnumerable<GameObject> Objects() { return escena.ToList(); }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		/// <summary>The active objects of the scene, in the order they were created.</summary>
		internal static List<GameObject> Activos() { return escena.Where(g => g.active && !g.destruido).ToList(); }

		static void Llamar(string nombre)
		{
			foreach (GameObject g in Activos())
				foreach (MonoBehaviour mb in g.componentes.OfType<MonoBehaviour>().ToList())
				{
					if (!mb.enabled || mb.destruido || g.destruido || !g.active) continue;
					if (!mb.iniciado)
					{
						mb.iniciado = true;
						Invocar(mb, "Start");
					}
					Invocar(mb, nombre);
				}
		}

		static void Invocar(Component c, string nombre)
		{
			MethodInfo m = Metodo(c.GetType(), nombre, null);
			if (m == null || m.GetParameters().Length != 0) return;
			try
			{
				object r = m.Invoke(c, null);
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
		}

		/// <summary>Awake, once, when the script is on an active object of the scene.</summary>
		internal static void Despertar(Component c)
		{
			if (c is MonoBehaviour mb && !mb.despierto && c.gameObject.active && c.gameObject.enEscena)
			{
				mb.despierto = true;
				Invocar(mb, "Awake");
			}
		}

		internal static void Avanzar(Coroutine c)
		{
			c.marco = Time.time;
			if (c.duenio.destruido || c.duenio.gameObject.destruido || !c.rutina.MoveNext())
			{
				c.terminada = true;
				return;
			}
			WaitForSeconds w = c.rutina.Current as WaitForSeconds;
			c.hasta = w == null ? 0 : Time.time + w.segundos;
		}

		static void Destruir()
		{
			foreach (Object o in porDestruir.ToList())
			{
				if (o is GameObject g)
				{
					if (g.transform.padre != null) g.transform.padre.hijos.Remove(g.transform);
					Marcar(g);
				}
				else if (o is Component c)
				{
					c.destruido = true;
					c.gameObject.componentes.Remove(c);
				}
				else o.destruido = true;
			}
			porDestruir.Clear();
		}

		static void Marcar(GameObject g)
		{
			g.destruido = true;
			escena.Remove(g);
			foreach (Component c in g.componentes) c.destruido = true;
			foreach (Transform h in g.transform.hijos) Marcar(h.gameObject);
		}

		/// <summary>The method of that name (any visibility) taking no argument or the one given.</summary>
		internal static MethodInfo Metodo(Type t, string nombre, object valor)
		{
			string clave = t.FullName + ":" + nombre + ":" + (valor == null ? "" : valor.GetType().FullName);
			MethodInfo m;
			if (metodos.TryGetValue(clave, out m)) return m;
			for (Type tipo = t; tipo != null && m == null; tipo = tipo.BaseType)
				m = tipo.GetMethods(Todos).FirstOrDefault(x => x.Name == nombre && (x.GetParameters().Length == 0
					|| (x.GetParameters().Length == 1 && (valor == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(valor)))));
			metodos[clave] = m;
			return m;
		}

		internal static Type BuscarTipo(string nombre)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == nombre && typeof(Component).IsAssignableFrom(t));
		}

		/// <summary>Public fields, arrays copied, references kept.</summary>
		internal static void CopiarCampos(Component de, Component a)
		{
			for (Type t = de.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Todos))
				{
					if (f.IsInitOnly || !f.IsPublic) continue;
					object v = f.GetValue(de);
					f.SetValue(a, v is System.Array arr ? arr.Clone() : v);
				}
		}
	}
}
