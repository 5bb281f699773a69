// Stand-in for the Unity engine's Transform (not on these machines, served by no registry): local
// position, Euler angles (kept in 0..360) and scale, with world values through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps rotation as Euler angles and rebuilds world position and rotation through the parent
	/// chain on every read.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform padre;
		internal readonly List<Transform> hijos = new List<Transform>();
		Vector3 euler;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 localEulerAngles
		{
			get { return euler; }
			set { euler = new Vector3(Angulo(value.x), Angulo(value.y), Angulo(value.z)); }
		}

		static float Angulo(float a)
		{
			a %= 360f;
			return a < 0 ? a + 360f : a;
		}

		public Quaternion localRotation
		{
			get { return Quaternion.Euler(euler); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Transform parent
		{
			get { return padre; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				if (padre != null) padre.hijos.Remove(this);
				padre = value;
				if (padre != null) padre.hijos.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		public Quaternion rotation
		{
			get { return padre == null ? localRotation : padre.rotation * localRotation; }
			set { localRotation = padre == null ? value : Quaternion.Inverse(padre.rotation) * value; }
		}

		public Vector3 position
		{
			get { return padre == null ? localPosition : padre.TransformPoint(localPosition); }
			set { localPosition = padre == null ? value : padre.InverseTransformPoint(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return padre == null ? p : padre.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (padre != null) point = padre.InverseTransformPoint(point);
			Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		/// <summary>Forward toward the point, world up.</summary>
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir == Vector3.zero) return;
			rotation = Quaternion.LookRotation(dir);
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		/// <summary>Euler degrees added in local space.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			// Unity's local Rotate composes quaternions; adding Euler angles matches it only in
			// simple cases, such as when only y is ever nonzero, so other rotations differ here.
			localEulerAngles = euler + new Vector3(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		public int childCount { get { return hijos.Count; } }

		public Transform Find(string name)
		{
			return hijos.Find(h => !h.destruido && !h.gameObject.destruido && h.name == name);
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(hijos).GetEnumerator(); }

		internal void CopiarDe(Transform o)
		{
			localPosition = o.localPosition;
			euler = o.euler;
			localScale = o.localScale;
		}
	}
}
