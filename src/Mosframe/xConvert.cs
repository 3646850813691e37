/*
 * Converts loosely typed values, such as JSON scalars, table cells, enums and xXor holders, into
 * numbers, booleans, strings or a requested field type. Each To method checks the runtime type
 * first. Only then does it parse invariant-culture text through Text, and it returns the caller's
 * default when nothing parses. ChangeType picks its target by Type and hands off to these methods,
 * so every field conversion follows the same lenient rules.
 */
using System;
using System.Globalization;

namespace Mosframe
{
    /// <summary>
    /// Lenient conversions: any value (number, string, xXor holder, enum, null) to a number or
    /// string, with a fallback for values that do not convert.
    /// </summary>
    public static class xConvert
    {
        /// <summary>
        /// Invariant culture keeps a double such as 1.5 written as "1.5" whatever the device
        /// locale, so the parsers below can read it back; null stays null so callers fall back to
        /// their default.
        /// </summary>
        static string Text(object value)
        {
            if (value == null) return null;
            if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        public static long ToInt64(object value, long defaultValue = 0L)
        {
            if (value == null) return defaultValue;
            if (value is long) return (long)value;
            if (value is int) return (int)value;
            if (value is xXorInt) return ((xXorInt)value).Value;
            if (value is xXorLong) return ((xXorLong)value).Value;
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // Fractional values truncate toward zero through the cast: 2.9 gives 2 and -2.9 gives
            // -2.
            if (value is float || value is double || value is decimal || value is xXorFloat)
                return (long)ToDouble(value, defaultValue);
            var s = Text(value);
            if (string.IsNullOrEmpty(s)) return defaultValue;
            s = s.Trim();
            long l;
            // Text is tried as an integer, then as a float, then as a boolean: " 42 " gives 42,
            // "3.7" gives 3, "True" gives 1 and "abc" gives defaultValue.
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (long)d;
            bool b;
            if (bool.TryParse(s, out b)) return b ? 1 : 0;
            return defaultValue;
        }

        public static int ToInt32(object value, int defaultValue = 0) { return (int)ToInt64(value, defaultValue); }

        public static ulong ToUInt64(object value, ulong defaultValue = 0UL)
        {
            ulong u;
            var s = Text(value);
            // Parsing the text as ulong first keeps values above long.MaxValue. Otherwise ToInt64
            // runs with -1 as a marker, so negative or unparseable input, and a real -1, all
            // return defaultValue: "-5" gives defaultValue.
            if (s != null && ulong.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out u)) return u;
            long l = ToInt64(value, -1L);
            return l < 0 ? defaultValue : (ulong)l;
        }

        public static double ToDouble(object value, double defaultValue = 0.0)
        {
            if (value == null) return defaultValue;
            if (value is double) return (double)value;
            if (value is float) return (float)value;
            if (value is xXorFloat) return ((xXorFloat)value).Value;
            if (value is xXorInt) return ((xXorInt)value).Value;
            if (value is xXorLong) return ((xXorLong)value).Value;
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            var s = Text(value);
            if (string.IsNullOrEmpty(s)) return defaultValue;
            double d;
            // NumberStyles.Float allows no group separators, so "1,5" fails and gives defaultValue
            // rather than 15.
            if (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            return defaultValue;
        }

        public static float ToSingle(object value, float defaultValue = 0f) { return (float)ToDouble(value, defaultValue); }

        public static bool ToBoolean(object value, bool defaultValue = false)
        {
            if (value == null) return defaultValue;
            if (value is bool) return (bool)value;
            var s = Text(value);
            if (string.IsNullOrEmpty(s)) return defaultValue;
            bool b;
            if (bool.TryParse(s.Trim(), out b)) return b;
            double d;
            // Any value that is not a bool goes through its text, so numbers work too: "0" and 0.0
            // give false, while 2 or "-1" give true.
            if (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
            return defaultValue;
        }

        public static string ToString(object value, string defaultValue = null)
        {
            var s = Text(value);
            return s ?? defaultValue;
        }

        /// <summary> Converts a value to a field type, xXor holders and enums included. </summary>
        public static object ChangeType(object value, Type type)
        {
            // The order matters: object targets and values already of the target type pass through
            // unchanged before any conversion is tried.
            if (type == typeof(object)) return value;
            if (value != null && type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return ToString(value, string.Empty);
            if (type == typeof(xXorInt)) return new xXorInt(ToInt32(value));
            if (type == typeof(xXorLong)) return new xXorLong(ToInt64(value));
            if (type == typeof(xXorFloat)) return new xXorFloat(ToSingle(value));
            if (type == typeof(xXorString)) return new xXorString(ToString(value, string.Empty));
            if (type == typeof(xUnityTestBoolean)) return new xUnityTestBoolean(ToBoolean(value));
            if (type == typeof(int)) return ToInt32(value);
            if (type == typeof(long)) return ToInt64(value);
            if (type == typeof(short)) return (short)ToInt64(value);
            if (type == typeof(byte)) return (byte)ToInt64(value);
            if (type == typeof(uint)) return (uint)ToInt64(value);
            if (type == typeof(ulong)) return ToUInt64(value);
            if (type == typeof(float)) return ToSingle(value);
            if (type == typeof(double)) return ToDouble(value);
            if (type == typeof(decimal)) return (decimal)ToDouble(value);
            if (type == typeof(bool)) return ToBoolean(value);
            if (type == typeof(DateTime)) return xTime.ToDateTime(value);
            // A number counts as seconds: 90 gives 00:01:30.
            if (type == typeof(TimeSpan)) return TimeSpan.FromSeconds(ToDouble(value));
            if (type.IsEnum)
            {
                var s = Text(value);
                // Text that does not start with a digit or a minus sign is tried as a member name,
                // ignoring case, so "warning" finds Warning. "5", or a name that fails to parse,
                // falls through to the numeric value, and there unparseable text becomes 0.
                if (s != null && s.Length > 0 && !char.IsDigit(s[0]) && s[0] != '-')
                {
                    try { return Enum.Parse(type, s.Trim(), true); } catch (ArgumentException) { }
                }
                return Enum.ToObject(type, ToInt64(value));
            }
            var nullable = Nullable.GetUnderlyingType(type);
            // A Nullable target keeps null as null and otherwise converts to its underlying type.
            if (nullable != null) return value == null ? null : ChangeType(value, nullable);
            // Null for any other value type gives its default instance (0, false). Anything left
            // goes to Convert.ChangeType, which throws when no conversion exists.
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
