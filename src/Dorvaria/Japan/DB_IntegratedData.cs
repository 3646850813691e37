using UnityEngine;
using System;
using Mosframe;
using LitJson;
using Table;
using static Table.Enumerations;

namespace Dorvaria.Japan {
    [xUnityObjectTableRow(typeof(DB_IntegratedData.Row))]
    public class DB_IntegratedData : DB_Data {
        /// <summary>
        /// Hides NAME from DB_Data with new, so code that reaches this table through the DB_Data
        /// type still reads the base value.
        /// </summary>
        public new const string NAME = TYPE.INTEGRATED_DATA;
        /// <summary>
        /// Names of the counter rows. The switches below pass the same strings to GetRow as
        /// literals, so a value changed here has to be changed there as well.
        /// </summary>
        public class INTEGRATED_DATA_TYPE {
            /// <summary>
            /// The first nine names are in PascalCase and the rest are in lower case. ToEnum
            /// ignores case, so either spelling maps.
            /// </summary>
            public const string DungeonClearCount = "DungeonClearCount";
            public const string NormalClearCount = "NormalClearCount";
            public const string ArenaClearCount = "ArenaClearCount";
            public const string DayClearCount = "DayClearCount";
            public const string EventClearCount = "EventClearCount";
            public const string GuillriaClearCount = "GuillriaClearCount";
            public const string OutpostClearCount = "OutpostClearCount";
            public const string ArrvialClearCount = "ArrvialClearCount";
            public const string SocialraidClearCount = "SocialraidClearCount";
            public const string CollectionCount = "collectioncount";                        // 도감 등록 카드갯수
            public const string ArenaTotalWin = "arenatotalwin";                        // 승리 횟수
            public const string ArenaTotalLose = "arenatotallose";                        // 패배 횟수
            public const string ElixirCount = "elixircount";                        // 엘릭서 사용
            public const string EnchantCount = "enchantcount";                        // 강화 횟수
            public const string EvolutionCount = "evolutioncount";                        // 진화 횟수
            public const string QuestCount = "questcount";                        // 퀘스트 클리어 횟수
            public const string SellCardCount = "sellcardcount";                        // 카드판매
            /// <summary>
            /// The constant name and the row name differ here: ExchangeMoneyCount is the row
            /// cashcount, and AccrueCardCount below is the row cardcount.
            /// </summary>
            public const string ExchangeMoneyCount = "cashcount";                        // 캐쉬 사용
            public const string AccrueCardCount = "cardcount";                        // 카드 누적 획득 갯수
            public const string OrdinaryAchievementCount = "achievementcount";                        // 업적 달성 
            public const string DailyAchievementCount = "dairycount";                        // 일일퀘스트를 n개 클리어했다	
            public const string SeasonAchievementCount = "seasoncount";                        // 시즌퀘스트를 n개 클리어했다	
            /// <summary>
            /// The value has to match the stored row name exactly as written, since
            /// SetOrdinaryAchievementData looks up that same literal.
            /// </summary>
            public const string FriendHelper = "frinendhelper";                        // 친구 도움 
            public const string PVEBattleCount = "pvebattlecount";                        // 던전 전투 횟수
            public const string PVPBattleCount = "pvpbattlecount";                        // 유저와 전투 횟수
            public const string AllCoin1 = "allcoin1";                        // 전체 속성 던전 1층 돌파 횟수
            public const string AllCoin2 = "allcoin2";                        // 전체 속성 던전 2층 돌파 횟수
            public const string AllCoin3 = "allcoin3";                        // 전체 속성 던전 3층 돌파 횟수
            public const string Arena1 = "arena1";                        // 아레나 
            public const string FrinendMercenary = "frinendmercenary";           //친구의 용병 사용하기
            public const string CraftCount = "craftcount";           //제작 횟수

            /// <summary>
            /// Tests Type against each name in turn with an ordinal, case-insensitive comparison
            /// and returns the enum of the first match, so "ARENA1" and "arena1" both give
            /// AchievementFieldType.Arena1. Equals is called on Type itself, so a null Type throws
            /// NullReferenceException.
            /// </summary>
            public static AchievementFieldType ToEnum(string Type) {

                // No two names are equal when case is ignored, so the order of these tests does
                // not change the result.
                if (Type.Equals(DungeonClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.DungeonClearCount; }
                else if (Type.Equals(NormalClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.NormalClearCount; }
                else if (Type.Equals(ArenaClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.ArenaClearCount; }
                else if (Type.Equals(DayClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.DayClearCount; }
                else if (Type.Equals(EventClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.EventClearCount; }
                else if (Type.Equals(GuillriaClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.GuillriaClearCount; }
                else if (Type.Equals(OutpostClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.OutpostClearCount; }
                else if (Type.Equals(ArrvialClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.ArrvialClearCount; }
                else if (Type.Equals(SocialraidClearCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.SocialraidClearCount; }

                else if (Type.Equals(CollectionCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.CollectionCount; }                        // 도감 등록 카드갯수
                else if (Type.Equals(ArenaTotalWin, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.ArenaTotalWin; }                        // 아레나 승리 횟수
                else if (Type.Equals(ArenaTotalLose, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.ArenaTotalLose; }                        // 아레나 패배 횟수
                else if (Type.Equals(ElixirCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.ElixirCount; }                        // 엘릭서 사용
                else if (Type.Equals(EnchantCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.EnchantCount; }                        // 강화 횟수
                else if (Type.Equals(EvolutionCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.EvolutionCount; }                        // 진화 횟수
                else if (Type.Equals(QuestCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.QuestCount; }                        // 퀘스트 클리어 횟수
                else if (Type.Equals(SellCardCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.SellCardCount; }                        // 카드 판매 횟수
                else if (Type.Equals(DailyAchievementCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.DailyAchievementCount; }                        // 일일퀘스트를 n개 클리어했다	
                else if (Type.Equals(SeasonAchievementCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.SeasonAchievementCount; }                        // 시즌퀘스트를 n개 클리어했다	
                else if (Type.Equals(ExchangeMoneyCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.ExchangeMoneyCount; }                        // 캐쉬 사용
                else if (Type.Equals(OrdinaryAchievementCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.OrdinaryAchievementCount; }                        // 업적 달성 
                else if (Type.Equals(AccrueCardCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.AccrueCardCount; }                        // 카드 누적 획득 갯수
                else if (Type.Equals(FriendHelper, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.FriendHelper; }                        // 친구 도움 
                else if (Type.Equals(PVEBattleCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.PVEBattleCount; }                        // 던전 전투 횟수
                else if (Type.Equals(PVPBattleCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.PVPBattleCount; }                        // 유저와 전투 횟수
                else if (Type.Equals(AllCoin1, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.AllCoin1; }                        // 전체 속성 던전 1층 돌파 횟수
                else if (Type.Equals(AllCoin2, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.AllCoin2; }                        // 전체 속성 던전 2층 돌파 횟수
                else if (Type.Equals(AllCoin3, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.AllCoin3; }                        // 전체 속성 던전 3층 돌파 횟수
                else if (Type.Equals(Arena1, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.Arena1; }                        // 아레나
                else if (Type.Equals(FrinendMercenary, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.FrinendMercenary; }           //친구의 용병 사용하기
                else if (Type.Equals(CraftCount, StringComparison.OrdinalIgnoreCase)) { return AchievementFieldType.CraftCount; }           //제작 횟수

                // Any name not matched above falls through to None.
                return AchievementFieldType.None;
            }
        }
        /// <summary>
        /// Set by the first instance's Awake and left as it is by later instances. Other classes
        /// reach the table through it.
        /// </summary>
        public static DB_IntegratedData I;

        [Serializable]
        public class Row : DB_Base.Row {
            
            /// <summary>
            /// GetRow searches on this Type field to pick a counter, so its value is one of the
            /// INTEGRATED_DATA_TYPE names.
            /// </summary>
            [xFieldName("Name")]
            public string Type                  = string.Empty;
            /// <summary>
            /// Running total of the counter. Both update methods copy it into the progress record,
            /// and the quest method casts it to long first.
            /// </summary>
            public xXorLong    Count                   = (xXorLong)0;
            public DateTime Created                 = DateTime.MinValue;
            public DateTime Modified                = DateTime.MinValue;
        }

        /// <summary>
        /// Looks up a row by its Int64 key in the base table and casts it to Row.
        /// </summary>
        public DB_IntegratedData.Row this[Int64 Key] { get { return (Row)base[Key]; } }

        /// <summary>
        /// UpdateQuestData returns at once while this is false, so quest progress stays as it was
        /// until the flag is set.
        /// </summary>
        public bool IsLoadData = false;


        /// <summary>
        /// Returns the Row whose Type equals DataType, found through the base Find. Callers treat a
        /// null result as no data and leave the record's Count as it was.
        /// </summary>
        public DB_IntegratedData.Row GetRow(string DataType)               { return Find<Row>("Type", DataType); }
            
        
        protected override void Awake() {
            base.Awake();

            if(I == null) I = this;
        }

        /// <summary>
        /// 업적 정보를 이용해서 조건에 따른 업적 정보를 갱신하는 함수
        /// </summary>
        public AchievementManager.Data SetOrdinaryAchievementData(AchievementManager.Data Data) {

            // Unlock step: only a record still in Wait can move to Ing, and only when its
            // AchievementAddType rule holds. Add types not listed leave the record in Wait.
            if (Data.State == AchievementManager.STATE.Wait) {

                // AddValue is read as a different thing in each case: an achievement ID in one, a
                // level in the other.
                switch (Data.Info.AchievementAddType ) {
                    case AchievementAddType.Achievement:
                        // AddValue names a prerequisite achievement, which has to be logged as
                        // complete.
                        if (DB_ClearAchievementLog.I.IsComplete((int)Data.Info.AddValue)) {
                            Data.State = AchievementManager.STATE.Ing;
                        }
                        break;
                    case AchievementAddType.Level:
                        // The record unlocks once the character's Level.Value reaches AddValue.
                        // For example, AddValue 10 unlocks at level 10 or above.
                        if (Data.Info.AddValue <= (int)DB_Character.O.Level.Value) {
                            Data.State = AchievementManager.STATE.Ing;
                        }
                        break;
                    
                }
            }

            // 카운트를 채운다
            if (Data.State == AchievementManager.STATE.Ing) {
                // Fill step: picks where Count comes from by field type. Most types read the
                // counter row of the same name, a few read a per-ID archive keyed by Info.ID, and
                // some are fixed at 0. When the row or archive entry is missing, Count keeps its
                // previous value.
                switch (Data.Info.AchievementFieldType) {
                    case AchievementFieldType.DungeonClearCount:
                        // The first nine cases read the PascalCase row names.
                        var dungeoninfo1 = GetRow("DungeonClearCount");
                        if (dungeoninfo1 != null)
                            Data.Count = dungeoninfo1.Count;
                        break;

                    case AchievementFieldType.ArenaClearCount:
                        var dungeoninfo2 = GetRow("ArenaClearCount");
                        if (dungeoninfo2 != null)
                            Data.Count = dungeoninfo2.Count;
                        break;

                    case AchievementFieldType.DayClearCount:
                        var dungeoninfo3 = GetRow("DayClearCount");
                        if (dungeoninfo3 != null)
                            Data.Count = dungeoninfo3.Count;
                        break;

                    case AchievementFieldType.EventClearCount:
                        var dungeoninfo4 = GetRow("EventClearCount");
                        if (dungeoninfo4 != null)
                            Data.Count = dungeoninfo4.Count;
                        break;

                    case AchievementFieldType.GuillriaClearCount:
                        var dungeoninfo5 = GetRow("GuillriaClearCount");
                        if (dungeoninfo5 != null)
                            Data.Count = dungeoninfo5.Count;
                        break;

                    case AchievementFieldType.OutpostClearCount:
                        var dungeoninfo6 = GetRow("OutpostClearCount");
                        if (dungeoninfo6 != null)
                            Data.Count = dungeoninfo6.Count;
                        break;

                    case AchievementFieldType.ArrvialClearCount:
                        var dungeoninfo7 = GetRow("ArrvialClearCount");
                        if (dungeoninfo7 != null)
                            Data.Count = dungeoninfo7.Count;
                        break;
                    // SocialraidClearCount is read the same way as the dungeon counters above.
                    case AchievementFieldType.SocialraidClearCount:
                        var dungeoninfo8 = GetRow("SocialraidClearCount");
                        if (dungeoninfo8 != null)
                            Data.Count = dungeoninfo8.Count;
                        break;

                    // From here on, most cases read the lower-case row names from
                    // INTEGRATED_DATA_TYPE.
                    case AchievementFieldType.CollectionCount:
                        var IntergratedData1 = GetRow("collectioncount");
                        if (IntergratedData1 != null)
                            Data.Count = IntergratedData1.Count;
                        break;                        
                    // ArenaTotalWin reads its own row, separate from ArenaClearCount and from
                    // ArenaTotalLose further down.
                    case AchievementFieldType.ArenaTotalWin:              // 아레나 승리 횟수
                        var IntergratedData2 = GetRow("arenatotalwin");
                        if (IntergratedData2 != null)
                            Data.Count = IntergratedData2.Count;
                        break;                        
                    case AchievementFieldType.ElixirCount:              // 엘릭서 사용
                        var IntergratedData3 = GetRow("elixircount");
                        if (IntergratedData3 != null)
                            Data.Count = IntergratedData3.Count;
                        break;                        
                    case AchievementFieldType.EnchantCount:             // 강화 횟수
                        var IntergratedData4 = GetRow("enchantcount");
                        if (IntergratedData4 != null)
                            Data.Count = IntergratedData4.Count;
                        break;                        
                    case AchievementFieldType.EvolutionCount:           //  진화 횟수
                        var IntergratedData5 = GetRow("evolutioncount");
                        if (IntergratedData5 != null)
                            Data.Count = IntergratedData5.Count;
                        break;                        



                    // RandBoxCount, ShopCount, CollectionCoinCount, CharacterTypeCount and
                    // ItemTypeCount set Count to 0. For these types the clamp step below moves the
                    // record to CanReward only when Info.Counter is 0 or less.
                    case AchievementFieldType.RandBoxCount:            // 이벤트 사용
                        Data.Count = 0;
                        break;
                    case AchievementFieldType.QuestCount:               // 퀘스트 클리어 횟수
                        var IntergratedData9 = GetRow("questcount");
                        if (IntergratedData9 != null)
                            Data.Count = IntergratedData9.Count;
                        break;                        
                    case AchievementFieldType.SellCardCount:            // 카드 판매
                        var IntergratedData7 = GetRow("sellcardcount");
                        if (IntergratedData7 != null)
                            Data.Count = IntergratedData7.Count;
                        break;                        
                    // CardCount reads the card archive entry keyed by this achievement's Info.ID,
                    // not a counter row.
                    case AchievementFieldType.CardCount:
                        var cardinfo1 = DB_GetCardArchive.I[(Int64)Data.Info.ID];
                        if (cardinfo1 != null)
                            Data.Count = cardinfo1.Count;

                        break;

                    // DailyAchievementCount reads the row named dairycount.
                    case AchievementFieldType.DailyAchievementCount:         // 일일퀘스트를 n개 클리어했다	
                        var dairycount = GetRow("dairycount");
                        if (dairycount != null)
                            Data.Count = dairycount.Count;

                        break;
                    case AchievementFieldType.SeasonAchievementCount:        // 시즌퀘스트를 n개 클리어했다	
                        var seasoncount = GetRow("seasoncount");
                        if (seasoncount != null)
                            Data.Count = seasoncount.Count;

                        break;

                    case AchievementFieldType.ExchangeMoneyCount:
                        // ExchangeMoneyCount reads the row named cashcount.
                        var IntergratedData6 = GetRow("cashcount");
                        if (IntergratedData6 != null)
                            Data.Count = IntergratedData6.Count;
                        break;

                    case AchievementFieldType.ShopCount:
                        Data.Count = 0;
                        break;

                    // OrdinaryAchievementCount reads the row named achievementcount.
                    case AchievementFieldType.OrdinaryAchievementCount:
                        var IntergratedData8 = GetRow("achievementcount");
                        if (IntergratedData8 != null)
                            Data.Count = IntergratedData8.Count;
                        break;



                    // DungeonID uses Info.ID as the key in the clear archive and copies the count
                    // stored under that key.
                    case AchievementFieldType.DungeonID:
                        var dungeoninfo = DB_ClearDungeonArchive.I[(Int64)Data.Info.ID];
                        if (dungeoninfo != null)
                            Data.Count = dungeoninfo.Count;
                        break;
                        
                    // PlayerLevel copies Level.Count, while the Level unlock rule above compares
                    // Level.Value.
                    case AchievementFieldType.PlayerLevel:              // 레벨
                        Data.Count = DB_Character.O.Level.Count;
                        break;                        
                    // FriendCount copies DB_Friend.I.Count directly, with no row lookup and no
                    // null check.
                    case AchievementFieldType.FriendCount:              // 친구수
                        Data.Count = DB_Friend.I.Count;
                        break;                        
                    case AchievementFieldType.AccrueCardCount:          // 카드 누적 획득 갯수
                        var IntergratedData10 = GetRow("cardcount");
                        if (IntergratedData10 != null)
                            Data.Count = IntergratedData10.Count;
                        break;                        
                    // EnemyCount reads the kill archive entry stored under Info.ID.
                    case AchievementFieldType.EnemyCount:
                        var archiveCard = DB_KillMonsterArchive.I[(Int64)Data.Info.ID];
                        if (archiveCard != null)
                            Data.Count = archiveCard.Count;
                        break;
                    // NormalClearCount is handled here, apart from the other dungeon clear
                    // counters at the top of the switch.
                    case AchievementFieldType.NormalClearCount:
                        var NormalClearCount = GetRow("NormalClearCount");
                        if (NormalClearCount != null)
                            Data.Count = NormalClearCount.Count;
                        break;
                    case AchievementFieldType.ArenaTotalLose:              // 아레나 패배 횟수
                        var IntergratedData11 = GetRow("arenatotallose");
                        if (IntergratedData11 != null)
                            Data.Count = IntergratedData11.Count;
                        break;
                    case AchievementFieldType.FriendHelper:              // 친구 도움 
                        var frinendhelper = GetRow("frinendhelper");
                        if (frinendhelper != null)
                            Data.Count = frinendhelper.Count;
                        break;
                    case AchievementFieldType.PVEBattleCount:              // 던전 전투 횟수
                        var pvebattlecount = GetRow("pvebattlecount");
                        if (pvebattlecount != null)
                            Data.Count = pvebattlecount.Count;
                        break;
                    case AchievementFieldType.PVPBattleCount:              // 유저와 전투 횟수
                        var pvpbattlecount = GetRow("pvpbattlecount");
                        if (pvpbattlecount != null)
                            Data.Count = pvpbattlecount.Count;
                        break;
                    case AchievementFieldType.CollectionCoinCount:
                        Data.Count = 0;
                        break;
                    // AllCoin1, AllCoin2 and AllCoin3 each read their own row.
                    case AchievementFieldType.AllCoin1:              // 전체 속성 던전 1층 돌파 횟수
                        var allcoin1 = GetRow("allcoin1");
                        if (allcoin1 != null)
                            Data.Count = allcoin1.Count;
                        break;
                    case AchievementFieldType.AllCoin2:              // 전체 속성 던전 2층 돌파 횟수
                        var allcoin2 = GetRow("allcoin2");
                        if (allcoin2 != null) {
                            Data.Count = allcoin2.Count;
                        }
                        break;                        
                    case AchievementFieldType.AllCoin3:              // 전체 속성 던전 3층 돌파 횟수
                        var allcoin3 = GetRow("allcoin3");
                        if (allcoin3 != null)
                            Data.Count = allcoin3.Count;
                        break;                        
                    case AchievementFieldType.Arena1:              // 아레나
                        var arena1 = GetRow("arena1");
                        if (arena1 != null)
                            Data.Count = arena1.Count;
                        break;                        
                    case AchievementFieldType.FrinendMercenary:              // 친구의 용병 사용하기
                        var frinendmercenary = GetRow("frinendmercenary");
                        if (frinendmercenary != null)
                            Data.Count = frinendmercenary.Count;
                        break;
                    case AchievementFieldType.CharacterTypeCount:
                        Data.Count = 0;
                        break;
                    case AchievementFieldType.ItemTypeCount:
                        Data.Count = 0;
                        break;
                    case AchievementFieldType.CraftCount:              // 제작 횟수
                        var craftcount = GetRow("craftcount");
                        if (craftcount != null)
                            Data.Count = craftcount.Count;
                        break;
                    // CraftID reads the craft archive entry keyed by Info.ID.
                    case AchievementFieldType.CraftID:
                        var cr = DB_BuyCraftArchive.I[(Int64)Data.Info.ID];
                        if (cr != null)
                            Data.Count = cr.Count;
                        break;
                }
            }
            
            // 해금됨 && 카운트를 달성함
            if (Data.State == AchievementManager.STATE.Ing) {
                // Clamp step: a Count at or past the target is cut down to Info.Counter and the
                // record moves to CanReward. For example, Counter 10 with a row Count of 13 gives
                // Count 10. A record still in Wait skips this step, so a high count never gets
                // past the unlock rule.
                if (Data.Count >= Data.Info.Counter) {

                    Data.Count = Data.Info.Counter;
                    Data.State = AchievementManager.STATE.CanReward;
                }
            }
            
            // 완료 체크
            if (DB_ClearAchievementLog.I.IsComplete((int)Data.IDx)) {
                Data.State = AchievementManager.STATE.Complete;
                Data.Count = Data.Info.Counter;
            }

            // When Test_Achievement is set, CanReward is forced as the last step, even over
            // Complete.
            if(ProjectManager.I.Test_Achievement) {
                Data.State = AchievementManager.STATE.CanReward;
            }

            return Data;
        }

        /// <summary>
        /// 퀘스트 정보를 이용해서 조건에 따른 퀘스트 정보를 갱신하는 함수
        /// </summary>
        public void UpdateQuestData(QuestManager.Data Data) {
            // The guards run in this order: load flag, Complete state, test flag, then clear log.
            // Each runs before any unlock or counting work.
            if (IsLoadData == false) return;

            // A quest already in Complete is not changed here again.
            if (Data.State == QuestManager.STATE.Complete) {
                return;
            }

            // When Test_Quest is set, any quest that is not complete is put in Start, and the rest
            // of the method is skipped.
            if(ProjectManager.I.Test_Quest) {
                Data.State = QuestManager.STATE.Start;
                return;
            }

            // A quest whose own ID is in the clear log becomes Complete with its count at
            // Counter01, even if it is still in Wait.
            if (DB_ClearQuestLog.I.IsComplete(Data.ID)) {
                Data.State = QuestManager.STATE.Complete;
                // Counter01 is the target for both the clamp and the completed display.
                Data.Count = Data.Info.Counter01;
                return ;
            }

            // 해금 대기
            if(Data.State == QuestManager.STATE.Wait) {

                // A StoryID of 0 is filled in from the active event's landmark before the unlock
                // rules run. The result is stored on Info, so later calls skip this lookup once it
                // has succeeded.
                if(Data.Info.StoryID == 0) {
                    var events = DB_EventDungeon.I.GetActiveEvent<DB_EventDungeon.Row>();
                    // With no active event, the quest is parked in Wait under a Level rule with
                    // AddValue 100 and the method returns. StoryID stays 0, so the next call tries
                    // the event lookup again.
                    if(events == null) {
                        xDebug.LogError("현재 활성화되어 있는 이벤트던전 정보를 찾을 수 없어서 퀘스트를 진행 할 수 없음.");
                        Data.State = QuestManager.STATE.Wait;
                        Data.Info.QuestAddType = QuestAddType.Level;
                        Data.Info.AddValue = 100;
                        return;
                    }

                    // Finds the dungeon info row whose LandMarkID matches the event's LandMarkID.
                    var info = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("LandMarkID", events.LandMarkID);
                    // Same fallback as above when no dungeon row has that landmark.
                    if (info == null) {
                        xDebug.LogError("이벤트 던전 랜드마크를 찾을 수 없음. Event.LandMarkID=" + events.LandMarkID);
                        Data.State = QuestManager.STATE.Wait;
                        Data.Info.QuestAddType = QuestAddType.Level;
                        Data.Info.AddValue = 100;
                        return;
                    }

                    // The story from the landmark's dungeon row becomes the quest's story for the
                    // IsOpenedStory checks below.
                    Data.Info.StoryID = info.QuestStoryID;
                }

                switch (Data.Info.QuestAddType) {
                    // AddValue is a prerequisite quest ID that has to be in the clear log. The
                    // quest then goes to Ing if its story was already opened locally, and to Start
                    // otherwise.
                    case QuestAddType.Quest:
                        if (DB_ClearQuestLog.I.IsComplete((int)Data.Info.AddValue)) {
                            if (LocalDataManager.I.IsOpenedStory((int)Data.Info.StoryID)) {
                                Data.State = QuestManager.STATE.Ing;
                            }
                            else {
                                Data.State = QuestManager.STATE.Start;
                            }

                        }
                        break;
                    // Level type: the character level has to reach AddValue and no Tina-category
                    // quest can be in progress. The choice between Ing and Start is the same as
                    // for Quest.
                    case QuestAddType.Level:
                        
                        // 해당 스토리에 대한 퀘스트가 진행 중이지 않으면
                        if (Data.Info.AddValue <= (int)DB_Character.O.Level.Value && !QuestManager.I.IsIngQuest(QuestCategory.Tina)) {
                            //스토리를 이전에 깼다면 진행
                            if (LocalDataManager.I.IsOpenedStory((int)Data.Info.StoryID)) {
                                Data.State = QuestManager.STATE.Ing;
                            }
                            else {
                                Data.State = QuestManager.STATE.Start;
                            }

                        }
                        break;
                }

                
            }

            // 카운트를 채운다
            if (Data.State == QuestManager.STATE.Ing) {
                // Counting can run in the same call that moved the quest to Ing, and the source
                // depends on Purpose01.
                switch (Data.Info.Purpose01) {
                    case QuestFieldType.WorldID:
                        // ID01 picks which world's clear counter row to read. For example,
                        // WeekDaily reads DayClearCount and General reads NormalClearCount. Any
                        // other world ID leaves Count unchanged.
                        switch (Data.Info.ID01.Value) {
                            case CT_WorldInfos.WORLD_ID.Main:
                                // Main reads DungeonClearCount.
                                var dungeoninfo1 = GetRow("DungeonClearCount");
                                if (dungeoninfo1 != null)
                                    Data.Count = (long)dungeoninfo1.Count;
                                break;
                            case CT_WorldInfos.WORLD_ID.General:
                                var dungeoninfo2 = GetRow("NormalClearCount");
                                if (dungeoninfo2 != null)
                                    Data.Count = (long)dungeoninfo2.Count;
                                break;
                            case CT_WorldInfos.WORLD_ID.WeekDaily:
                                var dungeoninfo3 = GetRow("DayClearCount");
                                if (dungeoninfo3 != null)
                                    Data.Count = (long)dungeoninfo3.Count;
                                break;
                            // EdenFell reads the ArrvialClearCount row.
                            case CT_WorldInfos.WORLD_ID.EdenFell:
                                var dungeoninfo7 = GetRow("ArrvialClearCount");
                                if (dungeoninfo7 != null)
                                    Data.Count = (long)dungeoninfo7.Count;
                                break;
                            case CT_WorldInfos.WORLD_ID.Event:
                                var dungeoninfo4 = GetRow("EventClearCount");
                                if (dungeoninfo4 != null)
                                    Data.Count = (long)dungeoninfo4.Count;
                                break;
                            case CT_WorldInfos.WORLD_ID.Guerrilla:
                                var dungeoninfo5 = GetRow("GuillriaClearCount");
                                if (dungeoninfo5 != null)
                                    Data.Count = (long)dungeoninfo5.Count;
                                break;
                            case CT_WorldInfos.WORLD_ID.Arena:
                                // Arena reads ArenaClearCount, not the win or lose rows.
                                var dungeoninfo2_2 = GetRow("ArenaClearCount");
                                if (dungeoninfo2_2 != null)
                                    Data.Count = (long)dungeoninfo2_2.Count;
                                break;
                            // SocialRaid reads SocialraidClearCount.
                            case CT_WorldInfos.WORLD_ID.SocialRaid:
                                var dungeoninfo8 = GetRow("SocialraidClearCount");
                                if (dungeoninfo8 != null)
                                    Data.Count = (long)dungeoninfo8.Count;
                                break;
                            case CT_WorldInfos.WORLD_ID.Outpost:
                                var dungeoninfo6 = GetRow("OutpostClearCount");
                                if (dungeoninfo6 != null)
                                    Data.Count = (long)dungeoninfo6.Count;
                                break;
                        }
                        break;

                    case QuestFieldType.AchievementID:
                        // Adds one to Count on each call in which the achievement log holds a row
                        // for ID01.
                        var achievelog1 = DB_ClearAchievementLog.I[(long)Data.Info.ID01];
                        if (achievelog1 != null)
                            Data.Count++;
                        break;

                    case QuestFieldType.DungeonID:
                        // DungeonID and MonsterID copy the archive count stored under ID01.
                        var clearlog = DB_ClearDungeonArchive.I[(long)Data.Info.ID01];
                        if (clearlog != null)
                            Data.Count = clearlog.Count;
                        break;

                    case QuestFieldType.MonsterID:
                        var killmonsterlog = DB_KillMonsterArchive.I[(long)Data.Info.ID01];
                        if (killmonsterlog != null)
                            Data.Count = killmonsterlog.Count;
                        break;

                    case QuestFieldType.QuestStoryID:
                        // Count is set to the target, so the check below moves the quest to
                        // CanReward in this same call.
                        Data.Count = Data.Info.Counter01;
                        break;
                }

                // Clamp: for example, Counter01 5 and Count 7 give Count 5 and CanReward. Below
                // the target the quest stays in Ing.
                if (Data.Count >= Data.Info.Counter01) {
                    Data.Count = Data.Info.Counter01;
                    Data.State = QuestManager.STATE.CanReward;
                }
            }
        }
    }

}
