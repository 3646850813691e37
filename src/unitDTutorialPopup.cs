/*
 * Hosts the tutorial's narration and guide layers and its skip-all button. SystemSetting must run
 * first to hand both layers the tutorial manager. ContentBuild then routes each tutorial row to
 * the matching layer, while SetTutorialData decides whether the skip button shows. A layout
 * command hides the button until Update sees the named layout become active. Pressing skip freezes
 * time and asks for confirmation; confirming chains server requests before the local skip-all, and
 * cancelling restores the saved time scale.
 */
using System;
using System.Collections;
using UnityEngine;
using Dorvaria.Japan;
using static Table.Enumerations;
using SSL;

public class unitDTutorialPopup : sslDialogUnit
{
    protected sslTutorialManager parent;

    [SerializeField]
    protected tutLayerNarration scriptNarration;
    [SerializeField]
    protected tutLayerGuid scriptGuid;
    [SerializeField]
    protected GameObject btnSkipAll;
    /// <summary>
    /// Shared 1.5 second interval, used both as the skip button debounce and as the polling period
    /// for the layout check in Update.
    /// </summary>
    private float clickTerm = 1.5f;
    private float nextClickableTime;
    private float storageTimeScale;
    private eLayOutInst targetLayout;
    private float nextSkipBtnCheckTime;

    [SerializeField]
    protected int narrationTypeCPS = 10;

    #region INIT_META

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
		yield return null;
    }

    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }


    /// <summary>
    /// 화면이 불러질 때 체크
    /// </summary>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        // When a layout is already active, Start returns without calling Initialize; otherwise it
        // polls every 0.25 seconds until data is ready.
        if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.None)
        {
            yield break;
        }

        while (!sslProcess.I.isDataReadyEnable)
        {
            yield return new WaitForSeconds(0.25f);
        }
        yield return StartCoroutine(Initialize());
    }

    protected override void Awake()
    {
        base.Awake();

        if(scriptNarration == null || scriptGuid == null || btnSkipAll == null)
        {
            Debug.LogError("unitDTutorialPopup in not Valid");
        }
    }

    void Update()
    {
        if(targetLayout == SSL.eLayOutInst.None)
        {
            return;
        }
        // Time.time is scaled time, so while the skip confirmation holds timeScale at 0, this
        // check does not advance.
        if (Time.time < nextSkipBtnCheckTime)
        {
            return;
        }
        nextSkipBtnCheckTime = Time.time + clickTerm;

        // A dungeon target also counts as reached when the battle encounter layout is active.
        if (sslProcess.I.Layer.GetLayoutType() == targetLayout || (targetLayout == eLayOutInst.Dungeon && sslProcess.I.Layer.GetLayoutType() == eLayOutInst.BattleEncounter))
        {
            targetLayout = SSL.eLayOutInst.None;
            SetSkipButton(true);
        }
    }
    #endregion

    void ProcCommandLayer(CT_TutorialData.Row data)
    {
        if(data == null)
        {
            return;
        }
        // Only the first parameter is lowercased; the layout name in ParamCmd2 is passed on
        // exactly as written.
        string cmd = data.ParamCmd1.ToLower();
        string cmd1 = data.ParamCmd2;
        if (cmd == "layout" || cmd == "dungeon")
        {
            SetSkipButton(false);
            if (cmd == "layout")
            {
                targetLayout = SSLConvert.layOutFromString(cmd1);
            }
            else if (cmd == "dungeon")
            {
                targetLayout = eLayOutInst.Dungeon;
            }
            // Delays the first check by one interval, so the button stays hidden for at least that
            // long.
            nextSkipBtnCheckTime = Time.time + clickTerm;
        }
    }

    private void SetSkipButton(bool isOn)
    {
        if (null == btnSkipAll)
        {
            return;
        }

        // The button can appear only when tutorial skip is enabled for the project or the account
        // is an admin; otherwise it is forced off.
        if (ProjectManager.I.UseTutorialSkip || DB_Account.I.AdminType == DB_Account.ADMIN_TYPE.Admin)
        {
            btnSkipAll.gameObject.SetActive(isOn);
        }
        else
        {
            btnSkipAll.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// parent 는 각 튜토리얼에서 생성시 관리하는 스크립드를 받습니다.
    /// 이 스크립트에서는 parent 정보 면 밖에 사용 할 수 없어,
    /// 간접접근시 사용하게 됩니다.
    /// 
    /// 각각의 라인타입을 넘길떄 이 스크립트를 통해 넘깁니다.
    /// </summary>
    public void SetTutorialData(CT_TutorialData.Row Data)
    {
        if (null == btnSkipAll || Data == null)
        {
            return;
        }
        // Rows at progress index 3 or lower never change the button, whatever their command.
        if (sslProcess.I.Tutorial.CurrentProgress.Index <= 3) //전투 1회시까지 스킵버튼 발동
        {
            return;
        }
        if (sslProcess.I.Tutorial.CurrentProgress.PlayLine == 1)
        {
            SetSkipButton(true);
        }
        else if (Data.Cmd == eTutCmd.Layer)
        {
            ProcCommandLayer(Data);
        }
    }

    public void SystemSetting(sslTutorialManager sys)
    {
        parent = sys;
        scriptNarration.Init(parent);
        scriptNarration.TypeWriterCPS = narrationTypeCPS;   //이것은 인게임과 튜토리얼의 입력속도가 다름으로 각자 부모 튜토리얼 dlg 에서 컨트롤해줘야한다.
        scriptGuid.Init(parent);
    }

    public void ContentClear()
    {
        StartCoroutine(scriptNarration.DeleteTutorialData());
        StartCoroutine(scriptGuid.DeleteTutorialData());
    }

    public IEnumerator ContentBuild(CT_TutorialData.Row data)
    {
        // Rows with any other command finish at once, without the trailing frame wait.
        switch (data.Cmd)
        {
            case eTutCmd.Narration:
                yield return StartCoroutine(scriptNarration.EnterTutorialLine(data));
                break;
            case eTutCmd.Guid:
                  yield return StartCoroutine(scriptGuid.EnterTutorialLine(data));
                break;
            default:
                yield break;
        }
        yield return null;
    }

    #region MESSAGE

    public void MsgClickSkipBtn()
    {
        if (Time.time < nextClickableTime)
        {
            return;
        }
        nextClickableTime = Time.time + clickTerm;

        if (sslProcess.I.Tutorial.enabled && sslProcess.I.Tutorial.IsPlaying)
        {
            // The current scale is saved so that MsgContinueTutorial or TutorialIndexSaveAndSkip
            // can restore it.
            storageTimeScale = Time.timeScale;
            Time.timeScale = 0;
            sslProcess.I.Tutorial.TutorialPause = true;
            // SkipTutorial and MsgContinueTutorial are the dialog's two callbacks; the tutorial
            // stays paused at time scale 0 until one of them undoes it.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("unitDTutorialPopup0")/*주의*/, Localization.Get("PE0451")/*튜토리얼 스킵*/, Localization.Get("PE0041")/*취소*/, SkipTutorial, MsgContinueTutorial, Localization.Get("common8")/*확인*/, SSL.eNpcPopupT.NpcPopup_Tina));
        }
    }

    public void SkipTutorial()
    {
        if (sslProcess.I.Tutorial.enabled && sslProcess.I.Tutorial.IsPlaying)
        {
            NetSend_TutorialIndexSaveAndSkip();
        }
    }
    public void MsgContinueTutorial()
    {
        if (sslProcess.I.Tutorial.enabled && sslProcess.I.Tutorial.IsPlaying)
        {
            sslProcess.I.Tutorial.TutorialPause = false;
            Time.timeScale = storageTimeScale;
        }
    }
    #endregion

    #region API_ACCESS ZONE
    public void NetSend_TutorialIndexSaveAndSkip()
    {
        if (sslProcess.I.Tutorial.enabled && sslProcess.I.Tutorial.IsPlaying)
        {
			// Server steps are chained so each runs only after the one before succeeds: save
			// tutorial state, reload the user, then push the user. If any step fails, the local
			// skip does not run and the tutorial continues as on cancel.
			RM.SetTutorial(11, 10).Request((RM_Base rm) =>
			{
				if (rm.Method.ResultCode != 0) { MsgContinueTutorial(); return; }
				RM.GetUser(DB_Account.I.MID).Request((RM_Base rm2) =>
				{
					if (rm2.Method.ResultCode != 0) { MsgContinueTutorial(); return; }
					RM.SetUser().Request((RM_Base rm3) =>
					{
						if (rm3.Method.ResultCode != 0) { MsgContinueTutorial(); return; }
                        StartCoroutine(TutorialIndexSaveAndSkip());
                        return;
					});
                    return;
				});
                return;
			});
        }
    }
    #endregion

    public IEnumerator TutorialIndexSaveAndSkip()
    {
        yield return StartCoroutine(sslProcess.I.Tutorial.MsgSkipAll());
       

        // Runs only after MsgSkipAll finishes, undoing the pause and the zero time scale set by
        // MsgClickSkipBtn.
        sslProcess.I.Tutorial.TutorialPause = false;
        Time.timeScale = storageTimeScale;
    }
}
