/*
 * Describes achievement event rows and keeps their progress counters. The Name setter turns each
 * row's achievement type text into an AchievementFieldType through ACHIEVEMENT_TYPE.ToEnum.
 * SetAchievementState later uses that enum and TargetType to find rows and add progress. When a
 * row's count reaches its target, its IsResult flag is cleared and Reward is raised. The change is
 * then sent with RM.SetEvent, and AchievementManager is told about the key 100000000 + Idx.
 * SetAchievementInfoTable copies a row into CT_AchievementInfos and AchievementManager under that
 * same key, so both paths must keep using one offset.
 */
using Mosframe;
using System;
using System.Collections.Generic;
using Table;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
    //! @class DB_AchievEvent
    [xUnityObjectTableRow(typeof(Row))]
    public class DB_AchievEvent : DB_Event
    {
        #region class ACHIEVEMENT_TYPE
        /// <summary>
        /// String names of achievement types; ToEnum maps each one to the AchievementFieldType
        /// member spelled the same way.
        /// </summary>
        public class ACHIEVEMENT_TYPE
        {
            public const string DungeonClearCount = "DungeonClearCount";
            public const string ArenaClearCount = "ArenaClearCount";
            public const string DayClearCount = "DayClearCount";
            public const string EventClearCount = "EventClearCount";
            public const string GuillriaClearCount = "GuillriaClearCount";
            public const string OutpostClearCount = "OutpostClearCount";
            public const string ArrvialClearCount = "ArrvialClearCount";
            public const string SocialraidClearCount = "SocialraidClearCount";
            public const string CollectionCount = "CollectionCount";
            public const string ArenaTotalWin = "ArenaTotalWin";
            public const string ArenaTotalLose = "ArenaTotalLose";
            public const string ElixirCount = "ElixirCount";
            public const string EnchantCount = "EnchantCount";
            public const string EvolutionCount = "EvolutionCount";
            public const string RandBoxCount = "RandBoxCount";
            public const string QuestCount = "QuestCount";
            public const string SellCardCount = "SellCardCount";
            public const string CardCount = "CardCount";
            public const string DailyAchievementCount = "DailyAchievementCount";
            public const string SeasonAchievementCount = "SeasonAchievementCount";
            public const string ExchangeMoneyCount = "ExchangeMoneyCount";
            public const string ShopCount = "ShopCount";
            public const string OrdinaryAchievementCount = "OrdinaryAchievementCount";
            public const string DungeonID = "DungeonID";
            public const string PlayerLevel = "PlayerLevel";
            public const string FriendCount = "FriendCount";
            public const string AccrueCardCount = "AccrueCardCount";
            public const string EnemyCount = "EnemyCount";
            public const string NormalClearCount = "NormalClearCount";
            public const string FriendHelper = "FriendHelper";
            public const string PVEBattleCount = "PVEBattleCount";
            public const string PVPBattleCount = "PVPBattleCount";
            public const string CollectionCoinCount = "CollectionCoinCount";
            public const string AllCoin1 = "AllCoin1";
            public const string AllCoin2 = "AllCoin2";
            public const string AllCoin3 = "AllCoin3";
            public const string Arena1 = "Arena1";
            public const string FrinendMercenary = "FrinendMercenary";
            public const string CharacterTypeCount = "CharacterTypeCount";
            public const string ItemTypeCount = "ItemTypeCount";
            public const string CraftCount = "CraftCount";
            public const string CraftID = "CraftID";

            /// <summary>
            /// Compares the input with each constant in turn, ignoring case, and returns the first
            /// match; for example "dungeonclearcount" gives DungeonClearCount. Type must not be
            /// null, because Equals is called on it. A new type needs both a constant and a line
            /// here, or its text falls through to None.
            /// </summary>
            public static AchievementFieldType ToEnum(string Type)
            {
                if (Type.Equals(DungeonClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.DungeonClearCount;
                if (Type.Equals(ArenaClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ArenaClearCount;
                if (Type.Equals(DayClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.DayClearCount;
                if (Type.Equals(EventClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.EventClearCount;
                if (Type.Equals(GuillriaClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.GuillriaClearCount;
                if (Type.Equals(OutpostClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.OutpostClearCount;
                if (Type.Equals(ArrvialClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ArrvialClearCount;
                if (Type.Equals(SocialraidClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.SocialraidClearCount;
                if (Type.Equals(CollectionCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.CollectionCount;
                if (Type.Equals(ArenaTotalWin, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ArenaTotalWin;
                if (Type.Equals(ArenaTotalLose, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ArenaTotalLose;
                if (Type.Equals(ElixirCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ElixirCount;
                if (Type.Equals(EnchantCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.EnchantCount;
                if (Type.Equals(EvolutionCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.EvolutionCount;
                if (Type.Equals(RandBoxCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.RandBoxCount;
                if (Type.Equals(QuestCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.QuestCount;
                if (Type.Equals(SellCardCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.SellCardCount;
                if (Type.Equals(CardCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.CardCount;
                if (Type.Equals(DailyAchievementCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.DailyAchievementCount;
                if (Type.Equals(SeasonAchievementCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.SeasonAchievementCount;
                if (Type.Equals(ExchangeMoneyCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ExchangeMoneyCount;
                if (Type.Equals(ShopCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ShopCount;
                if (Type.Equals(OrdinaryAchievementCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.OrdinaryAchievementCount;
                if (Type.Equals(DungeonID, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.DungeonID;
                if (Type.Equals(PlayerLevel, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.PlayerLevel;
                if (Type.Equals(FriendCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.FriendCount;
                if (Type.Equals(AccrueCardCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.AccrueCardCount;
                if (Type.Equals(EnemyCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.EnemyCount;
                if (Type.Equals(NormalClearCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.NormalClearCount;
                if (Type.Equals(FriendHelper, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.FriendHelper;
                if (Type.Equals(PVEBattleCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.PVEBattleCount;
                if (Type.Equals(PVPBattleCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.PVPBattleCount;
                if (Type.Equals(CollectionCoinCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.CollectionCoinCount;
                if (Type.Equals(AllCoin1, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.AllCoin1;
                if (Type.Equals(AllCoin2, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.AllCoin2;
                if (Type.Equals(AllCoin3, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.AllCoin3;
                if (Type.Equals(Arena1, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.Arena1;
                if (Type.Equals(FrinendMercenary, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.FrinendMercenary;
                if (Type.Equals(CharacterTypeCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.CharacterTypeCount;
                if (Type.Equals(ItemTypeCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.ItemTypeCount;
                if (Type.Equals(CraftCount, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.CraftCount;
                if (Type.Equals(CraftID, StringComparison.OrdinalIgnoreCase)) return AchievementFieldType.CraftID;
                // Any text that matches no constant, including an empty string, lands here;
                // SetAchievementState then matches such rows only when it is called with None.
                return AchievementFieldType.None;
            }
        }
        #endregion

        //?//////////////////////////////////////////////////////////////////////////////////////////
        //?class Row
        [Serializable]
        public class Row : DB_Event.Row
        {
            /// <summary>
            /// Count needed to complete the achievement, bound to the "Use" field name;
            /// SetAchievementState compares CurrentCount against it.
            /// </summary>
            [xFieldName("Use")]
            public xXorInt TargetCount = 0;            //성공 횟수
            /// <summary>
            /// Progress so far, bound to the "State" field name; SetAchievementState adds to it
            /// only while the row is still in progress.
            /// </summary>
            [xFieldName("State")]
            public xXorInt CurrentCount = 0;           //듀얼러 Total Count

            /// <summary>
            /// Set only by the Name setter, so assigning AchiveType directly leaves this value out
            /// of step; SetAchievementState picks rows by this value.
            /// </summary>
            public AchievementFieldType FieldType;

            //?구버전
            public string AchiveType = string.Empty;

            /// <summary>
            /// Keeps AchiveType and FieldType in step: setting "ArenaTotalWin" stores that text and
            /// sets FieldType to AchievementFieldType.ArenaTotalWin.
            /// </summary>
            public string Name
            {
                get { return AchiveType; }
                set
                {
                    AchiveType = value;
                    FieldType = ACHIEVEMENT_TYPE.ToEnum(value);
                }
            }
            /// <summary>
            /// An empty value acts as a wildcard in SetAchievementState, matching any target type
            /// passed in.
            /// </summary>
            public string TargetType = string.Empty;         //업적 성공 조건
            /// <summary>
            /// Trims the input and turns the literal text "null", in any case, into an empty string
            /// so it becomes the wildcard. The "null" check is made on the untrimmed input, so "
            /// null " is stored as "null". The input must not be null, since Trim runs before any
            /// null check.
            /// </summary>
            public string Content { set { TargetType = value.Trim(); if (!string.IsNullOrEmpty(value) && value.Equals("null", StringComparison.OrdinalIgnoreCase)) TargetType = string.Empty; } }

            /// <summary>
            /// Starts as an Attributes built from an empty JSON string rather than as null;
            /// Validate and SetAchievementInfoTable both read from it.
            /// </summary>
            public Attributes Attribute = new Attributes(string.Empty);

            /// <summary>
            /// Runs the base row check first and then checks the Attribute object against the same
            /// code tables; each check that fails opens error message 200, so it can open twice.
            /// </summary>
            public override void Validate(RM_Base rm)
            {
                base.Validate(rm);

                if (!xUnityObjectTable.ValidateObject(Attribute, TableManager.I.CodeTables))
                    rm.OpenErrorMessage(200);
            }

            /// <summary>
            /// CT_AchievementInfoTable에 보유중인 업적 데이터를 세팅하여 반환 합니다. 
            /// </summary>
            /// <param name="DB">업적의 Category구분(Daily,Season,등)을 위하여 DB 사용</param>
            /// <returns></returns>
            public CT_AchievementInfos.Row SetAchievementInfoTable(DB_AchievEvent DB)
            {
                // Keys are the row Idx offset by 100000000, so Idx 42 gives 100000042; the success
                // callback in SetAchievementState signals the same sum.
                long key = 100000000 + this.Idx;
                CT_AchievementInfos.Row achievement = CT_AchievementInfos.I[key];
                // Reuses an existing entry when there is one, so any field not set below keeps its
                // earlier value.
                if (achievement == null) achievement = new CT_AchievementInfos.Row();
                achievement.AchievementID = key;
                achievement.Name = this.Attribute.Name;
                achievement.AchievementAddType = AchievementAddType.None;
                achievement.AddValue = 0;
                achievement.Image = Attribute.Image;
                achievement.Keyword = this.Attribute.Keyword;

                // Only the daily and season subclasses set a category; for other tables the
                // category stays as it was on a reused entry, or at its default on a new one.
                if (DB is DB_DailyAchievement)
                    achievement.AchievementCategory = AchievementCategory.Daily;
                else if (DB is DB_SeasonAchievement)
                    achievement.AchievementCategory = AchievementCategory.Season;

                achievement.Purpose = Attribute.Purpose;
                achievement.Description = Attribute.Description;

                achievement.TitleID = Attribute.TitleID;
                achievement.RewardID = RewardID;
                // Recomputed from AchiveType rather than read from FieldType; the two agree
                // whenever the row was filled through Name.
                achievement.AchievementFieldType = ACHIEVEMENT_TYPE.ToEnum(this.AchiveType);
                // TargetType is stored both as text and as the number that ToInt32 parses from it.
                achievement.ID = this.TargetType.ToInt32();
                achievement.TargetType = this.TargetType;
                achievement.Counter = this.TargetCount;
                // Writes the entry back into the cache table and registers the same object with
                // AchievementManager under the same key.
                CT_AchievementInfos.I.SetValue(achievement.AchievementID, achievement);
                AchievementManager.I.SetAchievement(achievement.AchievementID, achievement);   //캐릭터 보드판에서 사용
                return achievement;
            }

            //?Class Attributes
            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                public string Name = string.Empty;
                public string Image = string.Empty;
                public string Keyword = string.Empty;
                public string Purpose = string.Empty;        // 목적,달성 조건
                public string Description = string.Empty;   //설명

                /// <summary>
                /// Declared as a link to the TitleID column of CT_TitleInfos;
                /// SetAchievementInfoTable copies it to the info entry.
                /// </summary>
                [xTableLink(typeof(CT_TitleInfos), "TitleID")]
                public xXorInt TitleID = 0;

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
            }   //End of class Attributes
        } //End of class Row

        public DB_AchievEvent()
        {
        }

        /// <summary>
        /// 업적 달성 현황을 진행중인 이벤트 업적에 공통 적용
        /// </summary>
        /// <param name="FieldType">AchievementFieldType</param>
        /// <param name="TargetType">업적 타겟타입</param>
        /// <param name="AddCount">증감 카운트</param>
        public void SetAchievementState(AchievementFieldType FieldType, string TargetType, int AddCount)
        {
            //무조건 status를 정비해 주어야 한다
            SortedDictionary<long, object>.Enumerator iter = this.GetEnumerator();
            // Visits every row in the table, so one call can advance several rows that share a
            // FieldType.
            while (iter.MoveNext())
            {
                var row = (Row)iter.Current.Value;
                if (row.FieldType == FieldType)
                {
                    // A row with an empty TargetType accepts any TargetType argument; otherwise
                    // the two strings must match exactly, case included.
                    if (string.IsNullOrEmpty(row.TargetType) || row.TargetType == TargetType)    //**** null * null 이 동시에 들어 왔을 경우는 생각 하지 말아라!!!
                    {
                        // IsResult true marks a row still in progress; finished rows are skipped,
                        // so their counts stop changing.
                        if(row.IsResult == true)
                        { 
                            // Example: TargetCount 10, CurrentCount 8 and AddCount 3 give 11,
                            // which reaches the target, so the row is closed and Reward goes up by
                            // one. A negative AddCount lowers the count. With TargetCount 0, the
                            // first call with a non-negative AddCount completes the row.
                            row.CurrentCount += AddCount;
                            // The sync request below is made whether or not this step completes
                            // the row, and it sends AddCount rather than the new total.
                            if (row.CurrentCount >= row.TargetCount)
                            {
                                row.IsResult = false;                   //? 완료 처리 되었음으로 IsResult=false
                                row.Reward++;                           //? Reward 증가 값을 1로 세팅
                            }

                            //DB Sync
                            RM.SetEvent(row.Idx, AddCount)
                                .RequestSuccess(rm =>
                                {
                                    // Runs only when the request succeeds, and signals the same
                                    // 100000000 + Idx key that SetAchievementInfoTable registers.
                                    AchievementManager.I.OnChangeData(100000000 + row.Idx);
                                }, true);
                        }
                    }
                }
            }
        }
    } //?End of Class DB_AchievEvent
}
