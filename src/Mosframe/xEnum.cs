/*
 * Caches an enum's values once per type, so size, position and case-insensitive name lookups avoid
 * repeated reflection.
 */
using System;

namespace Mosframe
{
    /// <summary> Enum helpers: <c>xEnum&lt;T&gt;.GetSize()</c>, <c>GetValue(i)</c> in declaration order. </summary>
    public static class xEnum<T> where T : struct
    {
        static readonly T[] values = (T[])Enum.GetValues(typeof(T));

        public static int GetSize() { return values.Length; }
        /// <summary>
        /// Throws for an index outside 0 to GetSize()-1.
        /// </summary>
        public static T GetValue(int index) { return values[index]; }
        public static T Parse(string name) { return (T)Enum.Parse(typeof(T), name, true); }
    }
}
