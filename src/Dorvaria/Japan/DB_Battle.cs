using System;
using System.Collections.Generic;
using Mosframe;
using SSL;
using Table;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Battles of the player's dungeons, one row per battle keyed by Idx, filled by RM_GetBattle
    /// (the battle plus one enemy member per reply item). Type names the opponent: "PVE",
    /// "PVEBOSS" (monsters), "PVP" (another player met in a dungeon) or "ARENA".
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_Battle.Row))]
    public class DB_Battle : DB_Base
    {
        public static DB_Battle I;

        public class TYPE
        {
            public const string PVE = "PVE";
            public const string PVEBOSS = "PVEBOSS";
            public const string PVP = "PVP";
            public const string ARENA = "ARENA";
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        public new DB_Battle.Row this[long Key]
        {
            get { return (DB_Battle.Row)base[Key]; }
        }

        /// <summary>
        /// The current battle: the one of the dungeon the player is in, otherwise the last battle
        /// fetched (e.g. an arena battle); null when there is none.
        /// </summary>
        public static DB_Battle.Row GetBattle()
        {
            if (I == null)
                return null;
            if (DB_Dungeon.I != null && DB_Dungeon.I.InDungeon != null)
            {
                var row = GetBattle(DB_Dungeon.I.InDungeon.Idx);
                if (row != null)
                    return row;
            }
            DB_Battle.Row last = null;
            foreach (KeyValuePair<long, object> item in I)
                last = item.Value as DB_Battle.Row;
            return last;
        }

        /// <summary>The battle of the dungeon row with this Idx, or null.</summary>
        public static DB_Battle.Row GetBattle(long DungeonIdx)
        {
            if (I == null)
                return null;
            foreach (KeyValuePair<long, object> item in I)
            {
                var row = item.Value as DB_Battle.Row;
                if (row != null && (long)row.DungeonIdx == DungeonIdx)
                    return row;
            }
            return null;
        }

        /// <summary>The leading enemy (the boss member) of the current battle, or null.</summary>
        public static RO_Enemy GetLeader()
        {
            var battle = GetBattle();
            return battle != null ? battle.GetLeader() : null;
        }

        [Serializable]
        public class Row : DB_Base.Row
        {
            public xXorLong MID = 0;
            [xFieldName("InfoIdx")]
            public xXorLong DungeonIdx = 0;
            public string Type = string.Empty;
            /// <summary>The enemy id: the opponent's MID for PVP/ARENA, else the boss enemy id.</summary>
            public xXorLong ID = 0;
            public xXorInt Level = 0;
            public xXorInt HP = 0;
            public xXorInt MaxHP = 0;
            public DateTime Created = DateTime.MinValue;
            public DateTime Modified = DateTime.MinValue;
            /// <summary>Enemy members keyed by Idx (monster battles).</summary>
            public xIndexDictionary<long, RO_Enemy> Members = new xIndexDictionary<long, RO_Enemy>();

            public bool IsPlayer()
            {
                return Type == TYPE.PVP || Type == TYPE.ARENA;
            }

            public RO_Enemy GetLeader()
            {
                RO_Enemy first = null;
                foreach (RO_Enemy enemy in Members.Values)
                {
                    if (first == null) first = enemy;
                    if ((int)enemy.Type == RO_Enemy.TYPE.BOSS)
                        return enemy;
                }
                return first;
            }

            /// <summary>The enemy id of the leading member (the battle's ID when it has no members).</summary>
            public long GetMemberLeaderID()
            {
                var leader = GetLeader();
                return leader != null ? (long)leader.ID : (long)ID;
            }

            /// <summary>
            /// AnotherPlayer for a player opponent; RaidBoss when the leading enemy's table type is 4;
            /// otherwise Boss for a boss battle, else General.
            /// </summary>
            public Enumerations.MonsterType GetMonsterType()
            {
                if (IsPlayer())
                    return Enumerations.MonsterType.AnotherPlayer;
                var info = CT_EnemyInfos.I[GetMemberLeaderID()];
                if (info != null && (int)info.EnemyType == 4)   // the table's 4 is a raid boss (CT_EnemyStatInfos.GetData)
                    return Enumerations.MonsterType.RaidBoss;
                return Type == TYPE.PVEBOSS ? Enumerations.MonsterType.Boss : Enumerations.MonsterType.General;
            }

            public int GetMembersMaxHP()
            {
                int sum = 0;
                foreach (RO_Enemy enemy in Members.Values)
                    sum += (int)enemy.MaxHP;
                return sum;
            }

            /// <summary>
            /// Builds the enemy side locally when the reply left MaxHP at 0: each member's stats
            /// from the enemy tables, then the battle's HP pool (GetPoolHP), at full health.
            /// </summary>
            public void CreateMembers()
            {
                if (IsPlayer())
                {
                    var deck = DB_Character.I.ContainsKey(ID) ? RO_Deck.GetArena(ID) : null;   // the opponent is loaded after GetBattle
                    if (deck == null)
                        return;
                    MaxHP = -1;   // not 0: GetPoolHP reads GetBattleData, which calls this method while MaxHP is 0
                }
                else
                {
                    foreach (RO_Enemy enemy in Members.Values)
                        enemy.Create();
                }
                MaxHP = GetPoolHP();
                HP = MaxHP;
            }

            /// <summary>
            /// The HP pool as the fight sizes the enemy's actor (its MaxHp caps the pool): the
            /// members' max HP, or the opposing player's deck as DeckUtil sizes it.
            /// </summary>
            public int GetPoolHP()
            {
                if (!IsPlayer())
                    return GetMembersMaxHP();
                var stat = new DeckUtil.DeckStat();
                DeckUtil.GetDeckStatsByIDeck(ref stat, GetBattleData(BattleStatus.Ing));
                return stat._HP;
            }

            /// <summary>
            /// The battle as the battle screens read it, with the given status: the dungeon it
            /// belongs to, the enemy type, the HP pool, and the enemy deck (the opposing player's
            /// profile and deck, or the monsters: the boss in the elemental slot as leader, the
            /// followers in the main slots).
            /// </summary>
            public BattleData GetBattleData(BattleStatus Status)
            {
                var data = new BattleData();
                if (MaxHP == 0 && IsPlayer()) CreateMembers();   // the opponent's deck is loaded by now
                var dungeon = DB_Dungeon.I != null ? DB_Dungeon.I[DungeonIdx] : null;
                if (dungeon != null)
                {
                    data.DungeonType = dungeon.GetDungeonType();
                    data.DungeonID = dungeon.DungeonID;
                    var dungeonInfo = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("DungeonID", (int)dungeon.DungeonID);
                    if (dungeonInfo != null)
                    {
                        data.LandMarkID = dungeonInfo.LandMarkID;
                        var landmark = CT_LandmarkInfos.I[dungeonInfo.LandMarkID];
                        if (landmark != null)
                            data.WorldID = landmark.WorldID;
                    }
                }
                data.MonsterType = GetMonsterType();
                data.Status = Status;
                data.RegDate = Created;
                data.IsDisappear = false;
                data.PVP_TotalMonsterMaxHP = MaxHP;
                data.PVP_TotalMonsterHP = HP;

                if (IsPlayer())
                {
                    data.PVP_GID = ID;
                    if (Type == TYPE.ARENA) data.ArenaIdx = DungeonIdx;   // the battle screens tell an arena fight by it
                    DB_User.Row user = DB_User.I != null ? DB_User.I[ID] : null;
                    if (user == null)
                        return data;
                    FriendDetailData enemy = user.GetFriendDetailData(Type == TYPE.ARENA);
                    data.PVP_Lv = enemy.Lv;
                    data.PVP_NickName = enemy.NickName;
                    data.PVP_Introduction = enemy.Introduction;
                    data.PVP_TitleID = enemy.TitleID;
                    data.PVP_PlayerID = enemy.PlayerID;
                    data.PVP_HolyID = enemy.HolyID;
                    data.PVP_HouseID = enemy.HouseID;
                    data.PVP_LeaderDeckSlotNum = enemy.LeaderDeckSlotNum;
                    data.PVP_AddTitleHP = enemy.AddTitleHP;
                    data.PVP_AddTitleHPFloat = enemy.AddTitleHPFloat;
                    data.PVP_AddTitleATK = enemy.AddTitleATK;
                    data.PVP_AddTitleATKFloat = enemy.AddTitleATKFloat;
                    data.PVP_AddTitleDEF = enemy.AddTitleDEF;
                    data.PVP_AddTitleCPFloat = enemy.AddTitleCPFloat;
                    data.PVP_AddTitleEvaFloat = enemy.AddTitleEVAFloat;
                    data.PVP_AddTrophyHPFloat = enemy.AddTrophyHPFloat;
                    data.PVP_AddTrophyATKFloat = enemy.AddTrophyATKFloat;
                    data.PVP_AddTrophyDEF = enemy.AddTrophyDEF;
                    data.PVP_AddTrophyCPFloat = enemy.AddTrophyCPFloat;
                    data.PVP_AddTrophyEVAFloat = enemy.AddTrophyEVAFloat;
                    foreach (var pair in enemy.Deck_Friend)
                        data.Deck_EnemyPlayer[pair.Key] = pair.Value;
                }
                else
                {
                    data.PVP_LeaderDeckSlotNum = DeckSlotNum.ElementalSlot;
                    DeckSlotNum[] followerSlots = { DeckSlotNum.MainSlot1, DeckSlotNum.MainSlot2, DeckSlotNum.MainSlot3, DeckSlotNum.MainSlot4 };
                    int next = 0;
                    foreach (RO_Enemy enemy in Members.Values)
                    {
                        if ((int)enemy.Type == RO_Enemy.TYPE.BOSS)
                            data.Deck_EnemyMonster[DeckSlotNum.ElementalSlot] = enemy.GetMonsterData();
                        else if (next < followerSlots.Length)
                            data.Deck_EnemyMonster[followerSlots[next++]] = enemy.GetMonsterData();
                    }
                }
                return data;
            }
        }
    }
}
