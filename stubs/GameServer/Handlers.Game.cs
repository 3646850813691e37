// Stand-in for the game server's game services: events, coupons, shops and purchases, gacha,
// dungeons (dice exploration), battles, mini games, card enchant/evolution/sale, items and crafting.
// The shop and gacha catalogues are the server's own (the client has no table of them); they are
// made from the game's tables (items, lucky boxes) when the server starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class GameServer
    {
        List<JsonObject> events, shops, gachas;
        readonly DateTime started = DateTime.Now;

        void RegisterGame()
        {
            On("getevent", GetEvent);
            On("geteventinfo", GetEventInfo);
            On("geteventstate", GetEventState);
            On("setevent", SetEvent);
            On("usecoupon", UseCoupon);
            On("getshop", GetShop);
            On("getshopinfo", (q, r) => { r["TargetIdx"] = q.Items.Count > 0 ? Json.Long(q.Items[0]["Idx"]) : 0; return 0; });
            On("buyshop", BuyShop);
            On("getpurchase", GetPurchase);
            On("getgacha", GetGacha);
            On("buygacha", BuyGacha);
            On("getdungeon", GetDungeon);
            On("indungeon", InDungeon);
            On("exploredungeon", ExploreDungeon);
            On("outdungeon", OutDungeon);
            On("getbattle", GetBattle);
            On("startbattle", StartBattle);
            On("joinbattle", StartBattle);
            On("endbattle", EndBattle);
            On("resultgame", (q, r) =>
            {
                // a won mini game (Category 1): Value is its CT_MacroDefenseInfos row, whose ItemRewardID is the prize
                var game = Tables.Find("CT_MacroDefenseInfos", "Idx", q.PL("Value"));
                if (q.PL("Category") != 1 || game == null) return 10222;
                GiveReward(q.Account, game.L("ItemRewardID"), Rows(r));
                return 0;
            });
            On("enchantcard", EnchantCard);
            On("evolutioncard", EvolutionCard);
            On("sellcard", SellCard);
            On("useitem", UseItem);
            On("equipitem", EquipItem);
            On("getcraft", GetCraft);
            On("setcraft", SetCraft);
            On("resultcraft", ResultCraft);
        }

        // ---------------------------------------------------------------- events
        /// <summary>
        /// The events the server runs: a social raid, a season, Ki/soul stone/AP recharge rules,
        /// and the balance rows (from CT_PlayerInfos), then the rows of events.base.json and
        /// events.add.json (below); events.json in the data folder, a list of event rows, replaces them.
        /// </summary>
        List<JsonObject> Events()
        {
            if (events != null) return events;
            var file = Path.Combine(DataDir, "events.json");
            if (File.Exists(file))
            {
                try { events = JsonNode.Parse(File.ReadAllText(file)).AsArray().Select(n => (JsonObject)n).ToList(); return events; }
                catch (Exception e) { Console.Error.WriteLine("[GameServer] events.json: " + e.Message); }
            }
            events = new List<JsonObject>();
            long start = UnixMs(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            long end = UnixMs(new DateTime(2099, 12, 31, 0, 0, 0, DateTimeKind.Utc));
            long idx = 1;
            JsonObject Ev(string type, string name, JsonObject attr)
            {
                var e = new JsonObject
                {
                    ["Idx"] = idx++, ["Type"] = type, ["Name"] = name, ["Content"] = string.Empty, ["ContentType"] = "text",
                    ["Use"] = "0", ["State"] = "1", ["Attribute"] = attr.ToJsonString(Json.Options), ["Date_Start"] = start, ["Date_End"] = end,
                    ["RepeatType"] = 0, ["Reward"] = 0, ["IsResult"] = false, ["ResultType"] = 0, ["RewardID"] = 0,
                };
                events.Add(e);
                return e;
            }
            long coin = Tables.Get("CT_CollectCoinInfos").Select(t => t.L("CollectCoinID")).FirstOrDefault();
            Ev("season", "1", new JsonObject { ["Type"] = 1, ["CoinID"] = coin, ["DefaultDivision"] = 1 });
            // the season's cards (DB_CardMultiple "season"): the main cards, each worth its CT_SeasonCardInfos SeasonMultiple (1 without a row, as the battle counts it)
            Ev("cardmultiple", "season", new JsonObject { ["Cards"] = new JsonArray(Tables.Get("CT_CardInfos").Where(c => c.E("ItemType", Tables.ItemTypeNames) == 1)
                .Select(c => (JsonNode)new JsonObject { ["ID"] = c.L("CardID"), ["Multi"] = Num(Tables.Find("CT_SeasonCardInfos", "CardID", c.L("CardID"))?.S("SeasonMultiple") ?? "1"), ["Ref"] = 0, ["IsPremium"] = false }).ToArray()) });
            JsonObject Charge(long seconds) => new JsonObject
            {
                ["1"] = new JsonObject { ["Time"] = seconds, ["Count"] = 1 },
                ["2"] = new JsonObject { ["Time"] = seconds, ["Count"] = 1 },
                ["3"] = new JsonObject { ["Time"] = seconds, ["Count"] = 1 },
            };
            // the exploration events: the event dungeon of landmark 4201 (Name = LandMarkID, Use = its stage count)
            Ev("EventDungeon", "4201", new JsonObject())["Use"] = "2";
            var rift = Ev("GuerillaDungeon", "4301", new JsonObject());   // the guerrilla dungeon: Use = its clears, State = the account's clears (getevent)
            rift["Use"] = "3"; rift["State"] = "0";
            // the weekday dungeon of landmark 4101 (Name = LandMarkID, Use = its trials) and its "Daily" banner
            Ev("DayDungeon", "4101", new JsonObject())["Use"] = "2";
            Ev("lobbybanner", "Daily", new JsonObject { ["Order"] = 1, ["Command"] = "LayerMove", ["TargetType"] = "DailyDungeon", ["TargetValue"] = "4101", ["Width"] = 0, ["Height"] = 0 });
            Ev("recharge", "ki", Charge(180));
            Ev("recharge", "soulstone", Charge(10800));
            Ev("recharge", "ap", Charge(10800));
            Ev("raid", "social", new JsonObject
            {
                ["Info"] = new JsonObject { ["DungeonID"] = RaidDungeonID(), ["Duration"] = 3600, ["MaxLevel"] = 10, ["MaxMember"] = 5 },
                ["Cost"] = new JsonObject
                {
                    ["Call"] = new JsonObject { ["Type"] = "item", ["Name"] = "1100001", ["Count"] = 1 },   // the social raid key (DB_RaidInfo.GetRaidInfo finds the raid by it)
                    ["ENTER"] = new JsonObject { ["Type"] = "item", ["Name"] = "40003", ["Count"] = 1 },   // the raid entry ticket (the battle list reads its item id)
                },
            });
            AddOutpostEvents(Ev);
            foreach (long id in new long[] { 100, 200, 300 })
            {
                var p = Tables.Find("CT_PlayerInfos", "PlayerID", id);
                var attr = new JsonObject
                {
                    ["hp"] = p == null ? 0 : p.L("HP"), ["atk"] = p == null ? 0 : p.L("ATK"), ["def"] = p == null ? 0 : p.L("DEF"),
                    ["cp"] = p == null ? 0 : Num(p.S("CP")), ["cia"] = p == null ? 0 : Num(p.S("CIA")), ["res"] = p == null ? 0 : Num(p.S("RES")),
                    ["sr"] = p == null ? 0 : Num(p.S("SR")), ["mmt"] = p == null ? 0 : p.L("MMT"), ["mll"] = p == null ? 0 : p.L("MLL"),
                };
                Ev("balance", id.ToString(), attr);
            }
            // more event rows, each completed with the fields above and given an Idx when it has none: events.base.json
            // beside the program (the stand-in's own: the daily and season achievements, the helper rewards, the arena),
            // then events.add.json in the data folder (the operator's schedule: a login bonus, newcomer rewards, notices).
            // - daily ("dairydata", repeated each day from local midnight) and season ("seasondata") achievements: Name the
            //   AchievementFieldType counted, Content its target (the shop or gacha type; empty: any), Use the count to
            //   reach, RewardID a CT_RewardInfos reward; State/IsResult/Reward are the account's
            // - "friendhelper" (DB_HelperReward): the Rewards of "friend" go to a hired friend by mail (as helper or
            //   mercenary), those of "my" to a player who takes the reward for a helper
            // - "ArenaDungeon": Name its landmark, Use the free tickets, State the tickets, Content its dungeon; Attribute
            //   Win/Lose the points a fight adds/takes, Rewards the season's reward tiers (getrankinfo ARENA)
            var midnight = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Local);
            foreach (var more in new[] { Path.Combine(AppContext.BaseDirectory, "events.base.json"), Path.Combine(DataDir, "events.add.json") })
            {
                if (!File.Exists(more)) continue;
                try
                {
                    foreach (JsonObject n in JsonNode.Parse(File.ReadAllText(more)).AsArray())
                    {
                        var e = Ev(Json.Str(n["Type"]), Json.Str(n["Name"]), Json.Obj(n["Attribute"]));
                        foreach (var p in n) if (p.Key != "Attribute") e[p.Key] = p.Value?.DeepClone();
                        if (Json.Str(e["Type"]) == "dairydata" && n["Date_Start"] == null) { e["RepeatType"] = 1; e["Date_Start"] = UnixMs(midnight); e["Date_End"] = UnixMs(midnight.AddDays(1)); }
                    }
                }
                catch (Exception e) { Console.Error.WriteLine("[GameServer] " + Path.GetFileName(more) + ": " + e.Message); }
            }
            return events;
        }

        static double Num(string s) { double d; return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0; }

        JsonObject EventByIdx(long idx) { return Events().FirstOrDefault(e => Json.Long(e["Idx"]) == idx); }

        /// <summary> The first event of Type (and Name when given), or null. </summary>
        JsonObject EventOf(string type, string name = null) { return Events().FirstOrDefault(e => Eq(Json.Str(e["Type"]), type) && (name == null || Eq(Json.Str(e["Name"]), name))); }

        /// <summary> getevent: Category 1 all, 2 by Type (per item), 3 by Type and Name, 4 changed since a time (none: the events do not change). </summary>
        int GetEvent(Request q, JsonObject r)
        {
            long cat = q.PL("Category", 1);
            var rows = Rows(r);
            var sent = new HashSet<long>();
            IEnumerable<JsonObject> found = Enumerable.Empty<JsonObject>();
            if (cat == 1) found = Events();
            else if (cat == 2 || cat == 3)
                foreach (var item in q.Items)
                {
                    var type = Json.Str(item["Type"]);
                    var name = Json.Str(item["Name"]);
                    found = found.Concat(Events().Where(e => Eq(Json.Str(e["Type"]), type) && (cat == 2 && name == null || Eq(Json.Str(e["Name"]), name))));
                }
            foreach (var e in found.ToList())
                if (sent.Add(Json.Long(e["Idx"])))
                {
                    var row = IsAchievement(e) ? AchievementFor(q.Account, e) : (JsonObject)e.DeepClone();
                    OutpostDungeonFor(q.Account, row);
                    if (Eq(Json.Str(row["Type"]), "GuerillaDungeon")) row["State"] = q.Account.EventCounts.GetValueOrDefault(Json.Long(row["Idx"])).ToString();
                    rows.Add(Attendance(q.Account, row));
                }
            return 0;
        }

        static bool IsAchievement(JsonObject ev) { var t = Json.Str(ev["Type"]); return t == "dairydata" || t == "seasondata"; }

        /// <summary> A daily achievement starts again each day: the account's count and reward of an earlier day are dropped. </summary>
        void AchievementSection(Account a, long idx, JsonObject ev)
        {
            DateTime day;
            if (Json.Long(ev["RepeatType"]) != 1 || a.EventDays.TryGetValue(idx, out day) && day.Date == DateTime.Now.Date) return;
            a.EventCounts.Remove(idx);
            a.RewardedEvents.Remove(idx);
            a.EventDays[idx] = DateTime.Now;
        }

        /// <summary> An achievement event row as the account sees it: State its count (up to Use), IsResult while its reward is not taken, Reward 1 once taken. </summary>
        JsonObject AchievementFor(Account a, JsonObject ev)
        {
            long idx = Json.Long(ev["Idx"]);
            AchievementSection(a, idx, ev);
            long count;
            a.EventCounts.TryGetValue(idx, out count);
            bool rewarded = a.RewardedEvents.Contains(idx);
            var row = (JsonObject)ev.DeepClone();
            row["State"] = Math.Min(count, Json.Long(ev["Use"])).ToString();
            row["IsResult"] = !rewarded;
            row["Reward"] = rewarded ? 1 : 0;
            return row;
        }

        /// <summary> setevent on an achievement: adds Count; once the count reaches Use its RewardID is given (once a section), unless NoReward. </summary>
        int SetAchievementEvent(Request q, JsonObject r, JsonObject ev)
        {
            var a = q.Account;
            long idx = Json.Long(ev["Idx"]);
            AchievementSection(a, idx, ev);
            long count;
            a.EventCounts.TryGetValue(idx, out count);
            a.EventCounts[idx] = count + q.PL("Count");
            r["Idx"] = idx;
            var rows = Rows(r);
            if (q.PL("NoReward") != 0 || a.RewardedEvents.Contains(idx) || a.EventCounts[idx] < Json.Long(ev["Use"])) return 0;
            a.RewardedEvents.Add(idx);
            GiveReward(a, Json.Long(ev["RewardID"]), rows);
            AddLog(a, "eventreward", idx.ToString(), idx);
            return 0;
        }

        int GetEventInfo(Request q, JsonObject r)
        {
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                var ev = EventByIdx(Json.Long(item["Idx"]));
                if (ev == null || !(ev["Rewards"] is JsonArray rewards)) continue;
                foreach (var reward in rewards)
                {
                    var row = (JsonObject)reward.DeepClone();
                    row["InfoIdx"] = Json.Long(ev["Idx"]);
                    rows.Add(row);
                }
            }
            return 0;
        }

        int GetEventState(Request q, JsonObject r)
        {
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                long idx = Json.Long(item["Idx"]);
                long count;
                q.Account.EventCounts.TryGetValue(idx, out count);
                var state = new JsonObject { ["Idx"] = idx, ["Reward"] = q.Account.RewardedEvents.Contains(idx) ? 1 : 0, ["State"] = (int)count, ["IsResult"] = 0 };
                var ev = EventByIdx(idx);
                if (ev != null && IsAttendance(ev))
                {
                    var days = Attendance(q.Account, (JsonObject)ev.DeepClone());
                    state["Reward"] = Json.Long(days["Reward"]); state["State"] = Json.Long(days["State"]); state["IsResult"] = (bool)days["IsResult"] ? 1 : 0;
                }
                rows.Add(state);
            }
            return 0;
        }

        /// <summary> setevent: adds to the account's count of the event; its rewards (the event row's Rewards) once, unless NoReward. </summary>
        int SetEvent(Request q, JsonObject r)
        {
            long idx = q.PL("Idx");
            var ev = EventByIdx(idx);
            if (ev == null) return 10222;
            if (IsAchievement(ev)) return SetAchievementEvent(q, r, ev);
            var a = q.Account;
            long count;
            a.EventCounts.TryGetValue(idx, out count);
            a.EventCounts[idx] = count + q.PL("Count");
            r["Idx"] = idx;
            var rows = Rows(r);
            if (IsAttendance(ev)) { Attend(a, ev, q.PL("NoReward") == 0, rows); return 0; }
            if (q.PL("NoReward") == 0 && !a.RewardedEvents.Contains(idx) && ev["Rewards"] is JsonArray rewards && rewards.Count > 0)
            {
                a.RewardedEvents.Add(idx);
                foreach (var reward in rewards) GiveTyped(a, Json.Str(reward["Type"]), Json.Str(reward["Name"]), Json.Long(reward["Count"]), rows);
                AddLog(a, "eventreward", idx.ToString(), idx);
            }
            return 0;
        }

        // ---------------------------------------------------------------- attendance
        // The login bonus ("login": Attribute {"1": "type,name,count", ... one a day}) and the new or returning member
        // rewards ("newmember"/"backmember": Attribute {"Attr": {...}, "Rewards": {"1": "type,name,count", ...}}, Use =
        // the term in days): one day a calendar day, kept as the account's "eventresult" logs (Name = the event's Idx,
        // LParam = the day), the day's gift as an "eventreward" log; deleting those logs (dellog) starts it over.

        /// <summary> Schedules an event (a row as events.json holds them); its Idx when it has none. Returns the Idx. </summary>
        public long AddEvent(JsonObject row)
        {
            lock (gate)
            {
                if (row["Idx"] == null) row["Idx"] = Events().Select(e => Json.Long(e["Idx"])).DefaultIfEmpty(0).Max() + 1;
                Events().Add(row);
                return Json.Long(row["Idx"]);
            }
        }

        /// <summary> Ends a scheduled event. </summary>
        public void RemoveEvent(long idx) { lock (gate) Events().RemoveAll(e => Json.Long(e["Idx"]) == idx); }

        static bool IsAttendance(JsonObject ev) { var t = Json.Str(ev["Type"]); return t == "login" || t == "newmember" || t == "backmember"; }

        /// <summary> The attendance event's gifts by day number ("1": "type,name,count", ...). </summary>
        static JsonObject AttendanceGifts(JsonObject ev)
        {
            var attr = Json.Obj(ev["Attribute"]);
            return Json.Str(ev["Type"]) == "login" ? attr : Json.Obj(attr["Rewards"]);
        }

        List<LogRow> AttendedDays(Account a, long idx) { return a.Logs.Where(l => l.Type == "eventresult" && l.Name == idx.ToString()).ToList(); }

        /// <summary> The account's part of an event row: for attendance, Reward = days attended, State 1 when today is, IsResult while today's day is due. </summary>
        JsonObject Attendance(Account a, JsonObject row)
        {
            if (a == null || !IsAttendance(row)) return row;
            var days = AttendedDays(a, Json.Long(row["Idx"]));
            bool today = days.Any(l => l.Created.Date == DateTime.Now.Date);
            long term = Json.Str(row["Type"]) == "login" ? AttendanceGifts(row).Count : Json.Long(row["Use"]);
            row["Reward"] = (long)days.Count;
            row["State"] = today ? "1" : "0";
            row["IsResult"] = !today && days.Count < term;
            return row;
        }

        /// <summary> setevent on an attendance event: today's day (once a day, within the term) and its gift. </summary>
        void Attend(Account a, JsonObject ev, bool reward, JsonArray rows)
        {
            long idx = Json.Long(ev["Idx"]);
            if (!(bool)Attendance(a, (JsonObject)ev.DeepClone())["IsResult"]) return;
            int day = AttendedDays(a, idx).Count + 1;
            AddLog(a, "eventresult", idx.ToString(), day);
            var g = (Json.Str(AttendanceGifts(ev)[day.ToString()]) ?? string.Empty).Split(',');
            if (!reward || g.Length < 3) return;
            GiveTyped(a, g[0], g[1], ToLong(g[2]), rows);
            AddLog(a, "eventreward", idx.ToString(), day);
        }

        /// <summary> usecoupon: codes from coupons.json in the data folder ({"CODE": [{"Type","Name","Count"}...]}), once per account; the gifts go to the gift box (a "coupon" reward mail). </summary>
        int UseCoupon(Request q, JsonObject r)
        {
            var code = (q.P("Code") ?? string.Empty).Trim();
            if (code.Length == 0) return 10201;
            var file = Path.Combine(DataDir, "coupons.json");
            JsonObject coupons = null;
            if (File.Exists(file)) { try { coupons = JsonNode.Parse(File.ReadAllText(file)) as JsonObject; } catch (JsonException) { } }
            if (coupons == null || !(coupons[code] is JsonArray gifts)) return 10212;
            if (q.Account.UsedCoupons.Contains(code)) return 10215;
            q.Account.UsedCoupons.Add(code);
            AddMail(q.Account, "reward", "coupon", ManagerMID, code, gifts.Select(g => Typed(Json.Str(g["Type"]), Json.Str(g["Name"]), Json.Long(g["Count"], 1))).ToList());
            return 0;
        }

        /// <summary> A reward entry for the server's (Type, Name) pair: ("card", CardID), ("item", ItemID), ("character", currency). </summary>
        static RewardEntry Typed(string type, string name, long count)
        {
            type = (type ?? string.Empty).ToLowerInvariant();
            return type == "card" || type == "item" ? new RewardEntry { Kind = type, ID = ToLong(name), Count = count } : new RewardEntry { Kind = (name ?? string.Empty).ToLowerInvariant(), Count = count };
        }

        /// <summary> The rewards of the event of Type and Name (its Rewards: Type, Name, Count each). </summary>
        List<RewardEntry> EventRewards(string type, string name)
        {
            return (EventOf(type, name)?["Rewards"] as JsonArray ?? new JsonArray()).Select(g => Typed(Json.Str(g["Type"]), Json.Str(g["Name"]), Json.Long(g["Count"], 1))).ToList();
        }

        /// <summary> Gives by the server's (Type, Name) pair: ("character", currency), ("card", CardID), ("item", ItemID). </summary>
        void GiveTyped(Account a, string type, string name, long count, JsonArray rows)
        {
            if (Eq(type, "card") || Eq(type, "item") || Eq(type, "character")) Give(a, Typed(type, name, count), rows);
            else AddCount(a, type, name, count, rows);
        }

        // ---------------------------------------------------------------- shops
        /// <summary>
        /// The shop catalogue: shops.json in the data folder (a list of DB_Shop rows), else one made
        /// from the tables: items for karma (ItemShop), soul stones, AP, the fifth deck, card slots and karma for
        /// cash (the free in-game currency), and cash packs for yen (CashShop, never paid).
        /// </summary>
        List<JsonObject> Shops()
        {
            if (shops != null) return shops;
            var file = Path.Combine(DataDir, "shops.json");
            if (File.Exists(file))
            {
                try { shops = JsonNode.Parse(File.ReadAllText(file)).AsArray().Select(n => (JsonObject)n).ToList(); return shops; }
                catch (Exception e) { Console.Error.WriteLine("[GameServer] shops.json: " + e.Message); }
            }
            shops = new List<JsonObject>();
            long idx = 1;
            void Add(string shop, string name, string itemType, string itemName, long count, string payType, string payName, double price)
            {
                var product = new JsonObject { ["BuyStart"] = 0, ["BuyEnd"] = 999999, ["Name"] = name, ["Description"] = string.Empty, ["ItemType"] = itemType, ["ItemName"] = itemName, ["FlagType"] = 0, ["flagnum"] = 0, ["FlagMessage"] = "0", ["Count"] = count, ["PlusCount"] = 0, ["Detail"] = string.Empty, ["ImageUrl"] = string.Empty };
                var pay = new JsonObject { ["Price"] = price, ["SaleCount"] = 0, ["BuyStart"] = 0, ["BuyEnd"] = 999999, ["ItemType"] = payType, ["ItemName"] = payName };
                var attr = new JsonObject { ["Attr"] = new JsonObject { ["OrderNum"] = idx }, ["Product"] = new JsonArray(product), ["Pays"] = new JsonArray(pay) };
                shops.Add(new JsonObject
                {
                    ["Idx"] = idx, ["AppIdx"] = 1, ["Type"] = shop, ["Name"] = name, ["Code"] = shop + "." + idx,
                    ["Date_Start"] = "2020-01-01 00:00:00", ["Date_End"] = "2099-12-31 00:00:00", ["State"] = payName == "JPY" ? 2 : 1,
                    ["Attribute"] = attr.ToJsonString(Json.Options), ["BuyType"] = "NORMAL", ["BuyCount"] = 0, ["Step"] = 0,
                });
                idx++;
            }
            foreach (var item in Tables.Get("CT_ItemInfos").Where(t => t.L("ItemlID", "ItemID") > 0 && t.L("ItemlID", "ItemID") != 1040001 && !Eq(t.S("MaterialType"), "Karma") && !Eq(t.S("MaterialType"), "Dina")))
            {
                long price = Math.Max(10, item.L("SellAmount") * 2);
                Add("ItemShop", item.S("Name"), "item", item.L("ItemlID", "ItemID").ToString(), 1, "character", "karma", price);
            }
            Add("BoxShop", "Lucky Box", "item", "5003", 1, "character", "dina", 50);
            Add("SoulstoneShop", "soulstone", "character", "soulstone", 1, "character", "dina", 10);
            Add("ApShop", "ap", "character", "ap", 5, "character", "dina", 10);   // the arena's free ticket count (its charge dialog says so)
            Add("DeckShop", "deck", "character", "deck", 1, "character", "dina", 20);   // the fifth deck (DB_Character.DeckEx)
            Add("PlusOperShop", "Medals", "character", "karma", 1000, "character", "dina", 10);
            Add("PlusOperShop", "Card Slots", "character", "cardbox", 5, "character", "karma", 500);
            // CraftShop: one row whose Product/Pays list the craft slots 1-5 in order (layoutCraft shows
            // entry n-1 on slot n); buying takes the tier of the next slot (BuyStart/BuyEnd = the buy count).
            Add("CraftShop", "craft slot", "character", "craftslot", 1, "character", "karma", 100);
            var craftAttr = Json.Obj(shops[shops.Count - 1]["Attribute"]);
            var products = new JsonArray(); var pays = new JsonArray();
            for (int n = 1; n <= 5; n++)
            {
                products.Add(new JsonObject { ["BuyStart"] = n - 2, ["BuyEnd"] = n - 2, ["Name"] = "Craft slot " + n, ["Description"] = "Craft slot " + n, ["ItemType"] = "character", ["ItemName"] = "craftslot", ["FlagType"] = 0, ["flagnum"] = 0, ["FlagMessage"] = "0", ["Count"] = 1, ["PlusCount"] = 0, ["Detail"] = "One more craft at a time", ["ImageUrl"] = string.Empty });
                pays.Add(new JsonObject { ["Price"] = 100 * n, ["SaleCount"] = 0, ["BuyStart"] = n - 2, ["BuyEnd"] = n - 2, ["ItemType"] = "character", ["ItemName"] = "karma" });
            }
            craftAttr["Product"] = products; craftAttr["Pays"] = pays;
            shops[shops.Count - 1]["Attribute"] = craftAttr.ToJsonString(Json.Options);
            Add("CashShop", "100 dina", "character", "dina", 100, "cash", "JPY", 120);
            Add("CashShop", "500 dina", "character", "dina", 500, "cash", "JPY", 600);
            return shops;
        }

        long BuyCount(Account a, string code)
        {
            return a.Purchases.Count(p => Json.Str(p["Code"]) == code);
        }

        JsonObject ShopRowFor(Account a, JsonObject s)
        {
            var row = (JsonObject)s.DeepClone();
            long n = BuyCount(a, Json.Str(s["Code"]));
            row["BuyCount"] = n;
            row["Step"] = n;
            return row;
        }

        /// <summary> getshop: the rows of the shop Type named in the items (all when none), with the caller's purchase step. </summary>
        int GetShop(Request q, JsonObject r)
        {
            var rows = Rows(r);
            var types = q.Items.Select(i => Json.Str(i["Type"])).Where(t => t != null).ToList();
            foreach (var s in Shops())
                if (types.Count == 0 || types.Any(t => Eq(t, Json.Str(s["Type"])))) rows.Add(ShopRowFor(q.Account, s));
            r["CallbackUrl"] = "/payment/callback";   // DmmSdkManager puts them after the server's host:port
            r["FinishPageUrl"] = "/payment/finish";
            return 0;
        }

        static JsonObject Tier(JsonObject attr, string list, long step)
        {
            var arr = attr[list] as JsonArray;
            if (arr == null || arr.Count == 0) return null;
            foreach (var t in arr)
                if (Json.Long(t["BuyStart"]) <= step && step <= Json.Long(t["BuyEnd"])) return (JsonObject)t;
            return (JsonObject)arr[0];
        }

        /// <summary>
        /// buyshop: Category 1 is a real-money purchase (DMM payment): never paid, so 10701.
        /// Category 2 pays the product's price in an in-game currency (10216 when short) and gives it.
        /// </summary>
        int BuyShop(Request q, JsonObject r)
        {
            var a = q.Account;
            if (q.PL("Category") == 1) return 10701;
            var code = q.P("Code");
            var shop = Shops().FirstOrDefault(s => Json.Str(s["Code"]) == code);
            if (shop == null) return 10212;
            var attr = Json.Obj(shop["Attribute"]);
            long step = BuyCount(a, code);
            var product = Tier(attr, "Product", step);
            var pay = Tier(attr, "Pays", step);
            if (product == null || pay == null) return 10221;
            var payType = Json.Str(pay["ItemType"]) ?? string.Empty;
            var payName = (Json.Str(pay["ItemName"]) ?? string.Empty).ToLowerInvariant();
            long price = (long)Math.Ceiling(Json.Double(pay["Price"]) * (1 - Json.Double(pay["SaleCount"]) / 100.0));
            if (!Eq(payType, "character") && !Eq(payType, "item")) return 10701;
            var rows = Rows(r);
            if (!Pay(a, payType, payName, price, rows)) return 10216;
            GiveTyped(a, Json.Str(product["ItemType"]), Json.Str(product["ItemName"]), Json.Long(product["Count"]) + Json.Long(product["PlusCount"]), rows);
            // A DB_Purchasehistory row.
            var bought = new JsonObject
            {
                ["Name"] = Json.Str(product["Name"]) ?? Json.Str(shop["Name"]), ["Count"] = Json.Long(product["Count"]), ["PlusCount"] = Json.Long(product["PlusCount"]),
                ["ItemType"] = payType, ["ItemName"] = payName, ["Price"] = price,
            };
            a.Purchases.Add(new JsonObject
            {
                ["Idx"] = State.NewIdx(), ["MID"] = a.MID, ["Code"] = code, ["Type"] = Json.Str(shop["Type"]), ["Name"] = Json.Str(shop["Name"]),
                ["LPARAM"] = code, ["SPARAM"] = q.P("Signature") ?? string.Empty, ["Attribute"] = bought.ToJsonString(Json.Options),
                ["Created"] = Json.Time(DateTime.Now), ["Modified"] = Json.Time(DateTime.Now),
            });
            AddCount(a, "shoprecord", Json.Str(shop["Type"]), 1, rows);
            AddLog(a, "buygoods", code, price, payName);
            return 0;
        }

        /// <summary> Takes price from a currency ("character", name) or an item; false (nothing taken) when short. </summary>
        bool Pay(Account a, string type, string name, long price, JsonArray rows)
        {
            if (price <= 0) return true;
            if (Eq(type, "character") && Eq(name, "dina"))
            {
                // dina is the free (cash) and the bought (dina) amount together, the free spent first.
                long free = a.Find("character", "cash")?.Count ?? 0, bought = a.Find("character", "dina")?.Count ?? 0;
                if (free + bought < price) return false;
                long fromFree = Math.Min(free, price);
                if (fromFree > 0) SetCount(a, "character", "cash", free - fromFree, rows);
                if (price > fromFree) SetCount(a, "character", "dina", bought - (price - fromFree), rows);
                return true;
            }
            var key = Eq(type, "item") ? "item" : "character";
            var d = a.Find(key, name);
            if (d == null || d.Count < price) return false;
            SetCount(a, key, name, d.Count - price, rows);
            return true;
        }

        int GetPurchase(Request q, JsonObject r)
        {
            var rows = Rows(r);
            if (q.PL("Category") != 2) return 0;
            int pos = (int)q.PL("Pos");
            int limit = (int)q.PL("Limit", 50);
            foreach (var p in q.Account.Purchases.AsEnumerable().Reverse().Skip(pos).Take(limit <= 0 ? 50 : limit)) rows.Add(p.DeepClone());
            return 0;
        }

        // ---------------------------------------------------------------- gacha
        /// <summary>
        /// The gacha catalogue: gachas.json in the data folder (a list of DB_Gacha rows), else one
        /// "primium" gacha per card lucky box of CT_LuckyBoxInfos (first three), with a one-draw
        /// box for cash and a karma box, and a free five-card "tutorial" gacha.
        /// </summary>
        List<JsonObject> Gachas()
        {
            if (gachas != null) return gachas;
            var file = Path.Combine(DataDir, "gachas.json");
            if (File.Exists(file))
            {
                try { gachas = JsonNode.Parse(File.ReadAllText(file)).AsArray().Select(n => (JsonObject)n).ToList(); return gachas; }
                catch (Exception e) { Console.Error.WriteLine("[GameServer] gachas.json: " + e.Message); }
            }
            gachas = new List<JsonObject>();
            var boxes = Tables.Get("CT_LuckyBoxInfos").Where(t => t.E("RewardType", Tables.RewardTypeNames) == 1).Select(t => t.L("LuckyBoxID")).Distinct().Take(3).ToList();
            if (boxes.Count == 0) boxes.Add(0);
            long idx = 1;
            // The tutorial's gacha (layoutGacha shows only "tutorial" gachas while the tutorial
            // plays): five cards for free, once.
            foreach (var box in boxes.Take(1).Select(b => -b - 1).Concat(boxes))
            {
                bool tutorial = box < 0;
                long luckyBox = tutorial ? -box - 1 : box;
                var cards = Tables.Get("CT_LuckyBoxInfos").Where(t => t.L("LuckyBoxID") == luckyBox).Select(t => new JsonObject { ["CardID"] = t.L("RewardItemID"), ["Order"] = t.L("OderNum") });
                // BoxID is the box's key in Boxs (the client sends it back); Position left/right
                // places it on the banner (single/second summon).
                JsonObject Box(string key, string pos, string payName, long price, long count) => new JsonObject
                {
                    ["BoxID"] = long.Parse(key), ["LuckyBox"] = luckyBox, ["BoxType"] = "normal", ["Position"] = pos, ["FeverBox"] = string.Empty, ["LimitBox"] = string.Empty,
                    ["ItemType"] = "character", ["ItemName"] = payName, ["Price"] = price, ["Count"] = count, ["SCount"] = 0, ["Use"] = 1,
                    ["Desc"] = "Summon " + count + " card(s) for " + price + " " + payName + "?",
                };
                var attr = new JsonObject
                {
                    ["Attr"] = new JsonObject { ["Title"] = "gacha " + idx, ["Npc"] = string.Empty },
                    ["Fevereffects"] = new JsonArray(),
                    ["Banner"] = new JsonObject { ["URL"] = "banner" + idx, ["Order"] = idx, ["Width"] = 0, ["Height"] = 0 },
                    ["ProbInfo"] = new JsonObject { ["Cards"] = new JsonArray(cards.Take(5).Select(c => (JsonNode)c).ToArray()), ["CLists"] = new JsonArray(cards.Select(c => (JsonNode)c.DeepClone()).ToArray()), ["Probs"] = new JsonArray() },
                    ["Boxs"] = tutorial ? new JsonObject { ["1"] = Box("1", "left", "dina", 0, 5) } : new JsonObject { ["1"] = Box("1", "left", "dina", 30, 1), ["2"] = Box("2", "right", "karma", 300, 1) },
                };
                gachas.Add(new JsonObject
                {
                    ["Idx"] = idx, ["AppIdx"] = 1, ["Type"] = tutorial ? "tutorial" : "primium", ["Name"] = "gacha" + idx,
                    ["Date_Start"] = "2020-01-01 00:00:00", ["Date_End"] = "2099-12-31 00:00:00", ["State"] = 1,
                    ["Attribute"] = attr.ToJsonString(Json.Options), ["FeverTime"] = 0, ["LimitBuy"] = 0,
                });
                idx++;
            }
            // A fever gacha: a draw outside a fever starts one (Fever.Chance, drawn with System.Random) for
            // Fever.Seconds, and while it runs its single summon is the cheaper FeverBox "4" (Fevereffects ID 1: the sale).
            // A limited gacha: while the player's draws of it are fewer than box "3"'s Use, the single summon is
            // its LimitBox "3" at a lower price. Fever and Limit are the server's own; the client reads neither.
            var luckyBox1 = boxes[0];
            var cardList = new JsonArray(Tables.Get("CT_LuckyBoxInfos").Where(t => t.L("LuckyBoxID") == luckyBox1).Select(t => (JsonNode)new JsonObject { ["CardID"] = t.L("RewardItemID"), ["Order"] = t.L("OderNum") }).ToArray());
            JsonObject Special(string key, string pos, long price, string fever, string limit, long use) => new JsonObject
            {
                ["BoxID"] = long.Parse(key), ["LuckyBox"] = luckyBox1, ["BoxType"] = "normal", ["Position"] = pos, ["FeverBox"] = fever, ["LimitBox"] = limit,
                ["ItemType"] = "character", ["ItemName"] = "dina", ["Price"] = price, ["Count"] = 1, ["SCount"] = 0, ["Use"] = use,
                ["Desc"] = "Summon 1 card(s) for " + price + " dina?",
            };
            foreach (var fever in new[] { true, false })
            {
                var boxs = fever
                    ? new JsonObject { ["1"] = Special("1", "left", 30, "4", string.Empty, 1), ["4"] = Special("4", "fever", 15, string.Empty, string.Empty, 1) }
                    : new JsonObject { ["1"] = Special("1", "left", 30, string.Empty, "3", 1), ["3"] = Special("3", "limited", 10, string.Empty, string.Empty, 1) };
                var attr = new JsonObject
                {
                    ["Attr"] = new JsonObject { ["Title"] = fever ? "fever gacha" : "limited gacha", ["Npc"] = string.Empty },
                    ["Fevereffects"] = new JsonArray(fever ? new JsonNode[] { new JsonObject { ["ID"] = 1, ["Value"] = "50" } } : new JsonNode[0]),
                    ["Banner"] = new JsonObject { ["URL"] = "banner" + idx, ["Order"] = idx, ["Width"] = 0, ["Height"] = 0 },
                    ["ProbInfo"] = new JsonObject { ["Cards"] = cardList.DeepClone(), ["CLists"] = cardList.DeepClone(), ["Probs"] = new JsonArray() },
                    ["Boxs"] = boxs,
                };
                if (fever) attr["Fever"] = new JsonObject { ["Chance"] = 0.3, ["Seconds"] = 600 };
                gachas.Add(new JsonObject
                {
                    ["Idx"] = idx, ["AppIdx"] = 1, ["Type"] = "primium", ["Name"] = "gacha" + idx,
                    ["Date_Start"] = "2020-01-01 00:00:00", ["Date_End"] = "2099-12-31 00:00:00", ["State"] = 1,
                    ["Attribute"] = attr.ToJsonString(Json.Options), ["FeverTime"] = 0, ["LimitBuy"] = 0,
                });
                idx++;
            }
            return gachas;
        }

        /// <summary> The end of the player's fever of a gacha (a "gachafever" row, Modified = the end), or null. </summary>
        DateTime? FeverEnd(Account a, JsonObject gacha)
        {
            var d = a.Find("gachafever", Json.Str(gacha["Idx"]));
            return d != null && d.Modified > DateTime.Now ? d.Modified : (DateTime?)null;
        }

        long GachaDraws(Account a, JsonObject gacha) { return a.Logs.Count(l => l.Type == "buygacha" && l.Name == Json.Str(gacha["Idx"])); }

        int GetGacha(Request q, JsonObject r)
        {
            var rows = Rows(r);
            var types = q.Items.Select(i => Json.Long(i["Category"]) == 0 ? null : Json.Str(i["Type"])).ToList();
            foreach (var g in Gachas())
                if (types.Count == 0 || types.Any(t => t == null || Eq(t, Json.Str(g["Type"]))))
                {
                    var row = (JsonObject)g.DeepClone();
                    var end = FeverEnd(q.Account, g);
                    row["FeverTime"] = end == null ? 0 : UnixMs(end.Value);
                    row["LimitBuy"] = GachaDraws(q.Account, g);
                    rows.Add(row);
                }
            return 0;
        }

        /// <summary>
        /// buygacha: pays the box price (23 NotEnoughGold when short) and draws Count times from the
        /// box's lucky box rows (CT_LuckyBoxInfos by ProbWeight) with System.Random; without such
        /// rows, from the main and support cards of CT_CardInfos, rarer grades less often.
        /// </summary>
        int BuyGacha(Request q, JsonObject r)
        {
            var a = q.Account;
            var gacha = Gachas().FirstOrDefault(g => Json.Long(g["Idx"]) == q.PL("Idx"));
            if (gacha == null) return 21;
            var boxes = Json.Obj(gacha["Attribute"])["Boxs"] as JsonObject;
            var boxID = q.P("BoxID");
            JsonObject box = null;
            if (boxes != null)
                foreach (var pair in boxes)
                    if (box == null && (boxID == null || Json.Str(pair.Value?["BoxID"]) == boxID || pair.Key == boxID)) box = pair.Value as JsonObject;
            if (box == null) return 21;
            var boxKey = boxes.First(p => p.Value == box).Key;
            var running = FeverEnd(a, gacha);
            // a limited box only while the player's draws are fewer than its Use; a fever box only during a fever
            if (boxes.Any(p => Json.Str(p.Value?["LimitBox"]) == boxKey) && GachaDraws(a, gacha) >= Json.Long(box["Use"])) return 26;
            if (boxes.Any(p => Json.Str(p.Value?["FeverBox"]) == boxKey) && running == null) return 28;
            if (Eq(Json.Str(gacha["Type"]), "tutorial") && a.Logs.Any(l => l.Type == "buygacha" && l.Name == Json.Str(gacha["Idx"]))) return 26;
            var rows = Rows(r);
            long draws = Math.Max(1, Json.Long(box["Count"]));
            if (a.OfType("card").Count() + draws > Math.Max(1, Char(a, "cardbox"))) { return 10216; }
            if (!Pay(a, Json.Str(box["ItemType"]) ?? "character", (Json.Str(box["ItemName"]) ?? "cash").ToLowerInvariant(), Json.Long(box["Price"]), rows)) return 23;
            for (int i = 0; i < draws; i++)
            {
                var got = LuckyBox(Json.Long(box["LuckyBox"], Json.Long(box["BoxID"])));
                if (got.Count == 0)
                {
                    var pool = Tables.Get("CT_CardInfos").Where(c => { var k = c.E("ItemType", Tables.ItemTypeNames); return (k == 1 || k == 2) && c.L("CardID") > 0; }).ToList();
                    if (pool.Count == 0) continue;
                    var pick = Weighted(pool, c => 1L << (int)Math.Max(0, 6 - Math.Min(6, c.L("Grade"))));
                    got.Add(new RewardEntry { Kind = "card", ID = pick.L("CardID"), Count = 1 });
                }
                foreach (var e in got) Give(a, e, rows);
            }
            AddCount(a, "randboxrecord", Json.Str(gacha["Type"]), 1, rows);
            AddLog(a, "buygacha", Json.Str(gacha["Idx"]), draws);
            r["IDX"] = Json.Long(gacha["Idx"]);
            var fever = Json.Obj(gacha["Attribute"])["Fever"] as JsonObject;
            if (running == null && fever != null && Random.NextDouble() < Json.Double(fever["Chance"]))
            {
                var d = a.Find("gachafever", Json.Str(gacha["Idx"])) ?? NewRow(a, "gachafever", Json.Str(gacha["Idx"]), 0);
                d.Count++;
                d.Modified = DateTime.Now.AddSeconds(Json.Long(fever["Seconds"], 600));
                running = d.Modified;
            }
            r["FeverTime"] = running == null ? 0 : UnixMs(running.Value);
            r["BoxID"] = Json.Str(box["BoxID"]);
            return 0;
        }

        // ---------------------------------------------------------------- dungeons
        TableRow DungeonInfo(long id) { return Tables.Find("CT_DungeonInfos", "DungeonID", id); }

        static JsonObject DungeonJson(DungeonRun d)
        {
            return new JsonObject
            {
                ["Idx"] = d.Idx, ["Type"] = d.Type, ["DungeonID"] = d.DungeonID, ["Step"] = d.Step, ["MaxStep"] = d.MaxStep,
                ["State"] = d.State, ["Avoid"] = d.Avoid, ["Created"] = Json.Time(DateTime.Now), ["Name"] = d.Name,
            };
        }

        DungeonRun Run(Account a, long idx)
        {
            return a.Dungeons.FirstOrDefault(d => d.Idx == idx) ?? a.Dungeons.FirstOrDefault(d => d.Idx == a.CurrentDungeon);
        }

        int GetDungeon(Request q, JsonObject r)
        {
            long cat = q.PL("Category", 1);
            var type = q.P("Type");
            var rows = Rows(r);
            foreach (var d in q.Account.Dungeons)
                if (cat != 2 || Eq(d.Type, type)) rows.Add(DungeonJson(d));
            return 0;
        }

        /// <summary> indungeon: starts (or resumes) a run of DungeonID for its Type; steps from CT_DungeonInfos RoomNo. </summary>
        int InDungeon(Request q, JsonObject r)
        {
            var a = q.Account;
            var type = q.P("Type") ?? "Dungeon";
            long id = q.PL("DungeonID");
            var info = DungeonInfo(id);
            if (info == null && Tables.Get("CT_DungeonInfos").Count > 0) return 10222;
            if (info != null && info.L("LimitLevel") > Char(a, "level")) return 10212;
            var run = a.Dungeons.FirstOrDefault(d => Eq(d.Type, type));
            if (run == null || run.DungeonID != id || run.State == 0 || run.State == 4)
            {
                if (run != null) a.Dungeons.Remove(run);
                int rooms = info != null && info.L("RoomNo") > 0 ? (int)info.L("RoomNo") : 10;
                run = new DungeonRun { Idx = State.NewIdx(), Type = type, DungeonID = id, Step = 0, MaxStep = rooms, State = 1, EnemyMID = q.PL("EnemyMID") };
                // Name: an event run's event (the client keeps it at login only while it is the running one), else the fought player
                var ev = EventOf(Eq(type, "Event") ? "EventDungeon" : Eq(type, "Guillria") ? "GuerillaDungeon" : Eq(type, "Outpost") ? "OutpostDungeon" : null, info?.L("LandMarkID").ToString());
                run.Name = Json.Long(ev?["Idx"], run.EnemyMID);
                if (Eq(type, "Arena")) { run.State = 2; run.InBattle = true; }
                if (Eq(type, "Outpost")) CountOutpostDungeonEntry(a, id);
                a.Dungeons.Add(run);
            }
            a.CurrentDungeon = run.Idx;
            foreach (var p in DungeonJson(run)) r[p.Key] = p.Value?.DeepClone();
            return 0;
        }

        /// <summary>
        /// exploredungeon: spends the dungeon's Ki (10216 when short) and rolls a die (System.Random).
        /// Each square passed draws a step event from the dungeon's CT_DungeonEventInfos rows (by
        /// ProbWeight; karma, Ki, exp or fame between MinCount and MaxCount), and the square reached
        /// draws an end event from its CT_DiceEndEventInfos rows (nothing, an item, a player met, a
        /// fight, collection coins); the last square is the boss. A fight leaves the run waiting
        /// for its battle (State 2). Without those tables: karma or exp steps, and nothing, an item
        /// or a monster at the end.
        /// </summary>
        int ExploreDungeon(Request q, JsonObject r)
        {
            var a = q.Account;
            var run = Run(a, q.PL("Idx"));
            if (run == null) return 10211;
            if (run.State == 2) return 10601;
            var info = DungeonInfo(run.DungeonID);
            long spend = info == null ? 0 : info.L("SpendKi");
            var rows = Rows(r);
            var changed = new JsonArray();
            if (spend > 0)
            {
                if (Char(a, "ki") < spend) return 10216;
                SetCount(a, "character", "ki", Char(a, "ki") - spend, changed);
            }
            int dice = Random.Next(1, 7);
            int from = run.Step;
            run.Step = Math.Min(run.MaxStep, run.Step + dice);
            var stepRows = info == null ? new List<TableRow>() : Tables.FindAll("CT_DungeonEventInfos", "DungeonEventID", info.L("DungeonEventID")).ToList();
            string[] eventNames = { "None", "KarmaBonus", "KiRecover", "ExpBonus", "Fame" };
            for (int s = from + 1; s <= run.Step; s++)
            {
                long kind, value;
                if (stepRows.Count > 0)
                {
                    var ev = Weighted(stepRows, t => Math.Max(0, t.L("ProbWeight")));
                    kind = ev.E("EventType", eventNames);
                    value = Roll(ev.L("MinCount"), ev.L("MaxCount"));
                }
                else
                {
                    kind = Random.Next(2) == 0 ? 1 : 3;
                    value = kind == 1 ? Random.Next(10, 51) : Random.Next(5, 21);
                }
                if (kind < 1 || kind > 4 || value <= 0) continue;
                rows.Add(new JsonObject { ["ResultType"] = 2, ["DiceType"] = kind, ["Count"] = value, ["LuckyID"] = 1, ["Target"] = "view" });
                switch (kind)
                {
                    case 1: AddCount(a, "character", "karma", value, changed); break;
                    case 2: AddKi(a, value, changed); break;
                    case 3: Give(a, new RewardEntry { Kind = "exp", Count = value }, changed); break;
                    case 4: AddCount(a, "character", "fame", value, changed); break;
                }
            }
            var end = new JsonObject { ["ResultType"] = 3, ["LuckyID"] = 1, ["Lucky"] = 0, ["Count"] = 0, ["OldCount"] = 0, ["Name"] = "0", ["Target"] = "view", ["DiceEndType"] = 1 };
            if (run.Step >= run.MaxStep) { end["DiceEndType"] = 10; run.State = 2; }
            else
            {
                var endRows = info == null ? new List<TableRow>() : Tables.FindAll("CT_DiceEndEventInfos", "DiceEndEventID", info.L("DiceEndEventID")).ToList();
                string[] endNames = { "None", "Default", "ItemAdd", "FriendList", "Encounter", "Anotherhouse", "Trespass", "CollectCoin" };
                long type; long refID = 0, count = 1;
                if (endRows.Count > 0)
                {
                    var ev = Weighted(endRows, t => Math.Max(0, t.L("ProbWeight")));
                    type = ev.E("DiceEndType", endNames);
                    refID = ev.L("RefID");
                    count = Math.Max(1, Roll(ev.L("MinCount"), ev.L("MaxCount")));
                }
                else
                {
                    int roll = Random.Next(100);
                    type = roll < 30 ? 4 : roll < 50 ? 2 : 1;
                }
                switch (type)
                {
                    case 2:   // an item
                        if (refID <= 0)
                        {
                            var items = Tables.Get("CT_ItemInfos").Where(t => t.L("ItemlID") > 0).ToList();
                            if (items.Count > 0) refID = items[Random.Next(items.Count)].L("ItemlID");
                        }
                        if (refID > 0)
                        {
                            var d = GiveItem(a, refID, count, null);
                            foreach (var p in RowJson(d, "data", OP_COUNT_ADD, a.MID)) end[p.Key] = p.Value?.DeepClone();
                            end["ResultType"] = 3;
                            end["DiceEndType"] = 5;
                            end["LuckyID"] = 1;
                        }
                        break;
                    case 3:   // a player met on the way (offered as a friend)
                        var met = State.Accounts.Where(x => x != a && !a.Friends.Contains(x.MID)).OrderBy(_ => Random.Next()).FirstOrDefault();
                        if (met != null)
                        {
                            var user = UserJson(met);
                            end["DiceEndType"] = 2;
                            end["MID"] = met.MID;
                            end["Name"] = met.Name;
                            end["Attribute"] = user["Attribute"].DeepClone();
                        }
                        break;
                    case 4:
                    case 6: end["DiceEndType"] = 3; run.State = 2; break;
                    case 5:   // another player's house: its owner's deck (any other player with a deck) defends it; with none, a monster
                        run.EnemyMID = State.Accounts.Where(x => x != a && x.OfType("deck").Any()).OrderBy(_ => Random.Next()).Select(x => x.MID).FirstOrDefault();
                        end["DiceEndType"] = run.EnemyMID > 0 ? 6 : 3; run.State = 2;
                        break;
                    case 7:   // collection coins
                        long before = Rank(a, "COIN", "FIRST");
                        AddRank(a, "COIN", "FIRST", count);
                        AddRank(a, "COIN", "ALL", count);
                        end["DiceEndType"] = 4;
                        end["Target"] = "rank";
                        end["Type"] = "COIN";
                        end["Name"] = "FIRST";
                        end["Count"] = before + count;
                        end["OldCount"] = before;
                        end["MID"] = a.MID;
                        break;
                }
            }
            run.InBattle = run.State == 2;
            foreach (var c in changed)
            {
                var row = (JsonObject)c.DeepClone();
                row["ResultType"] = 1;
                rows.Add(row);
            }
            rows.Add(end);
            r["Idx"] = run.Idx; r["Type"] = run.Type; r["DungeonID"] = run.DungeonID; r["DiceCount"] = dice;
            r["Step"] = run.Step; r["MaxStep"] = run.MaxStep; r["State"] = run.State; r["Avoid"] = run.Avoid;
            return 0;
        }

        long Roll(long min, long max)
        {
            if (max < min) max = min;
            return min + (long)(Random.NextDouble() * (max - min + 1));
        }

        /// <summary> outdungeon: ends the run; Category 1 on a cleared run (won boss or arena fight) also gives its reward (CT_DungeonInfos RewardID) and counts the clear. </summary>
        int OutDungeon(Request q, JsonObject r)
        {
            var a = q.Account;
            var run = Run(a, q.PL("Idx"));
            long cat = q.PL("Category", 2);
            r["Category"] = cat;
            if (run == null) return cat == 2 ? 0 : 10211;
            r["Idx"] = run.Idx;
            var rows = Rows(r);
            var dungeon = DungeonInfo(run.DungeonID);
            var reward = dungeon == null ? null : Tables.FindAll("CT_RewardInfos", "RewardlID", dungeon.L("RewardID")).FirstOrDefault();
            if (cat == 1 && (run.State == 3 || run.State == 4) && q.PL("OrderNum") > 0 && reward != null && reward.E("RewardType", Tables.RewardTypeNames) == 7)
            {
                // SelectDungeonReward: the box the client's die chose (OrderNum) of the dungeon's lucky box;
                // the first pick is the clear (free), each further one (Number) costs its CT_LuckyRewardInfos price
                var box = Tables.Get("CT_LuckyBoxInfos").FirstOrDefault(t => t.L("LuckyBoxID") == reward.L("RefID") && t.L("OderNum") == q.PL("OrderNum"));
                if (box == null) return 10201;
                var land = Tables.Find("CT_LandmarkInfos", "LandMarkID", dungeon.L("LandMarkID"));
                var price = Tables.Get("CT_LuckyRewardInfos").FirstOrDefault(t => land != null && t.L("WorldID") == land.L("WorldID") && t.L("Amount") == q.PL("Number"));
                if (price != null && price.L("Price") > 0 && !Pay(a, "character", price.E("BuyType", Tables.RewardTypeNames) == 2 ? "cash" : "karma", price.L("Price"), rows)) return 10216;
                Give(a, new RewardEntry { Kind = RewardKind(box.E("RewardType", Tables.RewardTypeNames)) ?? "item", ID = box.L("RewardItemID"), Count = Math.Max(1, box.L("Value")) }, rows);
                if (run.State == 3) Cleared(a, run, rows);
                run.State = 4;
                return 0;
            }
            if (cat == 1 && run.State == 3)
            {
                var info = DungeonInfo(run.DungeonID);
                if (info != null && info.L("RewardID") > 0) GiveReward(a, info.L("RewardID"), rows);
                Cleared(a, run, rows);
            }
            a.Dungeons.Remove(run);
            if (a.CurrentDungeon == run.Idx) a.CurrentDungeon = 0;
            return 0;
        }

        /// <summary> Counts a clear: the dungeon's record, and a guerrilla dungeon's clear on the account's count of its event (its State). </summary>
        void Cleared(Account a, DungeonRun run, JsonArray rows)
        {
            AddCount(a, "dungeonrecord", run.DungeonID.ToString(), 1, rows);
            if (Eq(run.Type, "Guillria") && run.Name > 0) a.EventCounts[run.Name] = a.EventCounts.GetValueOrDefault(run.Name) + 1;   // Name: the run's event
        }

        /// <summary> getbattle: the run's fight; a fought monster (a lost fight's HP left) comes with the MaxHP its startbattle gave, which the client keeps (0: the client builds it at full HP). </summary>
        int GetBattle(Request q, JsonObject r)
        {
            var run = Run(q.Account, q.PL("Idx"));
            if (run == null) return 10212;
            r["Battle"] = new JsonObject
            {
                ["Idx"] = run.Idx, ["MID"] = q.Account.MID, ["DungeonIdx"] = run.Idx, ["Type"] = Eq(run.Type, "Arena") ? "ARENA" : run.EnemyMID > 0 ? "PVP" : run.Step >= run.MaxStep ? "PVEBOSS" : "PVE",
                ["ID"] = run.EnemyMID, ["Level"] = Char(q.Account, "level"), ["HP"] = run.EnemyHP, ["MaxHP"] = run.EnemyHP > 0 ? run.EnemyMaxHP : 0, ["Created"] = Json.Time(DateTime.Now),
            };
            if (!Eq(run.Type, "Arena") && run.EnemyMID <= 0) EnemyMembers(run, (JsonObject)r["Battle"], Rows(r));
            else if (!Eq(run.Type, "Arena")) r["Battle"]["Level"] = Char(State.ByMID(run.EnemyMID) ?? q.Account, "level");
            return 0;
        }

        /// <summary>
        /// The monsters of a dungeon fight, drawn once a fight and kept on the run: the enemy group
        /// of the dungeon (CT_DungeonInfos BMGroupID on the last square, else GMGroupID; the first
        /// CT_EnemyGroupInfos row when the dungeon names none), its general (GeneralListID, one
        /// CT_EnemyListInfos row drawn) as the leader and FollowCnt followers (FollowListID), at a
        /// level between StartLevel and MaxLevel. The battle's ID and Level are the general's.
        /// </summary>
        void EnemyMembers(DungeonRun run, JsonObject battle, JsonArray rows)
        {
            if (run.Enemies == null)
            {
                run.Enemies = new List<long[]>();
                var info = DungeonInfo(run.DungeonID);
                long groupId = info == null ? 0 : run.Step >= run.MaxStep && info.L("BMGroupID") > 0 ? info.L("BMGroupID") : info.L("GMGroupID");
                var group = Tables.Find("CT_EnemyGroupInfos", "EnemyGroupID", groupId) ?? Tables.Get("CT_EnemyGroupInfos").FirstOrDefault();
                if (group == null) return;
                run.EnemyGroupID = group.L("EnemyGroupID");
                long level = Math.Max(1, Roll(group.L("StartLevel"), group.L("MaxLevel")));
                var general = Tables.FindAll("CT_EnemyListInfos", "EnemyListID", group.L("GeneralListID")).ToList();
                if (general.Count == 0) return;
                run.Enemies.Add(new[] { 0, general[Random.Next(general.Count)].L("EnemyID"), level });
                var follow = Tables.FindAll("CT_EnemyListInfos", "EnemyListID", group.L("FollowListID")).ToList();
                for (int i = 0; follow.Count > 0 && i < Math.Min(4, group.L("FollowCnt")); i++)
                    run.Enemies.Add(new[] { i + 1, follow[Random.Next(follow.Count)].L("EnemyID"), level });
            }
            if (run.Enemies.Count == 0) return;
            battle["ID"] = run.Enemies[0][1];
            battle["Level"] = run.Enemies[0][2];
            for (int i = 0; i < run.Enemies.Count; i++)
            {
                long hp = EnemyStat(run.Enemies[i], "HP");   // as RO_Enemy.Create builds it
                rows.Add(new JsonObject { ["Idx"] = run.Idx * 10 + i, ["InfoIdx"] = run.Idx, ["Type"] = run.Enemies[i][0], ["ID"] = run.Enemies[i][1], ["Level"] = run.Enemies[i][2], ["HP"] = hp, ["MaxHP"] = hp, ["Created"] = Json.Time(DateTime.Now) });
            }
        }

        /// <summary> A monster's stat at its level (enemy = {Type, EnemyID, Level}): CT_EnemyStatInfos D(column) at level 1 up to M(column) at its CT_EnemyInfos MaxLevel (CT_Base.GetStatus). </summary>
        long EnemyStat(long[] enemy, string column)
        {
            var stat = Tables.Find("CT_EnemyStatInfos", "EnemyID", enemy[1]);
            if (stat == null) return 0;
            double min = stat.L("D" + column), max = stat.L("M" + column), top = Tables.Find("CT_EnemyInfos", "EnemyID", enemy[1])?.L("MaxLevel") ?? 1;
            return top <= 1 || enemy[2] <= 1 ? (long)min : (long)(min + (max - min) * (Math.Min(enemy[2], top) - 1) / (top - 1));
        }

        /// <summary>
        /// startbattle: spends the Ki the battle uses (UseKi) and, in the arena, a ticket (ap); 10216 when
        /// short. The monster's MaxHP (EnemyMaxHP; 0 on a retry keeps it) starts its HP unless a lost fight left some.
        /// </summary>
        int StartBattle(Request q, JsonObject r)
        {
            var a = q.Account;
            var run = Run(a, q.PL("Idx"));
            long use = Math.Max(0, q.PL("UseKi"));
            bool arena = run != null && Eq(run.Type, "Arena");
            if (Char(a, "ki") < use || arena && Char(a, "ap") < 1) return 10216;
            if (use > 0) SetCount(a, "character", "ki", Char(a, "ki") - use, Rows(r));
            if (arena) SetCount(a, "character", "ap", Char(a, "ap") - 1, Rows(r));
            if (run != null)
            {
                run.InBattle = true;
                if (q.PL("EnemyMaxHP") > 0) run.EnemyMaxHP = q.PL("EnemyMaxHP");
                if (run.EnemyHP <= 0) run.EnemyHP = run.EnemyMaxHP;
            }
            return 0;
        }

        /// <summary>
        /// endbattle (the client fights; the server books it): 1 win pays each monster's exp and
        /// karma at its level (CT_EnemyStatInfos DExp..MExp, DKarma..MKarma) and its group's
        /// CT_EnemyGroupInfos RewardID, a player's fight (a house, the arena) the dungeon's
        /// PvPRewardID, and moves the run on (the boss clears it); 3 avoid ends the fight; after 2
        /// lose a dungeon's monster stays with the HP it has left (a retry, or the dice fetch it
        /// again, getbattle); arena results add or take the arena event's Win/Lose points.
        /// </summary>
        int EndBattle(Request q, JsonObject r)
        {
            var a = q.Account;
            var run = Run(a, q.PL("Idx"));
            if (run == null) return 10211;
            long cat = q.PL("Category");
            var rows = Rows(r);
            if (cat == 3 && !PayAvoid(a, run, rows)) return 10216;
            r["EnemyHp"] = cat == 1 ? 0 : q.PL("HP");
            run.InBattle = false;
            bool arena = Eq(run.Type, "Arena");
            bool stays = cat == 2 && !arena;
            if (cat == 1 && (arena || run.EnemyMID > 0)) GiveReward(a, DungeonInfo(run.DungeonID)?.L("PvPRewardID") ?? 0, rows);
            else if (cat == 1 && run.Enemies != null)
            {
                Give(a, new RewardEntry { Kind = "exp", Count = run.Enemies.Sum(e => EnemyStat(e, "Exp")) }, rows);
                AddCount(a, "character", "karma", run.Enemies.Sum(e => EnemyStat(e, "Karma")), rows);
                GiveReward(a, Tables.Find("CT_EnemyGroupInfos", "EnemyGroupID", run.EnemyGroupID)?.L("RewardID") ?? 0, rows);
            }
            var points = arena ? Json.Obj(EventOf("ArenaDungeon")?["Attribute"]) : null;
            if (stays) run.EnemyHP = q.PL("HP");
            else { run.Enemies = null; run.EnemyHP = run.EnemyMaxHP = 0; if (!arena) run.EnemyMID = 0; }   // a house's fight is over too
            if (cat == 1)
            {
                if (arena)
                {
                    AddRank(a, "RANK", "ARENA", Json.Long(points["Win"]));
                    AddCount(a, "integrateddata", "arena1", 1, rows);
                }
                run.State = run.Step >= run.MaxStep || arena ? 3 : 1;
                var trophy = a.Find("character", "trophy");
                if (trophy != null && trophy.Count > 0)
                {
                    var exp = Json.Obj(trophy.Attribute);
                    var key = trophy.Count.ToString();
                    exp[key] = Json.Long(exp[key]) + 1;
                    trophy.Attribute = exp.ToJsonString(Json.Options);
                    trophy.Modified = DateTime.Now;
                    rows.Add(RowJson(trophy, "data", OP_ATTR_SET, a.MID));
                }
            }
            else
            {
                if (arena) AddRank(a, "RANK", "ARENA", -Json.Long(points["Lose"]));
                run.State = arena ? 0 : stays ? 2 : 1;
                if (cat == 3) run.Avoid++;
            }
            foreach (var row in rows) ((JsonObject)row)["ResultType"] = 1;
            if (arena)
                rows.Add(new JsonObject { ["ResultType"] = 2, ["Target"] = "view", ["VIEWTYPE"] = 1, ["WIN"] = cat == 1 ? 1 : 0, ["BATTLE"] = 1, ["Type"] = "RANK", ["Name"] = "ARENA", ["Count"] = Rank(a, "RANK", "ARENA") });
            return 0;
        }

        /// <summary>
        /// The price of avoiding a fight, as the encounter screen shows it: the dungeon's
        /// CT_AvoidCountInfos rows (AvoidCountID), the first whose AvoidCount exceeds the run's
        /// avoids so far (0..4); its Value in karma, fame or dina (BuyType). Free without a row.
        /// </summary>
        bool PayAvoid(Account a, DungeonRun run, JsonArray rows)
        {
            var info = DungeonInfo(run.DungeonID);
            if (info == null) return true;
            var price = Tables.FindAll("CT_AvoidCountInfos", "AvoidCountID", info.L("AvoidCountID")).FirstOrDefault(t => t.L("AvoidCount") > Math.Min(4, Math.Max(0, run.Avoid)));
            if (price == null) return true;
            string[] names = { "None", "Cash", "Karma", "Fame" };
            long buy = price.E("BuyType", names);
            return Pay(a, "character", buy == 2 ? "karma" : buy == 3 ? "fame" : "dina", price.L("Value"), rows);
        }

        // ---------------------------------------------------------------- cards
        DataRow Card(Account a, long idx)
        {
            var d = a.Find(idx);
            return d != null && Eq(d.Type, "card") ? d : null;
        }

        /// <summary> The CT_CardExpInfos row of a grade and level (null without the table). </summary>
        TableRow CardExp(long grade, long level)
        {
            return Tables.Get("CT_CardExpInfos").FirstOrDefault(t => t.L("Grade") == grade && t.L("Level") == level);
        }

        long CardGrade(DataRow card)
        {
            var info = Tables.Find("CT_CardInfos", "CardID", ToLong(card.Name));
            return info == null ? 1 : info.L("Grade");
        }

        /// <summary>
        /// enchantcard: the material cards (items CardIdx) are used up; the main card gains their
        /// exp (CT_CardExpInfos RawExp, else 50 a level) for karma (RawKarma, else 100 a card), and
        /// its level becomes the highest whose TotalExp the card's total exp reaches (else one level
        /// per 100 exp), up to its MaxLevel. A CT_EnchantLuckyInfos row drawn by ProbWeight
        /// multiplies the exp (EnchantLuckyID 0 without the table).
        /// </summary>
        int EnchantCard(Request q, JsonObject r)
        {
            var a = q.Account;
            var main = Card(a, q.PL("MainCardIdx"));
            if (main == null) return 10212;
            var materials = q.Items.SelectMany(i => Json.Longs(i["CardIdx"])).Distinct().Select(i => Card(a, i)).ToList();
            if (materials.Count == 0 || materials.Any(m => m == null || m == main)) return 10201;
            if (materials.Any(m => Json.Long(Json.Obj(m.Attribute)["Lock"]) != 0)) return 10201;
            long cost = 0, gain = 0;
            foreach (var m in materials)
            {
                var row = CardExp(CardGrade(m), Math.Max(1, m.Count));
                cost += row != null ? row.L("RawKarma") : 100;
                gain += row != null ? row.L("RawExp") : 50 * Math.Max(1, m.Count);
            }
            var rows = Rows(r);
            if (!Pay(a, "character", "karma", cost, rows)) return 10216;
            // A lucky enchant: a CT_EnchantLuckyInfos row drawn by ProbWeight multiplies the exp by its Value.
            var luckyRows = Tables.Get("CT_EnchantLuckyInfos");
            var lucky = luckyRows.Count == 0 ? null : Weighted(luckyRows, t => Math.Max(0, t.L("ProbWeight")));
            double factor = lucky == null ? 1 : Math.Max(1, Num(lucky.S("Value")));
            gain = (long)(gain * factor);
            var attr = Json.Obj(main.Attribute);
            long exp = Json.Long(attr["Exp"]) + gain;
            long grade = CardGrade(main);
            var info = Tables.Find("CT_CardInfos", "CardID", ToLong(main.Name));
            long maxLv = info != null && info.L("MaxLevel") > 0 ? info.L("MaxLevel") : 50;
            long before = main.Count, lv = Math.Max(1, main.Count);
            var levels = Tables.Get("CT_CardExpInfos").Where(t => t.L("Grade") == grade).ToList();
            if (levels.Count > 0)
                foreach (var t in levels) { if (t.L("TotalExp") <= exp && t.L("Level") > lv) lv = t.L("Level"); }
            else
                lv = 1 + exp / 100;
            lv = Math.Min(Math.Max(lv, before), maxLv);
            attr["Exp"] = exp;
            main.Attribute = attr.ToJsonString(Json.Options);
            main.OldCount = before;
            main.Count = lv;
            main.Modified = DateTime.Now;
            foreach (var m in materials) { a.Rows.Remove(m); rows.Add(RowJson(m, "del", OP_DEL, a.MID)); }
            rows.Add(RowJson(main, "data", OP_ATTR_SET, a.MID));
            r["CardIdx"] = main.Idx;
            r["EnchantLuckyID"] = lucky == null ? 0 : lucky.L("EnchantLuckyID");
            r["EnchantLuckyValue"] = factor;
            return 0;
        }

        /// <summary>
        /// evolutioncard: the card becomes its CT_CardInfos EvolutionTarget (level 1) for CT_EvolutionInfos SpendKarma;
        /// 1 uses a second card, 2 hero seals (items of MaterialType EvolutionKey, as many as the card's EvolutionFlag),
        /// 3 the row's Material01-03 items, Amount01-03 of each. Nothing is taken when any of it is missing.
        /// </summary>
        int EvolutionCard(Request q, JsonObject r)
        {
            var a = q.Account;
            var main = Card(a, q.PL("MainCardIdx"));
            if (main == null) return 10212;
            var info = Tables.Find("CT_CardInfos", "CardID", ToLong(main.Name));
            long target = info == null ? 0 : info.L("EvolutionTarget");
            if (target <= 0) return 10221;
            var rows = Rows(r);
            long cat = q.PL("Category");
            long sub = q.PL("SubItemIdx");
            var m = cat == 1 ? Card(a, sub) : null;
            if (cat == 1 && (m == null || m == main)) return 10212;
            var items = new List<(DataRow item, long count)>();
            if (cat == 2)
            {
                var seal = a.Find(sub);
                if (seal == null || !Eq(seal.Type, "item") || !Eq(Tables.Find("CT_ItemInfos", "ItemlID", ToLong(seal.Name))?.S("MaterialType"), "EvolutionKey")) return 10212;
                items.Add((seal, Math.Max(1, info.L("EvolutionFlag"))));
            }
            var evo = info == null ? null : Tables.Find("CT_EvolutionInfos", "EvolutionID", info.L("EvolutionID"));
            if (cat == 3 && evo != null)
                foreach (var n in new[] { "01", "02", "03" })
                    if (evo.L("Material" + n) > 0 && evo.L("Amount" + n) > 0) items.Add((a.Find("item", evo.L("Material" + n).ToString()), evo.L("Amount" + n)));
            if (items.Any(i => i.item == null || i.item.Count < i.count)) return 10216;
            long spend = evo != null ? evo.L("SpendKarma") : cat == 3 ? 1000 : 0;
            if (!Pay(a, "character", "karma", spend, rows)) return 10216;
            if (m != null) { a.Rows.Remove(m); rows.Add(RowJson(m, "del", OP_DEL, a.MID)); }
            foreach (var (item, count) in items) SetCount(a, "item", item.Name, item.Count - count, rows);
            main.OldCount = main.Count;
            main.Name = target.ToString();
            main.Count = 1;
            main.Modified = DateTime.Now;
            rows.Add(RowJson(main, "data", OP_SET, a.MID));
            AddCount(a, "cardrecord", target.ToString(), 1, rows);
            return 0;
        }

        /// <summary> sellcard: removes the cards (items CardIdx) for karma (CT_CardSellAmountInfos by the client's type/grade/level row, else by grade, else 100 a level); locked cards are refused. </summary>
        int SellCard(Request q, JsonObject r)
        {
            var a = q.Account;
            var cards = q.Items.SelectMany(i => Json.Longs(i["CardIdx"])).Distinct().Select(i => Card(a, i)).ToList();
            if (cards.Count == 0 || cards.Any(c => c == null)) return 10212;
            if (cards.Any(c => Json.Long(Json.Obj(c.Attribute)["Lock"]) != 0)) return 10201;
            var rows = Rows(r);
            long total = 0;
            foreach (var c in cards)
            {
                var info = Tables.Find("CT_CardInfos", "CardID", ToLong(c.Name));
                // The client prices a card by the row ItemType*100000 + Grade*1000 + Level (InventoryData.GetCardSellAmountInfo), else by grade.
                var sell = info == null ? null : Tables.Find("CT_CardSellAmountInfos", "Index", info.E("ItemType", Tables.ItemTypeNames) * 100000 + info.L("Grade") * 1000 + Math.Max(1, c.Count))
                    ?? Tables.Find("CT_CardSellAmountInfos", "Index", info.L("Grade"));
                total += sell != null && sell.L("SellAmount") > 0 ? sell.L("SellAmount") : 100 * Math.Max(1, c.Count);
                a.Rows.Remove(c);
                rows.Add(RowJson(c, "del", OP_DEL, a.MID));
            }
            AddCount(a, "character", "karma", total, rows);
            return 0;
        }

        // ---------------------------------------------------------------- items
        /// <summary> useitem: Category 2 uses items (a lucky box item opens its box), 1 sells them for their SellAmount in karma. </summary>
        int UseItem(Request q, JsonObject r)
        {
            var a = q.Account;
            long cat = q.PL("Category", 2);
            var rows = Rows(r);
            foreach (var it in q.Items)
            {
                var d = a.Find(Json.Long(it["Idx"]));
                long n = Math.Max(1, Json.Long(it["ItemCount"], 1));
                if (d == null || !Eq(d.Type, "item") || d.Count < n) return 10216;
                var info = Tables.Find("CT_ItemInfos", "ItemlID", ToLong(d.Name));
                SetCount(a, "item", d.Name, d.Count - n, rows);
                if (cat == 1) AddCount(a, "character", "karma", (info == null ? 10 : Math.Max(0, info.L("SellAmount"))) * n, rows);
                else if (info != null)
                {
                    for (int i = 0; i < n; i++)
                    {
                        if (info.L("LuckyBoxID") > 0) foreach (var e in LuckyBox(info.L("LuckyBoxID"))) Give(a, e, rows);
                        else if (ToLong(d.Name) == 1040001 || Eq(info.S("MaterialType"), "Expansion")) AddCount(a, "character", "cardbox", Math.Max(1, info.L("IntValue")), rows);
                        // a Ki potion: IntValue Ki, or IntValue percent of the level's total Ki (IntValueType Per)
                        else if (Eq(info.S("MaterialType"), "Potion"))
                            AddKi(a, Eq(info.S("IntValueType"), "Per") || info.S("IntValueType") == "2" ? Math.Max(1, TotalKi(a) * info.L("IntValue") / 100) : info.L("IntValue"), rows);
                    }
                }
            }
            return 0;
        }

        long TotalKi(Account a) { var info = LevelRow((int)Math.Max(1, Char(a, "level"))); return info != null && info.L("TotalKi") > 0 ? info.L("TotalKi") : 10; }

        /// <summary> Adds Ki up to the level's total (Ki already above it stays). </summary>
        void AddKi(Account a, long value, JsonArray rows) { SetCount(a, "character", "ki", Math.Max(Char(a, "ki"), Math.Min(Char(a, "ki") + value, TotalKi(a))), rows); }

        /// <summary> equipitem: slot rows (Type "slot", Name = slot index, Count = the item's Idx); Category 1 equip, 2 take off. </summary>
        int EquipItem(Request q, JsonObject r)
        {
            var a = q.Account;
            var slot = q.P("SlotIndex") ?? "0";
            var rows = Rows(r);
            if (q.PL("Category") == 1)
            {
                var item = a.Find(q.PL("Idx"));
                if (item == null) return 10212;
                var d = SetCount(a, "slot", slot, item.Idx, null);
                d.Attribute = new JsonObject { ["ItemID"] = ToLong(item.Name) }.ToJsonString(Json.Options);
                rows.Add(RowJson(d, "data", OP_SET, a.MID));
            }
            else
            {
                var d = a.Find("slot", slot);
                if (d == null) return 10212;
                a.Rows.Remove(d);
                d.Count = 0;   // the emptied slot: RM_EquipItem drops a slot row whose Count is 0
                rows.Add(RowJson(d, "data", OP_SET, a.MID));
            }
            return 0;
        }

        // ---------------------------------------------------------------- crafting
        // A craft slot is a "craftslot" row (RO_CraftSlot): Name = slot index, Count = the craft
        // running (0 none), Modified = its start, Attribute {"Duration": seconds}.
        JsonObject CraftJson(DataRow d, int op = 0)
        {
            var j = RowJson(d, "data", op);
            j["SLOT"] = ToLong(d.Name);
            j["CRAFT"] = d.Count;
            return j;
        }

        int GetCraft(Request q, JsonObject r)
        {
            var rows = Rows(r);
            var slots = q.Items.SelectMany(i => Json.Longs(i["SlotIndex"])).ToList();
            foreach (var d in q.Account.OfType("craftslot"))
                if (q.PL("Category") == 0 || slots.Contains(ToLong(d.Name))) rows.Add(CraftJson(d));
            r["MID"] = q.Account.MID;
            return 0;
        }

        /// <summary> setcraft: uses the material items (IDs) and cards (DataIdx) and starts craft Craft (CT_CraftListInfos Index) in Slot for its Duration (seconds; 60 without the table). </summary>
        int SetCraft(Request q, JsonObject r)
        {
            var a = q.Account;
            long slot = q.PL("Slot");
            long craft = q.PL("Craft");
            // Slots count from 1 (layoutCraft's slot index) up to the character's craftslot.
            if (craft <= 0 || slot < 1 || slot > Math.Max(1, Char(a, "craftslot"))) return 10201;
            var busy = a.Find("craftslot", slot.ToString());
            if (busy != null && busy.Count != 0) return 10215;
            var recipe = CraftInfo(craft);
            // Items i: Material = the CT_CraftInfos row (Index), DataIdx = the item's or card's Idx.
            var uses = new List<(TableRow mat, DataRow row)>();
            foreach (var it in q.Items)
            {
                var mat = Tables.Find("CT_CraftInfos", "Index", Json.Long(it["Material"]));
                var row = a.Find(Json.Long(it["DataIdx"]));
                if (mat == null || row == null) return 10212;
                if (Eq(mat.S("MaterialType"), "Item") && (!Eq(row.Type, "item") || row.Name != mat.L("MaterialID").ToString() || row.Count < Math.Max(1, mat.L("Value")))) return 10216;
                uses.Add((mat, row));
            }
            if (recipe != null && uses.Count < Tables.Get("CT_CraftInfos").Count(m => m.L("CraftID") == recipe.L("CraftID"))) return 10216;
            var rows = Rows(r);
            if (recipe != null && recipe.L("Amount") > 0)
            {
                var buy = (recipe.S("BuyType") ?? string.Empty).ToLowerInvariant();
                var payName = buy == "cash" || buy == "1" ? "dina" : buy == "fame" || buy == "3" ? "fame" : "karma";
                if (!Pay(a, "character", payName, recipe.L("Amount"), rows)) return 10216;
            }
            foreach (var (mat, row) in uses)
            {
                if (Eq(row.Type, "item")) AddCount(a, "item", row.Name, -Math.Max(1, mat.L("Value")), rows);
                else { a.Rows.Remove(row); rows.Add(RowJson(row, "del", OP_DEL, a.MID)); }
            }
            var info = CraftInfo(craft);
            long seconds = info != null && info.L("Duration") > 0 ? info.L("Duration") : 60;
            var d = busy ?? NewRow(a, "craftslot", slot.ToString(), 0);
            d.OldCount = d.Count;
            d.Count = craft;
            d.Modified = DateTime.Now;
            d.Attribute = new JsonObject { ["Duration"] = seconds }.ToJsonString(Json.Options);
            rows.Add(CraftJson(d, OP_SET));
            r["SLOT"] = slot;
            r["CRAFT"] = craft;
            return 0;
        }

        TableRow CraftInfo(long craft)
        {
            return Tables.Find("CT_CraftListInfos", "Index", craft) ?? Tables.Find("CT_CraftListInfos", "CraftID", craft);
        }

        /// <summary> resultcraft: Category 0 completes a finished craft (10403 while it runs), 1 completes it at once for 10 cash; gives the craft's result (CT_CraftListInfos RewardID, else its ObjectID card or item). </summary>
        int ResultCraft(Request q, JsonObject r)
        {
            var a = q.Account;
            long slot = q.PL("Slot");
            var d = a.Find("craftslot", slot.ToString());
            if (d == null || d.Count == 0) return 10212;
            long craft = d.Count;
            var rows = Rows(r);
            long duration = Json.Long(Json.Obj(d.Attribute)["Duration"]);
            if (q.PL("Category") == 0 && d.Modified.AddSeconds(duration) > DateTime.Now) return 10213;
            if (q.PL("Category") == 1 && !Pay(a, "character", "dina", 10, rows)) return 10216;
            var info = CraftInfo(craft);
            if (info != null && info.L("RewardID") > 0) GiveReward(a, info.L("RewardID"), rows);
            else if (info != null && info.L("ObjectID") > 0)
            {
                if (Tables.Find("CT_CardInfos", "CardID", info.L("ObjectID")) != null) GiveCard(a, info.L("ObjectID"), 0, rows);
                else GiveItem(a, info.L("ObjectID"), Math.Max(1, info.L("Value")), rows);
            }
            d.OldCount = d.Count;
            d.Count = 0;
            d.Modified = DateTime.Now;
            d.Attribute = new JsonObject { ["Duration"] = 0 }.ToJsonString(Json.Options);
            rows.Add(CraftJson(d, OP_SET));
            AddCount(a, "craftrecord", craft.ToString(), 1, rows);
            r["SLOT"] = slot;
            return 0;
        }
    }
}
