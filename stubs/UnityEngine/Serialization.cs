// Unity stand-in: what Unity's serializer does for Instantiate: copies the serialized fields (public or [SerializeField],
// of serializable types) from the original to the clone, pointing references inside the copied hierarchy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies an object's serialized fields onto another, recursing into arrays, Lists and
    /// serializable classes and swapping each Object reference for its entry in the map.
    /// SerializedFields caches each type's field list, base classes first.
    /// </summary>
    internal static class Serialization
    {
        static readonly object NoCopy = new object();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || IsEngineType(f.DeclaringType) || f.IsDefined(typeof(SerializeField), true);
        }
        /// <summary>Serialized fields of a type, base classes first, stopping at the engine's own base classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (cache.TryGetValue(type, out var r)) return r;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(Transform); t = t.BaseType) chain.Insert(0, t);
            var l = new List<FieldInfo>();
            foreach (var t in chain) foreach (var f in t.GetFields(Fields)) if (IsSerialized(f)) l.Add(f);
            return cache[type] = l.ToArray();
        }
        internal static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
                if (!ReferenceEquals(v, NoCopy)) f.SetValue(dst, v);
            }
        }
        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
            || (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t));

        static object CopyValue(object v, Type ft, Dictionary<Object, Object> map, int depth)
        {
            if (!Serializable(ft)) return NoCopy;
            // Unity's serializer never leaves an array or a List of a serialized field null: it is empty.
            if (v == null && ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (v == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (v == null) return null;
            if (v is Object uo) return map != null && map.TryGetValue(uo, out var m) ? m : uo;
            if (ft.IsValueType || v is string) return v;
            if (depth > 7) return NoCopy;
            if (ft.IsArray)
            {
                var a = (Array)v; var et = ft.GetElementType();
                var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), et, map, depth + 1); n.SetValue(ReferenceEquals(e, NoCopy) ? null : e, i); }
                return n;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = ft.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(ft);
                foreach (var x in (IList)v) { var e = CopyValue(x, et, map, depth + 1); n.Add(ReferenceEquals(e, NoCopy) ? null : e); }
                return n;
            }
            // The copy keeps the value's runtime type. Unity's serializer, without
            // SerializeReference, stores a field as its declared type, so it gives back a subclass
            // instance as the base class.
            var t = v.GetType();
            if (!Serializable(t)) return NoCopy;
            var o = New(t);
            CopyFields(v, o, map, depth + 1);
            return o;
        }
        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }
}
