// Stand-in for Boo's runtime (Boo.Lang.Runtime), which scripts compiled from UnityScript call and which
// no registry serves: the few dynamic operations the decompiled scripts use.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static string Texto(object o)
		{
			return o is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : o == null ? "" : o.ToString();
		}

		/// <summary>String concatenation; numbers in the invariant culture ("nav_" + 4f is "nav_4").</summary>
		public static string op_Addition(string lhs, object rhs) { return lhs + Texto(rhs); }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		public static int UnboxInt32(object value) { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is UnityEngine.Object u) return u;
			return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs is UnityEngine.Object a) return a == rhs as UnityEngine.Object && (rhs == null || rhs is UnityEngine.Object);
			if (rhs is UnityEngine.Object b) return b == null && lhs == null;
			return Equals(lhs, rhs);
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
		}
	}
}
