// Stand-in for the runtime of the engine's script language (Boo.Lang.Runtime): the late-bound helpers
// that the converted scripts call.
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static float UnboxSingle(object value) => Convert.ToSingle(value);
        public static int UnboxInt32(object value) => Convert.ToInt32(value);

        // The language's truth test: null, false, zero, an empty string and a destroyed engine object are false.
        public static bool ToBool(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length > 0;
                case UnityEngine.Object o: return o;
                case IConvertible c when IsNumber(value): return c.ToDouble(null) != 0;
                default: return true;
            }
        }

        // Numbers are compared by value, whatever their boxed types.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null || rhs == null) return lhs == null && rhs == null;
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        internal static bool IsNumber(object value) =>
            value is int || value is float || value is double || value is long || value is short || value is byte
            || value is uint || value is ulong || value is ushort || value is sbyte || value is decimal;
    }
}
