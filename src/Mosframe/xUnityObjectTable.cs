using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Mosframe
{
    /// <summary>
    /// A table of typed rows (the class named by [xUnityObjectTableRow]) kept by a long key in key
    /// order. Code tables fill it from their table file (format in xUnityTable.cs); remote tables
    /// from server replies. Enumerates as KeyValuePair&lt;long, object&gt;, and is an IDictionary of
    /// its rows.
    /// </summary>
    public class xUnityObjectTable : xUnityTable, IEnumerable<KeyValuePair<long, object>>, IDictionary
    {
        readonly xIndexDictionary<long, object> table = new xIndexDictionary<long, object>();

        /// <summary> The rows by key. </summary>
        public new xIndexDictionary<long, object> Table { get { EnsureLoaded(); return table; } }

        /// <summary> The row class: [xUnityObjectTableRow] on this class, else its nested class Row. </summary>
        public Type RowType
        {
            get
            {
                var attr = (xUnityObjectTableRowAttribute)Attribute.GetCustomAttribute(GetType(), typeof(xUnityObjectTableRowAttribute), true);
                if (attr != null && attr.RowType != null) return attr.RowType;
                for (var t = GetType(); t != null; t = t.BaseType)
                {
                    var nested = t.GetNestedType("Row", BindingFlags.Public | BindingFlags.NonPublic);
                    if (nested != null) return nested;
                }
                return typeof(object);
            }
        }

        public object this[long Key]
        {
            get { return Table[Key]; }
            set { SetValue(Key, value); }
        }

        public int Count { get { return Table.Count; } }
        public ICollection<object> Values { get { return Table.Values; } }
        public ICollection<long> Keys { get { return Table.Keys; } }

        public SortedDictionary<long, object>.Enumerator GetEnumerator() { return Table.GetEnumerator(); }
        IEnumerator<KeyValuePair<long, object>> IEnumerable<KeyValuePair<long, object>>.GetEnumerator() { return Table.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Table.GetEnumerator(); }

        #region IDictionary (the rows, for code that takes any dictionary)
        IDictionary AsDictionary { get { return Table; } }
        object IDictionary.this[object key] { get { return AsDictionary[key]; } set { AsDictionary[key] = value; } }
        ICollection IDictionary.Keys { get { return AsDictionary.Keys; } }
        ICollection IDictionary.Values { get { return AsDictionary.Values; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        bool IDictionary.IsFixedSize { get { return false; } }
        void IDictionary.Add(object key, object value) { AsDictionary.Add(key, value); }
        bool IDictionary.Contains(object key) { return AsDictionary.Contains(key); }
        void IDictionary.Remove(object key) { AsDictionary.Remove(key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return AsDictionary.GetEnumerator(); }
        void ICollection.CopyTo(Array array, int index) { AsDictionary.CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return AsDictionary.SyncRoot; } }
        #endregion

        public bool ContainsKey(long Key) { return Table.ContainsKey(Key); }
        public bool TryGetValue(long Key, out object Value) { return Table.TryGetValue(Key, out Value); }
        public bool TryGetValue<T>(long Key, out T Value)
        {
            object v;
            if (Table.TryGetValue(Key, out v) && v is T) { Value = (T)v; return true; }
            Value = default(T);
            return false;
        }
        public object GetValue(long Key) { return Table[Key]; }
        public void SetValue(long Key, object Value) { Table[Key] = Value; }
        public bool Remove(long Key) { return Table.Remove(Key); }
        public virtual void Clear() { Table.Clear(); }
        public long GetKey(int Index) { return Table.GetKey(Index); }
        public object GetValueByIndex(int Index) { return Table.GetValueByIndex(Index); }

        /// <summary> A new, empty row of the table's row class. </summary>
        public object Allocate() { return Activator.CreateInstance(RowType); }

        #region Find
        public T Find<T>(string FieldName, object Value) { return (T)Table.Find(FieldName, Value); }
        public T Find<T>(string[] FieldNames, object[] Values) { return (T)Table.Find(FieldNames, Values); }
        public List<T> Finds<T>(string FieldName, object Value) { return Finds<T>(new[] { FieldName }, new[] { Value }); }
        public List<T> Finds<T>(string[] FieldNames, object[] Values)
        {
            var list = new List<T>();
            foreach (var row in Table.Finds(FieldNames, Values)) list.Add((T)row);
            return list;
        }

        /// <summary> The first row whose field matches, typed as the table's row class at run time. </summary>
        public dynamic Find(string FieldName, object Value) { return Table.Find(FieldName, Value); }
        public dynamic Find(string[] FieldNames, object[] Values) { return Table.Find(FieldNames, Values); }

        /// <summary> The matching rows as a List of the table's row class. </summary>
        public dynamic Finds(string FieldName, object Value) { return Finds(new[] { FieldName }, new[] { Value }); }
        public dynamic Finds(string[] FieldNames, object[] Values)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(RowType));
            foreach (var row in Table.Finds(FieldNames, Values)) list.Add(row);
            return list;
        }
        #endregion

        #region Loading
        protected override void OnLoadRows(string[] columns, List<string[]> cells)
        {
            table.Clear();
            var rowType = RowType;
            long nextKey = 1;
            foreach (var line in cells)
            {
                var row = Activator.CreateInstance(rowType);
                for (int i = 0; i < columns.Length && i < line.Length; i++)
                    if (line[i].Length > 0 || xObject.GetMembers(rowType).Get(columns[i])?.Type == typeof(string)) xObject.SetMember(row, columns[i], line[i]); // an empty text cell is "", as Unity's data gives it

                long key;
                var first = line.Length > 0 ? line[0].Trim() : string.Empty;
                if (!long.TryParse(first, out key))
                {
                    var m = columns.Length > 0 ? xObject.GetMembers(rowType).Get(columns[0]) : null;
                    key = m != null && m.Type.IsEnum ? xConvert.ToInt64(m.Get(row), long.MinValue) : long.MinValue;
                }
                if (key == long.MinValue || table.ContainsKey(key)) key = nextKey;
                while (table.ContainsKey(key)) key++;
                table[key] = row;
                if (key >= nextKey) nextKey = key + 1;
            }
        }
        #endregion

        #region Validation
        /// <summary> True when every row's links ([xTableLink]) name rows of the given tables. </summary>
        public bool Validate(List<xUnityObjectTable> Tables)
        {
            bool ok = true;
            foreach (var pair in Table)
                if (!ValidateObject(pair.Value, Tables)) { ok = false; Warning("invalid row " + pair.Key); }
            return ok;
        }

        /// <summary>
        /// Checks Obj's [xTableLink] members (and those of nested attribute objects, Depth levels
        /// down) against the tables in Tables: a linked value must name a row of one of the linked
        /// tables. Empty values, 0, and links to tables not in the list pass.
        /// </summary>
        public static bool ValidateObject(object Obj, List<xUnityObjectTable> Tables, int Depth = 1)
        {
            if (Obj == null || Tables == null) return true;
            foreach (var m in xObject.GetMembers(Obj.GetType()).List)
            {
                if (!m.CanRead) continue;
                var value = m.Get(Obj);
                var links = m.GetAttributes<xTableLinkAttribute>();
                if (links.Length > 0 && !IsLinked(value, links, Tables)) return false;
                if (Depth > 0 && value is xRemoteAttributes && !ValidateObject(value, Tables, Depth - 1)) return false;
            }
            return true;
        }

        static bool IsLinked(object value, xTableLinkAttribute[] links, List<xUnityObjectTable> Tables)
        {
            if (value == null) return true;
            var text = xConvert.ToString(value, string.Empty);
            if (text.Length == 0 || text == "0" || (value is Enum && xConvert.ToInt64(value) == 0)) return true;
            bool anyTable = false;
            foreach (var link in links)
            {
                foreach (var table in Tables)
                {
                    if (table == null || !link.TableType.IsInstanceOfType(table)) continue;
                    anyTable = true;
                    var keyed = table[xConvert.ToInt64(value, long.MinValue)];   // most links name the key column
                    if (keyed != null && xObject.IsMatch(keyed, new[] { link.FieldName }, new[] { value })) return true;
                    if (table.Table.Find(link.FieldName, value) != null) return true;
                }
            }
            return !anyTable;
        }
        #endregion
    }
}
