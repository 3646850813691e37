// Table files (the loader of every xUnityTable and xUnityObjectTable):
//   Assets/Resources/<TablePath><table name>.txt, read through Resources.Load<TextAsset>;
//   TablePath comes from the xUnityTableManager ("Tables/" by default), the table name is the
//   table object's name (TableManager names each table object after its file), or the
//   component's TableFile when that is set (a resource path without extension).
//   UTF-8 text, one line a row, cells separated by TAB. The first line names the columns: a
//   row class's C# field name or its [xFieldName]. Lines that are empty or start with '#' are
//   skipped. In a cell, \t \n \\ stand for tab, newline, backslash. Values: numbers in
//   invariant form, enums by name or number, bools true/false (or 1/0), times
//   "yyyy-MM-dd HH:mm:ss"; an [xLocalization] column holds a language key. Columns the row
//   class lacks are kept only as text (GetValue); fields without a column keep their default.
//   Row key (xUnityObjectTable): the first column's value as a whole number; a row whose first
//   cell is not a number, or repeats a key, gets the next free key after the largest one.
//   Plain xUnityTable rows are numbered 0, 1, 2... in file order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// A table of text cells loaded from a tab-separated file (format above): rows by number,
    /// cells by column name.
    /// </summary>
    public class xUnityTable : xMonoBehaviour
    {
        [Tooltip("Resource path of the table file without extension; empty = TablePath + object name")]
        public string TableFile;

        [NonSerialized] public string[] Columns = new string[0];
        [NonSerialized] public bool IsLoaded;
        [NonSerialized] bool loadTried;
        readonly SortedDictionary<int, Dictionary<string, xXorString>> rows = new SortedDictionary<int, Dictionary<string, xXorString>>();
        readonly List<Dictionary<string, xXorString>> nodes = new List<Dictionary<string, xXorString>>();

        /// <summary> Row number to (column name to cell). </summary>
        public SortedDictionary<int, Dictionary<string, xXorString>> Table { get { EnsureLoaded(); return rows; } }

        /// <summary> The rows in file order. </summary>
        public List<Dictionary<string, xXorString>> XmlNodes { get { EnsureLoaded(); return nodes; } }

        public bool ContainsKey(int Row, string Column)
        {
            Dictionary<string, xXorString> row;
            return Table.TryGetValue(Row, out row) && row.ContainsKey(Column);
        }

        public string GetValue(int Row, string Column)
        {
            Dictionary<string, xXorString> row;
            xXorString cell;
            if (Table.TryGetValue(Row, out row) && row.TryGetValue(Column, out cell)) return cell;
            return string.Empty;
        }

        /// <summary>
        /// The resource paths the table file is looked for at, in order: TableFile, then
        /// TablePath + the object's name, then TablePath + the class name.
        /// </summary>
        protected virtual IEnumerable<string> CandidatePaths()
        {
            if (!string.IsNullOrEmpty(TableFile)) yield return TableFile;
            var objectName = name ?? string.Empty;
            int clone = objectName.IndexOf("(Clone)", StringComparison.Ordinal);
            if (clone >= 0) objectName = objectName.Substring(0, clone).Trim();
            if (objectName.Length > 0) yield return xUnityTableManager.CurrentTablePath + objectName;
            yield return xUnityTableManager.CurrentTablePath + GetType().Name;
        }

        /// <summary> Loads the file once, on first use of the table. </summary>
        protected void EnsureLoaded()
        {
            if (IsLoaded || loadTried) return;
            loadTried = true;
            Load();
        }

        /// <summary> Loads the table file; false when it is missing. </summary>
        public bool Load()
        {
            loadTried = true;
            foreach (var path in CandidatePaths())
            {
                var asset = Resources.Load<TextAsset>(path);
                if (asset == null) continue;
                LoadText(asset.text);
                return true;
            }
            return false;
        }

        /// <summary> Reads table text (format at the top of this file), replacing what was loaded. </summary>
        public void LoadText(string text)
        {
            loadTried = true;
            IsLoaded = true;
            rows.Clear();
            nodes.Clear();
            Columns = new string[0];
            var data = new List<string[]>();
            foreach (var rawLine in (text ?? string.Empty).Split('\n'))
            {
                var line = rawLine.TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#' || line.Trim().Length == 0) continue;
                if (line[0] == '\uFEFF') line = line.Substring(1);
                var cells = line.Split('\t');
                for (int i = 0; i < cells.Length; i++) cells[i] = Unescape(cells[i]);
                if (Columns.Length == 0)
                {
                    for (int i = 0; i < cells.Length; i++) cells[i] = cells[i].Trim();
                    Columns = cells;
                    continue;
                }
                var row = new Dictionary<string, xXorString>();
                for (int i = 0; i < Columns.Length; i++) row[Columns[i]] = i < cells.Length ? cells[i] : string.Empty;
                rows[nodes.Count] = row;
                nodes.Add(row);
                data.Add(cells);
            }
            OnLoadRows(Columns, data);
        }

        /// <summary> Called after the text is read; object tables build their rows here. </summary>
        protected virtual void OnLoadRows(string[] columns, List<string[]> cells)
        {
        }

        static string Unescape(string cell)
        {
            if (cell.IndexOf('\\') < 0) return cell;
            var sb = new System.Text.StringBuilder(cell.Length);
            for (int i = 0; i < cell.Length; i++)
            {
                char c = cell[i];
                if (c == '\\' && i + 1 < cell.Length)
                {
                    char n = cell[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
