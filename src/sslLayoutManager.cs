/*
 * Switches the one visible screen under rootShow. Change hands the target to LayoutChange, which
 * drops the request if a change is running, locks screen input and KEY_EVENT clicks, and passes on
 * to coLayoutChangeStart. That coroutine builds and initializes the new screen while the old one
 * is still present, then disables the old one, optionally pushes its type on flowStack, and
 * destroys it in LayoutDrop. Leaving a Deck screen with edits stores the target in m_nextLayer and
 * m_isStack and shows a confirmation dialog. Both of its callbacks, DeckSaveProcess (through three
 * server requests) and LayoutChangeStart, lead back to coLayoutChangeStart. isLayerChangingLock is
 * the shared flag that drops overlapping change requests.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Dorvaria.Japan;

/// <summary>
/// 레이아웃 매니저
/// isStack 되어있다면 이전 단계로 갈수 있게 만들어놨다.
/// </summary>
public class sslLayoutManager : sslManager
{
    /// <summary>
    /// Parent of every screen instance: coLayoutChangeStart adds each new layout prefab as its
    /// child, and Init activates it when a start layout is set.
    /// </summary>
    [SerializeField]
    protected GameObject rootShow;
    /// <summary>
    /// Kept active when startLayer is None; when a start layout is set, Init deactivates and
    /// destroys it before any screen is shown.
    /// </summary>
    [SerializeField]
    protected GameObject rootHide;
    /// <summary>
    /// The serialized value only has to pass the null check in Init, which then replaces it with
    /// the sslDialogAgent found under whichever root stays active.
    /// </summary>
    [SerializeField]
    protected sslDialogAgent dialogAgent;

    // 시작 Layout 설정.
    [SerializeField]
    protected SSL.eLayOutInst startLayer = SSL.eLayOutInst.None;

    // 레이어 이동중간에 락을 걺...
    protected bool isLayerChangingLock = false;

    /// <summary>
    /// Returns the serialized start layout even in Service mode, where Init opens Version instead.
    /// </summary>
    public SSL.eLayOutInst GetLayoutStart() { return startLayer; }

    // 뒤로 이동용 스택
    private System.Collections.Generic.Stack<SSL.eLayOutInst> flowStack = new System.Collections.Generic.Stack<SSL.eLayOutInst>();
    // 현재 레이아웃
    private GameObject currLayer;
    // 인스턴스
    private Dictionary<SSL.eLayOutInst, GameObject> instLayers = new Dictionary<SSL.eLayOutInst, GameObject>();

    /// <summary>
    /// Reads the type from the sslLayoutUnit on the current screen and returns None while no screen
    /// has been attached yet.
    /// </summary>
    public SSL.eLayOutInst   GetLayoutType() { return currLayer == null ? SSL.eLayOutInst.None : currLayer.GetComponent<sslLayoutUnit>().instType; }

    public sslLayoutUnit CurrentLayoutUnit {
        get {
            // Unlike GetLayoutType this reads currLayer without a null check, so a screen must
            // already be set before it is used, as ThrowBack does after popping.
            return currLayer.GetComponent<sslLayoutUnit>();
        }
    }
    /// <summary>
    /// instLayers normally holds only the live screen; during a change it briefly holds both the
    /// new and the previous one until the old type is removed.
    /// </summary>
    public bool IsLayoutContainType(SSL.eLayOutInst layoutT) { return instLayers.ContainsKey(layoutT) == true; }
    public GameObject GetLayout(SSL.eLayOutInst layoutT)
    {
        // Returns null rather than throwing when the type has no live instance.
        if(instLayers.ContainsKey(layoutT))
        {
            return instLayers[layoutT]; 
        }
        return null;
    }
    /// <summary>
    /// 다이얼로그 Agent
    /// </summary>
    /// <returns></returns>
    public sslDialogAgent GetDialogAgent() { return dialogAgent; }

    public override void Init()
    {
        // Name used by the manager base class; nothing else in this file reads it.
        managerName = "Layout";

        // All three serialized references must be set; otherwise Init only logs an error and
        // isInitialize stays false.
        if (rootShow != null && rootHide != null && dialogAgent != null)
        {
            // A set startLayer makes the scene open screens under rootShow; None keeps rootHide
            // active and starts data loading instead of opening any layout.
            if (startLayer != SSL.eLayOutInst.None)
            {
                // destroy hide root object / install show root object.
                rootHide.SetActive(false);
                // Deactivated first, then removed in the same frame with DestroyImmediate
                // (allowDestroyingAssets true) instead of at frame end as Destroy would.
                DestroyImmediate(rootHide, true);

                rootShow.SetActive(true);

                // The agent is initialized before Change runs, since the change path locks loading
                // dialogs and queries its Noti object.
                dialogAgent = rootShow.GetComponentInChildren<sslDialogAgent>();
                dialogAgent.InitAgent();

                // The development, QA and test modes listed open the configured startLayer;
                // Service always opens Version instead. A mode not listed here opens no layout.
                switch (SSL.sslMode.modeDev)
                {
                    case SSL.eDevMode.Dev:
                    case SSL.eDevMode.QA:
                    case SSL.eDevMode.TA:
                    case SSL.eDevMode.TS:
                    case SSL.eDevMode.Evsavo_DQ:
                    case SSL.eDevMode.Evsavo_GL:
                    case SSL.eDevMode.Evsavo_Live:
                    case SSL.eDevMode.Dev_Local:
                        {
                            Change(startLayer);
                        }
                        break;
                    case SSL.eDevMode.Service:
                        {
                            Change(SSL.eLayOutInst.Version);
                        }
                        break;

                }
            }
            else
            {
                rootHide.SetActive(true);
                rootShow.SetActive(false);

                dialogAgent = rootHide.GetComponentInChildren<sslDialogAgent>();
                dialogAgent.InitAgent();

                // With no start layout, the process object's DataLoading coroutine is started from
                // here with null arguments and runs on this behaviour.
                StartCoroutine(sslProcess.I.DataLoading(null, null));

                switch (SSL.sslMode.modeDev)
                {
                    case SSL.eDevMode.Dev:
                        {

                        }
                        break;
                    case SSL.eDevMode.Service:
                        {

                        }
                        break;
                    case SSL.eDevMode.QA:
                        {

                        }
                        break;
                    case SSL.eDevMode.TA:
                        {

                        }
                        break;
                    case SSL.eDevMode.TS:
                        {

                        }
                        break;
                    case SSL.eDevMode.Evsavo_DQ:
                        {

                        }
                        break;
                    case SSL.eDevMode.Evsavo_GL:
                        {

                        }
                        break;
                    case SSL.eDevMode.Evsavo_Live:
                        {

                        }
                        break;
                    case SSL.eDevMode.Dev_Local:
                        {

                        }
                        break;
                }
            }

            // Set on both branches, but only after the three references passed the check.
            isInitialize = true;
        }
        else
        {
            Debug.LogError("LayerManager is not Valid!");
        }
    }

    /// <summary>
    /// 매니저 전체를 날려버림.
    /// </summary>
    public override void Shutdown()
    {
        // Only the dialog agent is shut down; live screens, instLayers and flowStack are left as
        // they are.
        if (dialogAgent != null)
        {
            dialogAgent.ShutdownAgent();
        }
    }

    #region DataProcess Region
    /// <summary>
    /// Forwards init readiness to the dialog agent only when a start layout is configured; with
    /// None it ends at once.
    /// </summary>
    public IEnumerator ProcessInitReady()
    {
        switch (SSL.sslMode.modeDebug)
        {
            case SSL.eDebugMode.Debug:
                {
                }
                break;
            case SSL.eDebugMode.Release:
                {

                }
                break;
        }

        if (startLayer != SSL.eLayOutInst.None)
        {
            yield return StartCoroutine(GetDialogAgent().ProcessInitReady());
        }
    }

    /// <summary>
    /// Initialize only called from Process , DataLoading
    /// </summary>
    /// <returns></returns>
    public IEnumerator ProcessDataReady()
    {
        switch (SSL.sslMode.modeDebug)
        {
            case SSL.eDebugMode.Debug:
                {
                }
                break;
            case SSL.eDebugMode.Release:
                {

                }
                break;
        }

        // Same rule as ProcessInitReady: the dialog agent prepares its data only in the
        // start-layout setup.
        if (startLayer != SSL.eLayOutInst.None)
        {
            yield return StartCoroutine(GetDialogAgent().ProcessDataReady());
        }
    }
    #endregion

    #region Button Layer Change Region
    public void ClearStack()
    {
        // After this, ThrowBack can act only when the dialog agent accepts going back.
        flowStack.Clear();
    }

    public void ThrowBack()
    {
        // An open dialog that accepts going back takes priority over screen history; it is closed
        // instead of changing the layout.
        if (GetDialogAgent().IsThrowBack() == true)
        {
            GetDialogAgent().ThrowBack();
        }
        else
        {
            // With an empty stack a back request does nothing.
            if (flowStack.Count > 0)
            {
                var pop = flowStack.Pop();

                // Entries equal to the current screen are skipped. If the stack holds only such
                // entries, the last one is passed on and LayoutChange ignores it.
                while (CurrentLayoutUnit.instType == pop && flowStack.Count > 0)
                {
                    pop = flowStack.Pop();
                }

                // Started with isStack false, so the restored screen is not pushed again and the
                // current one is not stacked on top of it.
                StartCoroutine(LayoutChange(pop));
            }
        }
    }

    public void Change(SSL.eLayOutInst layer, bool isStack = false)
    {
        // The SuddenDialog object is told the target before the change begins. The coroutine comes
        // from the manager exposed as sslProcess.I.Layer but runs on this behaviour, so it stops
        // if this object is disabled or destroyed.
        sslProcess.I.SuddenDialog.ChangeLayout(layer);
        StartCoroutine(sslProcess.I.Layer.LayoutChange(layer, isStack));
    }
    #endregion

    public bool IsBundle(SSL.eLayOutInst layer)
    {
        // Returns false for every layer, so coLayoutChangeStart always takes the resource-prefab
        // branch, and its bundle loading and DropStack branches are not reached.
        bool ret = false;
        return ret;
    }

    /// <summary>
    /// 레이아웃 전환 과정
    /// </summary>
    /// <param name="layer"></param>
    /// <param name="isStack"></param>
    /// <returns></returns>
    public IEnumerator LayoutChange(SSL.eLayOutInst layer, bool isStack = false)
    {
        // A change already running makes this request end at once; it is not queued, so that
        // target is dropped.
        if (isLayerChangingLock == true) yield break;

        //| INFO: 이미 레이아웃인 경우, 막자.
        if (currLayer != null && currLayer.GetComponent<sslLayoutUnit>().instType == layer)
        {
            // Asking for the screen already shown only re-allows KEY_EVENT clicks, so a caller
            // that blocked input before asking is not left locked, and the change stops.
            var input = sslProcess.I.GetInput;
            input.SetClickAllow(true, sslInputManager.KEY_EVENT);
            yield break;
        }

        // | INFO: 노티로 백그라운드 끈 경우는 여기서 퍼즈 켜고 끈다.
        if (sslProcess.I.Layer.GetDialogAgent().Noti != null)
        {
            // The bottom bar is paused when the notification object says the target layout hides
            // it, and unpaused otherwise. This runs before the Deck check, so it also happens when
            // the change is then held for confirmation.
            if (sslProcess.I.Layer.GetDialogAgent().Noti.CheckDisableBottom(layer) == true)
            {
                sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
            }
            else
            {
                sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
            }
        }

        // 현재 레이아웃이 없을 경우에는 방어함 딴데 옴. 현재 있을 경우에는.
        if (currLayer != null)
        {
            var layerUnit = currLayer.GetComponent<sslLayoutUnit>();
            // Leaving a Deck screen with changed deck lists parks the target in m_nextLayer and
            // m_isStack. The dialog offers DeckSaveProcess, which saves first, or
            // LayoutChangeStart, which continues without saving.
            if (layerUnit.instType == SSL.eLayOutInst.Deck)
            {
                layoutDeck deckLayer = layerUnit.GetComponent<layoutDeck>();
                if (deckLayer != null)
                {
                    if (deckLayer.CheckDeckListChange() == true)
                    {
                        m_nextLayer = layer;
                        m_isStack = isStack;

                        // USER: Do you want change?
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutDeck1"), Localization.Get("common0"), Localization.Get("common1"), DeckSaveProcess, LayoutChangeStart, Localization.Get("PE0580"), SSL.eNpcPopupT.NpcPopup_Mei));
                        // Stops here; the change continues only through one of the dialog
                        // callbacks.
                        yield break;
                    }
                }
            }
        }

        // Set before input is turned off; cleared at the end of coLayoutChangeStart or by
        // LayoutChangeCancel.
        isLayerChangingLock = true;

        if (currLayer != null)
        {
            var beforeScript = currLayer.GetComponent<sslLayoutUnit>();
            if (beforeScript != null)
            {
                // With the lock now true this passes false, turning the current screen's input
                // signals off for the transition.
                beforeScript.InputSignalToggle(!isLayerChangingLock);
            }

            var input = sslProcess.I.GetInput;
            // KEY_EVENT clicks stay blocked for the whole change and are re-allowed at the end of
            // coLayoutChangeStart.
            input.SetClickAllow(false, sslInputManager.KEY_EVENT);
        }

        yield return StartCoroutine(coLayoutChangeStart(layer, isStack));
    }

    // 레이어가 바뀔 경우에는 덱 저장을 미리 해놓자.
    public void DeckSaveProcess()
    {
        // Only called while a Deck screen is current, so the edited slots come from that screen.
        layoutDeck layerDeck = currLayer.GetComponent<layoutDeck>();
        
        // 덱 데이터 업데이트
        RO_Deck.Attributes attr = new RO_Deck.Attributes(string.Empty);

        // Each edited slot fills its attribute field. A slot equal to CurrLeaderDeckNum also sets
        // Leader to that slot's value.
        Dictionary<SSL.DeckSlotNum, long>.Enumerator it = layerDeck.DIC_EDITED_DECK.GetEnumerator();
        while (it.MoveNext())
        {
            switch (it.Current.Key)
            {
                case SSL.DeckSlotNum.ElementalSlot:  attr.Elemental = it.Current.Value; break;
                case SSL.DeckSlotNum.ArtefactSlot:   attr.Artifact  = it.Current.Value; break;
                case SSL.DeckSlotNum.MainSlot1:      attr.Main1     = it.Current.Value; break;
                case SSL.DeckSlotNum.MainSlot2:      attr.Main2     = it.Current.Value; break;
                case SSL.DeckSlotNum.MainSlot3:      attr.Main3     = it.Current.Value; break;
                case SSL.DeckSlotNum.MainSlot4:      attr.Main4     = it.Current.Value; break;
                case SSL.DeckSlotNum.SupportSlot1:   attr.Sub1      = it.Current.Value; break;
                case SSL.DeckSlotNum.SupportSlot2:   attr.Sub2      = it.Current.Value; break;
                case SSL.DeckSlotNum.SupportSlot3:   attr.Sub3      = it.Current.Value; break;
                case SSL.DeckSlotNum.SupportSlot4:   attr.Sub4      = it.Current.Value; break;
            }
            // 리더
            if (it.Current.Key == layerDeck.CurrLeaderDeckNum)
                attr.Leader = it.Current.Value;
        }

        // 리더 0이라면 리더 할당 하자.
        if (attr.Leader == 0)
        {
            // Fallback when no slot matched the leader: the first non-zero main slot in order 1 to
            // 4 is used. For example Main1 0 and Main2 42 gives leader 42; with all four zero the
            // leader stays 0.
            if      (attr.Main1 != 0) attr.Leader = attr.Main1;
            else if (attr.Main2 != 0) attr.Leader = attr.Main2;
            else if (attr.Main3 != 0) attr.Leader = attr.Main3;
            else if (attr.Main4 != 0) attr.Leader = attr.Main4;
        }

        RO_Deck.SetCost(attr, 0); //반드시, 덱 등록 전에 설정해야 함!

        // 서버에 덱 저장 후, 다음단계 계속 진행
        RM.SetDeck(layerDeck.CurrEditingDeckTabNum, 1, attr)
            .RequestSuccess((setDeck) => {
                // Each request starts only after the previous one succeeds: deck save, leader
                // deck, then user refresh. Only success handlers are attached here, so the change
                // resumes only when all three succeed.
                RM.SetLeaderDeck(layerDeck.CurrEditingDeckTabNum).RequestSuccess((rm1) => {
                    RM.SetUser(null).RequestSuccess( (rm2) => {
                        LayoutChangeStart();
                    });
                });
            });
    }

    /// <summary>
    /// Undoes the locks of a change: unlocks the DataWait dialog unless the target is one of the
    /// three layouts that never took it, clears the change lock, and re-enables screen input and
    /// both event click keys.
    /// </summary>
    public void LayoutChangeCancel()
    {
        if (m_nextLayer != SSL.eLayOutInst.Version && 
            m_nextLayer != SSL.eLayOutInst.Battle && 
            m_nextLayer != SSL.eLayOutInst.SocialRaidEncounter)
        {
            dialogAgent.UnLockDialog(SSL.eLoadingVis.DataWait);
        }

        isLayerChangingLock = false;
        
        if (currLayer != null)
        {
            var beforeScript = currLayer.GetComponent<sslLayoutUnit>();
            if (beforeScript != null)
            {
                // The lock is false now, so this passes true and turns the screen's input back on.
                beforeScript.InputSignalToggle(!isLayerChangingLock);
            }

            var input = sslProcess.I.GetInput;
            // Re-allows KEY_EVENT and KEY_EVENTDIALOG together.
            input.SetClickAllowAll();
        }
    }

    /// <summary>
    /// Written by LayoutChange when the Deck confirmation interrupts; read by LayoutChangeStart and
    /// LayoutChangeCancel.
    /// </summary>
    private SSL.eLayOutInst m_nextLayer;
    private bool m_isStack;

    private void LayoutChangeStart()
    {
        // Resumes the parked change with the saved target and stack flag; isLayerChangingLock is
        // neither checked nor set on this path.
        StartCoroutine(coLayoutChangeStart(m_nextLayer, m_isStack));
    }

    public IEnumerator coLayoutChangeStart(SSL.eLayOutInst layer, bool isStack)
    {
        // the layer change start
        if (layer != SSL.eLayOutInst.Version)
        {
            // Loading visuals depend on the target: Battle gets its own lock, SocialRaidEncounter
            // and Version get none, and all others get DataWait. The unlock at the end skips the
            // same three targets.
            if (layer == SSL.eLayOutInst.Battle)
            {
                yield return StartCoroutine(dialogAgent.LockDialog(SSL.eLoadingVis.Battle));
            }
            else if (layer == SSL.eLayOutInst.SocialRaidEncounter)
            {
                // skip - 전투 진입시 화면 깜빡거리는 버그로 인해 pass.
            }
            else
            {
                yield return StartCoroutine(dialogAgent.LockDialog(SSL.eLoadingVis.DataWait));
            }
        }

        AndroidManager.I.RemainClosePop();

        System.Collections.Generic.Stack<sslResourceManager.BundleStack> layoutStack = new System.Collections.Generic.Stack<sslResourceManager.BundleStack>();

        GameObject layerObj = null;
        GameObject layerPref = null;

        if (IsBundle(layer) == true)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Layout, "prefLayout" + layer, true));
            layerPref = GetBundleAsset<GameObject>(SSL.ePathT.Layout, "prefLayout" + layer, true);

            layerObj = NGUITools.AddChild(rootShow, layerPref);
        }
        else
        {
            // The prefab comes from the resource manager and is instantiated under rootShow; the
            // cached prefab is released at the end with DropResPrefabLayer.
            layerPref = sslProcess.I.Resources.GetResPrefabLayer(layer);
            layerObj = NGUITools.AddChild(rootShow, layerPref);
        }

        // hasSafeArea Class Attach
        if (layerObj.GetComponent<NGUIViewportSetting>() == null)
        {
            // Added only when the prefab lacks one, so a screen never gets a second viewport
            // setting component.
            layerObj.AddComponent<NGUIViewportSetting>();
        }

        sslLayoutUnit curScript = null;

        if (layerObj != null)
        {
            if ( sslProcess.I.enableResolutionFix == true )
            {
                // With the resolution fix on, the first UIRoot under the new screen takes the
                // manual height set on the process object.
                UIRoot uiroot = layerObj.gameObject.GetComponentInChildren<UIRoot>();

                if(uiroot != null)
                {
                    uiroot.manualHeight = sslProcess.I.manualHeight;
                }
            }

            // | INFO: 레이아웃 전환시 Guide 도움말이 출력중이면 닫습니다
            sslDialogUnit guideHelperPopup = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.GuideHelper);
            // Guide helper and image popups belong to the screen being left, so both are hidden
            // before the new one initializes.
            if (guideHelperPopup != null)
            {
                guideHelperPopup.Hide();
            }

            sslDialogUnit guideImage = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.ImagePopup);
            if (guideImage != null)
            {
                guideImage.Hide();
            }

            // Kept so the old screen can be disabled, stacked and destroyed after the new one is
            // ready.
            var beforeLayer = currLayer;

            currLayer = layerObj;
            if (currLayer != null)
            {
                // 레이아웃 스크립트의 Initialize 불러옴.
                curScript = currLayer.GetComponent<sslLayoutUnit>();
                // The new screen stays disabled through Initialize, the tutorial and guide checks
                // and the event check, and is enabled only afterwards.
                curScript.LayoutDisable();

                // 인스턴스 레이아웃에 저장
                instLayers.Add(layer, currLayer);

                AutoExplorationManager.I.CheckLayoutAutoExplore(curScript.instType);
                // The old screen keeps showing until this Initialize coroutine finishes.
                yield return StartCoroutine(curScript.Initialize());

                if (beforeLayer != null)
                {
                    // The old screen's priority cameras stop taking NGUI input before the screen
                    // itself is disabled.
                    foreach (var cam in beforeLayer.GetComponent<sslLayoutUnit>().priorityCam)
                    {
                        var uiCam = cam.GetComponent<UICamera>();
                        if (uiCam != null)
                        {
                            uiCam.enabled = false;
                        }
                    }

                    beforeLayer.GetComponent<sslLayoutUnit>().LayoutDisable();
                }

                if (layer != SSL.eLayOutInst.Version && layer != SSL.eLayOutInst.None)
                {
                    // Tutorials are looked up for every target except Version and None.
                    CheckTutorial(layer);
                }

                // Tutorial 동작중이라면 기존 도움말 동작 안함
                if (sslProcess.I.Tutorial.IsPlaying == false)
                {
                    var input = sslProcess.I.GetInput;
                    // While no tutorial plays, KEY_EVENT clicks are blocked during the guide check
                    // and re-allowed early only when this layout's guide was already opened. The
                    // end of the change re-allows them in either case.
                    input.SetClickAllow(false, sslInputManager.KEY_EVENT);

                    if (SSLUtil.IsCheckGuideHelperDislpayLayout(curScript.instType) == true)
                    {
                        if (LocalDataManager.I.IsOpenedGuide(curScript.instType) == true)
                        {
                            input.SetClickAllow(true, sslInputManager.KEY_EVENT);
                        }
                        else
                        {
                            // 레이어 변궁으로 인해 기존에 삭제가능한 도움말 삭제
                            LocalDataManager.I.DelGuideKey(curScript.instType);

                            // The guide helper is shown only if none is open; its Show coroutine
                            // is not awaited.
                            if (sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.GuideHelper) == null)
                            {
                                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.GuideHelper, null));
                            }
                        }
                    }
                }

                // Event data is checked before the new screen is enabled.
                yield return StartCoroutine(DB_Event.CheckEvents());

                AchievementManager.I.CheckNotice();

                /* 전투 특별 처리
                 * 도움말 동작시 State를 Disable 하면 동작하지 않기에,
                 * 도움말 처리 이후 Enable 처리
                 */
                curScript.LayoutEnable();
            }

            if (beforeLayer != null)
            {
                if (isStack == true)
                {
                    // Only the type is stored, so going back later builds a fresh instance of that
                    // screen.
                    flowStack.Push(beforeLayer.GetComponent<sslLayoutUnit>().instType);
                }

                // 인스턴스에서 제거
                instLayers.Remove(beforeLayer.GetComponent<sslLayoutUnit>().instType);

                // The old screen is shut down and destroyed in a separate coroutine that this one
                // does not wait for.
                StartCoroutine(LayoutDrop(beforeLayer));
            }
        }

        if (IsBundle(layer) == true)
        {
            sslProcess.I.Resources.DropStack(layoutStack);
        }
        else
        {
            sslProcess.I.Resources.DropResPrefabLayer(layer);
        }

        // The same three targets as at the start, so DataWait is unlocked only on the path that
        // took it.
        if (layer != SSL.eLayOutInst.Version && 
            layer != SSL.eLayOutInst.Battle && 
            layer != SSL.eLayOutInst.SocialRaidEncounter  )
        {
            dialogAgent.UnLockDialog(SSL.eLoadingVis.DataWait);
        }
        
        // Cleared before input is re-enabled, so InputSignalToggle below receives true.
        isLayerChangingLock = false;

        if (currLayer != null)
        {
            var beforeScript = currLayer.GetComponent<sslLayoutUnit>();
            if (beforeScript != null)
            {
                beforeScript.InputSignalToggle(!isLayerChangingLock);
            }

            var input = sslProcess.I.GetInput;
            input.SetClickAllow(true, sslInputManager.KEY_EVENT);
            input.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
        }
        
        // 레이아웃 졍환 후 상단 버튼에 대한 국기 노티 체킹
        if(DB_Character.O != null)
        {
            // Top notices are checked after each change, but only while DB_Character.O is set.
            sslProcess.I.Layer.GetDialogAgent().Noti.CheckTopNotice();
        }

        yield return null;
    }

    private IEnumerator LayoutDrop(GameObject dropLayer)
    {
        // Waits for the old screen's Shutdown, then clears the atlas and sprite name on each of
        // its UISprites before destroying it.
        sslLayoutUnit dropScript = dropLayer.GetComponent<sslLayoutUnit>();

        yield return StartCoroutine(dropScript.Shutdown());

        foreach (UISprite spri in dropLayer.GetComponentsInChildren<UISprite>())
        {
            spri.atlas = null;
            spri.spriteName = string.Empty;
        }

        Destroy(dropLayer);
        dropLayer = null;

        // currLayer is the new screen by now. After a change into Main, Deck, NewBattle or
        // NewSocialRaid, garbage collection runs and unused assets are unloaded.
        var curScript = currLayer.GetComponent<sslLayoutUnit>();
        if (curScript != null)
        {
            if (curScript.instType == SSL.eLayOutInst.Main || 
                curScript.instType == SSL.eLayOutInst.Deck || 
                curScript.instType == SSL.eLayOutInst.NewBattle || 
                curScript.instType == SSL.eLayOutInst.NewSocialRaid)
            {
                sslProcess.I.Resources.GCCollect();
                sslProcess.I.Resources.UnloadUnusedAssets();
            }
        }

        yield return null;
    }

    public void CheckTutorial(SSL.eLayOutInst layer)
    {
        // A tutorial saved on the server wins; the layout's own tutorial is used only if there is
        // none, and nothing runs when both are null.
        TutorialProgress tutorial = sslProcess.I.Tutorial.GetTutorialOnServerSaved();
        if (tutorial == null)
        {
            tutorial = sslProcess.I.Tutorial.GetTutorialOnLayout(layer);
        }

        if (tutorial != null)
        {
            sslProcess.I.Tutorial.RunDo(tutorial);
        }
    }
}
