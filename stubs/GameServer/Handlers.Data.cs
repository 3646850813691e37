// Stand-in for the game server's generic data service: getdata/setdata over each account's rows
// (Type, Name, Idx, Count, Attribute), level-up, holy choice, and the records that achievements,
// collections, quests and trophies leave (setachievement, setcollection, setquest, settrophy,
// setcollectioncoin, getlog, dellog).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class GameServer
    {
        // setdata operations (RM_SetData.OPERATION).
        const int OP_SET = 1, OP_ADD = 2, OP_DEL = 4, OP_COUNT_SET = 11, OP_COUNT_ADD = 12, OP_COUNT_SUB = 13, OP_ATTR_SET = 21;

        static JsonArray Rows(JsonObject reply)
        {
            var rows = reply["Rows"] as JsonArray;
            if (rows == null) { rows = new JsonArray(); reply["Rows"] = rows; }
            return rows;
        }

        static long ToLong(string s) { long l; return long.TryParse(s, out l) ? l : 0; }
        static long UnixSeconds(DateTime t) { return (long)(t.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds; }
        static long UnixMs(DateTime t) { return (long)(t.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds; }

        /// <summary> A reply row (RM_Data.Row) for a data row. </summary>
        public static JsonObject RowJson(DataRow d, string target = "data", int op = 0, long mid = 0, int subError = 0)
        {
            return new JsonObject
            {
                ["Idx"] = d.Idx,
                ["SubError"] = subError,
                ["Operration"] = op,
                ["Target"] = target,
                ["Type"] = d.Type,
                ["Name"] = d.Name,
                ["Count"] = d.Count,
                ["OldCount"] = d.OldCount,
                ["Created"] = Json.Time(d.Created),
                ["Modified"] = Json.Time(d.Modified),
                ["Attribute"] = d.Attribute ?? string.Empty,
                ["MID"] = mid,
            };
        }

        DataRow NewRow(Account a, string type, string name, long count, string attribute = "")
        {
            var d = new DataRow
            {
                Idx = State.NewIdx(), Type = type ?? string.Empty, Name = name ?? string.Empty, Count = count, OldCount = 0,
                Attribute = attribute ?? string.Empty, Created = DateTime.Now, Modified = DateTime.Now,
            };
            a.Rows.Add(d);
            return d;
        }

        /// <summary> Sets Type/Name's count (the row is made when missing) and adds its reply row. </summary>
        DataRow SetCount(Account a, string type, string name, long value, JsonArray rows = null)
        {
            var d = a.Find(type, name) ?? NewRow(a, type, name, 0);
            d.OldCount = d.Count;
            d.Count = value;
            d.Modified = DateTime.Now;
            if (rows != null) rows.Add(RowJson(d, "data", OP_COUNT_SET, a.MID));
            return d;
        }

        DataRow AddCount(Account a, string type, string name, long delta, JsonArray rows = null)
        {
            var d = a.Find(type, name);
            return SetCount(a, type, name, (d == null ? 0 : d.Count) + delta, rows);
        }

        long Char(Account a, string name) { return a.Value("character", name); }

        // ---------------------------------------------------------------- registration
        void RegisterData()
        {
            On("getdata", GetData);
            On("setdata", SetData);
            On("setlevel", SetLevel);
            On("setholy", SetHoly);
            // The trophy row: Count = the active trophy (0 none), Attribute = exp per trophy ID
            // ("1", "101", "201", "301", "401"; RO_TrophyExp), which won battles raise.
            On("settrophy", (q, r) =>
            {
                long id = q.PL("TrophyID");
                if (id < 0) return 10201;
                SetCount(q.Account, "character", "trophy", id, Rows(r));
                return 0;
            });
            On("setachievement", (q, r) => Complete(q, r, "clearachievement", "AchievementID", "CT_AchievementInfos", "AchievementID"));
            On("setcollection", (q, r) => Complete(q, r, "clearcollectiont", "CollectionID", "CT_CollectionInfos", "CollectionID"));
            On("setquest", (q, r) => Complete(q, r, "clearquest", "QuestID", "CT_QuestInfos", "QuestID"));
            On("setcollectioncoin", SetCollectionCoin);
            On("getlog", GetLog);
            On("dellog", DelLog);
            On("setlog", (q, r) => 0);
        }

        // ---------------------------------------------------------------- getdata
        /// <summary>
        /// Rows of account MID (0 or missing = the caller): per item Category 1 all, 2 by Type,
        /// 3 by Type and Name (a Name given with 2 narrows it too; "deck" by Type alone leaves the
        /// arena deck "battle" out), 4 by Idx; an item without Category or Type gives every row.
        /// </summary>
        int GetData(Request q, JsonObject r)
        {
            long mid = q.PL("MID");
            var a = mid > 0 ? State.ByMID(mid) : q.Account;
            if (a == null) return 10212;
            r["MID"] = a.MID;
            var rows = Rows(r);
            var sent = new HashSet<long>();
            var items = q.Items.Count > 0 ? q.Items : new List<JsonObject> { new JsonObject() };
            foreach (var item in items)
            {
                long cat = Json.Long(item["Category"]);
                var type = Json.Str(item["Type"]);
                var name = Json.Str(item["Name"]);
                long idx = Json.Long(item["Idx"]);
                IEnumerable<DataRow> found;
                if (cat == 4 && idx > 0) found = a.Rows.Where(d => d.Idx == idx);
                else if (cat == 4) found = Enumerable.Empty<DataRow>();
                else if (type == null || cat == 1) found = a.Rows;
                else if (name != null) found = a.Rows.Where(d => Eq(d.Type, type) && Eq(d.Name, name));
                else found = a.Rows.Where(d => Eq(d.Type, type));
                if (cat == 2 && Eq(type, "deck") && name == null) found = found.Where(d => !Eq(d.Name, "battle"));
                foreach (var d in found.ToList())
                    if (sent.Add(d.Idx)) rows.Add(RowJson(d, "data", 0, a.MID));
            }
            return 0;
        }

        static bool Eq(string x, string y) { return string.Equals(x ?? string.Empty, y ?? string.Empty, StringComparison.OrdinalIgnoreCase); }

        // ---------------------------------------------------------------- setdata
        /// <summary>
        /// One sub-result per item (SubError 0 or a code): 1 set, 2 add (a card or deck by
        /// ID is a new row; an existing Idx is set), 4 delete, 11 count set, 12 count add,
        /// 13 count subtract (refused below zero), 21 attribute set. A row is found by Idx,
        /// else by Type and Name.
        /// </summary>
        int SetData(Request q, JsonObject r)
        {
            var a = q.Account;
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                int op = (int)Json.Long(item["Operration"]);
                // Callers also pass enum values as the mode (e.g. MomeontumApplyType): set the count.
                if (op != OP_SET && op != OP_ADD && op != OP_DEL && op != OP_COUNT_ADD && op != OP_COUNT_SUB && op != OP_ATTR_SET) op = OP_COUNT_SET;
                var type = Json.Str(item["Type"]);
                var name = Json.Str(item["Name"]);
                long idx = Json.Long(item["Idx"]);
                bool hasCount = item["Count"] != null;
                long count = Json.Long(item["Count"]);
                var attr = item["Attribute"] != null ? Json.Str(item["Attribute"]) : null;
                var d = a.Find(idx);
                if (d == null && type != null && name != null && !(op == OP_ADD && Eq(type, "card"))) d = a.Find(type, name);
                var now = DateTime.Now;
                switch (op)
                {
                    case OP_DEL:
                        if (d == null) { rows.Add(SubError(item, op, 10212)); continue; }
                        a.Rows.Remove(d);
                        rows.Add(RowJson(d, "del", op, a.MID));
                        continue;
                }
                if (d == null)
                {
                    if (type == null || (name == null && idx > 0 && op != OP_SET && op != OP_ADD)) { rows.Add(SubError(item, op, 10212)); continue; }
                    if (Eq(type, "card") && a.OfType("card").Count() >= Math.Max(1, Char(a, "cardbox")))
                    { rows.Add(SubError(item, op, 10216)); continue; }
                    d = NewRow(a, type, name ?? string.Empty, 0);
                    d.OldCount = 0;
                    if (op == OP_COUNT_SUB) { a.Rows.Remove(d); rows.Add(SubError(item, op, 10216)); continue; }
                    if (op == OP_ADD || op == OP_SET || op == OP_COUNT_SET) d.Count = count;
                    else if (op == OP_COUNT_ADD) d.Count = count;
                    if (attr != null) d.Attribute = attr;
                    rows.Add(RowJson(d, "data", op, a.MID));
                    continue;
                }
                long before = d.Count;
                switch (op)
                {
                    case OP_SET:
                    case OP_ADD:
                    case OP_COUNT_SET:
                        if (hasCount) d.Count = count;
                        break;
                    case OP_COUNT_ADD:
                        d.Count += count;
                        break;
                    case OP_COUNT_SUB:
                        if (d.Count < count) { rows.Add(RowJson(d, "data", op, a.MID, 10216)); continue; }
                        d.Count -= count;
                        break;
                }
                if (attr != null && (op == OP_SET || op == OP_ADD || op == OP_ATTR_SET)) d.Attribute = attr;
                if (name != null && op == OP_SET && Eq(d.Type, "deck")) d.Name = name;
                d.OldCount = before;
                d.Modified = now;
                rows.Add(RowJson(d, "data", op, a.MID));
                if (Eq(d.Type, "character") && Eq(d.Name, "exp") && d.Count != before) LevelFromExp(a, rows);
            }
            return 0;
        }

        static JsonObject SubError(JsonObject item, int op, int code)
        {
            return new JsonObject
            {
                ["Idx"] = Json.Long(item["Idx"]),
                ["SubError"] = code,
                ["Operration"] = op,
                ["Target"] = "data",
                ["Type"] = Json.Str(item["Type"]) ?? string.Empty,
                ["Name"] = Json.Str(item["Name"]) ?? string.Empty,
            };
        }

        // ---------------------------------------------------------------- levels
        TableRow LevelRow(int level) { return Tables.Find("CT_CharExpInfos", "Lv", level); }

        /// <summary> The level that total exp reaches in CT_CharExpInfos (0 when the table is missing). </summary>
        int LevelForExp(long exp)
        {
            int best = 0;
            foreach (var row in Tables.Get("CT_CharExpInfos"))
                if (row.L("TotalExp") <= exp && row.L("Lv") > best) best = (int)row.L("Lv");
            return best;
        }

        void LevelFromExp(Account a, JsonArray rows)
        {
            int lv = LevelForExp(Char(a, "exp"));
            if (lv > Char(a, "level")) LevelUp(a, Char(a, "level"), lv, rows);
        }

        /// <summary> setlevel: level 1 for a new character, else the level the exp reaches (at least one up); Ki refilled. </summary>
        int SetLevel(Request q, JsonObject r)
        {
            var a = q.Account;
            long lv = Char(a, "level");
            long target = lv < 1 ? 1 : Math.Max(lv, LevelForExp(Char(a, "exp")));
            if (Tables.Get("CT_CharExpInfos").Count == 0 && lv >= 1) target = lv + 1;
            LevelUp(a, lv, target, Rows(r));
            return 0;
        }

        /// <summary> The level target reached from lv (CT_CharExpInfos): Ki refilled to its total, the card box raised to its size, its reward once the level rose. </summary>
        void LevelUp(Account a, long lv, long target, JsonArray rows)
        {
            if (target > lv) SetCount(a, "character", "level", target, rows);
            var info = LevelRow((int)target);
            if (info != null)
            {
                if (info.L("TotalKi") > 0) SetCount(a, "character", "ki", info.L("TotalKi"), rows);
                if (info.L("CardInven") > 0 && Char(a, "cardbox") < info.L("CardInven")) SetCount(a, "character", "cardbox", info.L("CardInven"), rows);
                if (target > lv && info.L("RewardID") > 0) GiveReward(a, info.L("RewardID"), rows);
            }
            AddLog(a, "levelup", target.ToString(), target);
        }

        // ---------------------------------------------------------------- holy
        /// <summary> setholy: stores the holy and gives its cards (CT_HolyInfos RewardID/CardID, topped up so a first deck can be built). </summary>
        int SetHoly(Request q, JsonObject r)
        {
            var a = q.Account;
            var rows = Rows(r);
            long holy = q.PL("HolyID");
            if (holy <= 0 || holy >= 6) return 10201;
            var info = Tables.Get("CT_HolyInfos").FirstOrDefault(t => t.E("HolyID", Tables.HolyNames) == holy);
            bool first = Char(a, "holy") < 1;
            SetCount(a, "character", "holy", holy, rows);
            if (!first) return 0;
            if (info != null)
            {
                if (info.L("RewardID") > 0) GiveReward(a, info.L("RewardID"), rows);
                if (info.L("CardID") > 0 && !a.OfType("card").Any(c => ToLong(c.Name) == info.L("CardID"))) GiveCard(a, info.L("CardID"), 0, rows);
            }
            // A first deck needs an elemental, an artifact and a main card (sslProcess.ReadDeckList).
            foreach (long kind in new long[] { 3, 4, 1, 1, 1, 2 })
            {
                int need = kind == 1 ? 3 : 1;
                if (CardsOfKind(a, kind) >= need) continue;
                var pick = Tables.Get("CT_CardInfos")
                    .Where(c => c.E("ItemType", Tables.ItemTypeNames) == kind && c.L("CardID") > 0)
                    .OrderBy(c => c.E("HolyID", Tables.HolyNames) == holy ? 0 : 1).ThenBy(c => c.L("Grade")).ThenBy(c => c.L("CardID"))
                    .Where(c => !a.OfType("card").Any(o => ToLong(o.Name) == c.L("CardID")))
                    .FirstOrDefault();
                if (pick != null) GiveCard(a, pick.L("CardID"), 0, rows);
            }
            return 0;
        }

        int CardsOfKind(Account a, long kind)
        {
            int n = 0;
            foreach (var c in a.OfType("card"))
            {
                var info = Tables.Find("CT_CardInfos", "CardID", ToLong(c.Name));
                if (info != null && info.E("ItemType", Tables.ItemTypeNames) == kind) n++;
            }
            return n;
        }

        // ---------------------------------------------------------------- giving
        DataRow GiveCard(Account a, long cardID, int rank, JsonArray rows)
        {
            var d = NewRow(a, "card", cardID.ToString(), 1, new JsonObject { ["Rank"] = rank, ["Lock"] = 0, ["Exp"] = 0 }.ToJsonString(Json.Options));
            if (rows != null) rows.Add(RowJson(d, "data", OP_ADD, a.MID));
            AddCount(a, "cardrecord", cardID.ToString(), 1, rows);
            return d;
        }

        DataRow GiveItem(Account a, long itemID, long count, JsonArray rows)
        {
            return AddCount(a, "item", itemID.ToString(), count, rows);
        }

        /// <summary> Gives one entry: a card, an item, or a currency kept on the character. </summary>
        void Give(Account a, RewardEntry e, JsonArray rows)
        {
            switch ((e.Kind ?? string.Empty).ToLowerInvariant())
            {
                case "card": for (int i = 0; i < Math.Max(1, e.Count); i++) GiveCard(a, e.ID, e.Rank, rows); break;
                case "item": GiveItem(a, e.ID, Math.Max(1, e.Count), rows); break;
                case "exp":
                    AddCount(a, "character", "exp", e.Count, rows);
                    LevelFromExp(a, rows);
                    break;
                case "collectcoin": AddRank(a, "COIN", "ALL", e.Count); AddRank(a, "COIN", "FIRST", e.Count); break;
                case "title": AddCount(a, "title", e.ID.ToString(), 1, rows); break;
                case "luckybox":
                case "selectbox":
                    foreach (var x in LuckyBox(e.ID)) Give(a, x, rows);
                    break;
                default:
                    if (!string.IsNullOrEmpty(e.Kind)) AddCount(a, "character", e.Kind.ToLowerInvariant(), e.Count, rows);
                    break;
            }
        }

        /// <summary> The entries of reward group RewardID in CT_RewardInfos. </summary>
        public List<RewardEntry> RewardEntries(long rewardID)
        {
            var list = new List<RewardEntry>();
            foreach (var row in Tables.Get("CT_RewardInfos").Where(t => t.L("RewardlID", "RewardID") == rewardID).OrderBy(t => t.L("OrderNum")))
            {
                var kind = RewardKind(row.E("RewardType", Tables.RewardTypeNames));
                if (kind == null) continue;
                list.Add(new RewardEntry { Kind = kind, ID = row.L("RefID"), Count = row.L("Value") });
            }
            return list;
        }

        /// <summary> RewardType (Table.Enumerations) to the row it changes. </summary>
        static string RewardKind(long rewardType)
        {
            switch (rewardType)
            {
                case 1: return "card";
                case 2: return "cash";
                case 3: return "karma";
                case 4: return "fame";
                case 5: return "exp";
                case 6: return "item";
                case 7: return "luckybox";
                case 8: return "selectbox";
                case 9: return "collectcoin";
                case 10: return "dina";
                case 11: return "title";
            }
            return null;
        }

        void GiveReward(Account a, long rewardID, JsonArray rows)
        {
            foreach (var e in RewardEntries(rewardID)) Give(a, e, rows);
        }

        /// <summary> One roll of a lucky box: a CT_LuckyBoxInfos row of the box, drawn by ProbWeight. </summary>
        List<RewardEntry> LuckyBox(long boxID)
        {
            var list = new List<RewardEntry>();
            var rows = Tables.Get("CT_LuckyBoxInfos").Where(t => t.L("LuckyBoxID") == boxID).ToList();
            if (rows.Count == 0) return list;
            var pick = Weighted(rows, t => Math.Max(0, t.L("ProbWeight")));
            var kind = RewardKind(pick.E("RewardType", Tables.RewardTypeNames)) ?? "item";
            list.Add(new RewardEntry { Kind = kind, ID = pick.L("RewardItemID"), Count = Math.Max(1, pick.L("Value")) });
            return list;
        }

        /// <summary> A row drawn with System.Random, weighted (all weights 0 = uniform). </summary>
        T Weighted<T>(IList<T> rows, Func<T, long> weight)
        {
            long total = rows.Sum(weight);
            if (total <= 0) return rows[Random.Next(rows.Count)];
            long roll = (long)(Random.NextDouble() * total);
            foreach (var row in rows)
            {
                roll -= weight(row);
                if (roll < 0) return row;
            }
            return rows[rows.Count - 1];
        }

        // ---------------------------------------------------------------- completions and logs
        /// <summary> Records a completion once (log Type, Name = the ID; 10215 the second time) and gives the table row's reward and title. </summary>
        int Complete(Request q, JsonObject r, string logType, string param, string table, string idColumn)
        {
            var a = q.Account;
            var id = q.P(param);
            if (string.IsNullOrEmpty(id)) return 10201;
            if (a.Logs.Any(l => l.Type == logType && l.Name == id)) return 10215;
            var rows = Rows(r);
            var info = Tables.Find(table, idColumn, ToLong(id));
            if (info != null && info.L("RewardID", "RewardlID") > 0) GiveReward(a, info.L("RewardID", "RewardlID"), rows);
            if (info != null && info.L("TitleID") > 0 && a.Find("title", info.L("TitleID").ToString()) == null)
            {
                AddCount(a, "title", info.L("TitleID").ToString(), 1, rows);
                AddLog(a, "cleartitle", info.L("TitleID").ToString(), 0);
            }
            AddLog(a, logType, id, 0);
            return 0;
        }

        /// <summary>
        /// setcollectioncoin: gives the first collection coin reward the caller's coins reach and
        /// has not taken, as DB_RewardCollectionCoinLog counts them: CT_CollectCoinRewardInfos rows
        /// by IDX 1, 2, ... with thresholds round * (last row's CollectCount) + CollectCount; the
        /// log row is Type "collectioncoin", Name = the coin, LParam = the round, SParam = the IDX.
        /// Nothing due is still a success (the client waits on this reply).
        /// </summary>
        int SetCollectionCoin(Request q, JsonObject r)
        {
            var a = q.Account;
            var coin = q.P("CollectionID") ?? "0";
            var table = Tables.Get("CT_CollectCoinRewardInfos");
            var byIdx = table.GroupBy(t => t.L("IDX")).ToDictionary(g => g.Key, g => g.First());
            var last = table.OrderBy(t => t.L("IDX")).LastOrDefault();
            long round = last == null ? 0 : last.L("CollectCount");
            long coins = Rank(a, "COIN", "FIRST");
            var rows = Rows(r);
            for (long th = 0; round > 0 && th < 1000; th++)
                for (long i = 1; i < table.Count; i++)
                {
                    TableRow row;
                    if (!byIdx.TryGetValue(i, out row)) continue;
                    if (coins < th * round + row.L("CollectCount")) return 0;
                    if (a.Logs.Any(l => l.Type == "collectioncoin" && l.LParam == th && l.SParam == i.ToString())) continue;
                    if (row.L("RewardID") > 0) GiveReward(a, row.L("RewardID"), rows);
                    AddLog(a, "collectioncoin", coin, th, i.ToString());
                    return 0;
                }
            return 0;
        }

        LogRow AddLog(Account a, string type, string name, long lparam, string sparam = "", string attribute = "")
        {
            var log = new LogRow { Idx = State.NewIdx(), Type = type, Name = name ?? string.Empty, LParam = lparam, SParam = sparam ?? string.Empty, Attribute = attribute ?? string.Empty, Created = DateTime.Now };
            a.Logs.Add(log);
            return log;
        }

        static JsonObject LogJson(LogRow l)
        {
            return new JsonObject
            {
                ["Idx"] = l.Idx, ["Type"] = l.Type, ["Name"] = l.Name, ["LParam"] = l.LParam, ["SParam"] = l.SParam,
                ["Attribute"] = l.Attribute, ["Created"] = Json.Time(l.Created),
            };
        }

        /// <summary> getlog: the caller's logs of Type (and Name), newer than Created for Category 3, paged by Position/Limit. </summary>
        int GetLog(Request q, JsonObject r)
        {
            var type = q.P("Type");
            var name = q.P("Name");
            long cat = q.PL("Category", 1);
            DateTime after = DateTime.MinValue;
            if (cat == 3 && q.P("Created") != null) DateTime.TryParse(q.P("Created"), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out after);
            var logs = q.Account.Logs.Where(l => (type == null || l.Type == type) && (string.IsNullOrEmpty(name) || l.Name == name) && (cat != 3 || l.Created > after))
                .OrderBy(l => l.Idx).ToList();
            int pos = (int)Math.Max(0, q.PL("Position"));
            int limit = (int)q.PL("Limit", 10000);
            if (limit <= 0) limit = 10000;
            var rows = Rows(r);
            foreach (var l in logs.Skip(pos).Take(limit)) rows.Add(LogJson(l));
            r["Count"] = logs.Count;
            return 0;
        }

        int DelLog(Request q, JsonObject r)
        {
            var rows = Rows(r);
            var targets = q.Items.Count > 0 ? q.Items : new List<JsonObject> { q.Params };
            foreach (var t in targets)
            {
                long idx = Json.Long(t["Idx"]);
                int n = q.Account.Logs.RemoveAll(l => l.Idx == idx);
                rows.Add(new JsonObject { ["Idx"] = idx, ["SubError"] = n > 0 ? 0 : 10212, ["Count"] = n });
            }
            return 0;
        }
    }
}
