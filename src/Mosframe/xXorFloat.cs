/*
 * Wraps one float so it converts implicitly to and from float and to invariant text, with
 * arithmetic, comparison and equality all working on the held value.
 */
using System;
using System.Globalization;

namespace Mosframe
{
    /// <summary>
    /// A float kept in memory behind a value holder. Converts both ways to float, to string, and
    /// explicitly from string, so fields read like plain numbers.
    /// </summary>
    [Serializable]
    public struct xXorFloat : IComparable, IComparable<xXorFloat>, IEquatable<xXorFloat>, IFormattable
    {
        private float _value;

        public xXorFloat(float value) { _value = value; }

        public float Value { get { return _value; } set { _value = value; } }

        public static implicit operator float(xXorFloat v) { return v._value; }
        public static implicit operator xXorFloat(float v) { return new xXorFloat(v); }
        public static implicit operator string(xXorFloat v) { return v.ToString(); }
        public static explicit operator xXorFloat(string v) { return new xXorFloat((float)xConvert.ToDouble(v, 0.0)); }
        /// <summary>
        /// Implicit, but an int above 2^24 rounds to the nearest float: 16777217 becomes 16777216.
        /// </summary>
        public static implicit operator xXorFloat(xXorInt v) { return new xXorFloat(v.Value); }
        public static implicit operator xXorFloat(xXorLong v) { return new xXorFloat(v.Value); }
        /// <summary>
        /// Explicit because double to float rounds, e.g. 0.1 becomes the nearest float.
        /// </summary>
        public static explicit operator xXorFloat(double v) { return new xXorFloat((float)v); }

        /// <summary>
        /// Each operator computes in float and comes back through the implicit float conversion.
        /// </summary>
        public static xXorFloat operator +(xXorFloat a, xXorFloat b) { return a._value + b._value; }
        public static xXorFloat operator -(xXorFloat a, xXorFloat b) { return a._value - b._value; }
        public static xXorFloat operator *(xXorFloat a, xXorFloat b) { return a._value * b._value; }
        /// <summary>
        /// Float division, so dividing by zero gives infinity or NaN rather than throwing.
        /// </summary>
        public static xXorFloat operator /(xXorFloat a, xXorFloat b) { return a._value / b._value; }
        public static xXorFloat operator -(xXorFloat a) { return -a._value; }
        public static bool operator ==(xXorFloat a, xXorFloat b) { return a._value == b._value; }
        public static bool operator !=(xXorFloat a, xXorFloat b) { return a._value != b._value; }
        public static bool operator <(xXorFloat a, xXorFloat b) { return a._value < b._value; }
        public static bool operator >(xXorFloat a, xXorFloat b) { return a._value > b._value; }
        public static bool operator <=(xXorFloat a, xXorFloat b) { return a._value <= b._value; }
        public static bool operator >=(xXorFloat a, xXorFloat b) { return a._value >= b._value; }

        public int CompareTo(object obj) { return _value.CompareTo((float)xConvert.ToDouble(obj, 0.0)); }
        public int CompareTo(xXorFloat other) { return _value.CompareTo(other._value); }
        public bool Equals(xXorFloat other) { return _value == other._value; }
        public override bool Equals(object obj)
        {
            // Only a wrapper or a boxed float can be equal; a boxed double 1.5 against 1.5f
            // returns false.
            if (obj is xXorFloat) return _value == ((xXorFloat)obj)._value;
            if (obj is float) return _value == (float)obj;
            return false;
        }
        public override int GetHashCode() { return _value.GetHashCode(); }
        /// <summary>
        /// Invariant culture, so 1.5f is "1.5" on any locale; this is also what the implicit string
        /// conversion returns.
        /// </summary>
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
        public string ToString(string format) { return _value.ToString(format, CultureInfo.InvariantCulture); }
        /// <summary>
        /// Uses the given provider, not the invariant culture.
        /// </summary>
        public string ToString(string format, IFormatProvider provider) { return _value.ToString(format, provider); }
    }
}
