/*
 * Maps data between objects, JSON and dictionaries by reflection. GetMembers builds each type's
 * member table once and caches it, and every other routine finds members through that table by
 * outside or C# name. Mapping and SetMember copy values onto a target's members, passing each
 * value through ConvertTo. ConvertTo calls Mapping again for nested objects, so whole object
 * graphs are filled in one pass. ToJsonData goes the other way, turning objects into JSON.
 * IsEqualValue and IsMatch compare loosely for searches such as xIndexDictionary.Find.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Mosframe
{
    /// <summary>
    /// Base of table rows and reply objects. Holds the reflection the framework maps with:
    /// members are public fields and public properties; a member's outside name is its
    /// [xFieldName] if it has one, else its C# name (both are accepted when reading).
    /// </summary>
    [Serializable]
    public class xObject
    {
        #region Members
        /// <summary>
        /// Wraps one public field or one public property: Field is set for fields and Property for
        /// properties, and the accessors below branch on which one it is.
        /// </summary>
        public class Member
        {
            public string Name;      // C# name
            public string FieldName; // [xFieldName] or the C# name
            public Type Type;
            public FieldInfo Field;
            public PropertyInfo Property;
            public bool CanRead  { get { return Field != null || (Property != null && Property.CanRead); } }
            /// <summary>
            /// Readonly and const fields count as not writable. A property is writable only when it
            /// has a setter.
            /// </summary>
            public bool CanWrite { get { return Field != null ? !Field.IsInitOnly && !Field.IsLiteral : Property != null && Property.CanWrite; } }

            /// <summary>
            /// Returns null for a property without a getter instead of failing.
            /// </summary>
            public object Get(object obj) { return Field != null ? Field.GetValue(obj) : Property.CanRead ? Property.GetValue(obj, null) : null; }
            /// <summary>
            /// Writing a property that has no setter is silently skipped.
            /// </summary>
            public void Set(object obj, object value)
            {
                if (Field != null) Field.SetValue(obj, value);
                else if (Property.CanWrite) Property.SetValue(obj, value, null);
            }
            public T GetAttribute<T>() where T : Attribute
            {
                // Attributes inherited from base members are included. Returns null when the
                // member has none.
                return (T)Attribute.GetCustomAttribute(Field != null ? (MemberInfo)Field : Property, typeof(T), true);
            }
            public T[] GetAttributes<T>() where T : Attribute
            {
                return (T[])Attribute.GetCustomAttributes(Field != null ? (MemberInfo)Field : Property, typeof(T), true);
            }
        }

        /// <summary>
        /// List keeps fields first, then properties, in reflection order. ByName matches exactly
        /// and ByNameIgnoreCase is the case-insensitive fallback; both hold outside names and C#
        /// names.
        /// </summary>
        public class TypeMembers
        {
            public List<Member> List = new List<Member>();
            public Dictionary<string, Member> ByName = new Dictionary<string, Member>();
            public Dictionary<string, Member> ByNameIgnoreCase = new Dictionary<string, Member>(StringComparer.OrdinalIgnoreCase);

            /// <summary> A member by outside name, then C# name, then either ignoring case. </summary>
            public Member Get(string name)
            {
                // Guards the lookups below, which would throw on a null key.
                if (name == null) return null;
                Member m;
                if (ByName.TryGetValue(name, out m)) return m;
                // The case-insensitive pass lets "error" find a member whose outside name is
                // "Error".
                if (ByNameIgnoreCase.TryGetValue(name, out m)) return m;
                return null;
            }
        }

        /// <summary>
        /// Shared by all threads and guarded by the lock below. Entries are never removed.
        /// </summary>
        static readonly Dictionary<Type, TypeMembers> cache = new Dictionary<Type, TypeMembers>();

        public static TypeMembers GetMembers(Type type)
        {
            TypeMembers members;
            // The whole build runs inside the lock, so no two threads build the same type at once,
            // and no reader sees a half-filled table.
            lock (cache)
            {
                if (cache.TryGetValue(type, out members)) return members;
                members = new TypeMembers();
                var seen = new HashSet<string>();
                // Fields are read before properties, so a property whose name a field already took
                // is skipped through seen.
                foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!seen.Add(f.Name)) continue;   // a field hidden with 'new': the most derived one comes first
                    members.List.Add(new Member { Name = f.Name, Type = f.FieldType, Field = f });
                }
                foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Indexers are skipped, and so are properties whose name is already taken.
                    if (p.GetIndexParameters().Length > 0 || !seen.Add(p.Name)) continue;
                    // Drops properties declared by engine types such as Component, so a
                    // component's own engine properties never become mapped members.
                    if (p.DeclaringType != null && (p.DeclaringType.Namespace ?? "").StartsWith("UnityEngine")) continue;
                    members.List.Add(new Member { Name = p.Name, Type = p.PropertyType, Property = p });
                }
                foreach (var m in members.List)
                {
                    var attr = m.GetAttribute<xFieldNameAttribute>();
                    // An attribute with an empty name falls back to the C# name.
                    m.FieldName = attr != null && !string.IsNullOrEmpty(attr.Name) ? attr.Name : m.Name;
                }
                // Outside names win over C# names that happen to be equal.
                // A name given by [xFieldName] wins over a member whose own name is that (RM_GetMessage "Count").
                foreach (var m in members.List.OrderBy(x => x.FieldName != x.Name)) { members.ByName[m.FieldName] = m; members.ByNameIgnoreCase[m.FieldName] = m; }
                // C# names are added only where no outside name already owns the key. Example:
                // ResultCode with [xFieldName("Error")] is found by both "Error" and "ResultCode".
                foreach (var m in members.List)
                {
                    if (!members.ByName.ContainsKey(m.Name)) members.ByName[m.Name] = m;
                    if (!members.ByNameIgnoreCase.ContainsKey(m.Name)) members.ByNameIgnoreCase[m.Name] = m;
                }
                // Stored only after both dictionaries are complete.
                cache[type] = members;
            }
            return members;
        }
        #endregion

        /// <summary> Reads a member by outside or C# name; null when there is none. </summary>
        public object this[string Name]
        {
            get
            {
                // Uses the runtime type, so a subclass's members are found through a base-typed
                // reference.
                var m = GetMembers(GetType()).Get(Name);
                return m == null || !m.CanRead ? null : m.Get(this);
            }
            set
            {
                var m = GetMembers(GetType()).Get(Name);
                // An unknown or read-only name is ignored. The value is converted to the member's
                // type, and the current value is passed so a nested object is filled in place.
                if (m != null && m.CanWrite) m.Set(this, ConvertTo(value, m.Type, m.Get(this)));
            }
        }

        /// <summary> The name of the constant (or enum member) of T whose value equals Value. </summary>
        public static string ConstName<T>(object Value)
        {
            var type = typeof(T);
            if (type.IsEnum)
            {
                // Value is read as a whole number first. A value with no named member, such as a
                // flags combination, falls back to the value's own text.
                var e = Enum.ToObject(type, xConvert.ToInt64(Value));
                return Enum.GetName(type, e) ?? xConvert.ToString(Value);
            }
            // Only public static const or readonly fields are searched. The first match in
            // reflection order wins, and the loose comparison lets the text "3" find a constant 3.
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (f.IsLiteral || f.IsInitOnly)
                    if (IsEqualValue(f.GetValue(null), Value)) return f.Name;
            }
            return null;
        }

        #region Comparing
        static bool IsNumber(object v)
        {
            // Bool and enums count as numbers, so true equals 1 and an enum equals its numeric
            // value.
            return v is int || v is long || v is short || v is byte || v is uint || v is ulong || v is float || v is double || v is decimal
                || v is xXorInt || v is xXorLong || v is xXorFloat || v is Enum || v is bool;
        }

        /// <summary>
        /// Loose equality for searches: numbers (xXor holders and enums included) compare as
        /// numbers, a number against a text compares with the text read as a number, anything
        /// else compares as text.
        /// </summary>
        public static bool IsEqualValue(object a, object b)
        {
            if (a == null || b == null)
            {
                // Two nulls are equal, and null also equals anything whose text is empty, such as
                // "".
                var s = a == null ? b : a;
                return s == null || xConvert.ToString(s, string.Empty).Length == 0;
            }
            if (IsNumber(a) || IsNumber(b))
            {
                // Text against an enum first compares with the member name, ignoring case: "set"
                // equals MODE.SET.
                if (!IsNumber(a) && a is Enum == false)
                {
                    var sa = xConvert.ToString(a);
                    if (b is Enum && string.Equals(sa, b.ToString(), StringComparison.OrdinalIgnoreCase)) return true;
                }
                if (!IsNumber(b))
                {
                    var sb = xConvert.ToString(b);
                    if (a is Enum && string.Equals(sb, a.ToString(), StringComparison.OrdinalIgnoreCase)) return true;
                }
                // Both sides are read as doubles with NaN as the fallback. NaN equals nothing, so
                // text that is not a number never equals a number: "abc" against 3 is false.
                return xConvert.ToDouble(a, double.NaN) == xConvert.ToDouble(b, double.NaN);
            }
            // Neither side is a number, so the two texts are compared with case-sensitive ordinal
            // equality.
            return string.Equals(xConvert.ToString(a), xConvert.ToString(b));
        }

        /// <summary>
        /// Every name and value pair must match. With no names at all, any non-null row matches. A
        /// missing value is compared as null, which matches empty fields.
        /// </summary>
        public static bool IsMatch(object row, string[] FieldNames, object[] Values)
        {
            if (row == null) return false;
            var members = GetMembers(row.GetType());
            for (int i = 0; i < FieldNames.Length; i++)
            {
                var m = members.Get(FieldNames[i]);
                // A name the row's type does not have fails the whole match.
                if (m == null || !m.CanRead) return false;
                if (!IsEqualValue(m.Get(row), Values != null && i < Values.Length ? Values[i] : null)) return false;
            }
            return true;
        }
        #endregion

        #region Converting
        static bool IsPlainValue(Type t)
        {
            // These types are converted directly by xConvert.ChangeType instead of being mapped
            // member by member. Nullable types are included.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(TimeSpan)
                || t == typeof(xXorInt) || t == typeof(xXorLong) || t == typeof(xXorFloat) || t == typeof(xXorString) || t == typeof(xUnityTestBoolean)
                || Nullable.GetUnderlyingType(t) != null;
        }

        /// <summary>
        /// Converts a value (plain value, xJsonData, JSON text or another object) to Type.
        /// Current is the member's present value, which objects are mapped into when it is set.
        /// </summary>
        public static object ConvertTo(object value, Type type, object current = null)
        {
            var json = value as xJsonData;
            // An attributes type given as a JSON string is unwrapped, so its text is parsed
            // further down.
            if (json != null && json.Value is string && typeof(xRemoteAttributes).IsAssignableFrom(type)) { value = json.Value; json = null; } // attributes as JSON text
            if (IsPlainValue(type))
            {
                // A JSON object or array bound for a plain type, usually string, becomes its JSON
                // text.
                if (json != null) value = json.IsObject || json.IsArray ? json.ToJson() : json.Value;
                return xConvert.ChangeType(value, type);
            }
            // Engine objects cannot be built from data, so the member keeps its present value.
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return current;
            if (type == typeof(xJsonData)) return json ?? (value is string ? xJson.Decode((string)value) : ToJsonData(value));
            if (type == typeof(object)) return json != null ? json.Value : value;
            // Null, or JSON null, gives a zeroed struct or null.
            if (value == null || (json != null && json.IsNull)) return type.IsValueType ? Activator.CreateInstance(type) : null;

            // Objects given as JSON text (also a JSON string value holding that text).
            if (json != null && json.IsString) { value = json.Value; json = null; }
            // Text is parsed as JSON. Text that does not parse leaves the current value unchanged.
            if (json == null && value is string)
            {
                if (typeof(xRemoteAttributes).IsAssignableFrom(type))
                    return NewAttributes(type, xJson.Decode((string)value));
                json = xJson.Decode((string)value);
                if (json == null) return current;
            }
            if (typeof(xRemoteAttributes).IsAssignableFrom(type))
            {
                // An attributes object built from a plain object goes through JSON, so its
                // constructor sees the same outside names.
                if (json == null) json = ToJsonData(value);
                return NewAttributes(type, json);
            }
            // Arrays and List<T> are both filled as a List<T> first. Arrays are then copied out at
            // the final length.
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                if (json != null)
                {
                    // A JSON object's values become items in order, and its keys are dropped.
                    if (json.IsArray) foreach (var item in json.Array) list.Add(ConvertTo(item, itemType));
                    else if (json.IsObject) foreach (var pair in json.Object) list.Add(ConvertTo(pair.Value, itemType));
                }
                else if (value is IEnumerable)
                    foreach (var item in (IEnumerable)value) list.Add(ConvertTo(item, itemType));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            // A value that already has the target type is returned as the same instance, not
            // copied.
            if (type.IsInstanceOfType(value) && json == null) return value;

            // Any other class: map into the present object or a new one.
            var target = current;
            // Reusing current updates an existing nested object in place. Otherwise a
            // parameterless constructor is needed, and without one the current value is kept.
            if (target == null)
            {
                try { target = Activator.CreateInstance(type); }
                catch (MissingMethodException) { return current; }
            }
            if (json != null) Mapping(json, target);
            else Mapping(value, target);
            return target;
        }
        #endregion

        /// <summary> A new attributes object of Type read from Json, through whichever constructor it has. </summary>
        static object NewAttributes(Type type, xJsonData json)
        {
            // Constructors are tried in order: (xJsonData), then (string) with the JSON text, then
            // a parameterless one followed by Mapping. Missing JSON becomes an empty object.
            if (json == null) json = new xJsonData();
            if (type.GetConstructor(new[] { typeof(xJsonData) }) != null) return Activator.CreateInstance(type, json);
            if (type.GetConstructor(new[] { typeof(string) }) != null) return Activator.CreateInstance(type, json.ToJson());
            var obj = Activator.CreateInstance(type);
            Mapping(json, obj);
            return obj;
        }

        #region Mapping
        /// <summary>
        /// Copies Src's members onto Dst's members of the same outside or C# name, converting
        /// values. Src may be an object, an xJsonData object or an IDictionary.
        /// </summary>
        public static void Mapping(object Src, object Dst)
        {
            if (Src == null || Dst == null) return;
            var json = Src as xJsonData;
            if (json != null) { MappingJson(json, Dst); return; }
            var dic = Src as IDictionary;
            // A dictionary's keys are turned into text and used as member names, each value going
            // through SetMember.
            if (dic != null && !(Src is xObject))
            {
                foreach (DictionaryEntry e in dic) SetMember(Dst, Convert.ToString(e.Key), e.Value);
                return;
            }
            var dstMembers = GetMembers(Dst.GetType());
            // For the same type, readable and writable members are copied without conversion, so
            // reference members end up shared by both objects.
            if (Src.GetType() == Dst.GetType())
            {
                foreach (var m in dstMembers.List)
                    if (m.CanRead && m.CanWrite) m.Set(Dst, m.Get(Src));
                return;
            }
            var srcMembers = GetMembers(Src.GetType());
            foreach (var m in dstMembers.List)
            {
                if (!m.CanWrite) continue;
                // Source members are searched by the target's outside name first, then by its C#
                // name, with the usual case-insensitive fallback.
                var s = srcMembers.Get(m.FieldName);
                if (s == null && m.FieldName != m.Name) s = srcMembers.Get(m.Name);
                if (s == null || !s.CanRead) continue;
                // The target's present value is passed on, so nested objects are merged into
                // rather than replaced.
                m.Set(Dst, ConvertTo(s.Get(Src), m.Type, m.CanRead ? m.Get(Dst) : null));
            }
        }

        static void MappingJson(xJsonData json, object Dst)
        {
            // Arrays and scalars carry no member names, so they map nothing.
            if (!json.IsObject) return;
            foreach (var pair in json.Object) SetMember(Dst, pair.Key, pair.Value);
        }

        /// <summary> Sets Dst's member named Name (outside or C# name); false when there is none. </summary>
        public static bool SetMember(object Dst, string Name, object Value)
        {
            var m = GetMembers(Dst.GetType()).Get(Name);
            if (m == null || !m.CanWrite) return false;
            // The present value lets ConvertTo fill a nested object in place.
            var current = m.CanRead ? m.Get(Dst) : null;
            m.Set(Dst, ConvertTo(Value, m.Type, current));
            // Runs after conversion: a string member marked [xLocalization] is overwritten with
            // the localized text of the raw key.
            if (Value is string && m.Type == typeof(string) && m.GetAttribute<xLocalizationAttribute>() != null)
                m.Set(Dst, xLocalization.Get((string)Value));
            return true;
        }

        /// <summary> An object's public members as JSON (outside names; nested objects and lists too). </summary>
        public static xJsonData ToJsonData(object value)
        {
            if (value == null) return new xJsonData((object)null);
            if (value is xJsonData) return (xJsonData)value;
            // Strings must be handled before the IEnumerable check below, or they would become
            // arrays of characters.
            if (value is string) return new xJsonData(value);
            if (value is bool) return new xJsonData(value);
            if (value is xXorString) return new xJsonData(((xXorString)value).Value);
            // All floating-point kinds are written as double, and enums and integer kinds as
            // Int64.
            if (value is float || value is double || value is decimal || value is xXorFloat) return new xJsonData(xConvert.ToDouble(value));
            if (value is Enum) return new xJsonData(xConvert.ToInt64(value));
            if (value is DateTime) return new xJsonData(xTime.TimeToString((DateTime)value));
            if (value.GetType().IsPrimitive || value is xXorInt || value is xXorLong) return new xJsonData(xConvert.ToInt64(value));
            // Dictionaries become JSON objects keyed by their keys' text. This check comes before
            // IEnumerable, which dictionaries also implement.
            if (value is IDictionary)
            {
                var obj = new xJsonData();
                foreach (DictionaryEntry e in (IDictionary)value) obj[Convert.ToString(e.Key)] = ToJsonData(e.Value);
                return obj;
            }
            if (value is IEnumerable)
            {
                var arr = new xJsonData(new List<xJsonData>());
                foreach (var item in (IEnumerable)value) arr.Add(ToJsonData(item));
                return arr;
            }
            // Engine objects are written only as their ToString text.
            if (value is UnityEngine.Object) return new xJsonData(value.ToString());
            var result = new xJsonData();
            foreach (var m in GetMembers(value.GetType()).List)
                if (m.CanRead && m.Field != null) result[m.FieldName] = ToJsonData(m.Get(value));
            return result;
        }
        #endregion
    }
}
