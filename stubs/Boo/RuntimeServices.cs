// Stand-in for Boo's runtime (Boo.Lang.Runtime.RuntimeServices): the dynamic equality, coercion and
// truth tests that the game's scripts call. Not Boo's code.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>
		/// Mixed numeric types such as 1 and 1.0 compare unequal here, unlike Boo.
		/// </summary>
		public static bool EqualityOperator(object lhs, object rhs) { return Equals(lhs, rhs); }

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, toType);
		}

		// false for null, false, zero and the empty string
		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (value is string) return ((string)value).Length > 0;
			if (value is IConvertible) return Convert.ToDouble(value) != 0;
			return true;
		}
	}
}
