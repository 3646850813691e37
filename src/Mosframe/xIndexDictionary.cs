using System;
using System.Collections.Generic;

namespace Mosframe
{
    /// <summary>
    /// A dictionary kept in key order that can also be read by position (GetKey, GetValueByIndex)
    /// and searched by a field of its values (Find, Finds). Reading a missing key gives default.
    /// </summary>
    [Serializable]
    public class xIndexDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>
    {
        public xIndexDictionary() { }
        public xIndexDictionary(IDictionary<TKey, TValue> source) : base(source) { }

        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                return TryGetValue(key, out value) ? value : default(TValue);
            }
            set { base[key] = value; }
        }

        public TKey GetKey(int index)
        {
            if (index < 0 || index >= Count) return default(TKey);
            int i = 0;
            foreach (var key in Keys) { if (i++ == index) return key; }
            return default(TKey);
        }

        public TValue GetValueByIndex(int index)
        {
            if (index < 0 || index >= Count) return default(TValue);
            int i = 0;
            foreach (var value in Values) { if (i++ == index) return value; }
            return default(TValue);
        }

        /// <summary> The first value whose field FieldName equals Value (see xObject.IsEqualValue). </summary>
        public TValue Find(string FieldName, object Value)
        {
            return Find(new[] { FieldName }, new[] { Value });
        }

        public TValue Find(string[] FieldNames, object[] Values)
        {
            foreach (var value in this.Values)
                if (xObject.IsMatch(value, FieldNames, Values)) return value;
            return default(TValue);
        }

        public List<TValue> Finds(string FieldName, object Value)
        {
            return Finds(new[] { FieldName }, new[] { Value });
        }

        public List<TValue> Finds(string[] FieldNames, object[] Values)
        {
            var list = new List<TValue>();
            foreach (var value in this.Values)
                if (xObject.IsMatch(value, FieldNames, Values)) list.Add(value);
            return list;
        }
    }
}
