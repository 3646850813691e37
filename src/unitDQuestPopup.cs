/*
 * Shows up to two quest panels at once, one per quest category: Marie slides in from the left and
 * Tina from the right. Each panel shows a quest's title, text, up to two rewards and its buttons.
 * The three public Set...Dialog entry points open the dialog, and SetQuest fills a panel and
 * starts its slide-in tweens. The tween-end callbacks then allow close-all or spawn a completion
 * effect. Closing runs StartMoveOut, whose tween-end callbacks deactivate the panels;
 * DestroyDialog then sets two flags that make LateUpdate call Hide. Shortcut buttons go through
 * RunShortCut, which switches layouts, opens dialogs or runs the dungeon-entry checks, and all
 * buttons share one click debounce.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using static Table.Enumerations;
using System;

public class unitDQuestPopup : sslDialogUnit
{
    /// <summary>
    /// Records which entry point last opened the dialog: Reward for a completed quest, UnReaded for
    /// a new quest's story, Ing for quests in progress.
    /// </summary>
    public enum QuestShowType { None = 0, Reward, UnReaded, Ing }

    //Marie
    [SerializeField] private GameObject rootObject_Marie = null;
    [SerializeField] private UILabel lbl_Title_Marie = null;
    [SerializeField] private UILabel lbl_Desc_Marie = null;
    [SerializeField] private UILabel lbl_Info_Marie = null;
    [SerializeField] private UITexture texNpc_Marie = null;
    [SerializeField] private string npcName_Marie = null;
    [SerializeField] private GameObject btnShortCut_Marie = null;
    [SerializeField] private GameObject btnShowStory_Marie = null;
    [SerializeField] private GameObject btnConfirm_Marie = null;

    /// <summary>
    /// The panel tween and the NPC tween run together; the NPC tween carries the move-in and
    /// move-out end callbacks for this panel.
    /// </summary>
    [SerializeField] private TweenPosition twPosPanel_Marie = null;
    [SerializeField] private TweenPosition twPosNpc_Marie = null;
    /// <summary>
    /// Slide-in time of a panel. The NPC tween starts panelInTerm - npcInTerm later and lasts
    /// npcInTerm, so both arrive together: with 0.50 and 0.35 the NPC waits 0.15 s and runs 0.35 s,
    /// ending at 0.50 s.
    /// </summary>
    [SerializeField] private float panelInTerm = 0.50f;
    [SerializeField] private float npcInTerm = 0.35f;
    /// <summary>
    /// Slide-out time. Panel and NPC use the same value, and StartMoveOut waits this long before it
    /// returns.
    /// </summary>
    [SerializeField] private float moveOutTerm = 0.50f;

    /// <summary>
    /// Reward slots. Awake requires at least MAX_REWARD_COUNT entries, so SetQuest can index 0 and
    /// 1 without a length check.
    /// </summary>
    [SerializeField] private ctrlAchieveQuestRewardItem[] rewardItems_Marie = null;

    [SerializeField] private GameObject rootEffect_Marie = null;
    [SerializeField] private UIWidget baseWidget_Marie = null;

    //Tina
    [SerializeField] private GameObject rootObject_Tina = null;
    [SerializeField] private UILabel lbl_Title_Tina = null;
    [SerializeField] private UILabel lbl_Desc_Tina = null;
    [SerializeField] private UILabel lbl_Info_Tina = null;
    [SerializeField] private UITexture texNpc_Tina = null;
    [SerializeField] private string npcName_Tina = null;
    [SerializeField] private GameObject btnShortCut_Tina = null;
    [SerializeField] private GameObject btnShowStory_Tina = null;
    [SerializeField] private GameObject btnConfirm_Tina = null;

    [SerializeField] private TweenPosition twPosPanel_Tina = null;
    [SerializeField] private TweenPosition twPosNpc_Tina = null;

    [SerializeField] private ctrlAchieveQuestRewardItem[] rewardItems_Tina = null;

    [SerializeField] private GameObject rootEffect_Tina = null;
    [SerializeField] private UIWidget baseWidget_Tina = null;

    /// <summary>
    /// Quest currently shown in each panel. StartMoveOut sets it to null before sliding out, and
    /// MsgEndMoveOut deactivates the panel only while it is still null.
    /// </summary>
    private QuestManager.Data marieQuest = null;
    private QuestManager.Data tinaQuest = null;
    private QuestShowType _showType = QuestShowType.None;

    /// <summary>
    /// Quest whose story popup is being opened; SetDialog_StoryPopup and MsgOnCompleteStory read it
    /// after the popup shows.
    /// </summary>
    private QuestManager.Data currStoryQuestData = null;
    /// <summary>
    /// Quest row kept between MoveToDungeon and the later TryToSendDungeonIn, which may run from a
    /// confirm dialog callback.
    /// </summary>
    private CT_QuestInfos.Row moveDungeonQuestInfosR = null;

    /// <summary>
    /// Completion effect instances, kept so MsgEndMoveOut and Shutdown can stop their particles and
    /// destroy them.
    /// </summary>
    private GameObject completeEffect_Marie = null;
    private GameObject completeEffect_Tina = null;

    [SerializeField]
    private string effectName = string.Empty;
    /// <summary>
    /// Effect prefab, loaded in the background by Initialize_Async; it stays null until that load
    /// finishes.
    /// </summary>
    private GameObject prefEffect = null;
    /// <summary>
    /// Shared debounce: every close, shortcut, story and close-all click sets this to now plus
    /// clickTerm (0.75 s). A close click 0.3 s after a shortcut click is therefore ignored.
    /// </summary>
    private float nextClickableTime = 0.0f;
    private float clickTerm = 0.75f;

    /// <summary>
    /// Receiver and method name notified once by SendClosingReport when the dialog closes; cleared
    /// after sending.
    /// </summary>
    private GameObject _closeTimeEventTarget = null;
    private string _closeTimeEventFunc = string.Empty;

    private GameObject _runShortCutTimeEventTarget = null;
    private string _runShortCutTimeEventFunc = string.Empty;

    /// <summary>
    /// Created in Awake and added as one-shot handlers to the NPC tweens; Shutdown clears them.
    /// </summary>
    private EventDelegate onCompleteMoveIn_Marie, onCompleteMoveOut_Marie;
    private EventDelegate onCompleteMoveIn_Tina, onCompleteMoveOut_Tina;

    /// <summary>
    /// Set true when any panel finishes sliding in, and reset on each close path. CloseAllPopup
    /// does nothing while it is false, so the back button is ignored until a slide-in ends.
    /// </summary>
    private bool canBeCloseAll = false;

    /// <summary>
    /// DestroyDialog sets both flags together; LateUpdate hides the dialog once both are true.
    /// </summary>
    private bool IsCloseMarieQuest = false;
    private bool IsCloseTinaQuest = false;

    /// <summary>
    /// Upper limit on reward rows shown per panel, and the smallest slot array Awake accepts.
    /// </summary>
    private static int MAX_REWARD_COUNT = 2;
    /// <summary>
    /// Localized text resolved once, when the class is first used. The reward line is shown for
    /// completed quests, the other for quests in progress.
    /// </summary>
    private static string stRewardEncourage = Localization.Get("unitDQuestPopup0");
    private static string stQuestEncourage = Localization.Get("unitDQuestPopup1");

    public override void GotoTop()
    {
        // Brings the dialog to the top only when a layout is active; with layout type None the
        // call is ignored.
        if (SSL.eLayOutInst.None != sslProcess.I.Layer.GetLayoutType())
        {
            base.GotoTop();
        }
    }

    public override IEnumerator Initialize()
    {
        // Controls are awaited so NPC textures are set and panels hidden before the dialog is
        // used. The effect prefab loads without waiting, so a completion effect requested early is
        // skipped by the prefEffect null check.
        yield return StartCoroutine(base.Initialize());
        yield return StartCoroutine(InitControls());
        StartCoroutine(Initialize_Async());

        // The Android back button takes the close-all path, and with it the same debounce and
        // canBeCloseAll gate as the button.
        AndroidManager.I.SetBackButtonAction(MsgClickCloseAllPopup);
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        // Clearing the delegates before base shutdown stops tween-end callbacks from reaching this
        // dialog during teardown.
        if(null != onCompleteMoveIn_Marie)
        {
            onCompleteMoveIn_Marie.Clear();
            onCompleteMoveIn_Marie = null;
        }

        if (null != onCompleteMoveIn_Tina)
        {
            onCompleteMoveIn_Tina.Clear();
            onCompleteMoveIn_Tina = null;
        }

        if (null != onCompleteMoveOut_Marie)
        {
            onCompleteMoveOut_Marie.Clear();
            onCompleteMoveOut_Marie = null;
        }

        if (null != onCompleteMoveOut_Tina)
        {
            onCompleteMoveOut_Tina.Clear();
            onCompleteMoveOut_Tina = null;
        }

        if (null != prefEffect)
        {
            prefEffect = null;
        }

        if (null != completeEffect_Marie)
        {
            // Particles are stopped and cleared before the effect object is destroyed.
            ParticleSystem[] particles = completeEffect_Marie.GetComponentsInChildren<ParticleSystem>();
            if (null != completeEffect_Marie)
            {
                foreach (var ps in particles)
                {
                    ps.Stop();
                    ps.Clear();
                }
            }
            UnityEngine.Object.Destroy(completeEffect_Marie);
            completeEffect_Marie = null;
        }

        if (null != completeEffect_Tina)
        {
            ParticleSystem[] particles = completeEffect_Tina.GetComponentsInChildren<ParticleSystem>();
            if (null != completeEffect_Tina)
            {
                foreach (var ps in particles)
                {
                    ps.Stop();
                    ps.Clear();
                }
            }
            Destroy(completeEffect_Tina);
            completeEffect_Tina = null;
        }

        // Removes the back-button binding added in Initialize before the base shutdown runs.
        AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }

    protected override void Awake()
    {
        base.Awake();

        // If any required reference is missing, Awake returns early. The labels then keep their
        // scene text and the four tween delegates stay null, so StartTweenMove adds no end
        // callbacks and the move-in/out handlers never run.
        if (null == rootObject_Marie ||
           null == lbl_Title_Marie ||
           null == lbl_Desc_Marie ||
           null == texNpc_Marie ||
           string.Empty == npcName_Marie ||
           null == btnShortCut_Marie ||
           null == btnShowStory_Marie ||
           null == btnConfirm_Marie ||
           null == twPosPanel_Marie ||
           null == twPosNpc_Marie ||
           null == rewardItems_Marie || MAX_REWARD_COUNT > rewardItems_Marie.Length ||
           null == rootEffect_Marie ||
           null == baseWidget_Marie)

        {
            return;
        }

        // Same checks for the Tina panel, plus a non-empty effect name.
        if (null == rootObject_Tina ||
           null == lbl_Title_Tina ||
           null == lbl_Desc_Tina ||
           null == texNpc_Tina ||
           string.Empty == npcName_Tina ||
           null == btnShortCut_Tina ||
           null == btnShowStory_Tina ||
           null == btnConfirm_Tina ||
           null == twPosPanel_Tina ||
           null == twPosNpc_Tina ||
           null == rewardItems_Tina || MAX_REWARD_COUNT > rewardItems_Tina.Length ||
           null == rootEffect_Tina ||
           null == baseWidget_Tina ||
           string.Empty == effectName)
        {
            return;
        }

        lbl_Title_Marie.text = string.Empty;
        lbl_Desc_Marie.text = string.Empty;
        lbl_Info_Marie.text = string.Empty;

        lbl_Title_Tina.text = string.Empty;
        lbl_Desc_Tina.text = string.Empty;
        lbl_Info_Tina.text = string.Empty;

        // NGUI delegates bound by method name; the names must match the public MsgEnd... methods
        // below.
        onCompleteMoveIn_Marie = new EventDelegate(this, "MsgEndMoveIn_Marie");
        onCompleteMoveIn_Tina = new EventDelegate(this, "MsgEndMoveIn_Tina");
        onCompleteMoveOut_Marie = new EventDelegate(this, "MsgEndMoveOut_Marie");
        onCompleteMoveOut_Tina = new EventDelegate(this, "MsgEndMoveOut_Tina");
    }

    void LateUpdate()
    {
        // Polled every frame; hiding only happens after DestroyDialog has set both flags.
        if (IsCloseMarieQuest && IsCloseTinaQuest)
        {
            Hide();
        }
    }

    private IEnumerator InitControls()
    {
        // Loads each NPC bundle and applies its material and that material's main texture. If the
        // asset is missing, the texture keeps whatever it had in the scene.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, npcName_Marie));

        Material matNpcDungeon = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, npcName_Marie);
        if (null != matNpcDungeon)
        {
            texNpc_Marie.material = matNpcDungeon;
            texNpc_Marie.mainTexture = matNpcDungeon.mainTexture;
        }

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, npcName_Tina));

        Material matNpcLevel = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, npcName_Tina);
        if (null != matNpcLevel)
        {
            texNpc_Tina.material = matNpcLevel;
            texNpc_Tina.mainTexture = matNpcLevel.mainTexture;
        }

        // Both panels start hidden; SetQuest activates only the panel it fills.
        rootObject_Marie.SetActive(false);
        rootObject_Tina.SetActive(false);
    }

    private IEnumerator Initialize_Async()
    {
        // Loads the effect prefab only once and only when an effect name is set.
        if (null == prefEffect &&
                        string.Empty != effectName)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, effectName));

            prefEffect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, effectName);
        }
    }

    /// <summary>
    /// Fills one panel and slides it in. The quest's category picks the panel: Marie goes left, and
    /// any other category goes to the Tina panel. The coroutine yields while each reward slot is
    /// filled, so buttons and tweens start only after the rewards are set.
    /// </summary>
    private IEnumerator SetQuest(QuestManager.Data Data, bool isComplete, bool isNewQuest = false)
    {
        if (QuestCategory.Marie == Data.Info.QuestCategory)
        {
            if (null == Data.Info)
            {
                marieQuest = null;
                rootObject_Marie.SetActive(false);
                yield break;
            }

            // isNewQuest is false for every call in this class, so this sound is skipped there.
            if (isNewQuest)
            {
                sslProcess.I.Sound.Play_Sound(219);
            }

            marieQuest = Data;
            rootObject_Marie.SetActive(true);

            // The title is cut to 30 by SSLUtil.GetLimitedSize. A completed quest shows its
            // Description cut to 120; a quest in progress shows its Explaination cut to 60.
            lbl_Title_Marie.text = SSLUtil.GetLimitedSize(marieQuest.Info.Name, 30);

            if (isComplete)
            {
                lbl_Desc_Marie.text = SSLUtil.GetLimitedSize(marieQuest.Info.Description, 120);

                lbl_Info_Marie.text = stRewardEncourage;
            }
            else
            {
                lbl_Desc_Marie.text = SSLUtil.GetLimitedSize(marieQuest.Info.Explaination, 60);

                lbl_Info_Marie.text = stQuestEncourage;
            }

            // Reset every slot first so slots left over from an earlier quest are emptied when the
            // new quest has fewer rewards.
            if (null != rewardItems_Marie)
            {
                foreach (ctrlAchieveQuestRewardItem item in rewardItems_Marie)
                {
                    item.ResetRewardItem();
                }
            }

            // Reward rows whose RewardlID column matches the quest's RewardID.
            var rewardList = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", marieQuest.Info.RewardID);

            int rewardCount = 0;
            // Fills slots in order and stops at MAX_REWARD_COUNT. With three matching rows, slots
            // 0 and 1 are filled, rewardCount reaches 2 and the third row is dropped.
            for (int i = 0; i < rewardList.Count; ++i)
            {
                if (null == rewardItems_Marie[rewardCount])
                { break; }

                yield return StartCoroutine(rewardItems_Marie[rewardCount].SetReward(rewardList[i]));
                if (MAX_REWARD_COUNT <= ++rewardCount)
                { break; }
            }

            // A completed quest shows only Confirm; a quest in progress shows Shortcut and Story.
            btnShortCut_Marie.SetActive(!isComplete);
            btnShowStory_Marie.SetActive(!isComplete);
            btnConfirm_Marie.SetActive(isComplete);

            // The panel moves from x = -700 to 0 with no delay. The NPC moves from x = -800 after
            // a delay, and its end fires MsgEndMoveIn_Marie.
            StartTweenMove(twPosPanel_Marie, new Vector3(-700.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 0.0f, panelInTerm);
            StartTweenMove(twPosNpc_Marie, new Vector3(-800.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), panelInTerm - npcInTerm, npcInTerm, onCompleteMoveIn_Marie);
        }
        else
        {
            if (null == Data.Info)
            {
                tinaQuest = null;
                rootObject_Tina.SetActive(false);
                yield break;
            }

            if (isNewQuest)
            {
                sslProcess.I.Sound.Play_Sound(219);
            }

            tinaQuest = Data;
            rootObject_Tina.SetActive(true);

            lbl_Title_Tina.text = SSLUtil.GetLimitedSize(tinaQuest.Info.Name, 30);

            if (isComplete)
            {
                lbl_Desc_Tina.text = SSLUtil.GetLimitedSize(tinaQuest.Info.Description, 120);

                lbl_Info_Tina.text = stRewardEncourage;
            }
            else
            {
                lbl_Desc_Tina.text = SSLUtil.GetLimitedSize(tinaQuest.Info.Explaination, 60);

                lbl_Info_Tina.text = stQuestEncourage;
            }

            if (null != rewardItems_Tina)
            {
                foreach (ctrlAchieveQuestRewardItem item in rewardItems_Tina)
                {
                    item.ResetRewardItem();
                }
            }

            var rewardList = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", tinaQuest.Info.RewardID);

            int rewardCount = 0;
            for (int i = 0; i < rewardList.Count; ++i)
            {
                if (null == rewardItems_Tina[rewardCount])
                { break; }

                yield return StartCoroutine(rewardItems_Tina[rewardCount].SetReward(rewardList[i]));
                if (MAX_REWARD_COUNT <= ++rewardCount)
                { break; }
            }

            // Tina's shortcut button also needs a move target: it stays hidden when MoveAreaType
            // is None.
            btnShortCut_Tina.SetActive(!isComplete && MoveAreaType.None != tinaQuest.Info.MoveAreaType);
            btnShowStory_Tina.SetActive(!isComplete);
            btnConfirm_Tina.SetActive(isComplete);

            // Mirror of the Marie slide-in, entering from the right (+700 panel, +800 NPC).
            StartTweenMove(twPosPanel_Tina, new Vector3(700.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 0.0f, panelInTerm);
            StartTweenMove(twPosNpc_Tina, new Vector3(800.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), panelInTerm - npcInTerm, npcInTerm, onCompleteMoveIn_Tina);
        }
    }

    /// <summary>
    /// Reconfigures a tween and plays it once from the start. ResetToBeginning snaps the object to
    /// the from position, so a panel caught mid-slide jumps before moving.
    /// </summary>
    private void StartTweenMove(TweenPosition tw, Vector3 from, Vector3 to, float delay, float duration, EventDelegate eventDelegate = null)
    {
        tw.enabled = true;
        tw.from = from;
        tw.to = to;
        tw.delay = delay;
        tw.duration = duration;
        tw.style = UITweener.Style.Once;
        tw.ResetToBeginning();

        if (null != eventDelegate)
        {
            // Added as a one-shot handler, so NGUI removes it after it fires once. Each
            // StartTweenMove call arms it for exactly one finish.
            EventDelegate.Add(tw.onFinished, eventDelegate, true);
        }
    }

    /// <summary>
    /// Sends the player to the quest's target screen. Quest and dungeon targets return without
    /// closing the popup here; MoveToDungeon closes it itself only when the player is already in
    /// that dungeon. Every other case, including types not listed, falls through to ClosePopup.
    /// </summary>
    private void RunShortCut(CT_QuestInfos.Row questR)
    {
        if (null == questR) { return; }

        switch (questR.MoveAreaType)
        {
            case MoveAreaType.Quest:
                {
                    // 현재 여기에 진입하기에 패스
                }
                return;
            // Goes through the dungeon checks in MoveToDungeon instead of a plain layout change.
            case MoveAreaType.Dungeon:
            case MoveAreaType.DailyDungeon:
                {
                    MoveToDungeon(questR);
                }
                return;
            case MoveAreaType.DungeonList:
            case MoveAreaType.Worldmap:
                {
                    // Layout changes are pushed as stacked layouts (isStack true) via
                    // ChangeLayout, which also sets SuddenDialog.BeingPrevent.
                    ChangeLayout(SSL.eLayOutInst.Adventure, true);
                }
                break;
            case MoveAreaType.Arena:
                {
                    // MoveToArena may only show a notice, but the popup still closes after the
                    // switch.
                    MoveToArena();
                }
                break;

            case MoveAreaType.Outpost:
                {
                    ChangeLayout(SSL.eLayOutInst.OutPost, true);
                }
                break;
            case MoveAreaType.Persona:
                {
                    ChangeLayout(SSL.eLayOutInst.Information, true);
                }
                break;
            case MoveAreaType.FriendList:
                {
                    ChangeLayout(SSL.eLayOutInst.Friends, true);
                }
                break;
            case MoveAreaType.BattleList:
                {
                    ChangeLayout(SSL.eLayOutInst.BattleList, true);
                }
                break;
            case MoveAreaType.DeckInfo:
                {
                    ChangeLayout(SSL.eLayOutInst.Deck, true);
                }
                break;
            case MoveAreaType.Enchant:
                {
                    ChangeLayout(SSL.eLayOutInst.Enchant, true);
                }
                break;
            case MoveAreaType.Evolution:
                {
                    ChangeLayout(SSL.eLayOutInst.Evolution, true);
                }
                break;
            case MoveAreaType.CardSell:
                {
                    ChangeLayout(SSL.eLayOutInst.Sale, true);
                }
                break;

            case MoveAreaType.Summon:
                {
                    ChangeLayout(SSL.eLayOutInst.Gacha, true);
                }
                break;

            case MoveAreaType.Achievement:
                {
                    ChangeLayout(SSL.eLayOutInst.Achievement, true);
                }
                break;
            case MoveAreaType.Collection:
                {
                    ChangeLayout(SSL.eLayOutInst.Collection, true);
                }
                break;

            case MoveAreaType.Post:
                {
                    ChangeLayout(SSL.eLayOutInst.Messenger, true);
                }
                break;
            case MoveAreaType.Shop:
                {
                    ChangeLayout(SSL.eLayOutInst.Shop, true);
                }
                break;

            // Dialog targets open on top of the current layout instead of changing it.
            case MoveAreaType.Option:
                {
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.OptionPopup));
                }
                break;
            case MoveAreaType.AllMenu:
                {
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.TotalMenu));
                }
                break;
            case MoveAreaType.Inventory:
                {
                    // OpenInventory runs once the inventory dialog exists and switches it to the
                    // consumables tab.
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.InventoryPopup, OpenInventory));
                }
                break;
        }

        // Slides both panels out, reports closing and disables the dialog.
        StartCoroutine(ClosePopup());
    }

    public void OpenInventory(Guid guid)
    {
        // Looks the dialog up by the id passed to the Show callback; a dialog that is not the
        // inventory popup is ignored.
        unitDInventoryPopup unit = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDInventoryPopup;
        if (unit != null)
        {
            unit.SelectTabTo(unitDInventoryPopup.InvenItemType.Consumptions, 0, null, string.Empty);
        }
    }

    /// <summary>
    /// The dialog lock started here is not awaited. It is released by SetDialog_StoryPopup once the
    /// story popup has been set up.
    /// </summary>
    private IEnumerator ShowStory(QuestManager.Data Data)
    {
        currStoryQuestData = Data;
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data));
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.StoryPopup, SetDialog_StoryPopup));
    }

    public void SetDialog_StoryPopup(Guid id)
    {
        // Callback from Show. It brings the story popup forward and either fills it or hides it
        // again when there is no quest or story row.
        unitDStoryPopup unit = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDStoryPopup>();
        if (unit != null)
        {
            unit.GotoTop();
            // On a missing quest or story row, the popup is hidden, the data lock released and all
            // clicks re-enabled, then the method returns early.
            if (currStoryQuestData == null)
            {
                unit.Hide();
                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }

            // Story row looked up by the quest's StoryID; it supplies the first scene number.
            CT_QuestStoryInfos.Row storyR = CT_QuestStoryInfos.I[currStoryQuestData.Info.StoryID];

            if (null == storyR)
            {
                unit.Hide();
                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
                sslProcess.I.GetInput.SetClickAllowAll();
                return;
            }

            if (null == currStoryQuestData)
            {
                unit.Setting((int)currStoryQuestData.Info.StoryID, storyR.SceneNo1, currStoryQuestData.Info, null, string.Empty);
            }
            else
            {
                // Passes this object and "MsgOnCompleteStory" so the story popup reports back here
                // when it ends.
                unit.Setting((int)currStoryQuestData.Info.StoryID, storyR.SceneNo1, currStoryQuestData.Info, gameObject, "MsgOnCompleteStory");
            }
        }
        // Releases the lock taken in ShowStory on the normal path, and also when the dialog found
        // is not a story popup.
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
    }

    private CT_DungeonInfos.Row GetTargetDungeonInfosRecord(CT_QuestInfos.Row questR)
    {
        if (questR == null) { return null; }
        // The quest's MoveAreaID is used directly as the dungeon key.
        return CT_DungeonInfos.I[questR.MoveAreaID];
    }

    /// <summary>
    /// Finds the landmark with the given id among the landmarks of the quest's MoveWorldID. Ids of
    /// 0 or less return null, and the first match wins.
    /// </summary>
    private CT_LandmarkInfos.Row GetTargetLandMarkInfosRecord(CT_QuestInfos.Row questR, int targetLandMarkID)
    {
        if (null == questR || 0 >= targetLandMarkID) { return null; }

        int worldID = questR.MoveWorldID;

        List<CT_LandmarkInfos.Row> landmarkInfosRs = CT_LandmarkInfos.I.Finds<CT_LandmarkInfos.Row>("WorldID", worldID);
        if (landmarkInfosRs != null && 0 < landmarkInfosRs.Count)
        {
            for (int i = 0; i < landmarkInfosRs.Count; i++)
            {
                if (targetLandMarkID == landmarkInfosRs[i].LandMarkID)
                {
                    return landmarkInfosRs[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Clears the current landmark and dungeon first, so a failed lookup never leaves values from
    /// an earlier dungeon. Both are set only when both records are found.
    /// </summary>
    private void SetTargetDungeonInfo(CT_QuestInfos.Row questR)
    {
        sslProcess.I.dataLocal.current_LandMark = null;
        sslProcess.I.dataLocal.current_Dungeon = null;

        if (questR == null) { return; }

        CT_DungeonInfos.Row dungeonInfosR = GetTargetDungeonInfosRecord(questR);

        CT_LandmarkInfos.Row landmarkInfosR = null;
        if (null != dungeonInfosR) { landmarkInfosR = GetTargetLandMarkInfosRecord(questR, dungeonInfosR.LandMarkID); }

        if (null != dungeonInfosR && null != landmarkInfosR)
        {
            sslProcess.I.dataLocal.current_Dungeon = dungeonInfosR;
            sslProcess.I.dataLocal.current_LandMark = landmarkInfosR;
        }
    }

    private IEnumerator ShowLevelLimitNotice(int limitLv)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data));
        // Fills the level-limit text's placeholder with the required level, e.g. limitLv 20
        // becomes the notice for level 20, shown between lock and unlock.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("unitDQuestPopup2"), limitLv), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
    }

    private IEnumerator ShowDailyDungeonLimitNotice(CT_QuestInfos.Row dungeonInfosR)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data));
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDQuestPopup3"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
    }

    private void ChangeLayout(SSL.eLayOutInst targetLayout, bool isStack = false)
    {
        // BeingPrevent is raised before the layout change on every layout shortcut.
        sslProcess.I.SuddenDialog.BeingPrevent = true;
        sslProcess.I.Layer.Change(targetLayout, isStack);
    }

    private void MoveToArena()
    {
        // If there is no running arena season, do not move; show a message instead.
        if (null == DB_ArenaDungeon.I.GetArenaData() ||
            SSL.ArenaStatus.Ing != DB_ArenaDungeon.I.GetArenaData().Status)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDQuestPopup4"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            return;
        }
        sslProcess.I.SuddenDialog.BeingPrevent = true;
        // The arena layout opens only after the rank request answers; the layout change happens in
        // the response callback.
        RM_Base rm = RM.GetArenaMyRank();
        rm.Request(new Action<RM_Base>((RM_Base rm_Base) =>
        {
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena);
            return;
        }));
    }

    /// <summary>
    /// Runs the checks for entering the quest's dungeon. BeingPrevent is raised at the start and
    /// lowered again on most refusal paths. Entry is sent directly, or after a confirm dialog when
    /// CheckDungeonLast reports false.
    /// </summary>
    private void MoveToDungeon(CT_QuestInfos.Row questR)
    {
        sslProcess.I.SuddenDialog.BeingPrevent = true;

        // Stored before the null check so TryToSendDungeonIn, possibly called later from a dialog,
        // uses the same row.
        this.moveDungeonQuestInfosR = questR;

        if (questR == null)
        {
            sslProcess.I.SuddenDialog.BeingPrevent = false;
            return;
        }

        // Event dungeon
        if (questR.Purpose01 == QuestFieldType.WorldID)
        {
            // Only this WorldID value opens the active event's landmark in the event dungeon list;
            // any other value returns without moving.
            if (questR.ID01 == 43)
            {
                DB_EventDungeon.Row eventDungeonRow = DB_EventDungeon.I.GetActiveEvent<DB_EventDungeon.Row>();
                sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[eventDungeonRow.LandMarkID];
                sslProcess.I.Layer.Change(SSL.eLayOutInst.EventDungeonList);
            }

            return;
        }

        // The dungeon and its landmark are both needed; if either is missing, nothing happens and
        // BeingPrevent is lowered.
        CT_DungeonInfos.Row dungeonInfosR = GetTargetDungeonInfosRecord(this.moveDungeonQuestInfosR);

        CT_LandmarkInfos.Row landmarkInfosR = null;
        if (null != dungeonInfosR)
        {
            landmarkInfosR = GetTargetLandMarkInfosRecord(this.moveDungeonQuestInfosR, dungeonInfosR.LandMarkID);
        }

        if (null == dungeonInfosR || null == landmarkInfosR)
        {
            sslProcess.I.SuddenDialog.BeingPrevent = false;
            return;
        }

        layoutDungeon currDungeonUnit = sslProcess.I.Layer.CurrentLayoutUnit as layoutDungeon;
        // Already inside this dungeon: no entry is sent, and the popup just closes.
        if (null != currDungeonUnit && currDungeonUnit.dungeonInfo.DungeonID == dungeonInfosR.DungeonID)
        {
            sslProcess.I.SuddenDialog.BeingPrevent = false;
            StartCoroutine(ClosePopup());
            return;
        }

        // The player's level must reach the dungeon's LimitLevel. For example, LimitLevel 20 at
        // level 18 shows the level notice.
        if (dungeonInfosR.LimitLevel > DB_Character.O.Level.Value)
        {
            StartCoroutine(ShowLevelLimitNotice(dungeonInfosR.LimitLevel));
            sslProcess.I.SuddenDialog.BeingPrevent = false;
            return;
        }

        // Archive row for the prerequisite dungeon (PreviousDC). A row whose Count is 0 or less
        // blocks entry; when no row exists, the check is skipped.
        DB_ClearDungeonArchive.Row clearArchiveR = ((Mosframe.xUnityObjectTable)DB_ClearDungeonArchive.I).Find<DB_ClearDungeonArchive.Row>("DungeonID", dungeonInfosR.PreviousDC);
        if (null != clearArchiveR)
        {
            if (0 >= clearArchiveR.Count)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDQuestPopup6"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
                sslProcess.I.SuddenDialog.BeingPrevent = false;
                return;
            }
        }

        // Daily dungeons open on set weekdays. Server time, not device time, gives the current
        // day, which is mapped to the matching WorldOpen value.
        if (this.moveDungeonQuestInfosR.MoveAreaType == MoveAreaType.DailyDungeon)
        {
            DayOfWeek dayOfWeek = 0;

            dayOfWeek = DB_Result.I.ServerTime.DayOfWeek;

            WorldOpen wo = WorldOpen.None;
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:      wo = WorldOpen.Sunday;      break;
                case DayOfWeek.Monday:      wo = WorldOpen.Monday;      break;
                case DayOfWeek.Tuesday:     wo = WorldOpen.Tuesday;     break;
                case DayOfWeek.Wednesday:   wo = WorldOpen.Wednesday;   break;
                case DayOfWeek.Thursday:    wo = WorldOpen.Thursday;    break;
                case DayOfWeek.Friday:      wo = WorldOpen.Friday;      break;
                case DayOfWeek.Saturday:    wo = WorldOpen.Saturday;    break;
            }

            if (wo == WorldOpen.None)
            {
                StartCoroutine(ShowDailyDungeonLimitNotice(this.moveDungeonQuestInfosR));
                sslProcess.I.SuddenDialog.BeingPrevent = false;
                return;
            }
            else if ((landmarkInfosR.WorldOpen != WorldOpen.Allday) && (WorldOpen.Admin != landmarkInfosR.WorldOpen) &&
                     (landmarkInfosR.WorldOpen != wo))
            {
                StartCoroutine(ShowDailyDungeonLimitNotice(this.moveDungeonQuestInfosR));
                sslProcess.I.SuddenDialog.BeingPrevent = false;
                return;
            }
            else
            {
                // The landmark is set here for a daily dungeon that passes the day check;
                // TryToSendDungeonIn sets it again via SetTargetDungeonInfo.
                sslProcess.I.dataLocal.current_LandMark = landmarkInfosR;
            }
        }

        // The dungeon type passed to CheckDungeonLast follows the move type: DayDungeon for daily
        // dungeons.
        DungeonType dungeonType = DungeonType.Dungeon;
        if (this.moveDungeonQuestInfosR.MoveAreaType == MoveAreaType.DailyDungeon)
        {
            dungeonType = DungeonType.DayDungeon;
        }

        //던전 마지막 단계 체크
        if (false == DB_Dungeon.I.CheckDungeonLast((int)questR.MoveAreaID, dungeonType))
        {
            // When CheckDungeonLast returns false, the player must confirm. Confirm calls
            // TryToSendDungeonIn, and Cancel calls CancelToDungeonIn, which lowers BeingPrevent.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("unitDQuestPopup5"), Localization.Get("common0"),
                                                                             Localization.Get("common1"),
                                                                             TryToSendDungeonIn, CancelToDungeonIn,
                                                                             Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali, false));
        }
        else
        {
            TryToSendDungeonIn();
        }
    }

    public void TryToSendDungeonIn()
    {
        // Relies on moveDungeonQuestInfosR set by MoveToDungeon. It sets the current dungeon and
        // landmark before sending the entry request for that quest row.
        SetTargetDungeonInfo(moveDungeonQuestInfosR);
        sslProcess.I.SuddenDialog.NetSend_DungeonIn(moveDungeonQuestInfosR);
    }

    public void CancelToDungeonIn()
    {
        sslProcess.I.SuddenDialog.BeingPrevent = false;
    }

    /// <summary>
    /// Slides out only a panel that is active. The quest field is cleared first so MsgEndMoveOut
    /// deactivates the panel. The coroutine waits moveOutTerm only when a slide actually started,
    /// so an inactive panel returns at once.
    /// </summary>
    private IEnumerator StartMoveOut(QuestCategory targetCategory)
    {
        bool procFlag = false;
        if (QuestCategory.Marie == targetCategory && rootObject_Marie.activeSelf)
        {
            marieQuest = null;
            procFlag = true;
            // Reverses the slide-in: the panel moves from 0 to x = -700 and the NPC from 0 to x =
            // -800. Both start at once and last moveOutTerm, and the NPC tween fires
            // MsgEndMoveOut_Marie.
            StartTweenMove(twPosPanel_Marie, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-700.0f, 0.0f, 0.0f), 0.0f, moveOutTerm);
            StartTweenMove(twPosNpc_Marie, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-800.0f, 0.0f, 0.0f), 0.0f, moveOutTerm, onCompleteMoveOut_Marie);
        }
        if (QuestCategory.Tina == targetCategory && rootObject_Tina.activeSelf)
        {
            tinaQuest = null;
            procFlag = true;
            StartTweenMove(twPosPanel_Tina, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(700.0f, 0.0f, 0.0f), 0.0f, moveOutTerm);
            StartTweenMove(twPosNpc_Tina, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(800.0f, 0.0f, 0.0f), 0.0f, moveOutTerm, onCompleteMoveOut_Tina);
        }

        if (procFlag)
        {
            if (QuestCategory.Marie == targetCategory || QuestCategory.Tina == targetCategory)
            {
                yield return new WaitForSeconds(moveOutTerm);
            }
        }
    }

    private IEnumerator ClosePopup()
    {
        sslProcess.I.GetInput.SetClickAllowAll();

        // Both panels slide out at the same time; only Tina's coroutine is awaited. If just Marie
        // is shown, Tina's returns at once and the dialog is disabled while Marie is still
        // sliding.
        StartCoroutine(StartMoveOut(QuestCategory.Marie));
        yield return StartCoroutine(StartMoveOut(QuestCategory.Tina));

        canBeCloseAll = false;

        // Unlike the other close paths, this one does not call DestroyDialog, so LateUpdate does
        // not hide the dialog from here.
        SendClosingReport();
        DialogDisable();
    }

    /// <summary>
    /// Closes one panel. It disables the dialog when both panels are then inactive, and calls
    /// DestroyDialog unless canBeCloseAll is still true.
    /// </summary>
    private IEnumerator ClosePopup(QuestCategory targetCategory)
    {
        sslProcess.I.GetInput.SetClickAllowAll();

        yield return StartCoroutine(StartMoveOut(targetCategory));

        // The extra 0.125 s after the slide gives MsgEndMoveOut time to deactivate the panel
        // before the activeSelf checks below.
        yield return new WaitForSeconds(0.125f);

        if (!rootObject_Marie.activeSelf &&
               !rootObject_Tina.activeSelf)
        {
            canBeCloseAll = false;
            DialogDisable();
        }

        // Reports closing even when the other panel stays open; the report is cleared after
        // sending, so it fires at most once.
        SendClosingReport();

        // canBeCloseAll stays true from the other panel's slide-in when that panel remains shown.
        // In that case the dialog is not destroyed.
        if (!canBeCloseAll)
        {
            DestroyDialog();
        }
    }

    private IEnumerator CloseAllPopup()
    {
        sslProcess.I.GetInput.SetClickAllowAll();

        // Does nothing until a panel has finished sliding in, which makes canBeCloseAll true.
        if (!canBeCloseAll) { yield break; }

        StartCoroutine(StartMoveOut(QuestCategory.Marie));
        yield return StartCoroutine(StartMoveOut(QuestCategory.Tina));

        // Polls every 0.05 s until both MsgEndMoveOut callbacks have deactivated their panels.
        while (rootObject_Marie.activeSelf ||
                  rootObject_Tina.activeSelf)
        {
            yield return new WaitForSeconds(0.05f);
        }

        canBeCloseAll = false;

        DialogDisable();
        SendClosingReport();
        // Sets the flags that make LateUpdate hide the dialog on the next frame.
        DestroyDialog();
    }

    private void RemoveCloseTimeEvent()
    {
        _closeTimeEventTarget = null;
        _closeTimeEventFunc = string.Empty;
    }

    /// <summary>
    /// Calls the registered method on the registered object, passing this dialog's GameObject. It
    /// does nothing when either part is unset, and clears the registration after sending.
    /// </summary>
    private void SendClosingReport()
    {
        if (null == _closeTimeEventTarget || string.IsNullOrEmpty(_closeTimeEventFunc))
        { return; }

        _closeTimeEventTarget.SendMessage(_closeTimeEventFunc, this.gameObject);
        RemoveCloseTimeEvent();
    }

    private void RemoveRunShortCutTimeEvent()
    {
        _runShortCutTimeEventTarget = null;
        _runShortCutTimeEventFunc = string.Empty;
    }

    /// <summary>
    /// Same one-time pattern as SendClosingReport, but the method is called without an argument.
    /// </summary>
    private void SendRunShortCutReport()
    {
        if (null == _runShortCutTimeEventTarget || string.IsNullOrEmpty(_runShortCutTimeEventFunc))
        { return; }

        _runShortCutTimeEventTarget.SendMessage(_runShortCutTimeEventFunc);
        RemoveRunShortCutTimeEvent();
    }

    private IEnumerator ClickClose(QuestCategory targetCategory)
    {
        // None is not a panel, so nothing closes.
        if (QuestCategory.None == targetCategory)
        { yield break; }

        StartCoroutine(ClosePopup(targetCategory));
    }

    /// <summary>
    /// Spawns the completion effect under the Marie effect root. It requires the root, an effect
    /// name and a loaded prefab; until Initialize_Async finishes, this returns without an effect.
    /// </summary>
    private void StartQuestCompleteEffect_Marie()
    {
        if (null == rootEffect_Marie ||
               string.Empty == effectName ||
               null == prefEffect)
        {
            return;
        }

        completeEffect_Marie = NGUITools.AddChild(rootEffect_Marie, prefEffect);
        if (null == prefEffect) { return; }
        sslProcess.I.Sound.Play_Sound(210);

        if (null == baseWidget_Marie) { return; }
        // The effect is tied to the panel's base widget only when it carries a
        // ctrlRenderQueuePack; without one, the second sound is skipped too.
        ctrlRenderQueuePack ctrlPack = completeEffect_Marie.GetComponent<ctrlRenderQueuePack>();
        if (null == ctrlPack) { return; }
        ctrlPack.SetWidget(baseWidget_Marie);

        sslProcess.I.Sound.Play_Sound(213);
    }

    private void StartQuestCompleteEffect_Tina()
    {
        if (null == rootEffect_Tina ||
               string.Empty == effectName ||
               null == prefEffect)
        {
            return;
        }

        // Tina version of the completion effect, with the same checks and order.
        completeEffect_Tina = NGUITools.AddChild(rootEffect_Tina, prefEffect);
        if (null == prefEffect) { return; }
        sslProcess.I.Sound.Play_Sound(210);

        if (null == baseWidget_Tina) { return; }
        ctrlRenderQueuePack ctrlPack = completeEffect_Tina.GetComponent<ctrlRenderQueuePack>();
        if (null == ctrlPack) { return; }
        ctrlPack.SetWidget(baseWidget_Tina);

        sslProcess.I.Sound.Play_Sound(213);
    }


    //Callback
    public void SetQuestStartDialog(QuestManager.Data Data)
    {
        // Reopens the dialog on top: disable, move to top, enable. A new quest opens only its
        // story popup, not a panel.
        canBeCloseAll = false;

        DialogDisable();
        GotoTop();
        DialogEnable();

        _showType = QuestShowType.UnReaded;
        StartCoroutine(ShowStory(Data));
    }

    public void SetQuestIngDialog(List<QuestManager.Data> IngQuests, GameObject OnCloseObject, string OnCloseMethod)
    {
        // An empty or null list disables the dialog and leaves _showType at None.
        _showType = QuestShowType.None;

        if (null == IngQuests || 0 == IngQuests.Count)
        {
            DialogDisable();
            return;
        }

        _showType = QuestShowType.Ing;

        SetCloseTimeEvent(OnCloseObject, OnCloseMethod);

        GotoTop();
        DialogEnable();

        QuestManager.Data SetQuestData_Marie = null;
        // If several quests share a category, the last one in the list wins. For [M1, T1, M2],
        // Marie shows M2 and Tina shows T1.
        for (int i = 0; i < IngQuests.Count; ++i)
        {
            if (QuestCategory.Marie == IngQuests[i].Info.QuestCategory)
            {
                SetQuestData_Marie = IngQuests[i];
            }
        }

        if (null != SetQuestData_Marie)
        {
            // Each panel fills in its own coroutine, so both slide in at the same time.
            StartCoroutine(SetQuest(SetQuestData_Marie, false));
        }

        QuestManager.Data SetQuestData_Tina = null;
        for (int i = 0; i < IngQuests.Count; ++i)
        {
            if (QuestCategory.Tina == IngQuests[i].Info.QuestCategory)
            {
                SetQuestData_Tina = IngQuests[i];
            }
        }

        if (null != SetQuestData_Tina)
        {
            StartCoroutine(SetQuest(SetQuestData_Tina, false));
        }

        sslProcess.I.Sound.Play_Sound(209);
    }

    public void SetQuestCompleteDialog(QuestManager.Data Data, GameObject OnCloseObject, string OnCloseMethod)
    {
        // The close receiver is registered before the panel opens, so any close path can report to
        // it.
        SetCloseTimeEvent(OnCloseObject, OnCloseMethod);

        canBeCloseAll = false;

        DialogDisable();
        GotoTop();
        DialogEnable();

        _showType = QuestShowType.Reward;
        // Shows the quest in its category's panel in completed mode (Confirm button, reward text).
        StartCoroutine(SetQuest(Data, true));

        sslProcess.I.Sound.Play_Sound(209);
    }

    private void ClickCloseBtn(QuestCategory category)
    {
        // A click inside the debounce window is ignored; key-event input is re-enabled before
        // returning.
        if (Time.time < nextClickableTime)
        {
            sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
            return;
        }

        nextClickableTime = Time.time + clickTerm;

        StartCoroutine(ClickClose(category));
    }

    public void MsgOnCompleteStory()
    {
        // Tells QuestManager that the story for the quest stored by ShowStory was closed.
        QuestManager.I.OnCloseStory(currStoryQuestData);
    }

    public void MsgClickClose_Marie()
    {
        // Close and Confirm differ only in the sound played; both go through the same debounced
        // close.
        sslProcess.I.Sound.Play_Sound(101);

        ClickCloseBtn(QuestCategory.Marie);
    }

    public void MsgClickConfirm_Marie()
    {
        sslProcess.I.Sound.Play_Sound(108);

        ClickCloseBtn(QuestCategory.Marie);
    }

    public void MsgClickClose_Tina()
    {
        sslProcess.I.Sound.Play_Sound(101);

        ClickCloseBtn(QuestCategory.Tina);
    }

    public void MsgClickConfirm_Tina()
    {
        sslProcess.I.Sound.Play_Sound(108);

        ClickCloseBtn(QuestCategory.Tina);
    }

    public void MsgClickShortCut_Marie()
    {
        // The sound plays even when no quest is shown; the null check comes after it.
        if (Time.time < nextClickableTime) { return; }

        nextClickableTime = Time.time + clickTerm;

        sslProcess.I.Sound.Play_Sound(100);

        if (null == marieQuest) { return; }
        RunShortCut(marieQuest.Info);
    }

    public void MsgClickStory_Marie()
    {
        if (Time.time < nextClickableTime) { return; }

        nextClickableTime = Time.time + clickTerm;

        sslProcess.I.Sound.Play_Sound(100);

        // Opens the story popup for the quest shown in the Marie panel.
        if (null == marieQuest) { return; }

        if (QuestFieldType.QuestStoryID != marieQuest.Info.Purpose01)
        {
            StartCoroutine(ShowStory(marieQuest));
        }
        else
        {
            if (LocalDataManager.I.IsOpenedStory((int)marieQuest.Info.StoryID))
            {
                StartCoroutine(ShowStory(marieQuest));
            }
            else
            {
                StartCoroutine(ShowStory(marieQuest));
            }
        }
    }

    public void MsgClickShortCut_Tina()
    {
        if (Time.time < nextClickableTime) { return; }

        nextClickableTime = Time.time + clickTerm;

        sslProcess.I.Sound.Play_Sound(100);

        // Tina's shortcut button is shown only when MoveAreaType is not None, but this handler
        // does not check it again.
        if (null == tinaQuest) { return; }
        RunShortCut(tinaQuest.Info);
    }

    public void MsgClickStory_Tina()
    {
        if (Time.time < nextClickableTime) { return; }

        nextClickableTime = Time.time + clickTerm;

        sslProcess.I.Sound.Play_Sound(100);

        if (null == tinaQuest) { return; }

        if (QuestFieldType.QuestStoryID != tinaQuest.Info.Purpose01)
        {
            StartCoroutine(ShowStory(tinaQuest));
        }
        else
        {
            if (LocalDataManager.I.IsOpenedStory((int)tinaQuest.Info.StoryID))
            {
                StartCoroutine(ShowStory(tinaQuest));
            }
            else
            {
                StartCoroutine(ShowStory(tinaQuest));
            }
        }
    }

    /// <summary>
    /// End of the Marie NPC slide-in. It allows close-all, and spawns the completion effect only
    /// when the quest's story has been opened and the quest state is Complete.
    /// </summary>
    public void MsgEndMoveIn_Marie()
    {
        canBeCloseAll = true;

        if (null != marieQuest)
        {
            if (LocalDataManager.I.IsOpenedStory((int)marieQuest.Info.StoryID))
            {
                if (marieQuest.State == QuestManager.STATE.Complete)
                {
                    StartQuestCompleteEffect_Marie();
                }
            }
        }
    }

    public void MsgEndMoveIn_Tina()
    {
        canBeCloseAll = true;

        if (null != tinaQuest)
        {
            if (LocalDataManager.I.IsOpenedStory((int)tinaQuest.Info.StoryID))
            {
                if (tinaQuest.State == QuestManager.STATE.Complete)
                {
                    StartQuestCompleteEffect_Tina();
                }
            }
        }
    }

    /// <summary>
    /// End of the Marie slide-out. It destroys any completion effect, and hides the panel only if
    /// marieQuest is still null. A quest set by SetQuest during the slide keeps the panel active.
    /// </summary>
    public void MsgEndMoveOut_Marie()
    {
        if (null != completeEffect_Marie)
        {
            ParticleSystem[] particles = completeEffect_Marie.GetComponentsInChildren<ParticleSystem>();
            if (null != completeEffect_Marie)
            {
                foreach (var ps in particles)
                {
                    ps.Stop();
                    ps.Clear();
                }
            }
            UnityEngine.Object.Destroy(completeEffect_Marie);
            completeEffect_Marie = null;
        }

        if (null == marieQuest && null != rootObject_Marie)
        {
            rootObject_Marie.SetActive(false);
        }
    }

    public void MsgEndMoveOut_Tina()
    {
        if (null != completeEffect_Tina)
        {
            ParticleSystem[] particles = completeEffect_Tina.GetComponentsInChildren<ParticleSystem>();
            if (null != completeEffect_Tina)
            {
                foreach (var ps in particles)
                {
                    ps.Stop();
                    ps.Clear();
                }
            }
            UnityEngine.Object.Destroy(completeEffect_Tina);
            completeEffect_Tina = null;
        }

        if (null == tinaQuest && null != rootObject_Tina)
        {
            rootObject_Tina.SetActive(false);
        }
    }

    /// <summary>
    /// Also bound to the Android back button in Initialize; it shares the debounce with all other
    /// buttons.
    /// </summary>
    public void MsgClickCloseAllPopup()
    {
        if (Time.time < nextClickableTime) { return; }

        nextClickableTime = Time.time + clickTerm;

        sslProcess.I.Sound.Play_Sound(101);

        StartCoroutine(CloseAllPopup());
    }

    /// <summary>
    /// Registers who is told when the dialog closes; SendClosingReport sends this once and clears
    /// it.
    /// </summary>
    public void SetCloseTimeEvent(GameObject targetObject, string targetFunc)
    {
        _closeTimeEventTarget = targetObject;
        _closeTimeEventFunc = targetFunc;
    }

    public void SetRunShortCutTimeEvent(GameObject targetObject, string targetFunc)
    {
        _runShortCutTimeEventTarget = targetObject;
        _runShortCutTimeEventFunc = targetFunc;
    }

    /// <summary>
    /// Does not hide directly: LateUpdate sees both flags and calls Hide.
    /// </summary>
    public void DestroyDialog()
    {
        IsCloseMarieQuest = true;
        IsCloseTinaQuest = true;
    }
}
