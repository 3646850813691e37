// Stand-in for the game server's social services across the accounts it holds: friends (requests
// by mail, accept, delete, recommendations), helpers and mercenaries, mail (reward/user/friend
// mail, read, delete, take items, user-to-user mail), and ranks (arena, collection coins,
// outposts; arena opponents).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class GameServer
    {
        public int MaxFriends = 30;
        /// <summary> The sender of system mail (DB_Mail.FIXED_MID.MANAGER). </summary>
        public const long ManagerMID = 1000;

        void RegisterSocial()
        {
            On("getfriend", GetFriend);
            On("askfriend", AskFriend);
            On("delfriend", DelFriend);
            On("searchfriend", SearchFriend);
            On("gethelper", GetHelper);
            On("sethelper", SetHelper);
            On("getmercenary", GetMercenary);
            On("setmercenary", SetMercenary);
            On("getmessage", GetMessage);
            On("getmessageinfo", GetMessageInfo);
            On("setmessage", SetMessage);
            On("sendmessage", SendMessage);
            On("getrank", GetRank);
            On("setrank", SetRank);
            On("getrankinfo", (q, r) => Eq(q.P("Type"), "ARENA") ? GetArenaRankInfo(q, r) : GetRankInfo(q, r));
            On("getrankreward", (q, r) => 0);
            On("getarenaenemys", GetArenaEnemys);
        }

        // ---------------------------------------------------------------- friends
        JsonObject FriendJson(Account me, Account f)
        {
            var row = UserJson(f);
            DateTime used;
            row["IsReward"] = me.HelperUsed.TryGetValue(f.MID, out used) && used.Date == DateTime.Now.Date ? 1 : 0;
            row["Created"] = Json.Time(me.HelperUsed.TryGetValue(f.MID, out used) ? used : DateTime.MinValue);   // when f last helped me (DB_BaseFriend.Row.Created)
            DateTime merc;
            row["MercenaryTime"] = Json.Time(me.Mercenaries.TryGetValue(f.MID, out merc) ? merc : DateTime.MinValue);
            return row;
        }

        int GetFriend(Request q, JsonObject r)
        {
            var rows = Rows(r);
            foreach (var mid in q.Account.Friends.ToList())
            {
                var f = State.ByMID(mid);
                if (f == null) { q.Account.Friends.Remove(mid); continue; }
                rows.Add(FriendJson(q.Account, f));
            }
            return 0;
        }

        Mail AddMail(Account to, string category, string name, long from, string content, List<RewardEntry> items = null, string attribute = "")
        {
            var m = new Mail
            {
                Idx = State.NewIdx(), Category = category, Type = name ?? string.Empty, FromMID = from, Content = content ?? string.Empty,
                Reward = items == null ? 0 : items.Count, Attribute = attribute ?? string.Empty, Created = DateTime.Now,
                Items = items ?? new List<RewardEntry>(),
            };
            to.Mails.Add(m);
            return m;
        }

        /// <summary> askfriend: a friend request mail (Name "request", DB_FriendMessage.FRIEND_MSG_TYPE) to each account named (MID or nickname); per item SubError. </summary>
        int AskFriend(Request q, JsonObject r)
        {
            var me = q.Account;
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                var to = item["MID"] != null ? State.ByMID(Json.Long(item["MID"])) : State.ByName(Json.Str(item["Name"]) ?? string.Empty);
                int sub = 0;
                if (to == null) sub = 10212;
                else if (to == me) sub = 10201;
                else if (me.Friends.Contains(to.MID)) sub = 10215;
                else if (me.Friends.Count >= MaxFriends) sub = 10213;
                else if (to.Friends.Count >= MaxFriends) sub = 10214;
                else if (to.Mails.Any(m => m.Category == "friend" && m.FromMID == me.MID)) sub = 10215;
                if (sub == 0)
                {
                    AddMail(to, "friend", "request", me.MID, Json.Str(item["Content"]) ?? string.Empty);
                    AddLog(me, "requestfriend", to.MID.ToString(), to.MID);
                }
                rows.Add(new JsonObject { ["SubError"] = sub, ["MID"] = to == null ? 0 : to.MID });
            }
            return 0;
        }

        void MakeFriends(Account a, Account b)
        {
            if (!a.Friends.Contains(b.MID)) a.Friends.Add(b.MID);
            if (!b.Friends.Contains(a.MID)) b.Friends.Add(a.MID);
            a.Mails.RemoveAll(m => m.Category == "friend" && m.FromMID == b.MID);
            b.Mails.RemoveAll(m => m.Category == "friend" && m.FromMID == a.MID);
        }

        /// <summary> delfriend: both sides lose the friendship; the other gets a "del" user mail (the client drops the friend on it). </summary>
        int DelFriend(Request q, JsonObject r)
        {
            var me = q.Account;
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                long mid = Json.Long(item["MID"]);
                int sub = me.Friends.Remove(mid) ? 0 : 10040;
                var other = State.ByMID(mid);
                if (other != null)
                {
                    other.Friends.Remove(me.MID);
                    if (sub == 0) AddMail(other, "user", "del", me.MID, Json.Str(item["Content"]) ?? string.Empty);
                }
                rows.Add(new JsonObject { ["SubError"] = sub, ["MID"] = mid });
            }
            return 0;
        }

        /// <summary> searchfriend: up to UserCount (default 10) other accounts that are not friends yet, in random order. </summary>
        int SearchFriend(Request q, JsonObject r)
        {
            var me = q.Account;
            int n = (int)q.PL("UserCount");
            if (n <= 0) n = 10;
            var rows = Rows(r);
            foreach (var a in State.Accounts.Where(a => a != me && !me.Friends.Contains(a.MID)).OrderBy(_ => Random.Next()).Take(n))
                rows.Add(FriendJson(me, a));
            return 0;
        }

        int GetHelper(Request q, JsonObject r)
        {
            var rows = Rows(r);
            foreach (var l in q.Account.Logs.Where(l => l.Type == "usehelper"))
                rows.Add(new JsonObject
                {
                    ["Idx"] = l.Idx, ["LParam"] = l.LParam, ["IsReward"] = q.Account.Logs.Any(x => x.Type == "rewardhelper" && x.LParam == l.LParam && x.Idx > l.Idx) ? 0 : 1,   // waiting until taken (sethelper 2)
                    ["Created"] = Json.Time(l.Created), ["Sparam"] = l.SParam, ["MID"] = q.Account.MID, ["State"] = 1,
                    ["Modified"] = Json.Time(l.Created), ["Type"] = l.Type, ["Name"] = Json.Time(l.Created),
                });
            return 0;
        }

        /// <summary>
        /// sethelper: Category 1 uses friend HelperMID as helper (the caller's friend/helper row
        /// gets Count = the helper's MID, Modified = now, which starts the client's 30-minute
        /// window, and the lent elemental and artifact; the friend gets a "friendhelper" mail with
        /// the "friendhelper" "friend" event's rewards), 2 takes the helper reward (the "friendhelper"
        /// "my" event's rewards, once a day per friend).
        /// </summary>
        int SetHelper(Request q, JsonObject r)
        {
            var me = q.Account;
            long mid = q.PL("HelperMID");
            var helper = State.ByMID(mid);
            if (helper == null) return 10212;
            var rows = Rows(r);
            r["MID"] = mid;
            if (q.PL("Category") == 2)
            {
                DateTime last;
                if (me.HelperUsed.TryGetValue(mid, out last) && last.Date == DateTime.Now.Date && me.Logs.Any(l => l.Type == "rewardhelper" && l.LParam == mid && l.Created.Date == DateTime.Now.Date)) return 10215;
                foreach (var e in EventRewards("friendhelper", "my")) Give(me, e, rows);
                AddLog(me, "rewardhelper", helper.Name, mid);
                return 0;
            }
            var d = me.Find("friend", "helper") ?? NewRow(me, "friend", "helper", 0);
            d.OldCount = d.Count;
            d.Count = mid;
            d.Attribute = new JsonObject
            {
                ["ElementalID"] = q.PL("ElementalID"), ["ElementalLevel"] = q.PL("ElementalLevel"),
                ["ArtifactID"] = q.PL("ArtifactID"), ["ArtifactLevel"] = q.PL("ArtifactLevel"),
            }.ToJsonString(Json.Options);
            d.Modified = DateTime.Now;
            rows.Add(RowJson(d, "data", OP_SET, me.MID));
            me.HelperUsed[mid] = DateTime.Now;
            AddLog(me, "usehelper", helper.Name, mid);
            AddMail(helper, "user", "friendhelper", me.MID, me.Name, EventRewards("friendhelper", "friend"));
            return 0;
        }

        int GetMercenary(Request q, JsonObject r)
        {
            var rows = Rows(r);
            foreach (var m in q.Account.Mercenaries)
                rows.Add(new JsonObject { ["Idx"] = m.Key, ["LParam"] = m.Key, ["Created"] = Json.Time(m.Value) });
            return 0;
        }

        /// <summary>
        /// setmercenary: hires friend MID's card, or the mercenary of CT_AssistInfos ID MID, for the
        /// day; a friend gets a "mercenary" mail with the "friendhelper" "friend" event's rewards.
        /// </summary>
        int SetMercenary(Request q, JsonObject r)
        {
            var me = q.Account;
            long mid = q.PL("MID");
            var friend = State.ByMID(mid);
            if (friend == null && Tables.Find("CT_AssistInfos", "ID", mid) == null) return 10212;
            DateTime last;
            if (me.Mercenaries.TryGetValue(mid, out last) && last.Date == DateTime.Now.Date) return 10215;
            me.Mercenaries[mid] = DateTime.Now;
            r["MID"] = mid;
            r["Time"] = Json.Time(DateTime.Now);
            if (friend != null) AddMail(friend, "user", "mercenary", me.MID, me.Name, EventRewards("friendhelper", "friend"));
            return 0;
        }

        // ---------------------------------------------------------------- mail
        static JsonObject MailJson(Mail m)
        {
            return new JsonObject
            {
                ["Idx"] = m.Idx, ["Type"] = m.Category, ["Name"] = m.Type, ["FromMID"] = m.FromMID, ["Content"] = m.Content,
                ["Read"] = m.Read, ["Reward"] = m.Reward, ["Attribute"] = m.Attribute ?? string.Empty, ["Created"] = Json.Time(m.Created),
            };
        }

        /// <summary> getmessage: mails of Type (reward, user, friend, notice), unread only with Read 1; Limit 0 gives the count alone. </summary>
        int GetMessage(Request q, JsonObject r)
        {
            var type = q.P("Type");
            bool unread = q.PL("Read") == 1;
            int pos = (int)Math.Max(0, q.PL("Position"));
            int limit = (int)q.PL("Limit");
            var mails = q.Account.Mails.Where(m => (type == null || m.Category == type) && (!unread || m.Read == 1)).OrderByDescending(m => m.Idx).ToList();
            r["Count"] = mails.Count;
            r["Limit"] = limit;
            r["Category"] = q.PL("Category", 1);
            if (limit > 0)
            {
                var rows = Rows(r);
                foreach (var m in mails.Skip(pos).Take(limit))
                {
                    rows.Add(MailJson(m));
                    q.Account.MailSeen = Math.Max(q.Account.MailSeen, m.Idx);
                }
            }
            return 0;
        }

        static JsonObject MailItemJson(Mail m, RewardEntry e)
        {
            string type, name;
            switch (e.Kind)
            {
                case "card": type = "card"; name = e.ID.ToString(); break;
                case "item": type = "item"; name = e.ID.ToString(); break;
                default: type = "character"; name = e.Kind; break;
            }
            return new JsonObject { ["Idx"] = m.Idx, ["Operation"] = OP_COUNT_ADD, ["Type"] = type, ["Name"] = name, ["Count"] = e.Count, ["Attribute"] = string.Empty };
        }

        int GetMessageInfo(Request q, JsonObject r)
        {
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                var m = q.Account.Mails.FirstOrDefault(x => x.Idx == Json.Long(item["Idx"]));
                if (m == null) return 10202;
                foreach (var e in m.Items) rows.Add(MailItemJson(m, e));
            }
            return 0;
        }

        /// <summary>
        /// setmessage: per item Category 1 read, 2 delete, 3 accept (take a mail's items, or accept
        /// a friend request); a sub-result row per item (MsgIdx, Category, SubError; 10215 for a
        /// mail already gone), then the data rows of what was given.
        /// </summary>
        int SetMessage(Request q, JsonObject r)
        {
            var me = q.Account;
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                long idx = Json.Long(item["Idx"]);
                long cat = Json.Long(item["Category"]);
                var m = me.Mails.FirstOrDefault(x => x.Idx == idx);
                var head = new JsonObject { ["MsgIdx"] = idx, ["Category"] = cat, ["SubError"] = 0, ["Idx"] = idx };
                if (m == null) { head["SubError"] = 10215; rows.Add(head); continue; }
                switch (cat)
                {
                    case 1:
                        m.Read = 0;
                        rows.Add(head);
                        break;
                    case 2:
                        me.Mails.Remove(m);
                        rows.Add(head);
                        break;
                    case 3:
                        if (m.Category == "friend")
                        {
                            var other = State.ByMID(m.FromMID);
                            if (other == null) { me.Mails.Remove(m); head["SubError"] = 10212; rows.Add(head); break; }
                            if (me.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends) { head["SubError"] = 10213; rows.Add(head); break; }
                            MakeFriends(me, other);
                            rows.Add(head);
                            break;
                        }
                        var given = new JsonArray();
                        foreach (var e in m.Items) Give(me, e, given);
                        m.Items.Clear();
                        m.Reward = 0;
                        m.Read = 0;
                        me.Mails.Remove(m);
                        if (given.Count == 0) rows.Add(head);
                        foreach (var g in given)
                        {
                            var row = (JsonObject)g.DeepClone();
                            row["MsgIdx"] = idx;
                            row["Category"] = cat;
                            rows.Add(row);
                        }
                        break;
                    default:
                        head["SubError"] = 10201;
                        rows.Add(head);
                        break;
                }
            }
            return 0;
        }

        /// <summary> sendmessage: a user mail (Name "text") to a friend; 24 NotFriend otherwise. </summary>
        int SendMessage(Request q, JsonObject r)
        {
            var to = State.ByMID(q.PL("ToMID"));
            if (to == null) return 21;
            if (!q.Account.Friends.Contains(to.MID)) return 24;
            AddMail(to, q.P("Type") ?? "user", q.P("Name") ?? "text", q.Account.MID, q.P("Content") ?? string.Empty);
            return 0;
        }

        // ---------------------------------------------------------------- ranks
        static string RankKey(string type, string name) { return (type ?? string.Empty).ToUpperInvariant() + "/" + (name ?? string.Empty).ToUpperInvariant(); }

        long Rank(Account a, string type, string name)
        {
            long v;
            return a.Ranks.TryGetValue(RankKey(type, name), out v) ? v : 0;
        }

        void AddRank(Account a, string type, string name, long delta)
        {
            var key = RankKey(type, name);
            long v;
            a.Ranks.TryGetValue(key, out v);
            a.Ranks[key] = Math.Max(0, v + delta);
            var wins = Json.Obj(a.RankAttributes.TryGetValue(key, out var s) ? s : null);
            if (Eq(type, "RANK"))
            {
                if (delta > 0) { wins["wincnt"] = Json.Long(wins["wincnt"]) + 1; wins["cwincnt"] = Json.Long(wins["cwincnt"]) + 1; }
                else if (delta < 0) { wins["losecnt"] = Json.Long(wins["losecnt"]) + 1; wins["cwincnt"] = 0; }
            }
            a.RankAttributes[key] = wins.ToJsonString(Json.Options);
        }

        /// <summary> The accounts ranked by their score of (type, name), highest first (ties: earlier account first). </summary>
        List<Account> Ranked(string type, string name)
        {
            var key = RankKey(type, name);
            return State.Accounts.OrderByDescending(a => a.Ranks.TryGetValue(key, out var v) ? v : 0).ThenBy(a => a.MID).ToList();
        }

        JsonObject RankJson(List<Account> ranked, Account a, string type, string name)
        {
            var key = RankKey(type, name);
            return new JsonObject
            {
                ["Idx"] = a.MID, ["Rank"] = ranked.IndexOf(a) + 1, ["MID"] = a.MID, ["Count"] = Rank(a, type, name),
                ["Created"] = Json.Time(a.Created), ["Modified"] = Json.Time(DateTime.Now),
                ["Attribute"] = a.RankAttributes.TryGetValue(key, out var s) ? s : "{}", ["Name"] = a.Name,
            };
        }

        /// <summary> getrank: Category 1 a page of the list (Position, Limit), 2/3 one account's place (MID), 21-23 random accounts. </summary>
        int GetRank(Request q, JsonObject r)
        {
            var type = q.P("Type") ?? "RANK";
            var name = q.P("Name") ?? "ARENA";
            long cat = q.PL("Category", 1);
            var ranked = Ranked(type, name);
            if (ToLong(type) > 0) ranked = ranked.Where(a => House(a).ToString() == name && Rank(a, type, name) > 0).ToList();   // an outpost's ranking: one house's members with points
            var rows = Rows(r);
            r["Main"] = new JsonObject { ["Type"] = type, ["Name"] = name, ["AllCount"] = ranked.Count, ["SortTime"] = Json.Time(DateTime.Now), ["RemainTime"] = 0 };
            var item = q.Items.Count > 0 ? q.Items[0] : new JsonObject();
            switch (cat)
            {
                case 1:
                case 11:
                    {
                        int pos = (int)Math.Max(0, Json.Long(item["Position"]));
                        int limit = (int)Json.Long(item["Limit"], 10);
                        if (limit <= 0) limit = 10;
                        foreach (var a in ranked.Skip(pos).Take(limit)) rows.Add(RankJson(ranked, a, type, name));
                        break;
                    }
                case 2:
                case 3:
                case 12:
                case 13:
                    {
                        var a = State.ByMID(Json.Long(item["MID"])) ?? q.Account;
                        rows.Add(RankJson(ranked, a, type, name));
                        break;
                    }
                default:
                    {
                        int limit = (int)Json.Long(item["Limit"], 10);
                        foreach (var a in State.Accounts.Where(x => x != q.Account).OrderBy(_ => Random.Next()).Take(limit <= 0 ? 10 : limit))
                            rows.Add(RankJson(ranked, a, type, name));
                        break;
                    }
            }
            return 0;
        }

        /// <summary>
        /// getrankinfo Type "ARENA": the arena's season (a DB_RankInfo row), the month now running
        /// (season = the "season" event's Name), with the reward tiers of the arena event (its Rewards).
        /// </summary>
        int GetArenaRankInfo(Request q, JsonObject r)
        {
            var season = Events().FirstOrDefault(e => Eq(Json.Str(e["Type"]), "season"));
            var now = DateTime.Now;
            var start = new DateTime(now.Year, now.Month, 1);
            var end = start.AddMonths(1);
            var tiers = Json.Obj(EventOf("ArenaDungeon")?["Attribute"])["Rewards"] as JsonArray ?? new JsonArray();
            var attr = new JsonObject
            {
                ["Attr"] = new JsonObject { ["RewardCount"] = tiers.Count, ["Name"] = "Season " + (Json.Str(season?["Name"]) ?? "1"), ["Date"] = start.ToString("yyyy/MM/dd") + " - " + end.ToString("yyyy/MM/dd") },
                ["Rewards"] = tiers.DeepClone(),
            };
            Rows(r).Add(new JsonObject
            {
                ["Idx"] = 1, ["Type"] = "ARENA", ["Name"] = Json.Str(season?["Name"]) ?? "1", ["Sort"] = 1, ["Number"] = 1, ["State"] = 1, ["RepeatType"] = 0,
                ["Date_Start"] = UnixMs(end), ["Date_End"] = UnixMs(end), ["Cache_Refresh"] = 0, ["Cache_Initdata"] = 0,   // the arena screen shows Date_Start as the season's end, Date_End as the ranking's refresh (the next season)
                ["Attribute"] = attr.ToJsonString(Json.Options), ["LinkIdx"] = 0, ["Created"] = Json.Time(start), ["Modified"] = Json.Time(start),
            });
            return 0;
        }

        /// <summary> setrank: per item Operration 11 (or 1) sets the score, 12 adds, 13 subtracts; Attribute kept. </summary>
        int SetRank(Request q, JsonObject r)
        {
            var a = q.Account;
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                var type = Json.Str(item["Type"]) ?? "RANK";
                var name = Json.Str(item["Name"]) ?? "ARENA";
                long op = Json.Long(item["Operration"], 11);
                long count = Json.Long(item["Count"]);
                var key = RankKey(type, name);
                long before = Rank(a, type, name);
                long after = op == 12 ? before + count : op == 13 ? Math.Max(0, before - count) : count;
                a.Ranks[key] = after;
                if (item["Attribute"] != null) a.RankAttributes[key] = Json.Obj(item["Attribute"]).ToJsonString(Json.Options);
                rows.Add(new JsonObject
                {
                    ["SubError"] = 0, ["InfoIdx"] = 0, ["Number"] = Ranked(type, name).IndexOf(a) + 1, ["Count"] = after,
                    ["Attribute"] = a.RankAttributes.TryGetValue(key, out var s) ? s : "{}", ["Operration"] = op, ["Modified"] = Json.Time(DateTime.Now),
                });
            }
            return 0;
        }

        /// <summary>
        /// getrankinfo: the collection-coin boards of the running season (the "season" event:
        /// Attribute Type 1 runs the first round, 2 the second): Type COINALL and COINFIRST or
        /// COINSECOND, Name = the season's Name; Attr the board's title, period and reward count,
        /// Rewards one band per card or item reward of CT_RewardInfos. Category 1 by Type, 2 by
        /// Type and Name; other boards (ARENA) have no info here.
        /// </summary>
        int GetRankInfo(Request q, JsonObject r)
        {
            var type = q.P("Type");
            var name = q.P("Name");
            var rows = Rows(r);
            var season = Events().FirstOrDefault(e => Eq(Json.Str(e["Type"]), "season"));
            if (season == null) return 0;
            long round = Json.Long(Json.Obj(season["Attribute"])["Type"]);
            var boards = new List<string> { "COINALL" };
            if (round == 1) boards.Add("COINFIRST");
            if (round == 2) boards.Add("COINSECOND");
            if (!boards.Any(b => Eq(b, type)) || q.PL("Category") == 2 && !Eq(name, Json.Str(season["Name"]))) return 0;
            var start = DateTime.UnixEpoch.AddMilliseconds(Json.Long(season["Date_Start"])).ToLocalTime();
            var end = DateTime.UnixEpoch.AddMilliseconds(Json.Long(season["Date_End"])).ToLocalTime();
            var rewards = new JsonArray();
            string[] bands = { "1st", "2nd - 3rd", "4th - 10th", "11th - 100th" };
            foreach (var t in Tables.Get("CT_RewardInfos").Where(t => Eq(t.S("RewardType"), "Card") || Eq(t.S("RewardType"), "Item")))
            {
                if (rewards.Count == bands.Length) break;
                var item = new JsonObject { ["ItemType"] = t.S("RewardType").ToLowerInvariant(), ["ItemName"] = t.L("RefID").ToString(), ["ItemCount"] = t.L("Value") };
                rewards.Add(new JsonObject { ["Name"] = bands[rewards.Count], ["Items"] = new JsonArray(item) });
            }
            var attr = new JsonObject
            {
                ["Attr"] = new JsonObject
                {
                    ["RewardCount"] = rewards.Count, ["Name"] = (Eq(type, "COINALL") ? "Collection coin ranking" : "Collection coin ranking, round " + round),
                    ["Date"] = start.ToString("yyyy/MM/dd") + " - " + end.ToString("yyyy/MM/dd"),
                },
                ["Rewards"] = rewards,
            };
            rows.Add(new JsonObject
            {
                ["Idx"] = boards.IndexOf(boards.First(b => Eq(b, type))) + 1, ["Type"] = type.ToUpperInvariant(), ["Name"] = Json.Str(season["Name"]),
                ["Sort"] = 0, ["Number"] = 0, ["State"] = 1, ["RepeatType"] = 0, ["Date_Start"] = Json.Long(season["Date_Start"]), ["Date_End"] = Json.Long(season["Date_End"]),
                ["Cache_Refresh"] = 0, ["Cache_Initdata"] = 0, ["Attribute"] = attr.ToJsonString(Json.Options), ["LinkIdx"] = 0,
                ["Created"] = Json.Time(start), ["Modified"] = Json.Time(start),
            });
            return 0;
        }

        /// <summary> getarenaenemys: other accounts with an arena deck, nearest in arena score first. </summary>
        int GetArenaEnemys(Request q, JsonObject r)
        {
            var me = q.Account;
            int n = (int)Math.Max(1, q.PL("EnemyCount", 1));
            var ranked = Ranked("RANK", "ARENA");
            long mine = Rank(me, "RANK", "ARENA");
            var rows = Rows(r);
            r["Main"] = new JsonObject { ["Type"] = "RANK", ["Name"] = "ARENA", ["AllCount"] = ranked.Count };
            foreach (var a in State.Accounts.Where(x => x != me && x.OfType("deck").Any())   // the client fights the first deck (RO_Deck.GetArena)
                         .OrderBy(x => Math.Abs(Rank(x, "RANK", "ARENA") - mine)).ThenBy(_ => Random.Next()).Take(n))
                rows.Add(RankJson(ranked, a, "RANK", "ARENA"));
            return 0;
        }
    }
}
