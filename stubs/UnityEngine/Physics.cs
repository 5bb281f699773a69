// Stand-in for the Unity engine's physics (not on these machines, served by no registry): no
// simulation beyond moving rigidbodies by their velocity slowed by their drag, no gravity and no
// collision detection but a flat ground, the plane y = 0, that neither rigidbodies nor a
// CharacterController go below. The host sends OnTriggerEnter/Stay/Exit, OnCollisionEnter/Exit and
// OnControllerColliderHit itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>The box's size; it is centred on the object's position.</summary>
		public Vector3 size = Vector3.one;
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class BoxCollider : Collider { }

	public class CharacterController : Collider
	{
		/// <summary>Whether the last Move ended on the ground.</summary>
		public bool isGrounded { get; private set; }

		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) p.y = 0;
			transform.position = p;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		/// <summary>Set by the host on a prefab, as Unity's inspector does.</summary>
		public float drag;
		public bool useGravity = true;

		public void AddForce(Vector3 force) { velocity = velocity + force / mass * Time.fixedDeltaTime; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; set; }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}

	public class ControllerColliderHit
	{
		public GameObject gameObject { get; set; }
	}

	public struct RaycastHit
	{
		public Transform transform { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static IEnumerable<Collider> Colliders()
		{
			return Host.Activos()
				.SelectMany(g => g.componentes.OfType<Collider>()).Where(c => !c.destruido).ToList();
		}

		/// <summary>Colliders of active objects whose bounds come within the radius.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().Where(c =>
			{
				Bounds b = c.bounds;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				return Vector3.Distance(p, position) <= radius;
			}).ToArray();
		}

		/// <summary>The nearest enabled collider of an active object in the mask whose bounds, grown by the
		/// radius, the ray meets within maxDistance.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float mejor = float.MaxValue;
			Collider elegido = null;
			foreach (Collider c in Colliders())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 g = new Vector3(radius, radius, radius);
				float t = Cruce(origin, d, b.min - g, b.max + g);
				if (t >= 0 && t <= maxDistance && t < mejor) { mejor = t; elegido = c; }
			}
			if (elegido == null) return false;
			hitInfo = new RaycastHit { transform = elegido.transform, point = origin + d * mejor, distance = mejor };
			return true;
		}

		/// <summary>Distance along the ray to the box (0 when it starts inside), or -1.</summary>
		static float Cruce(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
		{
			float entrada = 0, salida = float.MaxValue;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-8f)
				{
					if (oo[i] < lo[i] || oo[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				entrada = Math.Max(entrada, t1);
				salida = Math.Min(salida, t2);
				if (entrada > salida) return -1;
			}
			return entrada;
		}
	}
}
