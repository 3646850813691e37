/*
 * Runs table-driven tutorials. BuildTable sorts the rows of CT_TutorialInfos into Scenario, Layout
 * and Dialog dictionaries keyed by Index, and the GetTutorialOn* methods pick an entry for a
 * layout or dialog. RunDo or TutorialStart then loads that tutorial's own CT_ data table and calls
 * TutorialRun, which advances tutProc.PlayLine by one (or jumps to gotoLine) and dispatches that
 * line's command. Most commands chain to the next line through NextRun; Narration and Guid wait
 * for an outside NextRun call, and Wait commands park their row on waitStack until WaitSend
 * resumes it. Past the last line a server request is sent, and on success the tutorial with Index
 * + 1 of the same type starts; DataReady must finish with tutorials enabled first, since
 * isInitializeData gates lookups and playback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Dorvaria.Japan;
using Table;
using static Table.Enumerations;
using SSL;

// Tutorial Table Data
public class TutorialProgress
{
    /// <summary>
    /// This is the key in its type dictionary, and GetNextTutorial chains to the entry with Index +
    /// 1.
    /// </summary>
    public int                  Index;
    public int                  PlayLine;
    public CT_TutorialInfos.Row Info;
}

public class sslTutorialManager : sslManager
{
    private bool                                                            isPlaying           = false;
    private bool                                                            tutorialPause       = false;
    private int                                                             gotoLine            = 0;
    /// <summary>
    /// Bundles in this stack are released together through the resource manager by
    /// InstanceTutorialClear.
    /// </summary>
    private Stack<sslResourceManager.BundleStack>                           useTutorialStack    = new Stack<sslResourceManager.BundleStack>();
    private Dictionary<eTutType, Dictionary<int, TutorialProgress>>         Tutorials           = new Dictionary<eTutType, Dictionary<int, TutorialProgress>>();
    private TutorialProgress                                                tutProc             = null;
    private CT_TutorialData                                                 tutData             = null;
    private unitDTutorialPopup                                              tutDialog           = null;
    /// <summary>
    /// Wait rows stay here until WaitSend. Because this is a stack, the most recently pushed wait
    /// is answered first.
    /// </summary>
    private Stack<CT_TutorialData.Row>                                      waitStack           = new Stack<CT_TutorialData.Row>();

    public bool IsPlaying { get { return isPlaying; } }
    public bool TutorialPause { get { return tutorialPause; } set { tutorialPause = value; } }
    public TutorialProgress CurrentProgress { get { return tutProc; } }

    public override void Init()
    {
        xDebug.Log("sslTutorialManager.Init");
        managerName         =   "Tutorial";
        // The inner dictionaries are not created here; they exist only after BuildTable, and
        // MsgSkipAll and GetNextTutorial index Tutorials by type without checking.
        isInitialize        =   true;

        // Clear
        Tutorials.Clear();
        useTutorialStack.Clear();
    }
    
    public override void Shutdown()
    {
        xDebug.Log();
        InstanceTutorialClear();
    }

    // Resource Unload
    public void InstanceTutorialClear()
    {
        // The DropStack call is skipped when nothing is held.
        if (useTutorialStack.Count > 0)
        {
            sslProcess.I.Resources.DropStack(useTutorialStack);
            useTutorialStack.Clear();
        }
    }

    // DataReady
    public override IEnumerator DataReady()
    {
        xDebug.Log();

        // only Outgame
        if (sslProcess.I.Layer.GetLayoutType() >= eLayOutInst.Main)
        {
            yield break;
        }

        // Tables must finish loading before BuildTable enumerates CT_TutorialInfos.
        while (TableManager.I.IsLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        // 튜토 리얼 진행 설정이 됬을때
        if (sslProcess.I.enableTutorial == true)
        {
            // Table의 Descriptor 순회하며 DAta 만드는 함수 ( TutorialTable의 maxRow가 동일하다고 가정 )
            BuildTable();
            
            // Tutorial UI Asset 취득
            yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.TutorialPopup));
            // The dialog is shown once to get its instance, then wired to this manager and
            // disabled. It stays hidden until a Show command enables it.
            tutDialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.TutorialPopup) as unitDTutorialPopup;

            tutDialog.SystemSetting(this);
            tutDialog.DialogDisable();
        }

        // This flag is set even when tutorials are disabled. The lookups still return null in that
        // case because they also check enableTutorial.
        isInitializeData    =   true;

        yield return null;
    }

    // Tutorial을 만들기 위한 Init 데이터 Build
    protected void BuildTable()
    {
        // All three type dictionaries are recreated, and rows of any other TutType are ignored.
        // Dictionary.Add throws ArgumentException if two rows of the same type share an Index.
        Tutorials.Clear();
        Tutorials[eTutType.Scenario]    =   new Dictionary<int, TutorialProgress>();
        Tutorials[eTutType.Layout]      =   new Dictionary<int, TutorialProgress>();
        Tutorials[eTutType.Dialog]      =   new Dictionary<int, TutorialProgress>();

        // build
        foreach (var data in CT_TutorialInfos.I)
        {
            TutorialProgress    newTutor    =   new TutorialProgress();
            newTutor.Info       =   (CT_TutorialInfos.Row)data.Value;
            newTutor.Index      =   newTutor.Info.Index;

            switch (newTutor.Info.TutType)
            {
                case eTutType.Scenario: Tutorials[eTutType.Scenario].Add(newTutor.Index, newTutor); break;
                case eTutType.Layout:   Tutorials[eTutType.Layout].Add(newTutor.Index, newTutor);   break;
                case eTutType.Dialog:   Tutorials[eTutType.Dialog].Add(newTutor.Index, newTutor);   break;
            }
        }
    }


    public override void DataDrop()
    {
        xDebug.Log();

        if (sslProcess.I.enableTutorial == true)
        {
            if (tutDialog != null)
            {
                // Only the dialog is hidden here; loaded bundles stay until InstanceTutorialClear
                // runs.
                tutDialog.Hide();
            }
        }

        isInitializeData = false;
    }

    public bool RunDo(TutorialProgress newProc)
    {
        // no param or no tutorial type
        if (newProc == null || sslProcess.I.enableTutorial == false) { return false; }

        // tutProc is replaced only in TutorialStart and is not cleared when a tutorial finishes.
        // So once a Scenario tutorial has been current, RunDo keeps returning false until
        // TutorialStart replaces it.
        if (tutProc != null && tutProc.Info.TutType == eTutType.Scenario) { return false; }

        xDebug.Log(newProc.Index, newProc.PlayLine, newProc.Info.Description);

        // A return of true means the coroutine was started, not that the tutorial ran;
        // TutorialStart may still exit at once.
        StartCoroutine(TutorialStart(newProc));

        return true;
    }

    // Server에 Save된 Scenario Tutorial얻기
    public TutorialProgress GetTutorialOnServerSaved()
    {
        if (DB_Character.O == null)
        {
            // Nothing Check값에 만족 하지 않음
            return null;
        }
        int         savedTutorialIndex  =   (int)DB_Character.O.Tutorial.Value;
        // Both checks are needed because Tutorials is empty until BuildTable runs.
        if (!Tutorials.ContainsKey(eTutType.Scenario) || !Tutorials[eTutType.Scenario].ContainsKey(savedTutorialIndex))
        {
            // 조건 만족하는 Tutorial 정보가 없음.
            return null;
        }
        return Tutorials[eTutType.Scenario][savedTutorialIndex];
    }

    // LayOut 으로 튜토리얼 찾기
    public TutorialProgress GetTutorialOnLayout(eLayOutInst layout)
    {
        if (isInitializeData == false || sslProcess.I.enableTutorial == false)
        {
            return null;
        }
        
        // Scenario tutorials are searched first; if none matches, Layout tutorials are searched.
        if (Tutorials.ContainsKey(eTutType.Scenario))
        {
            TutorialProgress founded = null;
            var sceneDic = Tutorials[eTutType.Scenario];
            foreach (KeyValuePair<int,TutorialProgress> p in sceneDic)
            {
                TutorialProgress caseTutor = p.Value;
                if(caseTutor.Info != null && caseTutor.Info.TutType == eTutType.Scenario)
                {
                    // Matching compares enum names as text, so TutInvolve must use the same member
                    // name as the eLayOutInst value. The first match in dictionary enumeration
                    // order wins.
                    if(caseTutor.Info.TutInvolve.ToString() == layout.ToString())
                    {
                        founded = caseTutor;
                        break;
                    }
                }
            }           
            
            // A Scenario match takes priority: if both a Scenario and a Layout tutorial name
            // "Main", the Scenario one is returned.
            if (founded != null)
            {
                return founded;
            }
        }

        if (Tutorials.ContainsKey(eTutType.Layout))
        {
            var layoutDic = Tutorials[eTutType.Layout];
            foreach (KeyValuePair<int,TutorialProgress> p in layoutDic)
            {
                TutorialProgress caseTutor = p.Value;
                if (caseTutor.Info != null && caseTutor.Info.TutType == eTutType.Layout)
                {
                    if (caseTutor.Info.TutInvolve.ToString() == layout.ToString())
                    {
                        return caseTutor;
                    }
                }
            }
        }

        return null;
    }


    // Dialog 으로 튜토리얼 찾기
    public TutorialProgress GetTutorialOnDialog(eDialogInst dialog)
    {
        if (isInitializeData == false || sslProcess.I.enableTutorial == false)
        {
            return null;
        }

        if (Tutorials.ContainsKey(eTutType.Dialog))
        {
            var dialogDic = Tutorials[eTutType.Dialog];
            foreach (KeyValuePair<int,TutorialProgress> p in dialogDic)
            {
                TutorialProgress caseTutor = p.Value;
                if (caseTutor.Info != null && caseTutor.Info.TutType == eTutType.Dialog)
                {
                    // This uses the same name-based match against eDialogInst, considering only
                    // Dialog tutorials.
                    if (caseTutor.Info.TutInvolve.ToString() == dialog.ToString())
                    {
                        return caseTutor;
                    }
                }
            }
        }
        
        return null;
    }

    public IEnumerator TutorialStart(TutorialProgress NewTutorial)
    {
        if (isInitializeData == false || NewTutorial == null)
        {
            yield break;
        }

        // Bundles held for the previous tutorial are released before the new one takes over
        // tutProc.
        if (tutProc != null)
        {
            InstanceTutorialClear();
        }

        // 초기화 후 시작
        isPlaying = true;
        tutProc = NewTutorial;
        tutProc.PlayLine = 0;

        // 각 Tutorial 관련 정보를 Table에서 가져와서 run
        yield return StartCoroutine(TableManager.I.LoadTable("CT_" + tutProc.Info.TutData.ToLower(), "CT_" + tutProc.Info.TutData.ToLower() + sslDLC.WORD_DLC_EXT));

        xUnityTable tbl = TableManager.I.GetTable("CT_" + tutProc.Info.TutData.ToLower());
        tutData = tbl.GetComponent<CT_TutorialData>();

        // Tutorial Play
        yield return StartCoroutine(TutorialRun());
    }


    public IEnumerator TutorialRun()
    {
        if (isInitializeData == false || isPlaying == false)
        {
            yield break;
        }

        // next line
        if (gotoLine != 0)
        {
            tutProc.PlayLine = gotoLine;
            gotoLine = 0;
        }
        else
        {
            tutProc.PlayLine += 1;
        }

        // 완료
        if (tutProc.PlayLine > tutProc.Info.TutLine)
        {
            isPlaying = false;
            tutProc.PlayLine = int.MaxValue;

            // set tutorial process
            RM.SetTutorial(11, (tutProc.Index + 1)).RequestSuccess((RM_Base rm) =>
            {
                StartCoroutine(TutorialStart(GetNextTutorial(tutProc)));
            });
            yield return null;
            yield break;
        }

        // 해당 라인의 Data
        var data = tutData[tutProc.PlayLine];

        // data에 대한 정보를 출력을 위해서 Dialog에 전달
        tutDialog.SetTutorialData(data);

        // 진행
        switch (data.Cmd)
        {
            case eTutCmd.Nothing:       yield return StartCoroutine(TutCommand_Nothing(data));      break;
            case eTutCmd.Narration:     yield return StartCoroutine(TutCommand_Narration(data));    break;
            case eTutCmd.Guid:          yield return StartCoroutine(TutCommand_Guid(data));         break;
            case eTutCmd.Layer:         yield return StartCoroutine(TutCommand_Layer(data));        break;
            case eTutCmd.Show:          yield return StartCoroutine(TutCommand_Show(data));         break;

            case eTutCmd.Wait:          
            case eTutCmd.WaitResult:
            case eTutCmd.WaitResultGoto:
            case eTutCmd.WaitFunction:
                                        yield return StartCoroutine(TutCommand_Wait(data));         break;
                                       
            case eTutCmd.Goto:          yield return StartCoroutine(TutCommand_Goto(data));         break;
        }

        yield return null;
    }

    // Next tutorial Query
    TutorialProgress GetNextTutorial(TutorialProgress curTuto)
    {
        if (curTuto == null || curTuto.Info == null)
        {
            return null;
        }

        // Only the directly following Index counts: Index 3 leads to Index 4, and a gap ends the
        // chain with null. Indexing Tutorials by type throws KeyNotFoundException if BuildTable
        // has not run.
        if (Tutorials[curTuto.Info.TutType].ContainsKey(curTuto.Index + 1))
        {
            return Tutorials[curTuto.Info.TutType][curTuto.Index + 1];
        }

        return null;
    }


    public void NextRun()
    {
        // A fresh coroutine is started and NextRun returns at once, so each chained command begins
        // the next step without waiting for it to finish.
        StartCoroutine(TutorialRun());
    }
    
    #region PROCESS

    // Nothing
    private IEnumerator TutCommand_Nothing(CT_TutorialData.Row data)
    {
        NextRun();

        yield return null;
    }

    // Narration
    private IEnumerator TutCommand_Narration(CT_TutorialData.Row data)
    {
        // Unlike the other commands, Narration and Guid do not call NextRun. Playback resumes only
        // when NextRun is called from outside.
        if (tutDialog != null)
        {
            yield return StartCoroutine(tutDialog.ContentBuild(data));
        }

        yield return null;
    }

    // Guid
    private IEnumerator TutCommand_Guid(CT_TutorialData.Row data)
    {
        if (tutDialog != null)
        {
            yield return StartCoroutine(tutDialog.ContentBuild(data));
        }
        
        yield return null;
    }


    // Layer
    private IEnumerator TutCommand_Layer(CT_TutorialData.Row data)
    {
        // Only ParamCmd1 is lowercased. ParamCmd2 keeps its case for layOutFromString and
        // Enum.Parse, while the pause branch lowercases it itself.
        string LayerType = data.ParamCmd1.ToLower();
        string LayerKind = data.ParamCmd2;

        // layout
        if (LayerType == "layout")
        {
            eLayOutInst layout = SSL.SSLConvert.layOutFromString(LayerKind);

            // The three chargers are reinitialised right before switching to Main.
            if (layout == eLayOutInst.Main)
            {
                // 메인 진입 하기전 차징 다시 초기화
                DB_Character.I._Cahrgers[0].Init("ki",          DB_ChargeKi.O,     60, 10, 0,                                      false);
                DB_Character.I._Cahrgers[1].Init("soulstone",   DB_ChargeSoul.O,  10800,  1, (int)DB_App.I.MaxSoulStone,   true);
                DB_Character.I._Cahrgers[2].Init("ap",          DB_ChargeAp.O,     10800,  1, (int)DB_App.I.MaxAP,             false);
            }

            sslProcess.I.Layer.Change(layout);
        }

        // dialog
        else if (LayerType == "dialog")
        {
        }

        // dungeon
        else if (LayerType == "dungeon")
        {
            int DungeonID  = 300101;    // TFR_1_1

            // When the saved tutorial value is 4, the dungeon is first entered and left once. The
            // wait loop ends only through the OutDungeon success callback and polls once per
            // frame.
            if (DB_Character.O.Tutorial.Value == 4)
            {
                bool isReq = true;

                RM.InGeneralDungeon(DungeonID)
                .RequestSuccess((RM_Base inDungeon) =>
                {
                    RM.OutDungeon().RequestSuccess((RM_Base rm) =>
                    {
                        isReq = false;
                    });
                });

                while (isReq)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            
            // The local dungeon state and the layout change happen only inside the success
            // callback. NextRun below runs without waiting for it.
            RM.InGeneralDungeon(DungeonID).RequestSuccess((RM_Base inDungeon) =>
            {
                // current_LandMark is looked up from the dungeon assigned just before it, so these
                // two lines must stay in this order.
                sslProcess.I.dataLocal.current_Dungeon              =   CT_DungeonInfos.I[DungeonID];
                sslProcess.I.dataLocal.current_LandMark             =   CT_LandmarkInfos.I[(long)sslProcess.I.dataLocal.current_Dungeon.LandMarkID];
                sslProcess.I.dataLocal.AdventureIntroSkip           =   false;
                sslProcess.I.dataLocal.IsClear                      =   false;
                sslProcess.I.dataLocal.IsOut                        =   false;
                sslProcess.I.dataLocal.IsWinLose                    =   false;
                sslProcess.I.dataLocal.IsReturnStage                =   false;
                sslProcess.I.dataLocal.ReturnStage                  =   eLayOutInst.None;
                sslProcess.I.Layer.Change(eLayOutInst.Dungeon);
            });
 
        }
        else if (LayerType == "pause")
        {
            if (LayerKind.ToLower() == "true")
            {
                // Values other than "true" and "false" (in any case) leave tutorialPause
                // unchanged.
                tutorialPause = true;
            }
            else if (LayerKind.ToLower() == "false")
            {
                tutorialPause = false;
            }
        }

        else if (LayerType == "closepopup")
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException for a name that is
            // not an eDialogInst member.
            eDialogInst parsed_enum = (eDialogInst)Enum.Parse(typeof(eDialogInst), LayerKind);
            sslDialogUnit targetPopup = sslProcess.I.Layer.GetDialogAgent().FindType (parsed_enum);
            if (null != targetPopup)
            {
                targetPopup.Hide();
            }
        }

        else
        {
            xDebug.LogError(string.Format("TutCommand : Layer > {0} is not Unknown Param1", data.ParamCmd1));
        }

        // again
        NextRun();

        yield return null;
    }

    // Show
    private IEnumerator TutCommand_Show(CT_TutorialData.Row data)
    {
        // Boolean.Parse accepts "true" or "false" in any case, ignoring surrounding whitespace. It
        // throws FormatException for other text and ArgumentNullException for null.
        bool isVisiable     =   Boolean.Parse(data.ParamCmd1);
        bool isDialogClear  =   Boolean.Parse(data.ParamCmd2);

        if(tutDialog != null)
        {
            // Content is cleared before visibility changes, so parameters "false" and "true" hide
            // an emptied dialog.
            if(isDialogClear == true)
            {
                tutDialog.ContentClear();
            }

            if (isVisiable == true)
            {
                tutDialog.DialogEnable();
            }
            else
            {
                tutDialog.DialogDisable();
            }
        }

        // again
        NextRun();

        yield return null;
    }
    

    // Wait
    private IEnumerator TutCommand_Wait(CT_TutorialData.Row data)
    {
        // There is no NextRun here; playback stops until WaitSend pops this row.
        waitStack.Push(data);

        yield return null;
    }

    // Wait Processing
    private IEnumerator TutCommand_WaitProcess(CT_TutorialData.Row data, eTutWait signal)
    {
        // Wait, WaitResult and WaitFunction resume with the next line whatever the signal; any
        // other command returns without resuming.
        switch (data.Cmd)
        {
            case eTutCmd.Wait: break;

            case eTutCmd.WaitResult:
                break;

            case eTutCmd.WaitResultGoto:
                int JumpSuccess = 0;
                int JumpFailed  = 0;

                if(string.IsNullOrEmpty(data.ParamCmd1) == false)
                {
                    JumpSuccess = int.Parse(data.ParamCmd1);
                }
                if (string.IsNullOrEmpty(data.ParamCmd2) == false)
                {
                    JumpFailed = int.Parse(data.ParamCmd2);
                }

                switch (signal)
                {
                    case eTutWait.None:
                    case eTutWait.WaitSkip:
                    case eTutWait.WaitOK:     if (JumpSuccess != 0) { gotoLine = JumpSuccess; }   break;
                    case eTutWait.WaitCancel: if (JumpFailed != 0)  { gotoLine = JumpFailed; }   break;
                }
                break;

            case eTutCmd.WaitFunction:
                break;

            default:
                yield break;
        }

        NextRun();

        yield return null;
    }

    // Goto
    private IEnumerator TutCommand_Goto(CT_TutorialData.Row data)
    {
        // goto line
        if (string.IsNullOrEmpty(data.ParamCmd1) == false)
        {
            // An empty ParamCmd1, or "0", just continues with the next line, since a gotoLine of 0
            // means no jump.
            gotoLine = Int32.Parse(data.ParamCmd1);
        }

        NextRun();

        yield return null;
    }

    #endregion

    // Wait State
    public bool IsWaiting()
    {
        // Returns false while tutorials are disabled, even if waits are parked.
        if(waitStack.Count > 0 && sslProcess.I.enableTutorial == true)
        {
            return true;
        }
        return false;
    }

    // Wait에 대한 Result 보냄
    public IEnumerator WaitSend(eTutWait wait)
    {
        if (waitStack.Count == 0)
        {
            yield break;
        }
        
        // Only the most recent wait is answered; older ones stay on the stack.
        var popData = waitStack.Pop();
        yield return StartCoroutine(TutCommand_WaitProcess(popData, wait));
    }

    // 모든 시나리오 완료
    public IEnumerator MsgSkipAll()
    {
        // Every Scenario tutorial is marked finished by putting its PlayLine past its TutLine.
        // This requires BuildTable to have created the Scenario dictionary. No server request is
        // sent, and waitStack and tutProc are left unchanged.
        foreach (var tut in Tutorials[eTutType.Scenario].Values)
        {
            CT_TutorialInfos.Row Row = CT_TutorialInfos.I[tut.Index];
            if (Row != null)
            {
                tut.PlayLine = Row.TutLine + 1;
            }
        }
        tutDialog.DialogDisable();
        tutDialog.ContentClear();
        InstanceTutorialClear();
        isPlaying       =   false;
        // The layout switches straight to Main after the dialog is hidden and cleared and the
        // bundles are released.
        sslProcess.I.Layer.Change(eLayOutInst.Main);

        
        yield return null;
    }

}
