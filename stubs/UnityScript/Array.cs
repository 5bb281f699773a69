// Stand-in for UnityScript's runtime (UnityScript.Lang), which scripts compiled from UnityScript call and
// which no registry serves: its growable Array and the enumeration helpers.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> elementos = new List<object>();

		/// <summary>Holds n nulls.</summary>
		public Array(int n) { for (int i = 0; i < n; i++) elementos.Add(null); }

		public object this[int index] { get { return elementos[index]; } set { elementos[index] = value; } }
		public int length { get { return elementos.Count; } }
		public IEnumerator GetEnumerator() { return elementos.GetEnumerator(); }
	}

	public static class UnityRuntimeServices
	{
		/// <summary>A Transform's children, or any IEnumerable.</summary>
		public static IEnumerator GetEnumerator(object obj) { return ((IEnumerable)obj).GetEnumerator(); }
	}
}
