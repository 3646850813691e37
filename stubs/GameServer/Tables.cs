// Stand-in for the game server's copy of the game tables: reads the same table files the client
// loads (Assets/Resources/Tables/<name>.txt, format of src/Mosframe/xUnityTable.cs: UTF-8, one row a
// line, cells separated by TAB, first line the column names, '#' lines and empty lines skipped,
// \t \n \\ escapes in cells). Resources root: env GAME_RESOURCES, else the first Assets/Resources
// found walking up from the current folder, then from the program's folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServerStandIn
{
    public class TableRow
    {
        public Dictionary<string, string> Cells = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary> The first of the named columns that the row has (empty text when none). </summary>
        public string S(params string[] names)
        {
            foreach (var n in names) { string v; if (Cells.TryGetValue(n, out v)) return v ?? string.Empty; }
            return string.Empty;
        }

        public long L(params string[] names)
        {
            var s = S(names);
            long l; double d;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (long)d;
            if (bool.TryParse(s, out bool b)) return b ? 1 : 0;
            return 0;
        }

        /// <summary> An enum column read as a number: a number, or a name looked up in Names. </summary>
        public long E(string column, params string[] names)
        {
            var s = S(column).Trim();
            long l;
            if (long.TryParse(s, out l)) return l;
            for (int i = 0; i < names.Length; i++) if (string.Equals(names[i], s, StringComparison.OrdinalIgnoreCase)) return i;
            return 0;
        }
    }

    public class Tables
    {
        public string Root { get; private set; }
        readonly Dictionary<string, List<TableRow>> cache = new Dictionary<string, List<TableRow>>(StringComparer.OrdinalIgnoreCase);

        public Tables(string resourcesDir = null)
        {
            Root = resourcesDir;
            if (string.IsNullOrEmpty(Root)) Root = Environment.GetEnvironmentVariable("GAME_RESOURCES");
            if (string.IsNullOrEmpty(Root)) Root = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory);
        }

        static string FindUp(string dir)
        {
            for (var d = dir; !string.IsNullOrEmpty(d); d = Path.GetDirectoryName(d))
            {
                var p = Path.Combine(d, "Assets", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        /// <summary> The rows of table Name (e.g. "CT_CardInfos"); empty when the file is missing. </summary>
        public List<TableRow> Get(string name)
        {
            List<TableRow> rows;
            if (cache.TryGetValue(name, out rows)) return rows;
            rows = new List<TableRow>();
            cache[name] = rows;
            if (Root == null) return rows;
            var path = Path.Combine(Root, "Tables", name + ".txt");
            if (!File.Exists(path))
            {
                var alt = Directory.Exists(Path.Combine(Root, "Tables"))
                    ? Directory.GetFiles(Path.Combine(Root, "Tables"), "*.txt").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    : null;
                if (alt == null) return rows;
                path = alt;
            }
            string[] header = null;
            foreach (var raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                var line = raw.TrimEnd('\r');
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var cells = line.Split('\t');
                if (header == null) { header = cells.Select(c => c.Trim().TrimStart('\uFEFF')).ToArray(); continue; }
                var row = new TableRow();
                for (int i = 0; i < header.Length && i < cells.Length; i++) row.Cells[header[i]] = Unescape(cells[i]);
                rows.Add(row);
            }
            return rows;
        }

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public TableRow Find(string table, string column, long value)
        {
            return Get(table).FirstOrDefault(r => r.L(column) == value);
        }

        public IEnumerable<TableRow> FindAll(string table, string column, long value)
        {
            return Get(table).Where(r => r.L(column) == value);
        }

        // Table.Enumerations names by value, for enum columns written by name.
        public static readonly string[] ItemTypeNames = { "None", "Main", "Support", "Elemental", "Artifact", "Material", "Craft", "ItemCard", "Max" };
        public static readonly string[] RewardTypeNames = { "None", "Card", "Cash", "Karma", "Fame", "Exp", "Item", "LuckyBox", "SelectBox", "CollectCoin", "Dina", "Title", "Max" };
        public static readonly string[] HolyNames = { "None", "Odius", "Tirsha", "Toninure", "Feisis", "Setinel", "Max" };
    }
}
