/*
 * Builds the arena battle result screen: both sides' house sprites, levels, names, ranks and win
 * counts, the three rewards, and both leaders' encounter art, then starts the result timeline.
 * Start waits for base startup and the data-ready flag, then runs Initialize. Initialize awaits
 * InitializeSync, which loads the background and both encounter textures from bundles and then
 * fills the labels through Setting_New. It then starts InitializeAsync for the mini-game check.
 * Every method reads the battle result again from DB_Battle, keyed by the local win flag, and the
 * click handlers use its opponent GID for friend, info and exit requests.
 */
using Dorvaria.Japan;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class layoutArenaResult : sslLayoutUnit
{
    #region [inspector]
    /// <summary>
    /// Renderer host for the player's leader encounter texture, which InitializeSync copies onto
    /// its material; Awake logs an error if this or any label or sprite below is unassigned.
    /// </summary>
    [SerializeField]
    private GameObject encounterL = null;
    [SerializeField]
    private UISprite spritePlayerInfoFrame = null;
    [SerializeField]
    private UISprite spritePlayerFamily = null;
    [SerializeField]
    private UILabel lblPlayerLv = null;
    [SerializeField]
    private UILabel lblPlayerName = null;
    [SerializeField]
    private UILabel lblPlayerRank = null;
    [SerializeField]
    private UILabel lblPlayerVictories = null;

    /// <summary>
    /// Opponent counterpart of encounterL; it receives the enemy leader's encounter texture.
    /// </summary>
    [SerializeField]
    private GameObject encounterR = null;
    [SerializeField]
    private UISprite spriteTheOtherInfoFrame = null;
    [SerializeField]
    private UISprite spriteTheOtherFamily = null;
    [SerializeField]
    private UILabel lblTheOtherLv = null;
    [SerializeField]
    private UILabel lblTheOtherName = null;
    [SerializeField]
    private UILabel lblTheOtherRank = null;
    [SerializeField]
    private UILabel lblTheOtherVictories = null;

    /// <summary>
    /// Reward labels, filled from the last end-battle response with digit grouping.
    /// </summary>
    [SerializeField]
    private UILabel lblKarmaValue = null;
    [SerializeField]
    private UILabel lblExpValue = null;
    [SerializeField]
    private UILabel lblFameValue = null;

    /// <summary>
    /// Bundle asset name of the background material; when it is empty, InitializeSync skips
    /// background loading.
    /// </summary>
    [SerializeField]
    string texBackgroundName = string.Empty;
    /// <summary>
    /// OnDestroy clears this widget's texture and material, then drops the reference.
    /// </summary>
    [SerializeField]
    public UITexture texBackground;
    #endregion


    #region [Override Func Region]
    /// <summary>
    /// Runs base startup first; only on the Max path does it poll the data flag and then run
    /// Initialize itself.
    /// </summary>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        // The layout manager runs Initialize when it shows the screen, so the coroutine stops here
        // (no layout type is Max); running it again would start the result timeline twice.
        if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Max)
        {
            yield break;
        }

        // Polls four times a second with no timeout, so Initialize starts only after the flag
        // becomes true.
        while (sslProcess.I.isDataReadyEnable == false)
        {
            yield return new WaitForSeconds(0.25f);
        }

		Debug.LogError("-----------------------------------------------------------------" +
			" Now, Look....!!");

        yield return StartCoroutine(Initialize());
    }

    /// <summary>
    /// Order matters: InitializeSync must finish loading art and filling labels before
    /// InitializeAsync is started, and InitializeAsync is not awaited. The arena log is written
    /// after InitializeAsync has reached its first yield.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        yield return StartCoroutine(InitializeSync());
        StartCoroutine(InitializeAsync());

		// Comma-separated entry of rank type, rank name and a literal 0, e.g. type 2 and name Gold
		// give "2,Gold,0".
		string log = string.Format ("{0},{1},{2}",
			DB_ArenaRankInfo.O.Type, DB_ArenaRankInfo.O.Name, 0);

		LocalDataManager.I.SetArenaLog(log);
    }

    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// With no stored battle result it returns before base.LayoutEnable, so the base enable step is
    /// skipped as well.
    /// </summary>
    public override void LayoutEnable()
    {
        var battleData = DB_Battle.GetBattle().GetBattleData
            ((sslProcess.I.dataLocal.IsWinLose) ? SSL.BattleStatus.EndBattleWin : SSL.BattleStatus.EndBattleLose);

        if (battleData == null)
        {
            return;
        }

        // Music and sound follow the stored Status value, not the local flag; any status other
        // than Win takes the second pair.
        if (battleData.Status == SSL.BattleStatus.Win)
        {
            sslProcess.I.Sound.Play_SoundBG(11);
            sslProcess.I.Sound.Play_Sound(5003);//승리
        }
        else
        {
            sslProcess.I.Sound.Play_SoundBG(12);
            sslProcess.I.Sound.Play_Sound(5004);//패배
        }

        base.LayoutEnable();
    }

    public override void LayoutDisable()
    {
        base.LayoutDisable();
    }
    #endregion

    /// <summary>
    /// The check only logs an error, and nothing is disabled; the trailing false only closes the
    /// chain of ORs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (this.encounterL == null ||
            this.spritePlayerInfoFrame == null ||
            this.spritePlayerFamily == null ||
            this.lblPlayerLv == null ||
            this.lblPlayerName == null ||
            this.lblPlayerRank == null ||
            this.lblPlayerVictories == null ||
            this.encounterR == null ||
            this.spriteTheOtherInfoFrame == null ||
            this.spriteTheOtherFamily == null ||
            this.lblTheOtherLv == null ||
            this.lblTheOtherName == null ||
            this.lblTheOtherRank == null ||
            this.lblTheOtherVictories == null ||
            this.lblKarmaValue == null ||
            this.lblExpValue == null ||
            this.lblFameValue == null ||
            false)
        {
            UnityEngine.Debug.LogError("layoutArenaResult in not Valid");
            return;
        }
    }

    /// <summary>
    /// Clears mainTexture on every material of each renderer listed in ctrlRenderQueuePack,
    /// skipping null or destroyed entries, and then detaches the background.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        ctrlRenderQueuePack pack = this.gameObject.GetComponent<ctrlRenderQueuePack>();

        if (null != pack && pack.RenderQueue != null)
        {
            foreach (var renderQueue in pack.RenderQueue)
            {
                if (null == renderQueue ||
                    null == renderQueue.gameObject)
                {
                    continue;
                }

                var renderer = renderQueue.GetComponent<Renderer>();

                if (renderer == null ||
                    renderer.materials == null)
                {
                    continue;
                }

                foreach (var mat in renderer.materials)
                {
                    mat.mainTexture = null;
                }
            }
        }

        // Setting texBackground to null means a second pass skips this block.
        if (null != texBackground)
        {
            texBackground.mainTexture = null;
            texBackground.material = null;
            texBackground = null;
        }
    }

    /// <summary>
    /// Loads three assets in sequence, each by awaiting LoadBundle and then calling GetBundleAsset
    /// with the same path type and name. Setting_New runs only after all three loads have finished.
    /// </summary>
    IEnumerator InitializeSync()
    {
        // The background needs both the widget and a non-empty name.
        if (this.texBackground != null &&
            string.IsNullOrEmpty(this.texBackgroundName) == false)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, this.texBackgroundName));

            var matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, this.texBackgroundName);

            // texBackground is checked again because LoadBundle yielded, and OnDestroy may have
            // cleared the reference in the meantime.
            if(matBackground != null &&
                this.texBackground != null)
            {
                this.texBackground.material = matBackground;
                this.texBackground.mainTexture = matBackground.mainTexture;
            }
        }

        // for cardslot
        var myLeaderCardR = CT_CardInfos.I[RO_Deck.GetArena().GetLeaderCard().CardID];
        // An unknown leader card ID leaves the left encounter untouched.
        if (myLeaderCardR != null)
        {
            yield return StartCoroutine(LoadBundle
                (SSL.ePathT.CardPng, myLeaderCardR.EncounterImage));

            var matEncounter = GetBundleAsset<Material>
                (SSL.ePathT.CardPng, myLeaderCardR.EncounterImage);

            if (matEncounter != null)
            {
                // Renderer.material gives this renderer its own material instance, so only this
                // object's texture changes.
                var matPlayer = this.encounterL.GetComponent<Renderer>().material;
                matPlayer.mainTexture = matEncounter.mainTexture;
            }
        }

        var battledata = DB_Battle.GetBattle().GetBattleData
            ((sslProcess.I.dataLocal.IsWinLose) ? SSL.BattleStatus.EndBattleWin : SSL.BattleStatus.EndBattleLose);

        // 적 Encounter
        var theOtherLeaderCardID = battledata.Deck_EnemyPlayer[battledata.PVP_LeaderDeckSlotNum].CardID;
        var theOtherLeaderCardR = CT_CardInfos.I[theOtherLeaderCardID];
        if (theOtherLeaderCardR != null)
        {
            yield return StartCoroutine(LoadBundle
                (SSL.ePathT.CardPng, theOtherLeaderCardR.EncounterImage));

            var matOther = GetBundleAsset<Material>
                (SSL.ePathT.CardPng, theOtherLeaderCardR.EncounterImage);

            if (matOther != null)
            {
                var matEnemy = this.encounterR.GetComponent<Renderer>().material;
                matEnemy.mainTexture = matOther.mainTexture;
            }
        }

        // Labels and the timeline start only after the encounter art is in place.
        Setting_New();
    }

    /// <summary>
    /// Shows the MiniGame dialog once the local battle count reaches a nonzero replay count from
    /// config entry 1. For example, a count of 5 triggers it at BattleCount 5 or more, while 0
    /// never triggers it.
    /// </summary>
    IEnumerator InitializeAsync()
    {
        int replayCount = (int)CT_MacroDefenseInfos.I[1].RepalyCount;

        if (replayCount != 0 && sslProcess.I.dataLocal.BattleCount >= replayCount)
        {
            // The dialog coroutine is started, not awaited, and the counter resets immediately.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MiniGame));
            sslProcess.I.dataLocal.BattleCount = 0;
        }

        yield return null;
    }

    /// <summary>
    /// Fills the same labels as Setting_New and starts the timeline. It also computes deck stats
    /// for both sides into locals and logs each arena result entry.
    /// </summary>
    void Setting()
    {
		var battledata = DB_Battle.GetBattle().GetBattleData
			((sslProcess.I.dataLocal.IsWinLose) ? SSL.BattleStatus.EndBattleWin : SSL.BattleStatus.EndBattleLose);

		if (battledata == null)
		{
			return;
		}

        // DeckStat is filled by ref: for the player's own deck with a null second argument, and
        // for the enemy from the battle data.
        DeckUtil.DeckStat myStat = default(DeckUtil.DeckStat);
        DeckUtil.GetDeckStats(ref myStat, null);

        DeckUtil.DeckStat enemyStat = default(DeckUtil.DeckStat);
        DeckUtil.GetDeckStatsByIDeck(ref enemyStat, battledata);

        var myHouseR = CT_HouseInfos.I[DB_Character.O.House.Value];

        if (myHouseR != null)
        {
            spritePlayerFamily.spriteName = myHouseR.HouseIcon;
        }

        if (myHouseR != null)
        {
            spritePlayerInfoFrame.spriteName = myHouseR.Encounter;
        }

        lblPlayerLv.text = string.Format("{0}", DB_Character.O.Level.Value);
        lblPlayerName.text = DB_User.O.NickName;

        var myRankData = DB_ArenaMyRank.I.GetMyArenaRankData();
        // A missing record or a rank of zero or below shows "-".
        if (myRankData == null || 0 >= myRankData.Rank)
        {
            lblPlayerRank.text = "-";
        }
        else
        {
            lblPlayerRank.text = string.Format(Localization.Get("layoutArenaEncounter0"), myRankData.Rank);
        }

        // A win count of zero formats as "-", so zero and unknown look the same.
        lblPlayerVictories.text = string.Format(Localization.Get("layoutArenaEncounter1"), 
            ((battledata.My_ArenaAfterWin) != 0) ? battledata.My_ArenaAfterWin.ToString() : "-");

        // 상대
        var theOtherHouseR = CT_HouseInfos.I[battledata.PVP_HouseID];

        if (theOtherHouseR != null)
        {
            spriteTheOtherFamily.spriteName = theOtherHouseR.HouseIcon;
        }

        if (theOtherHouseR != null)
        {
            spriteTheOtherInfoFrame.spriteName = theOtherHouseR.Encounter;
        }

        lblTheOtherLv.text = string.Format("{0}", battledata.PVP_Lv);
        lblTheOtherName.text = battledata.PVP_NickName;

        ArenaRankData theOtherArenaRankData = null;

        var theOtherMatchingList = DB_ArenaMatchingRank.I.GetArenaMatchingList();

        if (theOtherMatchingList != null)
        {
            // Linear search by GID where the first match wins; with no match the rank shows "-".
            foreach (var matchingData in theOtherMatchingList)
            {
                if (matchingData.GID == battledata.PVP_GID)
                {
                    theOtherArenaRankData = matchingData;
                    break;
                }
            }
        }

        lblTheOtherRank.text = string.Format(Localization.Get("layoutArenaEncounter0"), 
            ((theOtherArenaRankData != null) ? theOtherArenaRankData.Rank.ToString() : "-"));

        lblTheOtherVictories.text = string.Format(Localization.Get("layoutArenaEncounter1"), 
            ((battledata.PVP_ArenaAfterWin) != 0) ? battledata.PVP_ArenaAfterWin.ToString() : "-");

        // Casts LastRM to RM_EndBattle. "##,###0" groups digits, e.g. 12345 gives 12,345 and 0
        // gives 0.
        lblKarmaValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardKarma().ToString("##,###0");
        lblExpValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardExp().ToString("##,###0");
        lblFameValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardFame().ToString("##,###0");

        // Requires a matineeArenaResult on this object or a parent.
        var timeline = this.GetComponentInParent<matineeArenaResult>();
        StartCoroutine(timeline.ResultActive());

		// Logs one warning line per entry in arenaResultList.
		for (int i = 0; i < RM_EndBattle.arenaResultList.Count; i++) {
			string resultLog = string.Format("ViewType : {0} >> BATTLE : {1} >> WIN : {2} >> STRAIGHT : {3} >> SUM : {4} >> EFFECT : {5}",
				RM_EndBattle.arenaResultList [i].VIEWTYPE, RM_EndBattle.arenaResultList [i].BATTLE,
				RM_EndBattle.arenaResultList [i].WIN, RM_EndBattle.arenaResultList [i].STRAIGHT,
				RM_EndBattle.arenaResultList [i].SUM, RM_EndBattle.arenaResultList [i].EFFECT);
			Debug.LogWarning(resultLog);
		}
    }

    /// <summary>
    /// Same display as Setting, without the deck stats or result logging; with no battle result it
    /// logs a warning and leaves every label and sprite unchanged.
    /// </summary>
    void Setting_New()
    {
        var battledata = DB_Battle.GetBattle().GetBattleData(
            (sslProcess.I.dataLocal.IsWinLose) ? SSL.BattleStatus.EndBattleWin : SSL.BattleStatus.EndBattleLose);

        if (battledata == null)
        {
            Debug.LogWarning("[layoutArenaResult] 전투 데이터가 없습니다.");
            return;
        }

        var myHouseR = CT_HouseInfos.I[DB_Character.O.House.Value];

        if (myHouseR != null)
        {
            spritePlayerFamily.spriteName = myHouseR.HouseIcon;
        }

        if (myHouseR != null)
        {
            spritePlayerInfoFrame.spriteName = myHouseR.Encounter;
        }

        lblPlayerLv.text = string.Format("{0}", DB_Character.O.Level.Value);
        lblPlayerName.text = DB_User.O.NickName;

        var myRankData = DB_ArenaMyRank.I.GetMyArenaRankData();
        // A rank of zero or below shows "-" for the player, but the opponent's rank below prints
        // any found value as is.
        if (myRankData == null || 0 >= myRankData.Rank)
        {
            lblPlayerRank.text = "-";
        }
        else
        {
            lblPlayerRank.text = string.Format(Localization.Get("layoutArenaEncounter0"), myRankData.Rank);
        }

        // Both win counts use the same format key, and zero appears as "-".
        lblPlayerVictories.text = string.Format(Localization.Get("layoutArenaEncounter1"),
            ((battledata.My_ArenaAfterWin) != 0) ? battledata.My_ArenaAfterWin.ToString() : "-");

        // 상대
        var theOtherHouseR = CT_HouseInfos.I[battledata.PVP_HouseID];

        // The icon and frame are set together; an unknown house ID leaves both sprites unchanged.
        if (theOtherHouseR != null)
        {
            spriteTheOtherFamily.spriteName = theOtherHouseR.HouseIcon;
            spriteTheOtherInfoFrame.spriteName = theOtherHouseR.Encounter;
        }

        lblTheOtherLv.text = string.Format("{0}", battledata.PVP_Lv);
        lblTheOtherName.text = battledata.PVP_NickName;

        ArenaRankData theOtherArenaRankData = null;

        var theOtherMatchingList = DB_ArenaMatchingRank.I.GetArenaMatchingList();

        if (theOtherMatchingList != null)
        {
            foreach (var matchingData in theOtherMatchingList)
            {
                // Matches the opponent by PVP_GID in the matching list; the first hit ends the
                // search.
                if (matchingData.GID == battledata.PVP_GID)
                {
                    theOtherArenaRankData = matchingData;
                    break;
                }
            }
        }

        lblTheOtherRank.text = string.Format(Localization.Get("layoutArenaEncounter0"),
            ((theOtherArenaRankData != null) ? theOtherArenaRankData.Rank.ToString() : "-"));

        lblTheOtherVictories.text = string.Format(Localization.Get("layoutArenaEncounter1"),
            ((battledata.PVP_ArenaAfterWin) != 0) ? battledata.PVP_ArenaAfterWin.ToString() : "-");

        // The rewards come from the most recent end-battle response, not from battledata.
        lblKarmaValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardKarma().ToString("##,###0");
        lblExpValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardExp().ToString("##,###0");
        lblFameValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardFame().ToString("##,###0");

        // The timeline starts only after every label has been written.
        var timeline = this.GetComponentInParent<matineeArenaResult>();
        StartCoroutine(timeline.ResultActive());
    }

    /// <summary>
    /// Waits for the notice dialog to close, then allows all input again.
    /// </summary>
    IEnumerator NoticeDialog(string text, string okText, Action method,
        string titleText, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina)
    {
		yield return	StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(text, okText, method, titleText, npcType));
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    #region [이벤트 메세지]
    /// <summary>
    /// Confirm calls NetSend_FriendSend and cancel calls Cancel_RequestFriend; both paths re-enable
    /// KEY_EVENT clicks.
    /// </summary>
    public void MsgClickRequestFriend()
    {
        sslProcess.I.Sound.Play_Sound(100);

        var battledata = DB_Battle.GetBattle().GetBattleData
            ((sslProcess.I.dataLocal.IsWinLose) ? SSL.BattleStatus.EndBattleWin : SSL.BattleStatus.EndBattleLose);

        string str = string.Format(Localization.Get("layoutArenaResult2"), battledata.PVP_NickName);
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(str, Localization.Get("common0"), Localization.Get("common1"),
             NetSend_FriendSend, Cancel_RequestFriend, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Jena, false));
    }

    public void Cancel_RequestFriend()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    /// <summary>
    /// KEY_EVENT clicks come back only in the AskFriend success callback.
    /// </summary>
    public void NetSend_FriendSend()
    {
        var battledata = DB_Battle.GetBattle().GetBattleData
            ((sslProcess.I.dataLocal.IsWinLose) ? SSL.BattleStatus.EndBattleWin : SSL.BattleStatus.EndBattleLose);

        RM.AskFriend(battledata.PVP_GID).RequestSuccess(rm =>
        {
            sslProcess.I.Sound.Play_Sound(108);
            sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
        });
    }

    /// <summary>
    /// Buttons are disabled before the request, and ButtonEnable runs only in IEnumFriendInfoOk,
    /// which starts after a successful response.
    /// </summary>
    public void MsgClickRequestOtherInfo()
    {
        sslProcess.I.Sound.Play_Sound(100);
        ButtonDisable();
        var battledata = DB_Battle.GetBattle().GetBattleData
            ((sslProcess.I.dataLocal.IsWinLose) ? SSL.BattleStatus.EndBattleWin : SSL.BattleStatus.EndBattleLose);

        RM.GetTitleList(battledata.PVP_GID).RequestSuccess(rm4 =>
        {
            // The opponent's details are read from DB_User by GID once the title list request
            // succeeds.
            FriendDetailData fDetailData = DB_User.I[battledata.PVP_GID].GetFriendDetailData(true);
            StartCoroutine(IEnumFriendInfoOk(fDetailData));
        });
    }

    /// <summary>
    /// If the last dialog is not a unitDFriendInfo, Setting is skipped, but buttons and input are
    /// still restored.
    /// </summary>
    IEnumerator IEnumFriendInfoOk(FriendDetailData fDetailData)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.FriendInfo));
        var dialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        var friendInst = sslProcess.I.Layer.GetDialogAgent().Find(dialogID) as unitDFriendInfo;
        if (friendInst != null)
        {
            yield return StartCoroutine(friendInst.Setting(fDetailData));
        }

        ButtonEnable();
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    /// <summary>
    /// Clears IsReturnStage, sets ReturnStage to None, and switches to the Arena layout only after
    /// OutArenaDungeon succeeds; buttons stay disabled until then.
    /// </summary>
    public void MsgClickConfirm()
    {
        sslProcess.I.Sound.Play_Sound(100);
        ButtonDisable();

        sslProcess.I.dataLocal.IsReturnStage = false;
        sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;

        RM.OutArenaDungeon().RequestSuccess(rm =>
        {
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena);
        });
    }
    #endregion
}
