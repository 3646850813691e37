/*
 * Wraps one int so it converts implicitly to int and string and from int and long, with
 * arithmetic, increment, comparison and equality on the held value.
 */
using System;
using System.Globalization;

namespace Mosframe
{
    /// <summary>
    /// An int kept in memory behind a value holder. Converts both ways to int, to string, and
    /// explicitly from string, so fields read like plain numbers: <c>public xXorInt Grade = 0;</c>.
    /// </summary>
    [Serializable]
    public struct xXorInt : IComparable, IComparable<xXorInt>, IEquatable<xXorInt>, IFormattable
    {
        private int _value;

        public xXorInt(int value) { _value = value; }

        public int Value { get { return _value; } set { _value = value; } }

        public static implicit operator int(xXorInt v) { return v._value; }
        public static implicit operator xXorInt(int v) { return new xXorInt(v); }
        public static implicit operator string(xXorInt v) { return v.ToString(); }
        /// <summary>
        /// Text is read through xConvert.ToInt64 with 0 as the fallback, then cast to int.
        /// </summary>
        public static explicit operator xXorInt(string v) { return new xXorInt((int)xConvert.ToInt64(v, 0L)); }
        /// <summary>
        /// Implicit although narrowing: a long outside the int range does not keep its value
        /// through the (int) cast.
        /// </summary>
        public static implicit operator xXorInt(long v) { return new xXorInt((int)v); }
        /// <summary>
        /// The casts drop the fraction toward zero: 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public static explicit operator xXorInt(float v) { return new xXorInt((int)v); }
        public static explicit operator xXorInt(double v) { return new xXorInt((int)v); }

        public static xXorInt operator +(xXorInt a, xXorInt b) { return a._value + b._value; }
        public static xXorInt operator -(xXorInt a, xXorInt b) { return a._value - b._value; }
        public static xXorInt operator *(xXorInt a, xXorInt b) { return a._value * b._value; }
        /// <summary>
        /// Integer division truncates toward zero, so 7 / 2 is 3, and a zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static xXorInt operator /(xXorInt a, xXorInt b) { return a._value / b._value; }
        /// <summary>
        /// The remainder takes the dividend's sign: -7 % 3 is -1.
        /// </summary>
        public static xXorInt operator %(xXorInt a, xXorInt b) { return a._value % b._value; }
        public static xXorInt operator -(xXorInt a) { return -a._value; }
        /// <summary>
        /// Returns the incremented value; C# stores it back into the variable, so x++ and ++x
        /// behave as they do on int.
        /// </summary>
        public static xXorInt operator ++(xXorInt a) { return a._value + 1; }
        public static xXorInt operator --(xXorInt a) { return a._value - 1; }
        public static bool operator ==(xXorInt a, xXorInt b) { return a._value == b._value; }
        public static bool operator !=(xXorInt a, xXorInt b) { return a._value != b._value; }
        public static bool operator <(xXorInt a, xXorInt b) { return a._value < b._value; }
        public static bool operator >(xXorInt a, xXorInt b) { return a._value > b._value; }
        public static bool operator <=(xXorInt a, xXorInt b) { return a._value <= b._value; }
        public static bool operator >=(xXorInt a, xXorInt b) { return a._value >= b._value; }

        /// <summary>
        /// The object is converted with xConvert.ToInt32 and 0 as the fallback before comparing.
        /// </summary>
        public int CompareTo(object obj) { return _value.CompareTo(xConvert.ToInt32(obj, 0)); }
        public int CompareTo(xXorInt other) { return _value.CompareTo(other._value); }
        public bool Equals(xXorInt other) { return _value == other._value; }
        public override bool Equals(object obj)
        {
            if (obj is xXorInt) return _value == ((xXorInt)obj)._value;
            // Only a wrapper or a boxed int can be equal; a boxed long 5L against 5 returns false.
            if (obj is int) return _value == (int)obj;
            return false;
        }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
        public string ToString(string format) { return _value.ToString(format, CultureInfo.InvariantCulture); }
        /// <summary>
        /// Formats with the given provider; the other overloads use the invariant culture.
        /// </summary>
        public string ToString(string format, IFormatProvider provider) { return _value.ToString(format, provider); }
    }
}
