using UnityEngine;
using System.Collections;
using Table;
using static Table.Enumerations;
using Dorvaria.Japan;
using System;
using System.Collections.Generic;


public class unitDMainMenu : sslDialogUnit
{
    enum SeletedButton
    {
        None = 0,
        Adventure,
        Card,
        Gacha,
        Max
    }

    SeletedButton curButton = SeletedButton.None;
    public GameObject MatineeEffect;
    public UIWidget rootMatineeEffect;
    public GameObject[] btnButton;
    bool isSelected = false;
    GameObject InstMatinee = null;
    public GameObject goGacha;
    public UILabel FeverTime;
    public GameObject MatineeFever;
    public bool OnFever = false;
    GameObject FeverEffect = null;
    private List<DateTime> FeverList = new List<DateTime>();

    public UISprite spr_Gacha;
    public UISprite spr_Basic;
    public UIButtonManaged btn_Gacha;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());


        InstMatinee = AddChild(rootMatineeEffect.gameObject, MatineeEffect);
        if (InstMatinee != null)
        {
            ctrlRenderQueuePack packRQ = InstMatinee.GetComponent<ctrlRenderQueuePack>();
            packRQ.SetWidget(rootMatineeEffect);
        }
	
		FeverEffect = AddChild(rootMatineeEffect.gameObject, MatineeFever);
		if(FeverEffect != null)
		{
			ctrlRenderQueuePack pack = FeverEffect.GetComponent<ctrlRenderQueuePack>();
	     	pack.SetWidget(rootMatineeEffect);
		}
		// This is called outside the null check, so a missing MatineeFever prefab ends Initialize
		// here.
		FeverEffect.SetActive(false);

        // Brings a running tutorial popup back above this menu so the tutorial stays on top.
        if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
        {
            sslDialogUnit dlg = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.TutorialPopup);
            if (null != dlg)
                dlg.GotoTop();
        }

        // With no gacha rows loaded yet, the premium list is fetched first so the fever times are
        // built only after the data arrives.
        if(DB_Gacha.I.Count <= 0)
        {
            RM.GetGachaList("primium").RequestSuccess((rm) =>
            {
                InitFeverTime();
            },true);
        }
        else
        {
            InitFeverTime();
        }

        // The back button goes to OnClick_Return on every layout except Main.
        if(sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Main)
        {
            AndroidManager.I.SetBackButtonAction(OnClick_Return);
        }
		
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        // Destroys the effect instances this dialog created in Initialize before the base shutdown
        // runs.
        Destroy(InstMatinee);
		Destroy(FeverEffect);
        yield return StartCoroutine(base.Shutdown());
    }

    public override void DialogEnable()
    {

        base.DialogEnable();
    }

    public override void DialogDisable()
    {
        
        base.DialogDisable();
    }

    protected override void Awake()
    {
        base.Awake();

        // btnButton must not be empty. Index 0 is the return button, and the sub-menus sit at the
        // other indices.
        if (0 < btnButton.Length)
        {
            DisableSubMenu();
        }
        else
        {
            Debug.LogError("unitDMainMenu in not Valid");
        }
    }

    public void SetOnFever(bool fever)
    {
        OnFever = fever;
    }

    /// <summary>
    /// Builds the fever end times from every gacha row with FeverTime &gt; 0. The countdown starts
    /// only if at least one exists. Any running countdown is stopped first by name.
    /// </summary>
    public void InitFeverTime()
    {
            StopCoroutine("CheckFeverTime");
        FeverList.Clear();
        // FeverTime is milliseconds since the Unix epoch. UtcOffset, also in milliseconds, is then
        // added to shift it into the zone ServerTime uses. For example, 3600000 ms becomes 01:00,
        // and an offset of 32400000 turns that into 10:00.
        DateTime start = new DateTime(1970, 1, 1, 0, 0, 0);
        foreach (var gacha in DB_Gacha.I)
        {
            var row = gacha.Value as DB_Gacha.Row;

            if (row.FeverTime > 0)
            {
                DateTime date = start.AddMilliseconds(row.FeverTime);
                DateTime tokyoTime = date.AddMilliseconds(DB_Result.I.UtcOffset);

                FeverList.Add(tokyoTime);
            }
        }
        if (FeverList.Count <= 0)
            return;

        StartCoroutine(CheckFeverTime());
    }

    /// <summary>
    /// Runs while the list of upcoming fever times is not empty. Swaps every gacha icon to the
    /// fever set on entry and back to the normal set on exit. The loop also ends early when OnFever
    /// is set false from outside.
    /// </summary>
    IEnumerator CheckFeverTime()
    {
        InstMatinee.SetActive(false);
        goGacha.SetActive(false);
        spr_Gacha.spriteName = "Icon_FeverGacha_Main";
        spr_Basic.spriteName = "Icon_FeverGacha_Main";
        btn_Gacha.normalSprite = "Icon_FeverGacha_Main";
        btn_Gacha.disabledSprite = "Icon_FeverGacha_Main";

        FeverEffect.SetActive(true);
        FeverTime.gameObject.SetActive(true);

        // Sorts ascending so index 0 is always the nearest fever end. The comparer never returns
        // 0, so equal times simply keep some order, which is fine for a front-only queue.
        FeverList.Sort(delegate(DateTime f1, DateTime f2)
            {
                if (f1 < f2)
                    return -1;
                else
                    return 1;

            }
        );

        OnFever = true;
        while (OnFever && FeverList.Count > 0)
        {
            // Compares against server time, not device time, so a wrong clock on the phone does
            // not move the countdown.
            TimeSpan diff = FeverList[0] - DB_Result.I.ServerTime;

            // An entry within one second of its time, or already past it, is dropped. The loop
            // then moves on to the next fever time.
            if(diff.TotalSeconds <= 1)
            {
                FeverList.RemoveAt(0);
            }

            // Shows only minutes and seconds, so hours are not displayed. For example, 1 h 5 min 7
            // s left shows "05:07". A negative diff also prints negative fields here on the tick
            // that drops its entry.
            FeverTime.text = diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00");

            yield return new WaitForSeconds(1.0f);
        }

        // Restores the normal gacha visuals once no fever time remains or OnFever was cleared.
        OnFever = false;
        InstMatinee.SetActive(true);
        goGacha.SetActive(true);

        spr_Gacha.spriteName = "Icon_Gacha";
        spr_Basic.spriteName = "Icon_Gacha";
        btn_Gacha.normalSprite = "Icon_Gacha";
        btn_Gacha.disabledSprite = "Icon_Gacha";

        FeverEffect.SetActive(false);
        FeverTime.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Same as DisableSubMenu, and it also clears the selected state. Children of index 0 (the
    /// return button) are left as they are.
    /// </summary>
    public void DisableAll()
    {
        for (int i = 0; i < btnButton.Length; ++i)
        {
            for (int j = 0; j < btnButton[i].transform.childCount; ++j)
            {
                if (i != 0)
                {
                    btnButton[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }
        isSelected = false;
    }

    public void DisableSubMenu()
    {
        for (int i = 0; i < btnButton.Length; ++i)
        {
            for (int j = 0; j < btnButton[i].transform.childCount; ++j)
            {
                if (i != 0)
                {
                    btnButton[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hiding the return button also clears the layer stack, so there is no page left to go back
    /// to.
    /// </summary>
    public void ActiveReturnButton(bool flag)
    {
        btnButton[0].SetActive(flag);
        // Its first child is always made visible, even when the button itself is hidden.
        btnButton[0].transform.GetChild(0).gameObject.SetActive(true);
        if (!flag)
        {
            sslProcess.I.Layer.ClearStack();
        }
    }

    public void OnSlide_In(float duration)
    {
        foreach (var omg in dialogRoot)
        {
            // The first null entry stops the loop, so any roots after it are not animated.
            if (omg == null)
                break;
            TweenPosition pos = omg.GetComponent<TweenPosition>();
            if (pos == null)
                pos = omg.AddComponent<TweenPosition>();
            pos.enabled = true;
            // Slides in from 150 units to the right. OnSlide_Out uses the reverse path.
            pos.from = new Vector3(150, 0, 0);
            pos.to = new Vector3(0, 0, 0);
            pos.duration = duration;
            pos.style = UITweener.Style.Once;
            pos.ResetToBeginning();
        }
    }

    public void OnSlide_Out(float duration)
    {
        foreach (var omg in dialogRoot)
        {
            TweenPosition pos = omg.GetComponent<TweenPosition>();
            if (pos == null)
                pos = omg.AddComponent<TweenPosition>();
            pos.enabled = true;
            pos.from = new Vector3(0, 0, 0);
            pos.to = new Vector3(150, 0, 0);
            pos.duration = duration;
            pos.style = UITweener.Style.Once;
            pos.ResetToBeginning();
        }
    }

    /// <summary>
    /// Back button order: a stored return stage comes first, then an open gacha result, then a
    /// fixed parent layout for each screen. If none of these match, the layer stack is popped.
    /// </summary>
    public void OnClick_Return()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.OTHERS.CANCEL, null, null);
        DisableSubMenu();

        // A stored return stage of Gacha is ignored, so the flow falls through and goes back to
        // Main.
        if(sslProcess.I.dataLocal.IsReturnStage && sslProcess.I.dataLocal.ReturnStage != SSL.eLayOutInst.Gacha) // 가챠로 돌아가는것은 무조건 메인돌아감
        {
            sslProcess.I.Layer.Change(sslProcess.I.dataLocal.ReturnStage);
            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
            return;
        }

        // While the tutorial plays, the gacha result is not closed on back and the flow continues
        // to the layout routing.
        if (!sslProcess.I.enableTutorial || !sslProcess.I.Tutorial.IsPlaying)
        {
            if (sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Gacha))
            {
                layoutGacha gacha = sslProcess.I.Layer.GetLayout(SSL.eLayOutInst.Gacha).GetComponent<layoutGacha>();
                if (gacha != null)
                {
                    if (gacha.layerResult.activeSelf)
                    {
                        // A result screen that is not a re-summon is only closed, and the layout
                        // is kept. A re-summon falls through to the routing below.
                        if (!gacha.IsResummon)
                        {
                            LayoutChangeGachaBack();
                            return;
                        }
                    }
                }
            }
        }
		
        if (sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Adventure) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.BattleList) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Collection) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Deck) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Enchant) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Evolution) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Gacha) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Information) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Messenger) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Sale) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Shop) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Arena) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Occupation) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Achievement) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Craft))
        {
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Main);
            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        }
        else if (sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.HighDungeon) ||
                sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.EventDungeonList) ||
            sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.DailyDungeon) ||
            sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.GuerillaLobby))
        {
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Adventure);
            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        }
        else if (sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Dungeon)) //던전에서 스테이지던전으로 돌아갈경우
        {
			SSL.eLayOutInst moveLayout = SSL.eLayOutInst.None;
            switch(DB_Dungeon.I.InDungeon.GetDungeonType())
            {
                case DungeonType.Dungeon:
                    sslProcess.I.dataLocal.ISLastDungeonOpen = true;
			        moveLayout = SSL.eLayOutInst.Adventure;
                    break;
                case DungeonType.Event:
			        moveLayout = SSL.eLayOutInst.EventDungeonList;
                    break;
                case DungeonType.DayDungeon:
			        moveLayout = SSL.eLayOutInst.DailyDungeon;
                    break;
				case DungeonType.Guerrilla:
					// Guerrilla and outpost lobbies change layout only after their event list
					// arrives. The early return skips the immediate Change below.
					RM.GetEventList("GuerillaDungeon").RequestSuccess((rm)=>{
						moveLayout = SSL.eLayOutInst.GuerillaLobby;
						sslProcess.I.Layer.Change(moveLayout);
					},true);
					return;
                case DungeonType.OutpostDungeon:
				RM.GetEventList("OutpostDungeon").RequestSuccess((rm)=>{
					moveLayout = SSL.eLayOutInst.OutpostDungeonLobby;
						sslProcess.I.Layer.Change(moveLayout);
					},true);
					return;
            }
			// A dungeon type with no case here leaves moveLayout as None.
			sslProcess.I.Layer.Change(moveLayout);
		}else if(sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.OutpostDungeonLobby))
		{
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Occupation);
            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        }
        else
        {
			sslProcess.I.Layer.ThrowBack();
        }
    }

    public void LayoutChangeGachaBack()
    {
        layoutGacha gacha = sslProcess.I.Layer.GetLayout(SSL.eLayOutInst.Gacha).GetComponent<layoutGacha>();
        if (gacha != null)
        {
            if (gacha.layerResult.activeSelf)
            {
                // Clears the result state, re-enables this menu and allows key input again.
                gacha.setState(layoutGacha.State.None);
                DialogEnable();
                sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
            }
        }
    }

    public void LayoutChangeGachaBackCancel()
    {
        layoutGacha gacha = sslProcess.I.Layer.GetLayout(SSL.eLayOutInst.Gacha).GetComponent<layoutGacha>();
        if (gacha != null)
        {
            if (gacha.layerResult.activeSelf)
            {
                DialogEnable();
            }
        }
    }

    public void OnClick_Adventure()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();

        // Pressing the same top button a second time closes its sub-menu. Otherwise the sub-menu
        // is found by the GameObject name "dlg_Adventure".
        if (isSelected && curButton == SeletedButton.Adventure)
        {
            DisableSubMenu();
            isSelected = false;
        }
        else
        {
            for (int i = 0; i < btnButton.Length; ++i)
            {
                if (btnButton[i].name == "dlg_Adventure")
                {
                    for (int j = 0; j < btnButton[i].transform.childCount; ++j)
                    {
                        btnButton[i].transform.GetChild(j).gameObject.SetActive(true);
                        isSelected = true;
                        curButton = SeletedButton.Adventure;
                    }
                    break;
                }
            }
        }
    }

    public void OnClick_Adventure_Adventure()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.dataLocal.ISLastDungeonOpen = false;
        isSelected = false;

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;

        EnterDungeon(sslProcess.I.dataLocal.lastDungeonType);
    }

    /// <summary>
    /// Each type uses its layout and table key. None counts as a normal dungeon.
    /// </summary>
    void EnterDungeon(DungeonType dType)
    {
        string type = string.Empty;
        SSL.eLayOutInst inst = SSL.eLayOutInst.None;
        switch (dType)
        {
            case DungeonType.None:
            case DungeonType.Dungeon:
                {
                    inst = SSL.eLayOutInst.Adventure;
                    type = "Dungeon";
                    sslProcess.I.dataLocal.ISLastDungeonOpen = true;
                }
                break;
            case DungeonType.DayDungeon:
                {
                    inst = SSL.eLayOutInst.DailyDungeon;
                    type = "Day";
                }
                break;
            case DungeonType.Event:
                {
                    inst = SSL.eLayOutInst.EventDungeonList;
                    type = "Event";
                }
                break;
            case DungeonType.OutpostDungeon:
                {
                    inst = SSL.eLayOutInst.OutpostDungeonLobby;
                    type = "Outpost";
                }
                break;
        }

        // If no row matches the type, the landmark is not set, but the layout change still
        // happens.
        DB_Dungeon.Row dungeon = DB_Dungeon.I.Find<DB_Dungeon.Row>("Type", type);

        if (dungeon != null)
        {
            var dungeon_info = CT_DungeonInfos.I[dungeon.DungeonID];
            var landmark_info = CT_LandmarkInfos.I[dungeon_info.LandMarkID];
            sslProcess.I.dataLocal.current_LandMark = landmark_info;

            if (type.Equals("Outpost"))
            {
                if (DB_OutpostDungeon.I.IsRunningTimeByDungeon(dungeon_info.LandMarkID))
                {
                    DB_OutpostDungeon.Row row = null;
                    row = DB_OutpostDungeon.I.GetOutpostDungeonData(dungeon_info.LandMarkID);
                    DB_OutpostDungeon.I.CurrentOutpostDungeon = row;
                }
                else
                {
                    // An outpost that is not currently running falls back to the normal dungeon.
                    EnterDungeon(DungeonType.Dungeon);
                    return;
                }
            }
        }
        sslProcess.I.Layer.Change(inst);
    }

    void RequestMyArenaRank()
    {
        ArenaData arenaData = DB_ArenaDungeon.I.GetArenaData();
        // The arena opens only while its status is Ing. Otherwise a notice is shown and no request
        // is sent.
        if (arenaData == null || arenaData.Status != SSL.ArenaStatus.Ing)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDMainMenu1")
                                                                            , Localization.Get("common0")
                                                                            , sslProcess.I.GetInput.SetClickAllowAll
                                                                            , Localization.Get("common8")
                                                                            , SSL.eNpcPopupT.NpcPopup_Khali));
        }else{
            NetSend_ArenaMyRank();
        }
    }

    public void NetSend_ArenaMyRank()
    {
        // Locks the screen with a network loader. The layout changes only in the success callback.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
        RM.GetArenaMyRank().Request((rm)=>
        {
            DisableSubMenu();
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena);
            isSelected = false;

            sslProcess.I.dataLocal.IsReturnStage = false;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
        },true);
    }

    public void OnClick_Adventure_Arena()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);


        RequestMyArenaRank();
    }

    public void OnClick_Adventure_BattleList()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleList);
        isSelected = false;

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
    }

    public void OnClick_Adventure_Inventory()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();

        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.InventoryPopup, OpenInventory));

        isSelected = false;
    }

    public void OpenInventory(Guid guid)
    {
        unitDInventoryPopup invenPopup = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDInventoryPopup;
        if (invenPopup != null)
        {
            // Opens the inventory on the consumables tab once the popup with this guid exists.
            invenPopup.SelectTabTo(unitDInventoryPopup.InvenItemType.Consumptions);
        }
    }

    public void OnClick_Card()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();

        if (isSelected && curButton == SeletedButton.Card)
        {
            DisableSubMenu();
            isSelected = false;
        }
        else
        {
            for (int i = 0; i < btnButton.Length; ++i)
            {
                if (btnButton[i].name == "dlg_Card")
                {
                    for (int j = 0; j < btnButton[i].transform.childCount; ++j)
                    {
                        btnButton[i].transform.GetChild(j).gameObject.SetActive(true);
                        isSelected = true;
                        curButton = SeletedButton.Card;
                    }
                    break;
                }
            }
        }
    }

    public void OnClick_Card_Deck()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Deck);
        isSelected = false;
    }

    public void OnClick_Card_Enchant()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Enchant);
        isSelected = false;

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
    }

    public void OnClick_Card_Evolusion()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Evolution);
        isSelected = false;

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
    }

    public void OnClick_Card_Sale()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Sale);
        isSelected = false;

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
    }

    public void OnClick_Gacha()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();

        if (isSelected && curButton == SeletedButton.Gacha)
        {
            DisableSubMenu();
            isSelected = false;
        }
        else
        {
            for (int i = 0; i < btnButton.Length; ++i)
            {
                if (btnButton[i].name == "dlg_Gacha")
                {
                    for (int j = 0; j < btnButton[i].transform.childCount; ++j)
                    {
                        btnButton[i].transform.GetChild(j).gameObject.SetActive(true);
                        isSelected = true;
                        curButton = SeletedButton.Gacha;
                    }
                    break;
                }
            }
        }
    }

    public void OnClick_Gacha_Gacha()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Gacha);
        isSelected = false;

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
    }

    public void OnClick_Gacha_Shop()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        sslProcess.I.Layer.Change(SSL.eLayOutInst.Shop);
        isSelected = false;

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
    }

    public void OnClick_TotalMenu()
    {
        sslProcess.I.Sound.Play_Sound((int)SOUND.UI.BTN_NEWYOUSICLICK, null, null);
        DisableSubMenu();
        // Works as a toggle: it hides the total menu if it is open and shows it otherwise.
        sslDialogUnit menu = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.TotalMenu);
        if (null != menu)
            menu.Hide();
        else
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.TotalMenu));
    }
}
