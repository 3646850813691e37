/*
 * Keeps the player's achievements in DB, keyed by achievement ID. Each Data pairs a table row with
 * a progress count and a STATE, and UpdateData refreshes it from the ordinary store or from the
 * daily and season event tables. Game events enter at SetAchievementState, which updates matching
 * ordinary entries, requests rewards for those that can be claimed, and passes the same event on
 * to the daily and season tables. A server reply reaches OnChangeData, which flags entries that
 * have just become Complete. CheckNotice then waits for other popups to close and shows one
 * completion dialog per pass; closing that dialog calls CheckNotice again, so pending notices
 * appear one after another before quests are checked.
 */
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Table;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
    public class AchievementManager : xMonoBehaviour
    {
        /// <summary>
        /// One achievement's runtime record: the table row it came from, the progress Count capped
        /// at the target, and State, which UpdateData rewrites until it reaches Complete.
        /// OnChangeData raises CompleteNotice, and DoCheckNotice clears it when the dialog is
        /// shown.
        /// </summary>
        [System.Serializable]
        public class Data : xObject
        {
            public long IDx;
            public long Count;
            public STATE State = STATE.Wait;
            public CT_AchievementInfos.Row Info;
            public bool CompleteNotice;

            public Data() { }
            public Data(long IDx, CT_AchievementInfos.Row Info)
            {
                this.IDx = IDx;
                this.Info = Info;
            }

            public bool IsCanReward => State == STATE.CanReward;
            public bool IsComplete => State == STATE.Complete;
            /// <summary>
            /// Also counts ReqReward, so an entry whose reward request is still in flight already
            /// reads true here while IsCanReward reads false.
            /// </summary>
            public bool IsCanRewardOrComplete => State == STATE.CanReward || State == STATE.ReqReward || State == STATE.Complete;
        }

        /// <summary>
        /// Apart from None, Processing and All, each value is a single bit, so values can be
        /// combined into a mask for GetStateList; All is 255, which covers every bit up to and
        /// including Complete (16).
        /// </summary>
        public enum STATE
        {
            None = 0,
            Wait = 1,
            Ing = 2,
            CanReward = 4,
            ReqReward = 8,
            Processing = Wait | Ing | CanReward | ReqReward,    // every state short of Complete (the Progressing view)
            Complete = 16,
            All = 255
        }

        /// <summary>
        /// Set by the first instance that runs Awake; later instances leave it unchanged.
        /// </summary>
        public static AchievementManager I;

        public Dictionary<long, Data> DB = new Dictionary<long, Data>();

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        /// <summary>
        /// Replaces DB with a fresh dictionary, so any daily or season entries set earlier are
        /// dropped and must be added again through SetAchievement. Each Ordinary row of the
        /// achievement table is added under its AchievementID.
        /// </summary>
        public void LoadOrdinaryAchievements()
        {
            DB = new Dictionary<long, Data>();

            foreach (KeyValuePair<long, object> Pair in CT_AchievementInfos.I)
            {
                CT_AchievementInfos.Row Info = (CT_AchievementInfos.Row)Pair.Value;
                if (Info.AchievementCategory == AchievementCategory.Ordinary)
                {
                    SetAchievement(Info.AchievementID, Info);
                }
            }
        }

        /// <summary>
        /// Stores the entry after UpdateData has already refreshed it, and overwrites any entry
        /// with the same ID. A row that fails Validate is only logged; it stays in DB.
        /// </summary>
        public void SetAchievement(long IDx, CT_AchievementInfos.Row Info)
        {
            DB[IDx] = UpdateData(new Data(IDx, Info));

            if (!Info.Validate())
            {
                xDebug.LogError("업적정보 유효성 검증 실패 : " + Info);
            }
        }

        /// <summary>
        /// Removes the entry from DB, its row from the achievement table and its reward row from
        /// the reward table. An ID that is not in DB leaves all three untouched.
        /// </summary>
        public void RemoveEventAchievement(long IDx)
        {
            if(DB.ContainsKey(IDx))
            {
                CT_RewardInfos.I.Remove(DB[IDx].Info.RewardID);
                CT_AchievementInfos.I.Remove(IDx);
                DB.Remove(IDx);
            }
        }

        /// <summary>
        /// Matches with a bitwise AND, so States can combine values. With Processing (15), an entry
        /// in ReqReward (8) gives 8 &amp; 15 = 8 and is included; Complete (16) gives 0 and is left
        /// out. An entry in None never matches, and Category All skips the category filter.
        /// </summary>
        public List<Data> GetStateList(AchievementCategory Category, STATE States)
        {
            List<Data> List = new List<Data>();

            foreach (Data Data in DB.Values)
            {
                if(Category == AchievementCategory.All || Data.Info.AchievementCategory == Category)
                {
                    if((Data.State & States) > 0)
                        List.Add(Data);
                }
            }

            return List;
        }

        /// <summary>
        /// Same category filter as GetStateList, but selects on the row's field type instead of the
        /// state.
        /// </summary>
        public List<Data> GetFieldTypeList(AchievementCategory Category, AchievementFieldType FieldType)
        {
            List<Data> List = new List<Data>();

            foreach (Data Data in DB.Values)
            {
                if (Category == AchievementCategory.All || Data.Info.AchievementCategory == Category)
                {
                    if(Data.Info.AchievementFieldType == FieldType)
                        List.Add(Data);
                }
            }

            return List;
        }


        /// <summary>
        /// Overload without a field-type filter: returns every entry of the category, or every
        /// entry when the category is All.
        /// </summary>
        public List<Data> GetFieldTypeList(AchievementCategory Category)
        {
            List<Data> List = new List<Data>();

            foreach (Data Data in DB.Values)
            {
                if (Category == AchievementCategory.All || Data.Info.AchievementCategory == Category)
                {
                    List.Add(Data);
                }
            }

            return List;
        }

        /// <summary>
        /// Returns null for an ID not in DB, unlike the three checks below, whose indexer throws
        /// KeyNotFoundException for an unknown ID.
        /// </summary>
        public Data GetData(long IDx)
        {
            Data Data = null;
            DB.TryGetValue(IDx, out Data);
            return Data;
        }

        public bool IsCanReward(long IDx)
        {
            return DB[IDx].IsCanReward;
        }

        public bool IsComplete(long IDx)
        {
            return DB[IDx].IsComplete;
        }

        public bool IsCanRewardOrComplete(long IDx)
        {
            return DB[IDx].IsCanRewardOrComplete;
        }

        /// <summary>
        /// Runs only when MID is not zero, the tutorial value equals 10 and integrated data has
        /// loaded. It locks the dialog layer first. Every branch below then either starts
        /// DoCheckNotice, which releases the lock while it waits on a popup and when it shows a
        /// dialog, or releases the lock directly.
        /// </summary>
        public void CheckNotice()
        {
            xDebug.Log(xUnityTag.FontColor("업적 : CheckNotice", "#ffa500ff"));
            if (DB_Account.I.MID == 0) return;
            if (DB_Character.O.Tutorial.Value != 10)
                return;

            if (!DB_IntegratedData.I.IsLoadData) return;

            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));
            SSL.eLayOutInst eLayout = sslProcess.I.Layer.GetLayoutType();

            switch (eLayout)
            {
                case SSL.eLayOutInst.Main:
                case SSL.eLayOutInst.Friends:
                case SSL.eLayOutInst.Adventure:
                case SSL.eLayOutInst.BattleList:
                case SSL.eLayOutInst.Deck:
                case SSL.eLayOutInst.Messenger:
                case SSL.eLayOutInst.Collection:
                case SSL.eLayOutInst.Gacha:
                case SSL.eLayOutInst.Shop:
                case SSL.eLayOutInst.Arena:
                case SSL.eLayOutInst.OutPost:
                case SSL.eLayOutInst.Enchant:
                case SSL.eLayOutInst.Evolution:
                case SSL.eLayOutInst.Sale:
                case SSL.eLayOutInst.Achievement:
                case SSL.eLayOutInst.EventDungeonList:
                case SSL.eLayOutInst.CollectionCoinRank:
                    StartCoroutine(DoCheckNotice());
                    break;
                    // In a dungeon the check runs only while the current dungeon is in EXPLORE,
                    // and auto exploration is paused at the same time. Otherwise the lock is
                    // released, and auto exploration resumes if TurnOnAuto is set and the dungeon
                    // is not in REWARD.
                    case SSL.eLayOutInst.Dungeon:
                    case SSL.eLayOutInst.DailyDungeon:
#region 자동탐색중일때
                                if(DB_Dungeon.I.InDungeon != null)
                                {
                                    if(DB_Dungeon.I.InDungeon.State == DB_Dungeon.STATE.EXPLORE)
                                    {
                                        StartCoroutine(DoCheckNotice());
                                        AutoExplorationManager.I.AutoPause();
                                    }
                                    else
                                    {
                                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                                        if(DB_Dungeon.I.InDungeon.State != DB_Dungeon.STATE.REWARD && AutoExplorationManager.I.TurnOnAuto)
                                        {
                                            AutoExplorationManager.I.AutoResume(false);
                                        }
                                    }
                                }
                                else
                                {
                                    sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                                }
                                #endregion
                    break;
                default:
                    sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                    break;
            }

        }

        /// <summary>
        /// First waits until none of the popups listed in IsOpenedPopup is visible. It waits on the
        /// found popup in 0.1 s steps, releasing the dialog lock meanwhile, and then always waits
        /// 60 more frames before checking again. Even with no popup open, the scan therefore starts
        /// 60 frames later.
        /// </summary>
        IEnumerator DoCheckNotice()
        {
            xDebug.Log(xUnityTag.FontColor("업적 : DoCheckNotice 1", "#ffa500ff"));
            sslDialogUnit Dlg = null;
            do
            {
                while (Dlg != null && Dlg.IsVisible)
                {
                    if (sslProcess.I.Layer.GetDialogAgent().IsLock())
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                    yield return new UnityEngine.WaitForSeconds(0.1f);
                }

                for (int i = 0; i < 60; ++i)
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }

                Dlg = IsOpenedPopup();
            } while (Dlg != null);

            xDebug.Log(xUnityTag.FontColor("업적 : DoCheckNotice 2", "#ffa500ff"));
            Data CountAchievement = null;

            // Refreshes every entry and shows at most one notice per run. A flagged entry of any
            // ordinary field type is shown at once and ends the run. Flagged count-type entries
            // (daily, season or ordinary achievement count) are held back, and only the last one
            // met is shown, and only when no other notice was pending.
            foreach (Data Data in DB.Values)
            {
                UpdateData(Data);

                if (Data.CompleteNotice)
                {
                    if (Data.Info.AchievementFieldType == AchievementFieldType.DailyAchievementCount ||
                        Data.Info.AchievementFieldType == AchievementFieldType.SeasonAchievementCount ||
                        Data.Info.AchievementFieldType == AchievementFieldType.OrdinaryAchievementCount)
                    {
                        CountAchievement = Data;
                    }
                    else
                    {
                        Data.CompleteNotice = false;
                        StartCoroutine(OpenCompleteDialog(Data));
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                        yield break;
                    }
                }
            }
            
            if(CountAchievement != null)
            {
                CountAchievement.CompleteNotice = false;
                StartCoroutine(OpenCompleteDialog(CountAchievement));
                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                yield break;
            }

            // Reached only when no completion dialog was opened in this run. Otherwise the quest
            // check waits for the later CheckNotice that follows the dialog closing.
            QuestManager.I.CheckQuests();
        }

        /// <summary>
        /// Returns the first visible dialog from a fixed list of types, checked in this order, or
        /// null when none is visible; a type that is found but hidden is skipped. A popup type that
        /// should hold back the achievement notice has to be added to this list.
        /// </summary>
        sslDialogUnit IsOpenedPopup()
        {
            sslDialogAgent Agent = sslProcess.I.Layer.GetDialogAgent();

            sslDialogUnit Dlg = Agent.FindType(SSL.eDialogInst.MessageOne);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.MessageTwo);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.MessageThree);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.AssistantPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }
            
            Dlg = Agent.FindType(SSL.eDialogInst.BattleGetCard);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }
            
            Dlg = Agent.FindType(SSL.eDialogInst.TrophyLevelUp);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }
            
            Dlg = Agent.FindType(SSL.eDialogInst.CardInfoPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }
            
            Dlg = Agent.FindType(SSL.eDialogInst.RandReward);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.StoryPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.Off_Field5);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.LevelUp);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }
            
            Dlg = Agent.FindType(SSL.eDialogInst.BigCardPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }
            
            Dlg = Agent.FindType(SSL.eDialogInst.WebView);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.InventoryPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.OptionPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.TutorialPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.QuestPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.EnchantPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.EvolutionPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.TreasureChest);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.AchievementComplete);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.MoviePlayerPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.MovieAndroidPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            Dlg = Agent.FindType(SSL.eDialogInst.LoginRewardPopup);
            if (Dlg != null && Dlg.IsVisible)
            {
                return Dlg;
            }

            return null;
        }

        /// <summary>
        /// Coroutine that claims the reward of each Ordinary entry that is CanReward after its
        /// refresh, one entry at a time. After each request it waits frame by frame until that
        /// entry reaches Complete before it visits the next one. It depends on OnChangeData
        /// refreshing the entry once both server replies arrive.
        /// </summary>
        public IEnumerator UpdateOrdinaryAchievements()
        {
            foreach (Data Data in DB.Values)
            {
                if (Data.Info.AchievementCategory == AchievementCategory.Ordinary)
                {
                    UpdateData(Data);

                    if (Data.IsCanReward)
                    {
                        ReqOrdinaryReward(Data);

                        while(!Data.IsComplete)
                        {
                            yield return new UnityEngine.WaitForEndOfFrame();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each category, compares the Count held by the count-type entry with the number of
        /// other entries in that category that are Complete. When the count lags, the difference is
        /// added through the event table: a daily count of 3 with 5 completed daily entries adds 2.
        /// Only the daily and season counts are corrected.
        /// </summary>
        public void CheckAchievementCountError()
        {
            if (DB_Character.O.Tutorial.Value != 10)
                return;

            if (!DB_IntegratedData.I.IsLoadData) return;

            long OrdinaryCount = 0, DailyCount = 0, SeasonCount = 0, OrdinaryCountModel = 0, DailyCountModel = 0, SeasonCountModel = 0;
            foreach (Data Data in DB.Values)
            {
                switch (Data.Info.AchievementCategory)
                {
                    case AchievementCategory.Ordinary:
                        if (Data.Info.AchievementFieldType == AchievementFieldType.OrdinaryAchievementCount)
                            OrdinaryCount = Data.Count;
                        else if (Data.IsComplete) OrdinaryCountModel++;
                        break;
                    case AchievementCategory.Daily:
                        if (Data.Info.AchievementFieldType == AchievementFieldType.DailyAchievementCount)
                            DailyCount = Data.Count;
                        else if (Data.IsComplete) DailyCountModel++;
                        break;
                    case AchievementCategory.Season:
                        if (Data.Info.AchievementFieldType == AchievementFieldType.SeasonAchievementCount)
                            SeasonCount = Data.Count;
                        else if (Data.IsComplete) SeasonCountModel++;
                        break;
                }
            }

            if (DailyCount < DailyCountModel)
            {
                DB_DailyAchievement.I.SetAchievementState(AchievementFieldType.DailyAchievementCount, null, (int)(DailyCountModel - DailyCount));
            }

            if (SeasonCount < SeasonCountModel)
            {
                DB_SeasonAchievement.I.SetAchievementState(AchievementFieldType.SeasonAchievementCount, null, (int)(SeasonCountModel - SeasonCount));
            }
        }

        /// <summary>
        /// Entry point for a game event. After the same tutorial and load checks as CheckNotice,
        /// the event is applied to ordinary entries here and passed unchanged to the daily and
        /// season tables.
        /// </summary>
        public void SetAchievementState(AchievementFieldType FieldType, string TargetType, int AddCount)
        {
            if (DB_Character.O.Tutorial.Value != 10)
                return;

            if (!DB_IntegratedData.I.IsLoadData) return;

            xDebug.Log(xUnityTag.FontColor($"[업적 갱신] : {FieldType} => TargetType='{TargetType}', AddCount={AddCount}", "#ffffffff"));
            SetOrdinaryAchievementState(FieldType, TargetType, AddCount);
            DB_DailyAchievement.I.SetAchievementState(FieldType, TargetType, AddCount);
            DB_SeasonAchievement.I.SetAchievementState(FieldType, TargetType, AddCount);
        }

        /// <summary>
        /// An entry matches when it is Ordinary, has the same field type, and has either no
        /// TargetType or the same one, so a row with an empty TargetType reacts to every target.
        /// Each match is refreshed, and if it is now CanReward its reward is requested.
        /// </summary>
        public void SetOrdinaryAchievementState(AchievementFieldType FieldType, string TargetType, int AddCount)
        {
            foreach (Data Data in DB.Values)
            {
                if (Data.Info.AchievementCategory == AchievementCategory.Ordinary && 
                    Data.Info.AchievementFieldType == FieldType)
                {
                    if (string.IsNullOrEmpty(Data.Info.TargetType) || Data.Info.TargetType == TargetType)
                    {
                        UpdateData(Data);

                        if (Data.IsCanReward)
                        {
                            ReqOrdinaryReward(Data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets ReqReward before sending, so IsCanReward reads false for this entry right away. The
        /// achievement request is followed by the clear-log request, and OnChangeData refreshes the
        /// entry only after both succeed.
        /// </summary>
        void ReqOrdinaryReward(Data Data)
        {
            Data.State = STATE.ReqReward;
            RM.SetAchievement((int)Data.IDx).RequestSuccess((RM_Base rm) =>
            {
                RM.GetClearAchievementLog(Data.IDx.ToString()).RequestSuccess((RM_Base log) =>
                {
                    OnChangeData(Data.IDx);
                });
            });
        }

        /// <summary>
        /// Raises CompleteNotice only on a transition into Complete, so an entry that was already
        /// Complete is not flagged twice; an ID not in DB is ignored. DoCheckNotice consumes the
        /// flag.
        /// </summary>
        public void OnChangeData(long IDx)
        {
            Data Data = null;
            if (DB.TryGetValue(IDx, out Data))
            {
                STATE Prev = Data.State;

                UpdateData(Data);

                if (Data.IsComplete && Prev != STATE.Complete)
                {
                    Data.CompleteNotice = true;
                }
            }
        }

        public void UpdateData(long IDx)
        {
            if(DB.ContainsKey(IDx))
            {
                UpdateData(DB[IDx]);
            }
        }

        /// <summary>
        /// Complete is final: such entries are returned untouched and never refreshed again.
        /// Ordinary entries are refreshed by the integrated data store, while daily and season
        /// entries read the event row at IDx minus 100000000, so ID 100000007 reads event row 7.
        /// Returning the same instance lets SetAchievement store it in one step.
        /// </summary>
        Data UpdateData(Data Data)
        {
            if (Data.IsComplete) return Data;

            switch (Data.Info.AchievementCategory)
            {
                case AchievementCategory.Ordinary:
                    DB_IntegratedData.I.SetOrdinaryAchievementData(Data);
                    break;
                case AchievementCategory.Daily:
                    UpdateEventData(DB_DailyAchievement.I[Data.IDx - 100000000L], Data);
                    break;
                case AchievementCategory.Season:
                    UpdateEventData(DB_SeasonAchievement.I[Data.IDx - 100000000L], Data);
                    break;
            }

            return Data;
        }

        /// <summary>
        /// Count is capped at the target: current 7 with target 5 gives Count 5 and CanReward,
        /// while current 3 gives Count 3 and Ing. When the event row's IsResult is false, the entry
        /// becomes Complete whatever the counts are.
        /// </summary>
        void UpdateEventData(DB_AchievEvent.Row Event, Data Data)
        {
            Data.Count = System.Math.Min(Event.CurrentCount.Value, Event.TargetCount.Value);

            if (!Event.IsResult) Data.State = STATE.Complete;

            else if (Event.CurrentCount.Value >= Event.TargetCount.Value) Data.State = STATE.CanReward;
            else Data.State = STATE.Ing;
        }

        /// <summary>
        /// Shows the completion dialog and waits for Show to finish, then hands the dialog this
        /// entry, this GameObject and a callback name. The string must match OnCloseCompleteDialog,
        /// so renaming that method means changing this string too.
        /// </summary>
        IEnumerator OpenCompleteDialog(Data Data)
        {
            sslDialogAgent Agent = sslProcess.I.Layer.GetDialogAgent();
            yield return StartCoroutine(Agent.Show(SSL.eDialogInst.AchievementComplete, null, true));

            unitDAchievementComplete Dlg = (unitDAchievementComplete)Agent.FindType(SSL.eDialogInst.AchievementComplete);
            if (Dlg != null)
            {
                Dlg.SetAchieveDialog(Data, gameObject, "OnCloseCompleteDialog");
            }
        }

        public void OnCloseCompleteDialog()
        {
            StartCoroutine(WaitCloseCompleteDialog());
        }

        /// <summary>
        /// Polls every 0.2 s until the dialog type can no longer be found at all, not just hidden,
        /// then runs CheckNotice again so the next flagged entry, or the quest check, follows.
        /// </summary>
        IEnumerator WaitCloseCompleteDialog()
        {
            sslDialogAgent Agent = sslProcess.I.Layer.GetDialogAgent();
            while (Agent.FindType(SSL.eDialogInst.AchievementComplete) != null)
            {
                yield return new UnityEngine.WaitForSeconds(0.2f);
            }

            CheckNotice();
        }
    }
}
