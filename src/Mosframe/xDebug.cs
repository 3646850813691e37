/*
 * Formats arguments into one space-separated line and writes it to the Unity console, filtered by
 * a global minimum level for the leveled overloads. The StackFrame helpers let callers print their
 * own class or method name.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Mosframe
{
    /// <summary>
    /// Logging through UnityEngine.Debug with a level and the caller's name. Log(level, depth, ...)
    /// and Log(level, ...) print when level &gt;= LogLevel; plain Log always prints.
    /// </summary>
    public static class xDebug
    {
        /// <summary>
        /// Levels compare by their numbers. With the default LogLevel of Info, Everything messages
        /// are dropped; setting RELEASE hides every leveled message below 10.
        /// </summary>
        public enum eLogLevel
        {
            Everything  = 0,
            Info        = 1,
            Warning     = 5,
            EveryActive = 8,
            Last        = 9,
            RELEASE     = 10,
        }

        public static eLogLevel LogLevel = eLogLevel.Info;
        /// <summary> Extra stack depth added to names the log prints. </summary>
        public static int sDepth = 0;

        public static string ThisClassName(int depth = 1)
        {
            // Depth 1 is the frame that called this method, and false skips the file and line
            // lookup. A frame with no method gives an empty string.
            var method = new StackFrame(depth, false).GetMethod();
            return method == null || method.DeclaringType == null ? string.Empty : method.DeclaringType.Name;
        }

        public static string ThisMethodName(int depth = 1)
        {
            var method = new StackFrame(depth, false).GetMethod();
            return method == null ? string.Empty : method.Name;
        }

        public static string ToText(object[] args)
        {
            if (args == null) return "null";
            var sb = new StringBuilder();
            foreach (var a in args)
            {
                if (sb.Length > 0) sb.Append(' ');
                // Null entries print as "null": ("hp", null, 3) gives "hp null 3".
                sb.Append(a == null ? "null" : a.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Ignores LogLevel.
        /// </summary>
        public static void Log(params object[] args) { UnityEngine.Debug.Log(ToText(args)); }
        public static void Log(eLogLevel level, params object[] args) { if (level >= LogLevel) UnityEngine.Debug.Log(ToText(args)); }
        public static void Log(eLogLevel level, int depth, params object[] args) { if (level >= LogLevel) UnityEngine.Debug.Log(ToText(args)); }
        public static void LogWarning(params object[] args) { UnityEngine.Debug.LogWarning(ToText(args)); }
        public static void LogError(params object[] args) { UnityEngine.Debug.LogError(ToText(args)); }
    }
}
