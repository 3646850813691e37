/*
 * Holds one JSON value as a plain CLR object and gives null-tolerant access to it. From turns a
 * LitJson parse tree into nested instances. The indexers return null instead of throwing for
 * missing keys or the wrong kind of node, and the setter and Add turn a node into an object or
 * array in place. Write and ToJson produce text again through LitJson's JsonWriter, and the
 * explicit casts read scalars through xConvert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;

namespace Mosframe
{
    /// <summary>
    /// A decoded JSON value: null, string, long, double, bool, an array (List) or an object
    /// (Dictionary in key order of the text). Scalars read back as text through ToString;
    /// arrays and objects give their JSON text.
    /// </summary>
    public class xJsonData : IEnumerable<KeyValuePair<string, xJsonData>>
    {
        object value;

        /// <summary>
        /// A new instance starts as an empty object, so keys can be set at once.
        /// </summary>
        public xJsonData() { value = new Dictionary<string, xJsonData>(); }
        public xJsonData(object value) { this.value = value; }

        public bool IsNull   { get { return value == null; } }
        public bool IsObject { get { return value is Dictionary<string, xJsonData>; } }
        public bool IsArray  { get { return value is List<xJsonData>; } }
        public bool IsString { get { return value is string; } }
        public object Value  { get { return value; } }

        public Dictionary<string, xJsonData> Object { get { return value as Dictionary<string, xJsonData>; } }
        public List<xJsonData> Array { get { return value as List<xJsonData>; } }

        public int Count
        {
            get
            {
                if (IsObject) return Object.Count;
                if (IsArray) return Array.Count;
                return 0;
            }
        }

        public ICollection<string> Keys { get { return IsObject ? Object.Keys : (ICollection<string>)new string[0]; } }

        public bool ContainsKey(string key) { return IsObject && Object.ContainsKey(key); }

        /// <summary> The member named key, or null when there is none. </summary>
        public xJsonData this[string key]
        {
            get
            {
                xJsonData v;
                // Null means there is no such member; a member that holds JSON null is an instance
                // whose IsNull is true.
                return IsObject && Object.TryGetValue(key, out v) ? v : null;
            }
            set
            {
                // Setting a key on an array or scalar discards that value and starts an empty
                // object.
                if (!IsObject) this.value = new Dictionary<string, xJsonData>();
                Object[key] = value;
            }
        }

        public xJsonData this[int index]
        {
            get { return IsArray && index >= 0 && index < Array.Count ? Array[index] : null; }
        }

        public void Add(xJsonData item)
        {
            // Add on a non-array discards the current value, so the first Add on a new instance
            // drops its empty object.
            if (!IsArray) value = new List<xJsonData>();
            Array.Add(item);
        }

        public IEnumerator<KeyValuePair<string, xJsonData>> GetEnumerator()
        {
            if (IsObject) return Object.GetEnumerator();
            var list = new List<KeyValuePair<string, xJsonData>>();
            // Array elements are enumerated under their index text, "0", "1" and so on; scalars
            // and null enumerate nothing.
            if (IsArray) for (int i = 0; i < Array.Count; i++) list.Add(new KeyValuePair<string, xJsonData>(i.ToString(), Array[i]));
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            if (value == null) return string.Empty;
            if (value is string) return (string)value;
            if (value is bool) return (bool)value ? "true" : "false";
            // Numbers are written in invariant culture, so a double 1.5 reads "1.5" and a long 42
            // reads "42"; arrays and objects fall through to their JSON text.
            if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return ToJson();
        }

        public string ToJson()
        {
            var sb = new StringBuilder();
            var writer = new JsonWriter(sb);
            Write(writer);
            return sb.ToString();
        }

        public void Write(JsonWriter writer)
        {
            // Null nodes and null children are both written as JSON null; arrays and objects
            // recurse into their children.
            if (value == null) writer.Write(null);
            else if (value is string) writer.Write((string)value);
            else if (value is bool) writer.Write((bool)value);
            else if (value is long) writer.Write((long)value);
            else if (value is double) writer.Write((double)value);
            else if (IsArray)
            {
                writer.WriteArrayStart();
                foreach (var item in Array) { if (item == null) writer.Write(null); else item.Write(writer); }
                writer.WriteArrayEnd();
            }
            else if (IsObject)
            {
                writer.WriteObjectStart();
                foreach (var pair in Object)
                {
                    writer.WritePropertyName(pair.Key);
                    if (pair.Value == null) writer.Write(null); else pair.Value.Write(writer);
                }
                writer.WriteObjectEnd();
            }
            else writer.Write(ToString());
        }

        /// <summary> Converts LitJson's parse result. </summary>
        public static xJsonData From(JsonData data)
        {
            // A null input gives a node holding null rather than a null reference, so callers can
            // still test IsNull.
            if (data == null) return new xJsonData((object)null);
            switch (data.GetJsonType())
            {
                case JsonType.Object:
                {
                    var dic = new Dictionary<string, xJsonData>();
                    foreach (var key in data.Keys) dic[key] = From(data[key]);
                    return new xJsonData(dic);
                }
                case JsonType.Array:
                {
                    var list = new List<xJsonData>();
                    for (int i = 0; i < data.Count; i++) list.Add(From(data[i]));
                    return new xJsonData(list);
                }
                case JsonType.String:  return new xJsonData((string)data);
                // Int results are widened, so every integer is stored as long, which is the only
                // integer type Write checks.
                case JsonType.Int:     return new xJsonData((long)(int)data);
                case JsonType.Long:    return new xJsonData((long)data);
                case JsonType.Double:  return new xJsonData((double)data);
                case JsonType.Boolean: return new xJsonData((bool)data);
            }
            // Any other JSON type gives a null-valued node.
            return new xJsonData((object)null);
        }

        public static explicit operator Dictionary<string, xJsonData>(xJsonData data) { return data == null ? null : data.Object; }
        public static explicit operator List<xJsonData>(xJsonData data) { return data == null ? null : data.Array; }
        /// <summary>
        /// Scalars come back through ToString, so a number 5 becomes "5" and JSON null becomes an
        /// empty string.
        /// </summary>
        public static explicit operator string(xJsonData data) { return data == null ? null : data.ToString(); }
        /// <summary>
        /// A null instance or non-numeric text gives xConvert's default of 0; a double 3.9 gives 3,
        /// and the string "12" gives 12.
        /// </summary>
        public static explicit operator long(xJsonData data) { return xConvert.ToInt64(data == null ? null : data.value); }
        public static explicit operator int(xJsonData data) { return xConvert.ToInt32(data == null ? null : data.value); }
        public static explicit operator double(xJsonData data) { return xConvert.ToDouble(data == null ? null : data.value); }
        /// <summary>
        /// Uses xConvert's lenient rules: the string "1" gives true, and a null instance gives
        /// false.
        /// </summary>
        public static explicit operator bool(xJsonData data) { return xConvert.ToBoolean(data == null ? null : data.value); }
    }
}
