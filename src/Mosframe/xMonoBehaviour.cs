using System;
using System.Reflection;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// Base of the framework's and the game's components: a virtual Awake and Reset for
    /// subclasses to extend, and logging that names the component.
    /// </summary>
    public class xMonoBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Reset()
        {
        }

        string Prefix { get { return "[" + GetType().Name + "] "; } }

        public void Log(params object[] args) { xDebug.Log(Prefix + xDebug.ToText(args)); }
        public void Log(xDebug.eLogLevel level, params object[] args) { xDebug.Log(level, Prefix + xDebug.ToText(args)); }
        public void Warning(params object[] args) { xDebug.LogWarning(Prefix + xDebug.ToText(args)); }
        public void Error(params object[] args) { xDebug.LogError(Prefix + xDebug.ToText(args)); }
        /// <summary> Logs args as an error when Value is null (a check, not a stop). </summary>
        public void Assert(object Value, params object[] args) { if (Value == null) Error(args); }
        /// <summary> The name of the constant of T whose value equals Value (xObject.ConstName). </summary>
        public static string ConstName<T>(object Value) { return xObject.ConstName<T>(Value); }

        /// <summary>
        /// The value of the constant (or enum member) named Name in T, e.g.
        /// ConstValue&lt;RM_SetData.MODE&gt;("SET"); null when T has no such constant.
        /// </summary>
        public static object ConstValue<T>(string Name)
        {
            var type = typeof(T);
            if (type.IsEnum)
            {
                try { return Enum.Parse(type, Name, true); } catch (ArgumentException) { return null; }
            }
            var field = type.GetField(Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy);
            return field == null ? null : field.GetValue(null);
        }
    }
}
