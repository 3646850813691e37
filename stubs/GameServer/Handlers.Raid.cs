// Stand-in for the game's raid servers: the raid host that getraidserver/raidmatch hand back is
// this same server on 127.0.0.1, which keeps the raid rooms (boss HP, members, damage, messages),
// closes a room when the boss falls or time runs out, and mails the members their reward.
// Outpost (occupation) state and results: Handlers.Outpost.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class GameServer
    {
        const int RAID_OPENED = 1, RAID_CLOSED = 2, RAID_CREATED = 3, RAID_BYIDX = 4;

        void RegisterRaid()
        {
            On("getraidserver", (q, r) => { r["Name"] = "standin"; r["Host"] = "127.0.0.1"; r["Port"] = Port; return 0; });
            On("raidmatch", RaidMatch);
            On("createraid", CreateRaid);
            On("setraidroom", CreateRaid);
            On("inraid", InRaid);
            On("setraidroomjoin", InRaid);
            On("getraid", GetRaid);
            On("getraidstate", GetRaidState);
            On("setraid", SetRaid);
            On("getraidmemberinfo", (q, r) => RaidMembers(q, r, q.Items.Count > 0 ? Json.Long(q.Items[0]["RoomIdx"]) : q.PL("RoomIdx")));
            On("getraidmemberstate", (q, r) => RaidMembers(q, r, q.PL("RoomIdx")));
            On("getraidroommember", (q, r) => RaidMembers(q, r, q.Items.Count > 0 ? Json.Long(q.Items[0]["RoomIdx"]) : q.PL("RoomIdx")));   // RM_GetRaidMemberInfo: the room in its first item
            On("getraidrewardinfo", GetRaidRewardInfo);
        }

        /// <summary> The raid event of the default events: a social raid that a raid key item calls and an entry ticket enters. </summary>
        JsonObject RaidEvent(long eventIdx)
        {
            return Events().FirstOrDefault(e => Eq(Json.Str(e["Type"]), "raid") && (eventIdx <= 0 || Json.Long(e["Idx"]) == eventIdx));
        }

        static JsonObject RaidEventAttr(JsonObject ev) { return ev == null ? new JsonObject() : Json.Obj(ev["Attribute"]); }

        /// <summary> Closes rooms whose time ran out. </summary>
        void ExpireRaids()
        {
            foreach (var raid in State.Raids.Where(x => x.State == RAID_OPENED && x.EndTime <= DateTime.Now).ToList()) CloseRaid(raid, false);
        }

        JsonObject RaidJson(Raid raid)
        {
            var host = State.ByMID(raid.HostMID);
            var attr = new JsonObject
            {
                ["EnemyID"] = raid.BossID, ["EnemyLevel"] = raid.Level, ["EnemyCurHP"] = raid.HP, ["EnemyMaxHP"] = raid.MaxHP,
                ["OwnerName"] = host?.Name ?? raid.Name, ["OwnerCard"] = raid.Members.FirstOrDefault(m => m.MID == raid.HostMID)?.PortraitID ?? 0,
                ["OwnerHolyID"] = raid.Members.FirstOrDefault(m => m.MID == raid.HostMID)?.HolyID ?? 0,
                ["OwnerHouseID"] = raid.Members.FirstOrDefault(m => m.MID == raid.HostMID)?.HouseID ?? 0,
                ["MemberMax"] = MaxMembers(raid), ["MemberCur"] = raid.Members.Count, ["MixCard"] = 0,
                ["Message"] = Json.Str(raid.Messages.LastOrDefault(x => Json.Long(x["Type"]) == 2)?["Value"]) ?? string.Empty,
            };
            return new JsonObject
            {
                ["Idx"] = raid.Idx, ["InfoIdx"] = raid.EventIdx, ["MID"] = raid.HostMID, ["ServerName"] = "standin", ["Host"] = "127.0.0.1", ["Port"] = Port,
                ["Level"] = raid.Level, ["State"] = raid.State, ["Attribute"] = attr.ToJsonString(Json.Options),
                ["Created"] = Json.Time(raid.Created), ["Modified"] = Json.Time(DateTime.Now),
                ["EndTime"] = UnixMs(raid.EndTime),   // DB_Raid.Row.EndTime: epoch milliseconds of the room's end
            };
        }

        int MaxMembers(Raid raid)
        {
            var info = RaidEventAttr(RaidEvent(raid.EventIdx))["Info"] as JsonObject;
            long n = info == null ? 0 : Json.Long(info["MaxMember"]);
            return (int)(n > 0 ? n : 5);
        }

        /// <summary> Pays a raid cost (Cost.Call or Cost.ENTER of the raid event); false when short. </summary>
        bool PayRaidCost(Account a, JsonObject ev, string which, JsonArray rows)
        {
            var cost = RaidEventAttr(ev)["Cost"] as JsonObject;
            var c = cost?[which] as JsonObject;
            if (c == null) return true;
            return Pay(a, Json.Str(c["Type"]) ?? "character", (Json.Str(c["Name"]) ?? string.Empty).ToLowerInvariant(), Json.Long(c["Count"]), rows);
        }

        int RaidMatch(Request q, JsonObject r)
        {
            var ev = RaidEvent(q.PL("EventIdx"));
            if (ev == null) return 10221;
            var open = MatchRoom(q, ev);   // an open public room of the caller's house to join (Handlers.Outpost.cs)
            if (open != null) { r["ResultType"] = 2; Rows(r).Add(RaidJson(open)); return 0; }
            r["ResultType"] = 1;
            Rows(r).Add(new JsonObject { ["Idx"] = 1, ["Port"] = Port, ["Level"] = 1, ["EndTime"] = 0, ["ServerName"] = "standin", ["Host"] = "127.0.0.1" });
            return 0;
        }

        /// <summary> createraid: a room of the raid event (its boss, level and HP: RaidBoss, RaidBossHP), the caller its first member; costs Cost.Call. </summary>
        int CreateRaid(Request q, JsonObject r)
        {
            var a = q.Account;
            var ev = RaidEvent(q.PL("EventIdx"));
            if (ev == null) return 10222;
            ExpireRaids();
            // ALREADY_EXIST: one open room of his own per raid event, as the client keeps them by type (DB_CreatedSocialRaid,
            // DB_CreatedOutpostRaid); the outpost screen tells the player, the social raid's buttons offer the raid list first
            if (State.Raids.Any(x => x.HostMID == a.MID && x.EventIdx == Json.Long(ev["Idx"]) && x.State == RAID_OPENED)) return 10215;
            var rows = Rows(r);
            if (!PayRaidCost(a, ev, "Call", rows)) return 10302;
            var info = RaidEventAttr(ev)["Info"] as JsonObject;
            long seconds = Json.Long(info?["Duration"]);
            var boss = RaidBoss(Json.Long(info?["DungeonID"]), Json.Long(info?["MaxLevel"]));
            var raid = new Raid
            {
                Idx = State.NewIdx(), EventIdx = Json.Long(ev["Idx"]), RaidType = Json.Str(ev["Name"]) ?? "social", Name = q.P("Name") ?? a.Name,
                HostMID = a.MID, BossID = boss[0], Level = (int)boss[1], MaxHP = RaidBossHP(boss[0], boss[1]),
                State = RAID_OPENED, Policy = (int)q.PL("Policy", 2), Created = DateTime.Now,
                EndTime = DateTime.Now.AddSeconds(seconds > 0 ? seconds : 3600), Attribute = q.P("Attribute") ?? string.Empty,
            };
            raid.HP = raid.MaxHP;
            raid.Members.Add(Member(q, a));
            State.Raids.Add(raid);
            // a notice to the host's friends ("social": their bottom ticker offers the raid while it is open)
            if (raid.RaidType == "social")
                foreach (var friend in a.Friends.Select(State.ByMID).Where(f => f != null))
                    AddMail(friend, "notice", "social", a.MID, a.Name + " opened a social raid!", null,
                        new JsonObject { ["EventIdx"] = raid.EventIdx, ["RoomIdx"] = raid.Idx }.ToJsonString(Json.Options));
            r["RoomIdx"] = raid.Idx;
            return 0;
        }

        /// <summary>
        /// A raid's boss and level: the first enemy (Num 1) of the general list of the boss group (BMGroupID) of the
        /// event's dungeon, as the client names a raid's boss (layoutHighDungeon, ctrlOutpostBossInfo), at a level drawn
        /// between the group's StartLevel and MaxLevel as a dungeon fight's, at most the event's MaxLevel.
        /// </summary>
        long[] RaidBoss(long dungeonID, long maxLevel)
        {
            var group = Tables.Find("CT_EnemyGroupInfos", "EnemyGroupID", DungeonInfo(dungeonID)?.L("BMGroupID") ?? 0);
            if (group == null) return new long[] { 0, 1 };
            var boss = Tables.FindAll("CT_EnemyListInfos", "EnemyListID", group.L("GeneralListID")).FirstOrDefault(t => t.L("Num") == 1);
            long level = Math.Max(1, Roll(group.L("StartLevel"), group.L("MaxLevel")));
            return new[] { boss == null ? 0 : boss.L("EnemyID"), maxLevel > 0 ? Math.Min(level, maxLevel) : level };
        }

        /// <summary> The social and outpost raids' dungeon: the first whose boss is a raid boss (CT_EnemyInfos EnemyType 4). </summary>
        long RaidDungeonID()
        {
            return Tables.Get("CT_DungeonInfos").Select(d => d.L("DungeonID"))
                .FirstOrDefault(id => Tables.Find("CT_EnemyInfos", "EnemyID", RaidBoss(id, 0)[0])?.L("EnemyType") == 4);
        }

        /// <summary>
        /// The boss's HP as the client's battle makes it (BattleCard_Monster, BattleCalculator.GetCardHp): its HP at the
        /// level (a raid boss, EnemyType 4: its CT_RaidStatInfos row; another enemy: CT_EnemyStatInfos DHP to MHP over
        /// its MaxLevel), times the StatAdd of rank 0 and 1 + its holy's bonus for a lone card (CT_HolyInfos).
        /// </summary>
        long RaidBossHP(long bossID, long level)
        {
            var enemy = Tables.Find("CT_EnemyInfos", "EnemyID", bossID);
            if (enemy == null) return 0;
            var stat = Tables.Find("CT_EnemyStatInfos", "EnemyID", bossID);
            long hp = enemy.L("EnemyType") == 4
                ? Tables.Get("CT_RaidStatInfos").FirstOrDefault(t => t.L("EnemyID") == bossID && t.L("Lv") == level)?.L("HP") ?? 0
                : stat == null ? 0 : (long)Status(stat.L("DHP"), stat.L("MHP"), enemy.L("MaxLevel"), level);
            long holyID = Tables.Find("CT_CardInfos", "CardID", enemy.L("CardID"))?.E("HolyID", Tables.HolyNames) ?? 0;
            var holy = Tables.Get("CT_HolyInfos").FirstOrDefault(t => t.E("HolyID", Tables.HolyNames) == holyID);
            double bonus = holy == null ? 0 : (holy.L("SupportCnt") <= 0 ? Num(holy.S("SupportValue")) : 0) + (holy.L("SameHolyCnt") <= 1 ? Num(holy.S("SameHolyValue")) : 0);
            return (long)(hp * Num(Tables.Find("CT_CardRankInfos", "Rank", 0)?.S("StatAdd") ?? "1") * (1 + bonus));
        }

        /// <summary> A stat between Min (level 1) and Max (MaxLevel), as CT_Base.GetStatus. </summary>
        static double Status(double min, double max, double maxLevel, double level)
        {
            if (maxLevel <= 1 || level <= 1) return min;
            return min + (max - min) * (Math.Min(level, maxLevel) - 1) / (maxLevel - 1);
        }

        static RaidMember Member(Request q, Account a)
        {
            return new RaidMember
            {
                MID = a.MID, Name = q.P("Name") ?? a.Name, HolyID = (int)q.PL("HolyID"), HouseID = (int)q.PL("HouseID"),
                PortraitID = (int)q.PL("PortraitID"), Joined = DateTime.Now,
                Cards = string.Join(",", q.Items.Where(i => i["MixCardID"] != null).Select(i => Json.Long(i["MixCardID"]))),
            };
        }

        /// <summary> inraid: joins room RoomIdx (10222 gone or closed, 10211 full); costs Cost.ENTER as below. </summary>
        int InRaid(Request q, JsonObject r)
        {
            var a = q.Account;
            ExpireRaids();
            var raid = State.Raids.FirstOrDefault(x => x.Idx == q.PL("RoomIdx"));
            if (raid == null || raid.State != RAID_OPENED) return 10222;
            r["RoomIdx"] = raid.Idx;
            bool member = raid.Members.Any(m => m.MID == a.MID);
            if (!member && raid.Members.Count >= MaxMembers(raid)) return 10211;
            var rows = Rows(r);
            // a social raid: joining another's room uses no entry item, a member's (re-)entry uses one
            // (ctrlBattleList_RaidItem06/04); an outpost raid: the soul stone on joining
            bool pays = raid.RaidType == "social" ? member : !member;
            if (pays && !PayRaidCost(a, RaidEvent(raid.EventIdx), "ENTER", rows)) return 10302;
            if (!member) raid.Members.Add(Member(q, a));
            return 0;
        }

        /// <summary> Whether account a sees open room raid in the "opened" list: a member, or the room is public or a friend's. </summary>
        bool Visible(Raid raid, Account a)
        {
            if (raid.Members.Any(m => m.MID == a.MID)) return true;
            if (raid.Policy == 1) return true;
            var host = State.ByMID(raid.HostMID);
            return raid.Policy == 2 && host != null && host.Friends.Contains(a.MID);
        }

        /// <summary> getraid: Category 1 open rooms the caller may see, 2 closed rooms he was in, 3 open rooms he made, 4 one room (RoomIdx). </summary>
        int GetRaid(Request q, JsonObject r)
        {
            var a = q.Account;
            ExpireRaids();
            long cat = q.PL("Category", RAID_OPENED);
            long ev = q.PL("EventIdx");
            string named = Json.Str(RaidEventAttr(RaidEvent(ev))["Raid"]);   // an event naming another raid event's rooms (Handlers.Outpost.cs)
            IEnumerable<Raid> found = State.Raids.Where(x => ev <= 0 || x.EventIdx == ev || x.RaidType == named);
            switch (cat)
            {
                case RAID_OPENED: found = found.Where(x => x.State == RAID_OPENED && x.HostMID != a.MID && Visible(x, a)); break;
                case RAID_CLOSED: found = found.Where(x => x.State != RAID_OPENED && x.Members.Any(m => m.MID == a.MID)); break;
                case RAID_CREATED: found = found.Where(x => x.State == RAID_OPENED && x.HostMID == a.MID); break;
                default: found = found.Where(x => x.Idx == q.PL("RoomIdx")); break;
            }
            var list = found.OrderByDescending(x => x.Idx).ToList();
            r["RaidCount"] = list.Count;
            r["Category"] = cat;
            int pos = (int)Math.Max(0, q.PL("Position"));
            int limit = (int)q.PL("Limit", 10);
            var rows = Rows(r);
            foreach (var raid in list.Skip(pos).Take(limit <= 0 ? 10 : limit)) rows.Add(RaidJson(raid));
            if (cat == RAID_BYIDX && list.Count == 0) return 10211;
            return 0;
        }

        int GetRaidState(Request q, JsonObject r)
        {
            ExpireRaids();
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                var raid = State.Raids.FirstOrDefault(x => x.Idx == Json.Long(item["RoomIdx"]));
                if (raid != null) rows.Add(RaidJson(raid));
            }
            return 0;
        }

        JsonObject MemberJson(Raid raid, RaidMember m, int rank)
        {
            var attr = new JsonObject
            {
                ["AttackCount"] = raid.Messages.Count(x => Json.Long(x["MID"]) == m.MID && Json.Long(x["Type"]) == 1),
                ["Name"] = m.Name, ["Portrait"] = m.PortraitID, ["HolyID"] = m.HolyID, ["HouseID"] = m.HouseID,
                ["DamageRate"] = raid.MaxHP > 0 ? (int)(100 * m.Damage / raid.MaxHP) : 0, ["GoalDmg"] = 0, ["LastTime"] = UnixMs(m.Joined),
            };
            return new JsonObject
            {
                ["Idx"] = m.MID, ["MID"] = m.MID, ["InfoIdx"] = raid.EventIdx, ["DataIdx"] = raid.Idx, ["Rank"] = rank, ["Damage"] = m.Damage,
                ["Use"] = 1, ["State"] = m.State, ["Attribute"] = attr.ToJsonString(Json.Options), ["Created"] = Json.Time(m.Joined), ["Modified"] = Json.Time(DateTime.Now),
            };
        }

        int RaidMembers(Request q, JsonObject r, long roomIdx)
        {
            var raid = State.Raids.FirstOrDefault(x => x.Idx == roomIdx);
            if (raid == null) return 10222;
            var rows = Rows(r);
            int rank = 1;
            foreach (var m in raid.Members.OrderByDescending(m => m.Damage)) rows.Add(MemberJson(raid, m, rank++));
            return 0;
        }

        /// <summary>
        /// setraid: Type 1 attack (Value = damage; the boss falling closes and clears the room),
        /// 2 cheer message, 4 the member died, 8 the boss heals Value. Replies the room (RaidRow)
        /// and the room's events since the caller's last call.
        /// </summary>
        int SetRaid(Request q, JsonObject r)
        {
            var a = q.Account;
            ExpireRaids();
            var raid = State.Raids.FirstOrDefault(x => x.Idx == q.PL("RoomIdx"));
            if (raid == null) return 10222;
            var me = raid.Members.FirstOrDefault(m => m.MID == a.MID);
            if (me == null) return 10212;
            long type = q.PL("Type");
            var value = q.P("Value") ?? string.Empty;
            if (raid.State == RAID_OPENED)
            {
                switch (type)
                {
                    case 1:
                        long dmg = Math.Max(0, ToLong(value));
                        dmg = Math.Min(dmg, raid.HP);
                        raid.HP -= dmg;
                        me.Damage += dmg;
                        break;
                    case 4: me.State = 2; break;
                    case 8: raid.HP = Math.Min(raid.MaxHP, raid.HP + Math.Max(0, ToLong(value))); break;
                }
                if (type != 0)
                    raid.Messages.Add(new JsonObject { ["Idx"] = State.NewIdx(), ["MID"] = a.MID, ["Type"] = type, ["Value"] = value, ["Sum"] = me.Damage });
                if (raid.HP <= 0) CloseRaid(raid, true);
            }
            r["RaidRow"] = RaidJson(raid);
            var rows = Rows(r);
            foreach (var m in raid.Messages.Skip(Math.Max(0, raid.Messages.Count - 20))) rows.Add(m.DeepClone());
            return 0;
        }

        /// <summary> Ends a room; on a kill every member gets his rewards (RaidRewards) by mail ("outpost" for an outpost raid, as DB_Mail names it). </summary>
        void CloseRaid(Raid raid, bool cleared)
        {
            raid.State = RAID_CLOSED;
            if (!cleared) return;
            OutpostRaidCleared(raid);
            var rewards = RaidRewards(raid);
            foreach (var m in raid.Members)
            {
                var acc = State.ByMID(m.MID);
                if (acc == null) continue;
                var mine = rewards.Where(x => x.Item1 == m.MID).ToList();
                var mail = mine.Count == 0 ? null : AddMail(acc, "reward", ToLong(raid.RaidType) > 0 ? "outpost" : raid.RaidType, ManagerMID, "raid", mine.Select(x => x.Item3).ToList(), new JsonObject { ["EventIdx"] = raid.EventIdx, ["RoomIdx"] = raid.Idx }.ToJsonString(Json.Options));
                foreach (var x in mine)
                {
                    var row = MailItemJson(mail, x.Item3);   // its Type, Name and Count as the mail's item
                    row["Idx"] = State.NewIdx(); row["MID"] = m.MID; row["InfoIdx"] = raid.EventIdx; row["DataIdx"] = raid.Idx; row["RewardType"] = x.Item2;
                    row["Created"] = Json.Time(mail.Created); row["Modified"] = Json.Time(mail.Created);
                    raid.Rewards.Add(row);
                }
                AddCount(acc, "integrateddata", "SocialraidClearCount", 1, null);
            }
        }

        /// <summary>
        /// A cleared room's rewards (MID, RO_RaidReward.REWARD_TYPE, entry) from the CT_RaidRewardInfos row of the event's
        /// dungeon: the first, second and third by damage (1-3, of those who dealt any), the host (100, Open), the member
        /// whose hit felled the boss (200, Finish) and each member (300, Clear).
        /// </summary>
        List<Tuple<long, int, RewardEntry>> RaidRewards(Raid raid)
        {
            var list = new List<Tuple<long, int, RewardEntry>>();
            var info = RaidEventAttr(RaidEvent(raid.EventIdx))["Info"] as JsonObject;
            var row = Tables.Find("CT_RaidRewardInfos", "Dungeonid", Json.Long(info?["DungeonID"]));
            if (row == null) return list;
            void Add(long mid, int type, string column)
            {
                var e = RaidReward(row.L(column), raid.Level, Json.Long(info?["MaxLevel"]));
                if (e != null) list.Add(Tuple.Create(mid, type, e));
            }
            var ranked = raid.Members.Where(m => m.Damage > 0).OrderByDescending(m => m.Damage).Take(3).ToList();
            for (int i = 0; i < ranked.Count; i++) Add(ranked[i].MID, i + 1, new[] { "FirstRewardID", "ScendRewardID", "ThirdRewardID" }[i]);
            Add(raid.HostMID, 100, "OpenRewardID");
            Add(Json.Long(raid.Messages.LastOrDefault(x => Json.Long(x["Type"]) == 1)?["MID"]), 200, "FinishRewardID");
            foreach (var m in raid.Members) Add(m.MID, 300, "ClearRewardID");
            return list;
        }

        /// <summary>
        /// One raid reward, a CT_ProbMatchingInfos row: TargetType its RewardType, TargetID its card or item; its count a
        /// Num drawn by Value from the CT_ProbInfos set startlevelProb (level 1) and endlevelProb (the event's MaxLevel),
        /// between the two by the boss's level.
        /// </summary>
        RewardEntry RaidReward(long probMatchingID, long level, long maxLevel)
        {
            var pm = Tables.Find("CT_ProbMatchingInfos", "ProbMatchingID", probMatchingID);
            var kind = pm == null ? null : RewardKind(pm.L("TargetType"));
            if (kind == null) return null;
            long Draw(long probID)
            {
                var set = Tables.FindAll("CT_ProbInfos", "ProbID", probID).ToList();
                return set.Count == 0 ? 0 : Weighted(set, t => t.L("Value")).L("Num");
            }
            long count = (long)Status(Draw(pm.L("startlevelProb")), Draw(pm.L("endlevelProb")), maxLevel, level);
            return count > 0 ? new RewardEntry { Kind = kind, ID = pm.L("TargetID"), Count = count } : null;
        }

        /// <summary> getraidrewardinfo: the rewards of each room (RoomIdx) for every member, as CloseRaid gave them. </summary>
        int GetRaidRewardInfo(Request q, JsonObject r)
        {
            var rows = Rows(r);
            foreach (var item in q.Items)
            {
                var raid = State.Raids.FirstOrDefault(x => x.Idx == Json.Long(item["RoomIdx"]));
                if (raid == null) return 10222;
                foreach (var row in raid.Rewards) rows.Add(row.DeepClone());
            }
            return 0;
        }
    }
}
