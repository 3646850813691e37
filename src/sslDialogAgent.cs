/*
 * Creates, stacks and removes NGUI dialogs built from prefabs. Each dialog is added under Root,
 * given a Guid that is not already a key in InstDialogs, and then placed in one of two ordered
 * lists: normal or top. UpdateDepth walks those lists to assign panel depths and z-distances. Show
 * and ShowReturn run as coroutines: they load, register, initialize and enable a dialog, then call
 * back with its id, while Hide and HideAll shut dialogs down and destroy them. Five lock flags
 * share one Loading dialog, which stays visible while any flag is set. ProcessInitReady adds the
 * popup manager components that the Open methods near the end look up.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.AssetBundle;

/// <summary>
/// The base class supplies LoadBundle and GetBundleAsset, which Show and ShowReturn use on their
/// bundle path.
/// </summary>
public class sslDialogAgent : xAssetBundleBehaviour
{
    /// <summary>
    /// Carries texts and callbacks from SystemDialog, NoticeDialog, ConfirmDialog and ResultDialog
    /// through ShowReturn's Parameter to the matching SetDialog_ callback, which hands them to the
    /// concrete dialog.
    /// </summary>
    public class MsgInfo
    {
        public string msg_Title;        //Dialog 타이틀 변경할 텍스트
        public string msg_Desc;            //Dialog 출력 텍스트

        public string msg_OK;            //Dialog 확인 버튼의 텍스트
        public string msg_Cancel;        //Dialog 취소 버튼의 텍스트

        public Action method_OK;        //Dialog 확인 후 참조할 메소드
        public Action method_Cancel;    //Dialog 취소 후 참조할 메소드

        public SSL.eNpcPopupT mNpcType;            //Dialog 의 Npc
    }

    /// <summary>
    /// Depth given to the first dialog in UpdateDepth's order, and the value GetDepth returns when
    /// exactly one dialog exists.
    /// </summary>
    public int PanelFirstDepth;
    /// <summary>
    /// Parent object under which NGUITools.AddChild instantiates every dialog prefab.
    /// </summary>
    public GameObject Root;

    /// <summary>
    /// ProcessInitReady fills the resolution and web view references and ProcessDataReady fills the
    /// notice display; ShutdownAgent sets the first three back to null.
    /// </summary>
    protected unitDResolutionPopup globalResoltion;
    protected unitDTickerMessage globalTicker;
    protected unitDWebView globalWebVeiw;
    protected unitDNoticeDispaly globalNoticeDisplay;

    /// <summary>
    /// Maps each live dialog's id to its instance; Find, FindType and Finds search only this map.
    /// </summary>
    Dictionary<Guid, GameObject> InstDialogs = new Dictionary<Guid, GameObject>();

    /// <summary>
    /// Dialogs flagged IsTop, in stacking order; the last entry is frontmost, and GotoTop moves an
    /// entry to the end.
    /// </summary>
    List<sslDialogUnit> SortTopDialogs = new List<sslDialogUnit>();
    /// <summary>
    /// Normal dialogs, in stacking order; GetFrontDialog, CheckIgnoreDialog and Pop search it from
    /// the end, so the last entry counts as frontmost.
    /// </summary>
    List<sslDialogUnit> SortDialogs = new List<sslDialogUnit>();

    /// <summary>
    /// Handed to DropStack after a dialog built on the bundle path has been instantiated.
    /// </summary>
    Stack<sslResourceManager.BundleStack>   dataUsingStack  = new Stack<sslResourceManager.BundleStack>();

    /// <summary>
    /// Smallest step by magnitude between neighbouring dialogs on z. A dialogDistance of -4 gives
    /// |-4| &lt; 10, so -10 is used; -15 is used as is.
    /// </summary>
    public float DialogDistanceMin = -10f;

    /// <summary>
    /// One flag per eLoadingVis kind; IsLock is true while any of the five is set, and UnLockDialog
    /// hides the Loading dialog only when all are clear.
    /// </summary>
    bool isLockNone = false;	/** 없음 */
    bool isLockNet = false;		/** 네트워크 */
    bool isLockData = false;	/** 데이터 */
    bool isLockBattle = false;	/** 전투 */
    bool isLockDataWait = false;	/** 서버 결과값 사용 대기 */

    /// <summary>
    /// Cached on the first LockDialog call and reused afterwards, so only one Loading dialog is
    /// created for every lock kind.
    /// </summary>
    unitDLoading dialogLock;
    unitDSystem dialogSystem;

    /// <summary>
    /// Id of the most recently registered dialog. It is set before Initialize runs, so a caller can
    /// read it through GetLastID right after Show finishes.
    /// </summary>
    protected Guid newGuid = Guid.Empty;

    public unitDTickerMessage GetTicker() {
        return globalTicker;
    }

    public unitDWebView GetWeb() {
        return globalWebVeiw;
    }
    /// <summary>
    /// Stays null until the NoticeDisplay callback in ProcessDataReady runs.
    /// </summary>
    public unitDNoticeDispaly Noti { get { return globalNoticeDisplay; } }

    public Dictionary<Guid, GameObject> dicDialogs { get { return InstDialogs; } }

    /// <summary>
    /// 일반 타입별 (Ticker Message 재외) 다이얼로그를 찾아 반환.
    /// </summary>
    public sslDialogUnit GetFrontDialog() {
        // Searches backward, so the frontmost visible normal dialog wins; ticker messages and
        // hidden dialogs are passed over.
        for (int i = SortDialogs.Count - 1; i >= 0; --i) {
            if (SortDialogs[i].instType == SSL.eDialogInst.TickerMessage) continue;
            if (SortDialogs[i].IsVisible)
                return SortDialogs[i];
        }

        return null;
    }

    /// <summary>
    /// 메시지 1 타입 다이얼로그를 최상위에서 찾아 반환.
    /// </summary>
    public sslDialogUnit CheckIgnoreDialog() {
        // Like GetFrontDialog, but it matches only visible MessageOne dialogs; top dialogs are not
        // searched.
        for (int i = SortDialogs.Count - 1; i >= 0; --i) {
            if (SortDialogs[i].instType != SSL.eDialogInst.MessageOne) continue;
            if (SortDialogs[i].IsVisible)
                return SortDialogs[i];
        }

        return null;
    }

    public void InitAgent() {
        // NGUI resolution fix.
        if (sslProcess.I.enableResolutionFix) {
            // When the resolution fix is enabled, it forces the child UIRoot's manualHeight to the
            // process value; if there is no UIRoot, nothing changes.
            UIRoot root = gameObject.GetComponentInChildren<UIRoot>();
            if (root != null) {
                root.manualHeight = sslProcess.I.manualHeight;
            }
        }
    }

    public void ShutdownAgent() {
        // HideAll clears the dialog maps at once, but the shutdown coroutines it starts finish
        // later.
        HideAll();

        globalResoltion = null;
        globalTicker = null;
        globalWebVeiw = null;
    }

    public Guid GetLastID() {
        return newGuid;
    }

    /// <summary>
    /// 초기 Data 확보 하다.
    /// </summary>
    public IEnumerator ProcessInitReady() {
        //팝업 Resolution Dialog Open.
        yield return StartCoroutine(Show(SSL.eDialogInst.ResolutionPopup));
        // Reads GetLastID right after Show. If Show stopped before registering a dialog, the id is
        // the previous one, and the as-cast yields null unless that dialog has the resolution
        // type.
        globalResoltion = Find(GetLastID()) as unitDResolutionPopup;

        //팝업 WebView Dialog Open.
        yield return StartCoroutine(Show(SSL.eDialogInst.WebView, null, false));
        globalWebVeiw = Find(GetLastID()) as unitDWebView;

        // The Open methods find these managers with GetComponent and do nothing until they exist.
        gameObject.AddComponent<KiPopupManager>();
        gameObject.AddComponent<CardSlotExtendManager>();
        gameObject.AddComponent<GuidePopupManager>();

        switch (SSL.sslMode.modeDebug)
        {
            case SSL.eDebugMode.Debug:
                break;
            case SSL.eDebugMode.Release:
                break;
        }
        
        yield return null;
    }

    /// <summary>
    /// Data 확보에 필요한 데이터 수집 후 
    /// </summary>
    public IEnumerator ProcessDataReady() {
        //팝업 시스템 Number Dialog Open.
        yield return StartCoroutine(
                                    sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.None, true)
                                   );

        // The lock coroutine creates and caches the shared Loading dialog. Releasing the None flag
        // right away hides it again, unless another lock flag is still set.
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.None);

        // Takes its id from the Show callback instead of GetLastID, so the reference is set as
        // soon as the dialog is ready.
        yield return StartCoroutine(Show(SSL.eDialogInst.NoticeDisplay, guid => {
            globalNoticeDisplay = Find(guid) as unitDNoticeDispaly;
        }));

        switch (SSL.sslMode.modeDebug)
        {
            case SSL.eDebugMode.Debug:
                break;
            case SSL.eDebugMode.Release:
                break;
        }
        
        yield return null;
    }

    public bool IsThrowBack() {
        //조건에 따라 처리가 변경될 토대
        return false;
    }

    public void ThrowBack() {
        //BackKey/Pop시 우선처리 처리 토대
    }

    public float GetDistance(bool withTop = true) {
        // Sums the per-dialog z steps in UpdateDepth's order without moving anything. Example:
        // normal dialogs with dialogDistance -3 and -20 give -10 + -20 = -30. With withTop false,
        // only normal dialogs count.
        float distance = 0f;
        sslDialogUnit before_dialog = null;


        for (int i = 0; i < SortDialogs.Count; ++i) {
            sslDialogUnit dialog = SortDialogs[i];
            if (dialog == null) continue;

            if (!dialog.IsTop) {
                if (before_dialog == null) {
                    distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                    before_dialog = dialog;
                } else {
                    distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                    before_dialog = dialog;
                }
            }
        }

        if (withTop) {
            // Top dialogs that are not debug popups come after the normal ones, in the same order
            // UpdateDepth uses.
            for (int i = 0; i < SortTopDialogs.Count; ++i) {
                sslDialogUnit dialog = SortTopDialogs[i];
                if (dialog == null) continue;

                if (dialog.IsTop && dialog.instType != SSL.eDialogInst.DebugPopup) {
                    if (before_dialog == null) {
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    } else {
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    }
                }
            }

            // A second pass adds top debug popups and top web views, so their steps come last.
            for (int i = 0; i < SortTopDialogs.Count; ++i) {
                sslDialogUnit dialog = SortTopDialogs[i];
                if (dialog == null) continue;

                if (dialog.IsTop) {
                    if (dialog.instType == SSL.eDialogInst.DebugPopup || dialog.instType == SSL.eDialogInst.WebView) {
                        if (before_dialog == null) {
                            distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                            before_dialog = dialog;
                        } else {
                            distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                            before_dialog = dialog;
                        }
                    }
                }
            }
        }

        return distance;
    }

    int GetDepth() {
        // Show calls this after adding the new dialog, so a count of 1 means the new one is alone
        // and Registry gets PanelFirstDepth + 1. Otherwise it takes the highest GetPanelDepthMax
        // over all dialogs; with no dialogs, or none carrying the component, it stays
        // int.MinValue.
        if (InstDialogs.Count == 1) return PanelFirstDepth;

        int depth = int.MinValue;

        foreach (var page in InstDialogs.Values) {
            sslDialogUnit scriptPage = page.GetComponent<sslDialogUnit>();
            if (scriptPage != null) {
                depth = Mathf.Max(depth, scriptPage.GetPanelDepthMax(false));
            }
        }

        return depth;
    }

    /// <summary>
    /// 평면 및 Depth 정렬.
    /// (일반 다이얼로그)
    /// </summary>
    public void UpdateDepth() {
        //평면 및 Depth 정렬.
        if (InstDialogs.Count > 0) {
            // Lays dialogs out in order: each one starts one depth above the previous dialog's
            // highest panel depth and at the running z distance. Example: with PanelFirstDepth 10
            // and a first dialog whose panels reach 12, the second starts at 13, at distance -10
            // when the first step is the minimum.
            sslDialogUnit before_dialog = null;
            float         distance      = 0f;

            for (int i = 0; i < SortDialogs.Count; ++i) {
                sslDialogUnit dialog = SortDialogs[i];
                if (dialog == null) continue;

                if (!dialog.IsTop) {
                    if (before_dialog == null) {
                        dialog.SetDepth(PanelFirstDepth, distance);
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    } else {
                        dialog.SetDepth(before_dialog.GetPanelDepthMax(false) + 1, distance);
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    }
                }
            }

            // Top dialogs other than debug popups are laid out after all normal ones, so they
            // always end up above them.
            for (int i = 0; i < SortTopDialogs.Count; ++i) {
                sslDialogUnit dialog = SortTopDialogs[i];
                if (dialog == null) continue;

                if (dialog.IsTop && dialog.instType != SSL.eDialogInst.DebugPopup) {
                    if (before_dialog == null) {
                        dialog.SetDepth(PanelFirstDepth, distance);
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    } else {
                        dialog.SetDepth(before_dialog.GetPanelDepthMax(false) + 1, distance);
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    }
                }
            }

            // Debug popups are laid out last, above every other dialog.
            for (int i = 0; i < SortTopDialogs.Count; ++i) {
                sslDialogUnit dialog = SortTopDialogs[i];
                if (dialog == null) continue;

                if (dialog.IsTop && dialog.instType == SSL.eDialogInst.DebugPopup) {
                    if (before_dialog == null) {
                        dialog.SetDepth(PanelFirstDepth, distance);
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    } else {
                        dialog.SetDepth(before_dialog.GetPanelDepthMax(false) + 1, distance);
                        distance += Mathf.Abs(dialog.dialogDistance) > Mathf.Abs(DialogDistanceMin) ? dialog.dialogDistance : DialogDistanceMin;
                        before_dialog = dialog;
                    }
                }
            }
        }
    }


    public bool IsBundle(SSL.eDialogInst dialog) {
        SSL.eDialogInst temp = dialog;

        return false;
    }

    public IEnumerator Show(SSL.eDialogInst dialogtype, Action<Guid> dialogSetting = null, bool isShow = true) {
        // Shows a dialog of the given type and stores its id in newGuid; dialogSetting receives
        // the id after Initialize. The bundle asset name is "prefDialog" followed by the enum
        // name.
        GameObject dialogPref = null;

        if (IsBundle(dialogtype)) {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Dialog, "prefDialog" + dialogtype, true));
            dialogPref = GetBundleAsset<GameObject>(SSL.ePathT.Dialog, "prefDialog" + dialogtype, true);
        } else {
            dialogPref = sslProcess.I.Resources.GetResPrefabDialog(dialogtype);
        }

        // If no prefab is found, the coroutine ends here, so the release step at the end is never
        // reached.
        if (dialogPref == null) yield break;

        GameObject dialog = NGUITools.AddChild(Root, dialogPref);
        if (dialog != null) {
            // Any NPC voice playing in the current layout is cut off before a new dialog appears.
            ForceCloseNpcSpeech();

            sslDialogUnit scriptPage = dialog.GetComponent<sslDialogUnit>();
            if (scriptPage != null) {
                // The dialog stays disabled through registration and Initialize, so it does not
                // show half set up.
                scriptPage.DialogDisable();

                Guid createGuid = Guid.Empty;

                // Draws new Guids until one is not already a key, so every id in InstDialogs is
                // unique.
                do {
                    createGuid = Guid.NewGuid();
                }
                while (InstDialogs.ContainsKey(createGuid));

                newGuid = createGuid;

                InstDialogs[createGuid] = dialog;

                // A top dialog takes its depth and its full distance, top dialogs included,
                // straight from Registry and is not re-laid out here. A normal dialog is appended,
                // and then UpdateDepth re-lays every dialog.
                if (scriptPage.IsTop) {
                    scriptPage.Registry(this, createGuid, GetDepth() + 1, GetDistance());
                    SortTopDialogs.Add(scriptPage);
                } else {
                    scriptPage.Registry(this, createGuid, GetDepth() + 1, GetDistance(false));
                    SortDialogs.Add(scriptPage);
                    UpdateDepth();
                }

                //초기화 부분
                yield return StartCoroutine(scriptPage.Initialize());
                // Passing isShow false keeps the dialog hidden. The MsgInfo-based helpers use this
                // so their SetDialog_ callback can fill in text before enabling it.
                if (!isShow) scriptPage.DialogDisable();
                else scriptPage.DialogEnable();

                if (dialogSetting != null) {
                    dialogSetting(createGuid);
                }
            }
        }

        // The prefab source is released once the instance exists, even when the instance had no
        // sslDialogUnit.
        if (IsBundle(dialogtype)) {
            sslProcess.I.Resources.DropStack(dataUsingStack);
        } else {
            sslProcess.I.Resources.DropResPrefabDialog(dialogtype);
        }

        yield return null;
    }

    /// <summary>
    /// Works like Show, but also forwards Parameter to dialogSetting and can force the dialog into
    /// the top list. It ends early, skipping the release step, if AddChild returns null.
    /// </summary>
    public IEnumerator ShowReturn<T>(SSL.eDialogInst dialogtype, Action<Guid, T> dialogSetting, T Parameter, bool isShow = true, bool isTop = false) {
        GameObject dialogPref = null;

        if (IsBundle(dialogtype))
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Dialog, "prefDialog" + dialogtype, true));
            dialogPref = GetBundleAsset<GameObject>(SSL.ePathT.Dialog, "prefDialog" + dialogtype, true);
        } else {
            dialogPref = sslProcess.I.Resources.GetResPrefabDialog(dialogtype);
        }

        if (dialogPref == null) yield break;

        GameObject dialog = NGUITools.AddChild(Root, dialogPref);
        if (dialog == null) yield break;

        ForceCloseNpcSpeech();

        sslDialogUnit scriptPage = dialog.GetComponent<sslDialogUnit>();
        if (scriptPage != null) {
            scriptPage.DialogDisable();

            // As in Show, newGuid is set once the id is chosen, so GetLastID reflects this dialog
            // as soon as it is registered.
            Guid createGuid = Guid.Empty;
            do {
                createGuid = Guid.NewGuid();
            }
            while (InstDialogs.ContainsKey(createGuid));

            newGuid = createGuid;

            InstDialogs[createGuid] = dialog;

            // isTop can only set IsTop to true; a prefab that is already top stays top even when
            // isTop is false.
            if (isTop) scriptPage.IsTop = true;

            if (scriptPage.IsTop) {
                scriptPage.Registry(this, createGuid, GetDepth() + 1, GetDistance());
                SortTopDialogs.Add(scriptPage);
            } else {
                scriptPage.Registry(this, createGuid, GetDepth() + 1, GetDistance(false));
                SortDialogs.Add(scriptPage);
                UpdateDepth();
            }

            //초기화 부분
            yield return StartCoroutine(scriptPage.Initialize());
            if (!isShow) scriptPage.DialogDisable();
            else scriptPage.DialogEnable();

            if (dialogSetting != null) {
                dialogSetting(createGuid, Parameter);
            }
        }

        if (IsBundle(dialogtype)) {
            sslProcess.I.Resources.DropStack(dataUsingStack);
        } else {
            sslProcess.I.Resources.DropResPrefabDialog(dialogtype);
        }

        yield return null;
    }

    /// <summary>
    /// Hides the frontmost normal dialog that is not static and returns true. Top dialogs are never
    /// popped; it returns false when every normal dialog is static or the list is empty.
    /// </summary>
    public bool Pop() {
        for (int i = SortDialogs.Count - 1; i >= 0; --i) {
            if (!SortDialogs[i].IsStatic) {
                SortDialogs[i].Hide();
                return true;
            }
        }

        return false;
    }

    public void Hide(Guid guid, bool updateDepth = true) {
        // Fire-and-forget. Unity runs a coroutine up to its first yield inside StartCoroutine, so
        // the dialog is already out of the lists and InstDialogs when this returns.
        StartCoroutine(DialogHide(guid, updateDepth));
    }

    protected IEnumerator DialogHide(Guid guid, bool updateDepth = true) {
        // An unknown id does nothing.
        if (InstDialogs.ContainsKey(guid)) {
            sslDialogUnit scriptPage = InstDialogs[guid].GetComponent<sslDialogUnit>();

            scriptPage.DialogDisable();

            if (scriptPage.IsTop) {
                SortTopDialogs.Remove(scriptPage);
            } else {
                SortDialogs.Remove(scriptPage);
            }

            // The id is removed before shutdown, so Find already returns null for it while the
            // dialog is still shutting down.
            InstDialogs.Remove(guid);

            yield return StartCoroutine(DropDialog(scriptPage));

            // The depth pass waits until the dropped dialog is destroyed. Passing false lets a
            // caller hide several dialogs and relayout once.
            if (updateDepth) {
                UpdateDepth();
            }
        }

        yield return null;
    }

    IEnumerator DropDialog(sslDialogUnit dropDialog) {
        // Waits for the dialog's own Shutdown coroutine before destroying its GameObject.
        yield return StartCoroutine(dropDialog.Shutdown());

        GameObject gameObj = dropDialog.gameObject;
        Destroy(gameObj);
        gameObj = null;
    }

    public void HideAll() {
        StartCoroutine(DialogHideAll());
    }

    protected IEnumerator DialogHideAll() {
        // Shutdowns are started together and are not awaited. The maps are cleared right away, so
        // Find returns null for every old id as soon as HideAll returns.
        foreach (var page in InstDialogs.Values) {
            sslDialogUnit scriptPage = page.GetComponent<sslDialogUnit>();
            if (scriptPage != null) {
                scriptPage.DialogDisable();
                StartCoroutine(DropDialog(scriptPage));
            }
        }

        SortTopDialogs.Clear();
        SortDialogs.Clear();
        InstDialogs.Clear();

        UpdateDepth();

        yield return null;
    }

    public void GotoTop(Guid guid) {
        // Moves the dialog to the end of its own list, which makes it frontmost there, then
        // re-lays depths.
        sslDialogUnit findDialog = Find(guid);
        if (findDialog != null) {
            if (findDialog.IsTop) {
                SortTopDialogs.Remove(findDialog);
                SortTopDialogs.Add(findDialog);
            } else {
                SortDialogs.Remove(findDialog);
                SortDialogs.Add(findDialog);
            }

            // Re-appending the resolution popup keeps it at the end of the top list after any
            // reordering. List.Remove drops only the first match, so it is not duplicated when
            // already present.
            SortTopDialogs.Remove(globalResoltion);
            SortTopDialogs.Add(globalResoltion);
            
            UpdateDepth();
        }
    }

    public sslDialogUnit Find(Guid guid) {
        // Returns null for an unknown id, or when the object lacks the component.
        if (InstDialogs.ContainsKey(guid)) {
            return InstDialogs[guid].GetComponent<sslDialogUnit>();
        }

        return null;
    }

    public sslDialogUnit FindType(SSL.eDialogInst findtype) {
        sslDialogUnit   findDialog = null;
        // Keeps the last match in dictionary enumeration order, and that order is not defined by
        // Dictionary. With several dialogs of one type, which one comes back is not fixed.
        foreach (var item in InstDialogs.Values) {
            sslDialogUnit scriptPage = item.GetComponent<sslDialogUnit>();
            if (scriptPage != null && scriptPage.instType == findtype) {
                findDialog = scriptPage;
            }
        }

        return findDialog;        
    }

    public sslDialogUnit Find(Guid guid, SSL.eDialogInst findtype) {
        sslDialogUnit findDialog = null;
        // An unknown id returns null even if a dialog of that type exists. A known id of another
        // type returns the first dialog of findtype in enumeration order; if none exists, it
        // returns the id's dialog despite the type mismatch.
        if (InstDialogs.ContainsKey(guid)) {
            findDialog = InstDialogs[guid].GetComponent<sslDialogUnit>();
            if (findDialog != null && findDialog.instType == findtype) return findDialog;
            else {
                foreach (var item in InstDialogs) {
                    sslDialogUnit scriptPage = item.Value.GetComponent<sslDialogUnit>();
                    if (scriptPage != null && scriptPage.instType == findtype) {
                        findDialog = scriptPage;
                        return findDialog;
                    }
                }
            }
        }

        return findDialog;
    }

    public List<sslDialogUnit> Finds(SSL.eDialogInst findtype) {
        // Returns a new list each call; it is empty when nothing matches.
        List<sslDialogUnit> findDialogs = new List<sslDialogUnit>();

        foreach (var item in InstDialogs.Values) {
            sslDialogUnit scriptPage = item.GetComponent<sslDialogUnit>();
            if (scriptPage != null && scriptPage.instType == findtype) {
                findDialogs.Add(scriptPage);
            }
        }

        return findDialogs;
    }

    private void ForceCloseNpcSpeech() {
        // With an empty layout it returns at once. Otherwise it stops NPC voice in the main
        // layout, when the current layout is one, and in the local NPC controller.
        if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Empty) return;

        layoutMain _layoutMain = sslProcess.I.Layer.CurrentLayoutUnit as layoutMain;
        if (null != _layoutMain) {
            _layoutMain.ForceCloseVoice();
        }

        if (null != sslProcess.I.dataLocal.ctrlNpc) {
            sslProcess.I.dataLocal.ctrlNpc.ForceCloseVoice();
        }
    }


    protected override void OnDestroy() {
        base.OnDestroy();
    }

    void OnApplicationQuit() {
    }

    /// <summary>
    /// 위치 정렬 용.
    /// </summary>
    /// <param name="arrange"></param>
    public void Arrange(Guid id, SSL.eArrange arrange) {
        // Shifts the dialog from its current localPosition by half the work resolution. Right and
        // bottom shifts also subtract half the BoxCollider size, which defaults to 1 when there is
        // no collider. Example: a width of 1280 and a collider width of 400 move Right by 640 -
        // 200 = 440.
        sslDialogUnit dialog = Find(id);
        if (dialog != null) {
            Vector3 pos = dialog.gameObject.transform.localPosition;
            BoxCollider coll = dialog.gameObject.GetComponent<BoxCollider>();
            Vector3 size = Vector3.one;
            if (coll != null) size = coll.size;

            switch (arrange) {
                case SSL.eArrange.Top:
                    pos.y -= (sslProcess.I.ResWork.height / 2);
                    break;
                case SSL.eArrange.Left:
                    pos.x -= (sslProcess.I.ResWork.width / 2);
                    break;
                case SSL.eArrange.Right:
                    pos.x += ((sslProcess.I.ResWork.width / 2) - (size.x / 2));
                    break;
                case SSL.eArrange.Bottom:
                    pos.y += ((sslProcess.I.ResWork.height / 2) - (size.y / 2));
                    break;
                case SSL.eArrange.TopLeft:
                    pos.y -= (sslProcess.I.ResWork.height / 2);
                    pos.x -= (sslProcess.I.ResWork.width / 2);
                    break;
                case SSL.eArrange.TopRight:
                    pos.y -= (sslProcess.I.ResWork.height / 2);
                    pos.x += ((sslProcess.I.ResWork.width / 2) - (size.x / 2));
                    break;
                case SSL.eArrange.BottomLeft:
                    pos.y += ((sslProcess.I.ResWork.height / 2) - (size.y / 2));
                    pos.x -= (sslProcess.I.ResWork.width / 2);
                    break;
                case SSL.eArrange.BottomRight:
                    pos.y += ((sslProcess.I.ResWork.height / 2) - (size.y / 2));
                    pos.x += ((sslProcess.I.ResWork.width / 2) - (size.x / 2));
                    break;
            }

            dialog.gameObject.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// 일정 사용 제어.
    /// </summary>
    /// <param name="type">Loading Type 종류 None, Network, Runner, Waitting[전투 제외 일반 결과를 기다리거나 처리]등</param>
    /// <returns></returns>
    public IEnumerator LockDialog(SSL.eLoadingVis type = SSL.eLoadingVis.Network, bool IsShow = true) {
        // Sets the flag for type, then creates or reuses the Loading dialog and shows it for that
        // type. A Network lock during a Battle lock clears isLockNet and returns without showing
        // anything.
        switch (type) {
            case SSL.eLoadingVis.None: isLockNone = true; break;
            case SSL.eLoadingVis.Data: isLockData = true; break;
            case SSL.eLoadingVis.DataWait: isLockDataWait = true; break;
            case SSL.eLoadingVis.Network:
                //전투중 네트워크 연결경우.
                if (isLockBattle) {
                    isLockNet = false;
                    yield break;
                }

                isLockNet = true; 
                break;
            case SSL.eLoadingVis.Battle: isLockBattle = true; break;
        }

        // The Loading dialog is created only once. It is found by type rather than by GetLastID,
        // so a Show that failed simply leaves dialogLock null and logs an error.
        if (dialogLock == null) {
            yield return StartCoroutine(Show(SSL.eDialogInst.Loading, null, IsShow));

            Guid networkDialogID = GetLastID();
            dialogLock = FindType(SSL.eDialogInst.Loading) as unitDLoading;
        }

        if (dialogLock != null) {
            xDebug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>> Dialog Lock : " + type);
            // The type is passed on so the Loading dialog can vary its look per lock kind before
            // it is enabled.
            dialogLock.Loading(type);
            dialogLock.DialogEnable();
        } else {
            xDebug.LogError(">>>>>>>>>>>>>>>>>>>>>>>>>>> Dialog Lock Error: " + type);
        }
    }

    public void UnLockDialog(SSL.eLoadingVis type = SSL.eLoadingVis.Network) {
        // Clears only the flag for type. Locks are flags, not counts, so two Network locks are
        // released by one Network unlock.
        switch (type) {
            case SSL.eLoadingVis.None: isLockNone = false; break;
            case SSL.eLoadingVis.Data: isLockData = false; break;
            case SSL.eLoadingVis.DataWait: isLockDataWait = false; break;
            case SSL.eLoadingVis.Network: isLockNet = false; break;
            case SSL.eLoadingVis.Battle: isLockBattle = false; break;
        }

        if (dialogLock != null) {
            // The shared dialog is hidden only when no lock kind remains set.
            if (!isLockNone && !isLockNet && !isLockData && !isLockBattle && !isLockDataWait) {
                xDebug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>> Dialog UnLock : " + type);
                dialogLock.DialogDisable();
            } else {
                xDebug.Log(string.Format("Check Lock Flag : None[{0}] Data[{1}] Net[{2}] Battle[{3}]", isLockNone, isLockData, isLockNet, isLockBattle));
            }
        }
    }

    public bool IsLock() {
        if (isLockNone || isLockNet || isLockData || isLockBattle || isLockDataWait) return true;

        return false;
    }

    /// <summary>
    /// System Dialog ".\" Target.
    /// </summary>
    /// <param name="text">Message</param>
    /// <param name="method">OK Method Call</param>
    /// <returns></returns>
    public IEnumerator SystemDialog(string text, Action method) {
        // The text travels as the MsgInfo title; SetDialog_System then passes it and the OK action
        // to the system dialog's Setting.
        MsgInfo info = new MsgInfo() { msg_Title = text, method_OK = method };

        yield return StartCoroutine(ShowReturn<MsgInfo>(SSL.eDialogInst.System, SetDialog_System, info, false));
    }

    protected void SetDialog_System(Guid guid, MsgInfo info) {
        // Caches the system dialog, starts its Setting coroutine and enables it without waiting
        // for that coroutine.
        dialogSystem = Find(guid) as unitDSystem;

        if (dialogSystem != null) {
            StartCoroutine(dialogSystem.Setting(info.method_OK, info.msg_Title));
            dialogSystem.DialogEnable();
        }
    }

    /// <summary>
    /// Notice Dialog.
    /// </summary>
    /// <param name="text">Message</param>
    /// <param name="method">OK Method Call</param>
    /// <returns></returns>
    public IEnumerator NoticeDialog(string text, string okText, Action method, string titleText = null, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina) {

        // A null title is replaced with a localized default; an empty string is kept as given.
        if (titleText == null) {
            titleText = Localization.Get("PE0580");
        }

        MsgInfo info = new MsgInfo() { msg_Title = titleText, msg_Desc = text
                                     , msg_OK = okText, method_OK = method
                                     , mNpcType = npcType };

        yield return StartCoroutine(ShowReturn<MsgInfo>(SSL.eDialogInst.MessageOne, SetDialog_Notice, info, false));
    }

    /// <summary>
    /// The callback shared by NoticeDialog and ResultDialog: both show a MessageOne dialog and pass
    /// its description, OK text, action, title and NPC type.
    /// </summary>
    protected void SetDialog_Notice(Guid guid, MsgInfo info) {
        unitDMessageOne dialog = Find(guid) as unitDMessageOne;
        if (dialog != null) StartCoroutine(dialog.Setting(info.msg_Desc, info.msg_OK, info.method_OK, info.msg_Title, info.mNpcType));
    }

    /// <summary>
    /// Confirm Dialog.
    /// </summary>
    /// <param name="text">Message</param>
    /// <param name="okText" />
    /// <param name="cancelText" />
    /// <param name="okMethod">OK Method Call</param>
    /// <param name="cancelMethod">CANCEL Method Call</param>
    /// <returns></returns>
    public IEnumerator ConfirmDialog(string text, string okText, string cancelText, Action okMethod, Action cancelMethod, string titleText = null, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina, bool isTop = false) {

        // Builds a MessageTwo dialog. isTop forces it into the top list, above every normal
        // dialog.
        if (titleText == null) {
            titleText = Localization.Get("PE0451");
        }

        MsgInfo info = new MsgInfo() {
            msg_Title = titleText, 
            msg_Desc = text,
            msg_OK = okText,
            msg_Cancel = cancelText,
            method_OK = okMethod,
            method_Cancel = cancelMethod,
            mNpcType = npcType,
        };

        yield return StartCoroutine(ShowReturn<MsgInfo>(SSL.eDialogInst.MessageTwo, SetDialog_Confirm, info, false, isTop));
    }

    protected void SetDialog_Confirm(Guid guid, MsgInfo info) {
        unitDMessageTwo dialog = Find(guid) as unitDMessageTwo;
        if (dialog != null) {
            // Cancel comes first at index 0 and OK at index 1, for both labels and actions, so the
            // two arrays must stay in the same order.
            var msg_OK    = new string[] { info.msg_Cancel, info.msg_OK, };
            var method_OK = new Action[] { info.method_Cancel, info.method_OK };
            StartCoroutine(dialog.Setting(info.msg_Desc, msg_OK, method_OK, info.msg_Title, info.mNpcType));
        }
    }

    /// <summary>
    /// Shows a one-button dialog from a ready MsgInfo. It optionally waits DelayTime seconds after
    /// the dialog is set up, then calls SetClickAllowAll when ActiveInput is true.
    /// </summary>
    public IEnumerator ResultDialog(MsgInfo Info, bool ActiveInput = true, float DelayTime = 0f) {
        yield return StartCoroutine(ShowReturn<MsgInfo>(SSL.eDialogInst.MessageOne, SetDialog_Notice, Info, false));

        if (DelayTime > 0f) {
            yield return new WaitForSeconds(DelayTime);
        }

        if (ActiveInput) {
            sslProcess.I.GetInput.SetClickAllowAll();
        }
    }
    public void OpenKiFlowPopup() {
        // Uses the manager added in ProcessInitReady; it does nothing if ProcessInitReady has not
        // run.
        KiPopupManager manager = gameObject.GetComponent<KiPopupManager>();
        if ( null != manager ) {
            manager.OpenKiFlowPopup();
        }
    }

    public void OpenCardSlotExtendPopup( GameObject closeTimeCaller = null, string funcExpansion = "", string funcCardSale = "" ) {
        // Runs the manager's extend flow as a coroutine on this agent, so destroying the agent
        // stops it too.
        CardSlotExtendManager manager = gameObject.GetComponent<CardSlotExtendManager>();
        if ( null != manager ) {
            StartCoroutine( manager.CardInventoyExtendFlowPopup( closeTimeCaller, funcExpansion, funcCardSale ) );
        }
    }

    public void OpenItemUsePopup() {
        // Uses the same manager as OpenCardSlotExtendPopup and starts its item-use popup flow as a
        // coroutine on this agent.
        CardSlotExtendManager manager = gameObject.GetComponent<CardSlotExtendManager>();
        if ( null != manager ) {
            StartCoroutine( manager.OpenExptendItemUsePopup() );
        }
    }

    public void OpenGuidePopup( SSL.eLayOutInst layout ) {
        // Passes the layout to the guide popup manager; it does nothing if the manager was never
        // added.
        GuidePopupManager manager = gameObject.GetComponent<GuidePopupManager>();
        if ( manager != null ) {
            manager.MsgClickGuidePopup( layout );
        }
    }
}
