/*
 * Tracks a state per quest, built from the quest info table, and drives the quest popup from it.
 * CreateDataList fills DB keyed by quest ID. CheckQuests refreshes every entry through
 * DB_IntegratedData, then takes at most one action per call: claim a reward, open the story of a
 * newly started quest, or pick the level quest with the lowest threshold to track. When the popup
 * closes, OnCloseDialog waits briefly and calls CheckQuests again, so pending quests are handled
 * one after another. In a dungeon layout, auto exploration is paused while these popups run and
 * resumed afterwards.
 */
using Mosframe;
using System.Collections;
using System.Collections.Generic;
using static Table.Enumerations;
using UnityEngine;

namespace Dorvaria.Japan
{
    public class QuestManager : xMonoBehaviour
    {
        // Static Variables
        public static QuestManager I = null;

        // Public Variables
        public Dictionary<long, Data> DB = new Dictionary<long, Data>();
        
        // Private Variables
        
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                I = this;
            }
        }

        /// <summary>
        /// Removes each story's opened flag from PlayerPrefs; the key is BasicHeader +
        /// "OpenedStory.StoryID." + the story ID.
        /// </summary>
        public void RemoveAllLocalData()
        {
            // 오픈 정보 삭제
            foreach (var row in CT_QuestStoryInfos.I)
            {
                PlayerPrefs.DeleteKey(LocalDataManager.I.BasicHeader + "OpenedStory.StoryID." + ((CT_QuestStoryInfos.Row)row.Value).QuestStoryID);
            }
        }

        public void CreateDataList()
        {
            // A new dictionary rather than Clear, so lists from GetStateList or GetIngQuests keep
            // the old entries; new entries start in Wait.
            DB = new Dictionary<long, Data>();
            foreach (var DataRow in CT_QuestInfos.I)
            {
                var Row = (CT_QuestInfos.Row)DataRow.Value;
                // A duplicate QuestID overwrites the earlier entry; rows that fail Validate are
                // still stored, and only an error is logged.
                DB[Row.QuestID] = new Data((int)Row.QuestID, Row);
                if (!Row.Validate())
                {
                    xDebug.LogError("퀘스트정보 유효성 검증 실패 : " + Row);
                }
            }
        }

        /// <summary>
        /// STATE values are separate bits, so States may combine them: Ing|CanReward is 12,
        /// matching Ing (4 &amp; 12 = 4) and CanReward (8 &amp; 12 = 8). None (0) matches nothing;
        /// All (255) matches every state but None.
        /// </summary>
        public List<Data> GetStateList(STATE States)
        {
            List<Data> Result = new List<Data>();
            foreach (var item in DB)
            {
                Data Data = item.Value;
                if ((Data.State & States) > 0)
                {
                    Result.Add(Data);
                }
            }
            return Result;
        }

        public bool CheckQuests()
        {
            // Locks dialogs behind a loading visual; each return path below unlocks it before
            // leaving.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data));

            SSL.eLayOutInst CurrLayout = sslProcess.I.Layer.GetLayoutType();
            if (CurrLayout == SSL.eLayOutInst.Dungeon)
            {
                // Paused here; resumed on the no-action path at the end or by the popup
                // coroutines.
                AutoExplorationManager.I.AutoPause();
            }

            // Every entry is refreshed before any decision, so the passes below see current
            // states.
            foreach (var item in DB)
            {
                var Data = item.Value;
                UpdateData(Data);
            }

            // Priority: a reward first, then a newly started story quest, then a level quest; the
            // first action taken returns true.
            foreach (var item in DB)
            {
                var Data = item.Value;
                if (Data.State == STATE.CanReward)
                {
                    // Set to Complete before the server replies, so a repeated CheckQuests does
                    // not send it again; a nonzero result code puts it back to CanReward.
                    Data.State = STATE.Complete;

                    // The callbacks run later; this method unlocks and returns true without
                    // waiting for the reply, and the complete dialog opens only from the inner
                    // callback.
                    RM.CompleteQuest(Data.Info.QuestID).Request((rm) =>
                    {
                        if (rm.Method.ResultCode == 0)
                        {
                            RM.GetClearQuestLog(Data.ID.ToString()).Request((log) => {
                                if (rm.Method.ResultCode == 0)
                                {
                                    StartCoroutine(OpenCompleteDialog(Data));
                                }
                                else
                                {
                                    Data.State = STATE.CanReward;
                                }
                            });
                        }
                        else
                        {
                            Data.State = STATE.CanReward;
                        }
                    });

                    sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                    return true;
                }
            }
            foreach (var item in DB)
            {
                var Data = item.Value;

                // Only QuestAddType.Quest entries in Start are taken here, the first one found in
                // dictionary order.
                if (Data.Info.QuestAddType == QuestAddType.Quest && Data.State == STATE.Start)
                {
                    Data.State = STATE.Ing;

                    StartCoroutine(OpenStory(Data));

                    sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                    return true;
                }
            }

            // 틴에이저 퀘스트 체크
            if (TinaIngQuest != null && TinaIngQuest.State != STATE.Ing)
            {
                TinaIngQuest = null;
            }

            if (TinaIngQuest == null)
            {
                // Picks the Start level quest with the smallest AddValue. Example: AddValue 20
                // seen first, then 10: 20 is tracked, then 10 is smaller, so 20 goes back to Wait
                // and 10 is tracked. Ties keep the earlier one; larger ones seen later stay in
                // Start.
                foreach (var item in DB)
                {
                    Data Data = item.Value;
                    if (Data.Info.QuestAddType == QuestAddType.Level && Data.State == STATE.Start)
                    {
                        if (TinaIngQuest == null)
                        {
                            TinaIngQuest = Data;
                        }
                        else
                        {
                            if (Data.Info.AddValue < TinaIngQuest.Info.AddValue)
                            {
                                TinaIngQuest.State = STATE.Wait;
                                TinaIngQuest = Data;
                            }
                        }
                    }
                }

                if (TinaIngQuest != null)
                {
                    TinaIngQuest.State = STATE.Ing;

                    StartCoroutine(OpenStory(TinaIngQuest));

                    sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                    return true;
                }
            }
            
            // Reached only when no quest needed action; resumes only if auto exploration was
            // switched on.
            if (CurrLayout == SSL.eLayOutInst.Dungeon && AutoExplorationManager.I.TurnOnAuto)
            {
                AutoExplorationManager.I.AutoResume(false);
            }

            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
            return false;
        }

        /// <summary>
        /// CanReward counts as in progress here, so finished but unclaimed quests still show in the
        /// list.
        /// </summary>
        public List<Data> GetIngQuests()
        {
            List<Data> IngQuests = new List<Data>();
            foreach (var item in DB)
            {
                if (item.Value.State == STATE.Ing || item.Value.State == STATE.CanReward)
                {
                    IngQuests.Add(item.Value);
                }
            }
            return IngQuests;
        }
        
        /// <summary>
        /// Only Ing counts; a quest of this category in CanReward returns false.
        /// </summary>
        public bool IsIngQuest(QuestCategory Category)
        {
            foreach (var item in DB)
            {
                if (item.Value.Info.QuestCategory == Category)
                {
                    if (item.Value.State == STATE.Ing)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 스토리 탭이나 팝업이 닫혔을 때
        /// </summary>
        /// <param name="Data"></param>
        public void OnCloseStory(Data Data)
        {
            List<Data> IngQuestList;

            if (Data != null)
            {
                // Only the first close of a story acts; it is marked opened, so later closes just
                // resume auto exploration.
                if (!LocalDataManager.I.IsOpenedStory((int)Data.Info.StoryID))
                {
                    LocalDataManager.I.SetOpenedStory((int)Data.Info.StoryID);

                    // 기존 데이터 갱신
                    UpdateData(Data);

                    // 퀘스트 시작 알림팝업 오픈
                    if (Data.State == STATE.Ing)
                    {
                        IngQuestList = new List<Data>();
                        IngQuestList.Add(Data);
                        StartCoroutine(OnOpenQuestIngDialog(IngQuestList));
                    }
                    // 전부 완료한 상태일 경우
                    else if (Data.State == STATE.CanReward)
                    {
                        // A quest already finished when its story closes goes straight into the
                        // reward path.
                        CheckQuests();
                    }
                }
            }

            SSL.eLayOutInst CurrLayout = sslProcess.I.Layer.GetLayoutType();
            if (CurrLayout == SSL.eLayOutInst.Dungeon)
            {
                // Resumes with true in any dungeon and, unlike the popup coroutines, without
                // checking TurnOnAuto.
                AutoExplorationManager.I.AutoResume(true);
            }
        }

        public void OpenQuestIngDialog()
        {
            StartCoroutine(OnOpenQuestIngDialog(GetIngQuests()));
        }

        #region Private Methods, Callbacks, Utility Functions
        #region Enumeration
        /// <summary>
        /// Powers of two so GetStateList can test combined masks; All sets the low eight bits and
        /// so covers every value.
        /// </summary>
        public enum STATE
        {
            None        = 0,
            Wait        = 1,
            Start       = 2,
            Ing         = 4,
            CanReward   = 8,
            Complete    = 16,
            All = 255
        }
        [System.Serializable]
        public class Data : xObject
        {
            /// <summary>
            /// QuestID cast to int; CheckQuests sends it as a string when requesting the clear log.
            /// </summary>
            public int ID = 0;
            public CT_QuestInfos.Row Info;
            public long Count = 0;
            public STATE State = STATE.Wait;
            public Data() { }
            public Data(int ID, CT_QuestInfos.Row Info)
            {
                this.ID = ID;
                this.Info = Info;
            }
        } // Data
        #endregion

        #region Public Methods

        #endregion

        #region Private Methods, Callbacks, Utility Functions
        /// <summary>
        /// The level quest currently tracked; kept across CheckQuests calls until it leaves Ing.
        /// </summary>
        Data TinaIngQuest = null;

        void UpdateData(Data Data)
        {
            // The refresh is done by DB_IntegratedData, which receives the same Data object.
            DB_IntegratedData.I.UpdateQuestData(Data);
        }

        /// <summary>
        /// Shows the quest popup only when it is not already open, waits for Show, then looks it up
        /// again; if still missing, no content is set.
        /// </summary>
        IEnumerator OpenStory(Data Data)
        {
            SSL.eLayOutInst CurrLayout = sslProcess.I.Layer.GetLayoutType();
            if (CurrLayout == SSL.eLayOutInst.Dungeon)
            {
                AutoExplorationManager.I.AutoPause();
            }

            sslDialogAgent Agent = sslProcess.I.Layer.GetDialogAgent();

            if (Agent.FindType(SSL.eDialogInst.QuestPopup) == null)
            {
                yield return StartCoroutine(Agent.Show(SSL.eDialogInst.QuestPopup, null, true));
            }

            unitDQuestPopup Dlg = (unitDQuestPopup)Agent.FindType(SSL.eDialogInst.QuestPopup);
            if (Dlg != null)
            {
                Dlg.SetQuestStartDialog(Data);
            }
        }

        IEnumerator OnOpenQuestIngDialog(List<Data> IngQuests)
        {
            sslDialogAgent Agent = sslProcess.I.Layer.GetDialogAgent();

            if (Agent.FindType(SSL.eDialogInst.QuestPopup) == null)
            {
                yield return StartCoroutine(Agent.Show(SSL.eDialogInst.QuestPopup, null, true));
            }

            unitDQuestPopup Dlg = (unitDQuestPopup)Agent.FindType(SSL.eDialogInst.QuestPopup);
            if (Dlg != null)
            {
                // The popup is given this GameObject and the name "OnCloseDialog", the public
                // method below, to call when it closes.
                Dlg.SetQuestIngDialog(IngQuests, gameObject, "OnCloseDialog");
            }
            
            SSL.eLayOutInst CurrLayout = sslProcess.I.Layer.GetLayoutType();
            if (CurrLayout == SSL.eLayOutInst.Dungeon && AutoExplorationManager.I.TurnOnAuto)
            {
                AutoExplorationManager.I.AutoResume(true);
            }
        }

        IEnumerator OpenCompleteDialog(Data Data)
        {
            sslDialogAgent Agent = sslProcess.I.Layer.GetDialogAgent();

            if (Agent.FindType(SSL.eDialogInst.QuestPopup) == null)
            {
                yield return StartCoroutine(Agent.Show(SSL.eDialogInst.QuestPopup, null, true));
            }

            unitDQuestPopup Dlg = (unitDQuestPopup)Agent.FindType(SSL.eDialogInst.QuestPopup);
            if (Dlg != null)
            {
                Dlg.SetQuestCompleteDialog(Data, gameObject, "OnCloseDialog");
            }

            SSL.eLayOutInst CurrLayout = sslProcess.I.Layer.GetLayoutType();
            if (CurrLayout == SSL.eLayOutInst.Dungeon && AutoExplorationManager.I.TurnOnAuto)
            {
                AutoExplorationManager.I.AutoResume(true);
            }
        }

        /// <summary>
        /// Starts the delayed recheck; each close leads to another CheckQuests until one returns
        /// false.
        /// </summary>
        public void OnCloseDialog()
        {
            StartCoroutine(WaitCloseDialog());
        }

        IEnumerator WaitCloseDialog()
        {
            // 일정시간 대기 후 퀘스트 체크
            yield return new WaitForSeconds(0.25f);
            // If this finds more to do it opens the popup again, whose close leads back here.
            CheckQuests();
        }
        #endregion

        #region Event Handlers

        #endregion
        #endregion
    }
}
