using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mosframe
{
    /// <summary>
    /// Result codes and their messages. The code table (CodeTable, a plain xUnityTable, e.g.
    /// CT_errormessageinfos) has one row per (controller, method, code) with the columns
    /// "controller", "method", "code", "message" (MessageName) and any others the game reads
    /// (title, NPC, action). A row with an empty controller or method applies to all of them.
    /// </summary>
    public class xResultCode : xMonoBehaviour
    {
        public const int SUCCESS = 0;

        public static xResultCode I;

        public xUnityTable CodeTable;
        public string ControllerName = "controller";
        public string MethodName = "method";
        public string CodeName = "code";
        public string MessageName = "message";

        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        Dictionary<string, xXorString> FindRow(string Controller, string Method, int Code)
        {
            if (CodeTable == null) return null;
            Dictionary<string, xXorString> best = null;
            int bestScore = -1;
            foreach (var row in CodeTable.XmlNodes)
            {
                if (xConvert.ToInt64(Cell(row, CodeName), long.MinValue) != Code) continue;
                var c = Cell(row, ControllerName);
                var m = Cell(row, MethodName);
                if (c.Length > 0 && !string.Equals(c, Controller, StringComparison.OrdinalIgnoreCase)) continue;
                if (m.Length > 0 && !string.Equals(m, Method, StringComparison.OrdinalIgnoreCase)) continue;
                int score = (c.Length > 0 ? 2 : 0) + (m.Length > 0 ? 1 : 0);
                if (score > bestScore) { best = row; bestScore = score; }
            }
            return best;
        }

        static string Cell(Dictionary<string, xXorString> row, string column)
        {
            xXorString v;
            return column != null && row.TryGetValue(column, out v) ? v.Value.Trim() : string.Empty;
        }

        /// <summary> A copy of the code's row for this call, or null when the table has none. </summary>
        public Dictionary<string, xXorString> GetResultInfo(string Controller, string Method, int Code)
        {
            var row = FindRow(Controller, Method, Code);
            return row == null ? null : new Dictionary<string, xXorString>(row);
        }

        /// <summary> The row's message, or the code's name and number when there is no row. </summary>
        public string GetMessage(string Controller, string Method, int Code)
        {
            var row = FindRow(Controller, Method, Code);
            var text = row == null ? string.Empty : Cell(row, MessageName);
            return text.Length > 0 ? text : GetCodeName(Code) + "(" + Code + ")";
        }

        /// <summary> The message of the row whose controller, method and code are ColumnValues[0..2]. </summary>
        public string GetMessage(xXorString[] ColumnValues)
        {
            if (ColumnValues == null || ColumnValues.Length < 3) return string.Empty;
            return GetMessage(ColumnValues[0], ColumnValues[1], xConvert.ToInt32(ColumnValues[2].Value));
        }

        /// <summary> The name of the int constant of this class (or its subclass) with value Code. </summary>
        public string GetCodeName(int Code)
        {
            foreach (var f in GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                if (f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetValue(null) == Code) return f.Name;
            return "RESULT";
        }
    }
}
