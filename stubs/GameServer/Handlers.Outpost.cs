// Stand-in for the game server's outpost war (occupation): the outposts (CT_LandmarkInfos 4006-4008
// in the client) each run an outpost raid event whose Name is the outpost's landmark; clearing an
// outpost raid gives each member points in the outpost's ranking (rank Type the landmark, the raid's type,
// Name = the member's house). getoccupystate answers each outpost's houses by their points (with
// each house's first ranker), getoccupyresult the outposts whose war has ended, and the outpost
// dungeon event names the house that leads its outpost as the one that may enter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class GameServer
    {
        /// <summary> The outpost landmark and its reward dungeon's landmark. </summary>
        const long OutpostLandmark = 4006, OutpostDungeonLandmark = 4611;

        void RegisterOutpost()
        {
            On("getoutpoststate", OccupyState);
            On("getoccupystate", OccupyState);
            On("getoutpostresult", OccupyResult);
            On("getoccupyresult", OccupyResult);
        }

        /// <summary> The outpost events: the outpost's buffs, its raid, its reward dungeon, and the lobby banner that opens the war. </summary>
        void AddOutpostEvents(Func<string, string, JsonObject, JsonObject> ev)
        {
            string name = OutpostLandmark.ToString();
            // DungeonID: its raid's dungeon, whose boss the outpost's boss info shows (ctrlOutpostBossInfo)
            ev("outpost", name, new JsonObject
            {
                ["DungeonID"] = RaidDungeonID(), ["Noti"] = "The house that holds the outpost gains its blessing.",
                ["Buffs"] = new JsonArray(new JsonObject { ["BuffID"] = "2", ["Value"] = 10, ["Oper"] = 1, ["Des"] = "ATK +10%" }),
            });
            // the war and its reward dungeon run for a week from the server's start
            long weekEnd = UnixMs(started.AddDays(7));
            var war = ev("raid", name, new JsonObject
            {
                ["Info"] = new JsonObject { ["DungeonID"] = RaidDungeonID(), ["Duration"] = 3600, ["MaxLevel"] = 10, ["MaxMember"] = 10 },
                ["Cost"] = new JsonObject
                {
                    ["Call"] = new JsonObject { ["Type"] = "character", ["Name"] = "soulstone", ["Count"] = 1 },
                    ["ENTER"] = new JsonObject { ["Type"] = "character", ["Name"] = "soulstone", ["Count"] = 1 },
                },
            });
            war["Date_End"] = weekEnd;
            // the names the battle list also looks the outposts' raids up by (Raid = the raid's own name):
            // "outpost1".."outpost3" (CT_LandmarkInfos.LANDMARK_ID 4006-4008)
            for (int i = 1; i <= 3; i++) ev("raid", "outpost" + i, new JsonObject { ["Raid"] = (OutpostLandmark + i - 1).ToString() });
            // the Dark Tower's (landmark 6, the high dungeon) war, its raid at the tower's summit
            ev("raid", "6", new JsonObject { ["Info"] = new JsonObject { ["DungeonID"] = 600103, ["Duration"] = 3600, ["MaxLevel"] = 10, ["MaxMember"] = 10 } })["Date_End"] = weekEnd;
            // Use = the entries a player has, State = the entries he used, ContentType = the house that may enter
            var od = ev("OutpostDungeon", OutpostDungeonLandmark.ToString(), new JsonObject { ["outpost"] = OutpostLandmark });
            od["Use"] = "3"; od["State"] = "0"; od["ContentType"] = "0"; od["Date_End"] = weekEnd;
            ev("lobbybanner", "Lock", new JsonObject { ["Order"] = 1, ["Command"] = "LayerMove", ["TargetType"] = "Page", ["TargetValue"] = "Occupation", ["Width"] = 600, ["Height"] = 200 })["Content"] = "bg_Outpost";
        }

        long House(Account a) { return Char(a, "houseid"); }

        /// <summary> An account's points at an outpost: its score in the outpost's ranking of its own house. </summary>
        long OutpostPoints(Account a, string landmark) { return Rank(a, landmark, House(a).ToString()); }

        /// <summary> The house (1-3) with the most points at the outpost, 0 while nobody has any. </summary>
        long OutpostLeader(string landmark)
        {
            var best = Enumerable.Range(1, 3).Select(h => new { h, p = State.Accounts.Where(a => House(a) == h).Sum(a => OutpostPoints(a, landmark)) })
                .OrderByDescending(x => x.p).First();
            return best.p > 0 ? best.h : 0;
        }

        /// <summary> One outpost's row: the houses by points (with their cleared raids), each house's first ranker, the rank type. </summary>
        JsonObject OutpostRow(JsonObject ev)
        {
            string landmark = Json.Str(ev["Name"]);
            var ranks = new JsonObject();
            var first = new JsonObject();
            int n = 1;
            foreach (var h in Enumerable.Range(1, 3)
                         .Select(h => new { h, members = State.Accounts.Where(a => House(a) == h).ToList() })
                         .Select(x => new { x.h, p = x.members.Sum(a => OutpostPoints(a, landmark)), top = x.members.OrderByDescending(a => OutpostPoints(a, landmark)).FirstOrDefault(a => OutpostPoints(a, landmark) > 0) })
                         .OrderByDescending(x => x.p).ThenBy(x => x.h))
            {
                long raids = State.Raids.Count(x => x.RaidType == landmark && x.State == RAID_CLOSED && x.HP <= 0 && House(State.ByMID(x.HostMID) ?? new Account()) == h.h);
                if (h.p > 0) ranks[(n++).ToString()] = new JsonObject { ["HouseID"] = h.h, ["Point"] = h.p, ["RaidCount"] = raids };
                first[h.h.ToString()] = new JsonObject { ["MID"] = h.top == null ? 0 : h.top.MID };
            }
            return new JsonObject
            {
                ["Idx"] = Json.Long(ev["Idx"]), ["RaidName"] = ToLong(landmark), ["RankType"] = landmark,   // the raid type too: a quick match joins by it (layoutOccupation.JoinRaid)
                ["Ranks"] = ranks.ToJsonString(Json.Options), ["FirstUsers"] = first.ToJsonString(Json.Options),
                ["Created"] = Json.Time(started), ["Modified"] = Json.Time(DateTime.Now),
            };
        }

        /// <summary> The outpost raid events (raid events named by a landmark number). </summary>
        IEnumerable<JsonObject> OutpostRaids() { return Events().Where(e => Eq(Json.Str(e["Type"]), "raid") && ToLong(Json.Str(e["Name"])) > 0); }

        static bool Running(JsonObject ev)
        {
            long now = UnixMs(DateTime.Now);
            return Json.Long(ev["Date_Start"]) <= now && now < Json.Long(ev["Date_End"]);
        }

        /// <summary> getoccupystate: Category 0 every running outpost, 1 by EventIdx, 2 by RaidName (the landmark; also the high dungeon's war). </summary>
        int OccupyState(Request q, JsonObject r)
        {
            long cat = q.PL("Category");
            var rows = Rows(r);
            foreach (var ev in OutpostRaids().Where(Running))
            {
                // every outpost: the wars of the occupation's outposts (those with an "outpost" event), not the tower's
                if (cat == 0 && !Events().Any(e => Eq(Json.Str(e["Type"]), "outpost") && Json.Str(e["Name"]) == Json.Str(ev["Name"]))) continue;
                if (cat == 1 && !q.Items.Any(i => Json.Long(i["EventIdx"]) == Json.Long(ev["Idx"]))) continue;
                if (cat == 2 && !q.Items.Any(i => Json.Str(i["RaidName"]) == Json.Str(ev["Name"]))) continue;
                rows.Add(OutpostRow(ev));
            }
            return 0;
        }

        /// <summary> getoccupyresult: Category 1 every outpost whose war has ended, 2 by LandMarkID. </summary>
        int OccupyResult(Request q, JsonObject r)
        {
            long cat = q.PL("Category", 1);
            var rows = Rows(r);
            foreach (var ev in OutpostRaids().Where(e => Json.Long(e["Date_End"]) <= UnixMs(DateTime.Now)))
            {
                if (cat == 2 && !q.Items.Any(i => Json.Str(i["LandMarkID"]) == Json.Str(ev["Name"]))) continue;
                rows.Add(OutpostRow(ev));
            }
            return 0;
        }

        /// <summary> A cleared outpost raid: each member gains points in his house's ranking of the outpost (10 and his share of the damage in percent). </summary>
        void OutpostRaidCleared(Raid raid)
        {
            if (ToLong(raid.RaidType) <= 0) return;
            foreach (var m in raid.Members)
            {
                var acc = State.ByMID(m.MID);
                if (acc != null) AddRank(acc, raid.RaidType, House(acc).ToString(), 10 + (raid.MaxHP > 0 ? 100 * m.Damage / raid.MaxHP : 0));
            }
        }

        /// <summary> The outpost dungeon event as the account sees it: the house leading its outpost may enter, State counts his entries. </summary>
        void OutpostDungeonFor(Account a, JsonObject row)
        {
            if (!Eq(Json.Str(row["Type"]), "OutpostDungeon")) return;
            row["ContentType"] = OutpostLeader(Json.Str(Json.Obj(row["Attribute"])["outpost"])).ToString();
            a.EventCounts.TryGetValue(Json.Long(row["Idx"]), out long used);
            row["State"] = used.ToString();
        }
        /// <summary> raidmatch's room to join: an open public (Policy 1) room of the event, hosted by the caller's house (HouseID), with room for him. </summary>
        Raid MatchRoom(Request q, JsonObject ev)
        {
            ExpireRaids();
            var a = q.Account;
            long house = q.PL("HouseID", House(a));
            return State.Raids.Where(x => x.EventIdx == Json.Long(ev["Idx"]) && x.State == RAID_OPENED && x.Policy == 1
                                           && x.Members.All(m => m.MID != a.MID) && x.Members.Count < MaxMembers(x)
                                           && House(State.ByMID(x.HostMID) ?? new Account()) == house)
                .OrderBy(x => x.Idx).FirstOrDefault();
        }

        /// <summary> Counts an entry into an outpost dungeon stage in the account's count of the outpost dungeon event. </summary>
        void CountOutpostDungeonEntry(Account a, long dungeonID)
        {
            var info = DungeonInfo(dungeonID);
            var ev = Events().FirstOrDefault(e => Eq(Json.Str(e["Type"]), "OutpostDungeon") && info != null && Json.Str(e["Name"]) == info.L("LandMarkID").ToString());
            if (ev == null) return;
            a.EventCounts.TryGetValue(Json.Long(ev["Idx"]), out long used);
            a.EventCounts[Json.Long(ev["Idx"])] = used + 1;
        }
    }
}
