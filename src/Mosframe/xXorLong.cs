/*
 * Wraps a long in a serializable struct that converts implicitly to and from long, int, ulong,
 * string and xXorInt, so fields can be assigned and read like plain numbers. Every operator,
 * comparison and format call works on the one private field. Behaviour therefore matches long
 * arithmetic, including wrap-around on overflow in an unchecked context and DivideByZeroException
 * from / and % by zero. Equality and hashing both use the stored long, so equal values hash alike
 * and work as dictionary keys.
 */
using System;
using System.Globalization;

namespace Mosframe
{
    /// <summary>
    /// A long kept in memory behind a value holder. Converts both ways to long, to string, and
    /// explicitly from string, so fields read like plain numbers: <c>public xXorLong EventIdx = 0;</c>.
    /// </summary>
    [Serializable]
    public struct xXorLong : IComparable, IComparable<xXorLong>, IEquatable<xXorLong>, IFormattable
    {
        /// <summary>
        /// The only state. A default-constructed instance holds 0.
        /// </summary>
        private long _value;

        public xXorLong(long value) { _value = value; }

        public long Value { get { return _value; } set { _value = value; } }

        public static implicit operator long(xXorLong v) { return v._value; }
        public static implicit operator xXorLong(long v) { return new xXorLong(v); }
        /// <summary>
        /// Implicit narrowing. In the default unchecked context a value outside the int range keeps
        /// only its low 32 bits, so 4294967297 reads as 1.
        /// </summary>
        public static implicit operator int(xXorLong v) { return (int)v._value; }
        public static implicit operator xXorLong(int v) { return new xXorLong(v); }
        /// <summary>
        /// In an unchecked context, a ulong above long.MaxValue comes out negative after the cast.
        /// </summary>
        public static implicit operator xXorLong(ulong v) { return new xXorLong((long)v); }
        public static implicit operator string(xXorLong v) { return v.ToString(); }
        public static explicit operator xXorLong(string v) { return new xXorLong(xConvert.ToInt64(v, 0L)); }
        public static implicit operator xXorLong(xXorInt v) { return new xXorLong(v.Value); }
        /// <summary>
        /// The cast truncates toward zero, so 2.9f becomes 2 and -2.9f becomes -2; the double
        /// overload below behaves the same way.
        /// </summary>
        public static explicit operator xXorLong(float v) { return new xXorLong((long)v); }
        public static explicit operator xXorLong(double v) { return new xXorLong((long)v); }

        public static xXorLong operator +(xXorLong a, xXorLong b) { return a._value + b._value; }
        public static xXorLong operator -(xXorLong a, xXorLong b) { return a._value - b._value; }
        public static xXorLong operator *(xXorLong a, xXorLong b) { return a._value * b._value; }
        public static xXorLong operator /(xXorLong a, xXorLong b) { return a._value / b._value; }
        public static xXorLong operator %(xXorLong a, xXorLong b) { return a._value % b._value; }
        public static xXorLong operator -(xXorLong a) { return -a._value; }
        /// <summary>
        /// Returns the incremented copy, and the compiler assigns it back to the variable, as with
        /// any C# ++ operator.
        /// </summary>
        public static xXorLong operator ++(xXorLong a) { return a._value + 1; }
        public static xXorLong operator --(xXorLong a) { return a._value - 1; }
        public static bool operator ==(xXorLong a, xXorLong b) { return a._value == b._value; }
        public static bool operator !=(xXorLong a, xXorLong b) { return a._value != b._value; }
        public static bool operator <(xXorLong a, xXorLong b) { return a._value < b._value; }
        public static bool operator >(xXorLong a, xXorLong b) { return a._value > b._value; }
        public static bool operator <=(xXorLong a, xXorLong b) { return a._value <= b._value; }
        public static bool operator >=(xXorLong a, xXorLong b) { return a._value >= b._value; }

        /// <summary>
        /// Compares against whatever xConvert.ToInt64 yields for obj, so it accepts argument types
        /// that Equals(object) rejects.
        /// </summary>
        public int CompareTo(object obj) { return _value.CompareTo(xConvert.ToInt64(obj, 0L)); }
        public int CompareTo(xXorLong other) { return _value.CompareTo(other._value); }
        public bool Equals(xXorLong other) { return _value == other._value; }
        public override bool Equals(object obj)
        {
            // Only xXorLong, boxed long and boxed int can match. A boxed short or a string holding
            // the same number compares unequal.
            if (obj is xXorLong) return _value == ((xXorLong)obj)._value;
            if (obj is long) return _value == (long)obj;
            if (obj is int) return _value == (int)obj;
            return false;
        }
        public override int GetHashCode() { return _value.GetHashCode(); }
        /// <summary>
        /// Formats with the invariant culture, so the text does not depend on the device's locale
        /// settings.
        /// </summary>
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
        public string ToString(string format) { return _value.ToString(format, CultureInfo.InvariantCulture); }
        public string ToString(string format, IFormatProvider provider) { return _value.ToString(format, provider); }
    }
}
