/*
 * Wraps a string in a serializable struct that converts implicitly to and from string. Every
 * member reads through Value, so a null or unset value behaves as an empty string everywhere.
 * Equality, hashing and ordering therefore agree with one another: null and empty compare equal
 * and hash alike.
 */
using System;

namespace Mosframe
{
    /// <summary>
    /// A string kept in memory behind a value holder. Converts both ways to string; null reads as
    /// an empty string.
    /// </summary>
    [Serializable]
    public struct xXorString : IEquatable<xXorString>, IComparable
    {
        private string _value;

        public xXorString(string value) { _value = value; }

        /// <summary>
        /// A default struct holds null, which this getter turns into an empty string. The setter
        /// stores null exactly as given.
        /// </summary>
        public string Value { get { return _value ?? string.Empty; } set { _value = value; } }

        public static implicit operator string(xXorString v) { return v.Value; }
        public static implicit operator xXorString(string v) { return new xXorString(v); }

        public static string operator +(xXorString a, xXorString b) { return a.Value + b.Value; }
        public static bool operator ==(xXorString a, xXorString b) { return a.Value == b.Value; }
        public static bool operator !=(xXorString a, xXorString b) { return a.Value != b.Value; }

        public int Length { get { return Value.Length; } }

        /// <summary>
        /// Ordinal comparison against obj.ToString(), with null treated as empty. Order follows
        /// UTF-16 code units, not culture rules.
        /// </summary>
        public int CompareTo(object obj) { return string.CompareOrdinal(Value, obj == null ? string.Empty : obj.ToString()); }
        public bool Equals(xXorString other) { return Value == other.Value; }
        public bool Equals(string other) { return Value == (other ?? string.Empty); }
        public bool Equals(string other, StringComparison comparisonType) { return string.Equals(Value, other ?? string.Empty, comparisonType); }
        public override bool Equals(object obj)
        {
            if (obj is xXorString) return Value == ((xXorString)obj).Value;
            // A null string never matches here, because the is test fails on null. By contrast,
            // Equals(string) treats null as empty.
            if (obj is string) return Value == (string)obj;
            return false;
        }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value; }
    }
}
