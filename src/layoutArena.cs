/*
 * Drives the arena lobby screen: it loads the player's arena standing, runs the AP counter and
 * charge timer, and starts matchmaking that ends in a switch to the encounter layout. Initialize
 * brings up the coin and main menu dialogs disabled, then InitializeSync loads bundles and waits
 * on chained server requests before StartSetting fills the labels and CheckAbusing runs.
 * StartSetting caches the arena, character and charger rows that the timer loop, button handlers
 * and AP purchase read later. A battle click runs ArenaMatchingSearch, then
 * NetSend_ArenaBattleEncounter, which loads the opponent's data before changing layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Dorvaria.Japan;

public class layoutArena : sslLayoutUnit
{
	[UnityEngine.SerializeField]	private UISprite sprFamilyFlag = null;
	[UnityEngine.SerializeField]	private UISprite sprFamilyMark = null;
	[UnityEngine.SerializeField]	private UITexture textureUserThumbnail = null;
	[UnityEngine.SerializeField]	private UILabel lblUserLv = null;
	[UnityEngine.SerializeField]	private UILabel lblUserName = null;
	[UnityEngine.SerializeField]	private UILabel lblUserWinCount = null;
	[UnityEngine.SerializeField]	private UILabel lbluserLoseCount = null;
	[UnityEngine.SerializeField]	private UILabel lblContinueWinCount = null;
	[UnityEngine.SerializeField]	private UILabel lblRanking = null;
	[UnityEngine.SerializeField]	private UILabel lblScore = null;
	[UnityEngine.SerializeField]	private UILabel lblSeasonInfo = null;
	[UnityEngine.SerializeField]	private UILabel lblSeasonEnd = null;
	[UnityEngine.SerializeField]	private UILabel lblRefreshInfo = null;
	[UnityEngine.SerializeField]	private UITexture texBackground = null;
	[UnityEngine.SerializeField]	private string texBackgroundName = string.Empty;

	[UnityEngine.SerializeField]	private UnityEngine.GameObject obBtnCharge = null;
	[UnityEngine.SerializeField]	private UnityEngine.GameObject obBtnBattle = null;
	[UnityEngine.SerializeField]	private UILabel labelFreeRideRestCount = null;
	[UnityEngine.SerializeField]	private UILabel labelFreeRideTotalCount = null;
	[UnityEngine.SerializeField]	private UILabel labelChargerTime = null;
	[UnityEngine.SerializeField]	private UnityEngine.GameObject obSearching = null;
	[UnityEngine.SerializeField]	private UILabel labelSearching = null;
	[UnityEngine.SerializeField]	private UnityEngine.GameObject obBtnSearchClose = null;
	
	[UnityEngine.SerializeField]	private string prefPlayerStatusKiName = null;
	[UnityEngine.SerializeField]	private UnityEngine.GameObject rootPlayerStatusKi = null;

	/// <summary>
	/// Set only by SetPlayerStatusKi; Shutdown releases and destroys its game object when it is
	/// non-null.
	/// </summary>
	protected ctrlPlayerStatusKi	scriptPSKi = null;
	protected unitDMainMenu			dialogMainMenu = null;
	/// <summary>
	/// Shutdown hides the dialog with this ID only when the ID is non-empty and the dialog agent
	/// can still find it.
	/// </summary>
	protected System.Guid			dialogMatchID = System.Guid.Empty;
	/// <summary>
	/// Set by ProcClickShowRanking from the dialog agent's last created ID.
	/// </summary>
	protected System.Guid			dialogRankingID = System.Guid.Empty;
	
	[UnityEngine.SerializeField]	private UnityEngine.GameObject layerDefaultNpc = null;

	/// <summary>
	/// Created disabled in Initialize and toggled by LayoutEnable and LayoutDisable together with
	/// the main menu dialog.
	/// </summary>
	protected unitDCoinCollection dialogCoin;
	/// <summary>
	/// Order matters: base initialization runs first, then both dialogs are created, then
	/// InitializeSync. Each dialog's callback resolves the instance through its creation Guid and
	/// disables it at once, so neither shows until LayoutEnable.
	/// </summary>
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		
		yield return StartCoroutine
		(
			sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.CoinCollection, ( System.Guid createGuid ) =>
			{
				this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDCoinCollection;
				if ( this.dialogCoin != null )
				{
					this.dialogCoin.DialogDisable();
					// Registers this layout's RefreshKiCost by name, so the coin dialog can
					// request a leader thumbnail reload.
					this.dialogCoin.SetLayoutUpdateFunc(this.gameObject, "RefreshKiCost");
				}
			},
			false )
		);

		yield return StartCoroutine
		(
			sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.MainMenu, ( System.Guid createGuid ) =>
			{
				this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDMainMenu;

				if ( this.dialogMainMenu != null )
				{
					this.dialogMainMenu.DialogDisable();
				}
			},
			false )
		);

		yield return StartCoroutine( this.InitializeSync() );
	}

	/// <summary>
	/// Dialogs are hidden first, the status panel is released and destroyed, and base shutdown runs
	/// last after all other releases have finished.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		if(null != this.dialogMainMenu)
		{
			this.dialogMainMenu.Hide();
		}

		if(null != this.dialogCoin)
		{
			this.dialogCoin.Hide();
		}

		if ( scriptPSKi != null )
		{
			yield return StartCoroutine( scriptPSKi.Release() );
			UnityEngine.Object.DestroyImmediate( this.scriptPSKi.gameObject, true );
			this.scriptPSKi = null;
		}

		if(System.Guid.Empty != this.dialogMatchID && null != sslProcess.I.Layer.GetDialogAgent().Find(this.dialogMatchID))
		{
			sslProcess.I.Layer.GetDialogAgent().Find(this.dialogMatchID).Hide();
		}

		ctrlLayerNpc scriptNpc = this.layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if ( scriptNpc != null )
		{
			// The NPC layer is reactivated before its controller's Release coroutine runs.
			this.layerDefaultNpc.SetActive( true );
			yield return StartCoroutine( scriptNpc.Release() );
		}
		
		yield return StartCoroutine( base.Shutdown() );
	}

	public override void LayoutEnable()
	{
		base.LayoutEnable();
		
		if(null != this.dialogMainMenu)
		{
			this.dialogMainMenu.DialogEnable();
		}

		if(null != this.dialogCoin)
		{
			this.dialogCoin.DialogEnable();
		}

		// Background music is restarted each time the layout becomes active.
		sslProcess.I.Sound.Play_SoundBG(6);
	}

	public override void LayoutDisable()
	{
		if(null != this.dialogMainMenu)
		{
			this.dialogMainMenu.DialogDisable();
		}

		if(null != this.dialogCoin)
		{
			this.dialogCoin.DialogDisable();
		}

		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();	
	}
    /// <summary>
    /// Cached by StartSetting; SetTimer, SetChargeButton, the battle click and the AP charge
    /// message read these rows, so they must not be used before StartSetting has run.
    /// </summary>
    private Dorvaria.Japan.DB_ArenaDungeon.Row _ArenaInfo;
    private Dorvaria.Japan.DB_Character.Row _Characterdata;
    private Dorvaria.Japan.Charger _chager;

    /// <summary>
    /// Filled lazily by MsgClick_ApCharge and reused by ApCharge.
    /// </summary>
    private Dorvaria.Japan.DB_Shop.Row _ApShopData;

    /// <summary>
    /// Refreshes the timer label, AP count and charge/battle buttons once per fixed update until
    /// the coroutine is stopped.
    /// </summary>
    private IEnumerator UpdateChargeTime()
    {
        while (true)
        {
            SetTimer();
            SetSoulStoneCount();
            SetChargeButton();
            yield return new UnityEngine.WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// The charger countdown is shown only while AP is below the free ticket cap; at or above the
    /// cap the label is hidden.
    /// </summary>
    private void SetTimer()
    {
        if (this._Characterdata.AP.Value < this._ArenaInfo.FreeTicketCount.Value)
        {
            this.labelChargerTime.gameObject.SetActive( true );
            this.labelChargerTime.text = this._chager.GetRamainTimeString();
		}
        else
        {
			this.labelChargerTime.gameObject.SetActive( false );
        }
    }
    private void SetSoulStoneCount()
    {
        this.labelFreeRideRestCount.text = this._Characterdata.AP.Value.ToString();
    }
    /// <summary>
    /// Shows the charge button in place of the battle button at zero or negative AP. Both buttons
    /// change only when the charge button's active state differs from the target, so a steady AP
    /// causes no repeated SetActive calls.
    /// </summary>
    private void SetChargeButton()
    {
        if (this._Characterdata.AP.Value <= 0)
        {
            if (obBtnCharge.activeSelf == false)
            {
                obBtnCharge.SetActive(true);
                obBtnBattle.SetActive(false);
            }
        }
        else
        {
            if (obBtnCharge.activeSelf == true)
            {
                obBtnCharge.SetActive(false);
                obBtnBattle.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Updates the AP label at once and starts a new UpdateChargeTime loop.
    /// </summary>
    public void RefreshCount()
    {
		SetSoulStoneCount();
		StartCoroutine(UpdateChargeTime());
    }
    /// <summary>
    /// The background material comes from the bundle loaded first. Loading the leader thumbnail
    /// bundle here lets StartSetting take the asset without a second load. The event state, arena
    /// rank info and "ApShop" shop list requests are chained, so the wait flag clears only after
    /// the third succeeds. StartSetting then reads the data those requests produced.
    /// </summary>
    private IEnumerator InitializeSync()
    {
        if(texBackground != null && !string.IsNullOrEmpty(texBackgroundName))
        {
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName));
			UnityEngine.Material matBackground = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Tex2DBack, texBackgroundName);
			if(matBackground != null && texBackground != null)
			{
				this.texBackground.material = matBackground;
				this.texBackground.mainTexture = matBackground.mainTexture;
			}
        }

		// The leader card comes from leader slot 0 of arena deck 0.
		CT_CardInfos.Row leaderCardR = CT_CardInfos.I[RO_Deck.GetArena(0).GetLeaderCard(0).CardID];
		if(leaderCardR != null)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, leaderCardR.IconThumbnail));
		}

		bool wait = true;
		RM.GetEventState(Dorvaria.Japan.DB_ArenaDungeon.O.Idx).RequestSuccess((RM_Base eventStatus) => 
		{ 
			RM.GetArenaRankInfo().RequestSuccess((RM_Base get) =>
			{
				RM.GetShopList("ApShop").RequestSuccess((RM_Base rm1) => 
					{
						wait = false;
					});
			});
		});
		while (wait == true) yield return new UnityEngine.WaitForFixedUpdate();

        yield return StartCoroutine( StartSetting() );
		CheckAbusing();
	}

	/// <summary>
	/// Counts a stored arena entry as a loss. The local arena log is compared with "Type,Name,1"
	/// built from the current rank info. On a match, for example LoseCount 3 and WinComboCount 5,
	/// the row becomes 4 and 0 and is sent with the current point count. After success the labels
	/// are updated and the log is rewritten with a trailing 0, so the same entry is not counted
	/// again.
	/// </summary>
	void CheckAbusing()
	{
		// Both the rank info and the player's own rank row are needed to build the key and adjust
		// the record.
		if ( DB_ArenaRankInfo.O==null )					return;
		if ( DB_ArenaMyRank.O==null )					return;

		string arenaLog = LocalDataManager.I.GetArenaLog();
		string itemStr = string.Format("{0},{1},{2}", DB_ArenaRankInfo.O.Type, DB_ArenaRankInfo.O.Name, 1);
		if(arenaLog.Equals(itemStr))
		{
			DB_ArenaRank.Row myRank = DB_ArenaMyRank.O;
			myRank.Attribute.LoseCount += 1;
			myRank.Attribute.WinComboCount = 0;

			RM.SetArenaPoint(myRank.Count, myRank.Attribute.ToString()).RequestSuccess((RM_Base rm) =>
			{						
				this.lblUserWinCount.text = myRank.Attribute.WinCount.ToString();
				this.lbluserLoseCount.text = myRank.Attribute.LoseCount.ToString();
				this.lblContinueWinCount.text = myRank.Attribute.WinComboCount.ToString();
				string itemStr2 = string.Format("{0},{1},{2}", DB_ArenaRankInfo.O.Type, DB_ArenaRankInfo.O.Name, 0);
				LocalDataManager.I.SetArenaLog(itemStr2);
			});
		}
	}

	/// <summary>
	/// Instantiates the named prefab as a child of the status root and starts restoring its
	/// ctrlPlayerStatusKi. Nothing happens when the root or prefab name is missing or the prefab is
	/// not found.
	/// </summary>
	private void SetPlayerStatusKi()
	{
		if ( rootPlayerStatusKi != null
		&& !string.IsNullOrEmpty(prefPlayerStatusKiName) )
		{
			UnityEngine.GameObject pref = sslProcess.I.Resources.GetResPrefabControl( prefPlayerStatusKiName );
			if ( pref != null )
			{
				UnityEngine.GameObject ob = NGUITools.AddChild( rootPlayerStatusKi, pref );
				if ( ob != null )
				{
					this.scriptPSKi = ob.GetComponent<ctrlPlayerStatusKi>();
					if ( this.scriptPSKi != null )
					{
						StartCoroutine( this.scriptPSKi.Restore() );
					}
				}
			}
		}
	}
    
	/// <summary>
	/// Runs after InitializeSync has loaded the leader thumbnail bundle, so the material can be
	/// read here without loading. Ends by starting the AP refresh loop and hiding the searching
	/// panel.
	/// </summary>
	private IEnumerator StartSetting()
	{
		_ArenaInfo = DB_ArenaDungeon.O;
        _Characterdata = DB_Character.O;
        // Only the charger at index 2 is used for the countdown text.
        _chager = DB_Character.I._Cahrgers[2];

		CT_HouseInfos.Row houseInfoR = CT_HouseInfos.I[_Characterdata.House.Value];
		// Both sprites are left unchanged when the house row is missing.
		if(houseInfoR != null)	sprFamilyFlag.spriteName = houseInfoR.LobyFlag;
		if(houseInfoR != null)	sprFamilyMark.spriteName = houseInfoR.HouseIcon;

		CT_CardInfos.Row leaderCardR = CT_CardInfos.I[RO_Deck.GetArena(0).GetLeaderCard(0).CardID];
		if(leaderCardR != null)
		{
			UnityEngine.Material mat = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.CardPng, leaderCardR.IconThumbnail);
			if(mat != null)
			{
				this.textureUserThumbnail.material = mat;
				this.textureUserThumbnail.mainTexture = mat.mainTexture;
			}
		}
	
        lblUserLv.text = _Characterdata.Level.Value;
        lblUserName.text = DB_User.O.NickName;

		// Without a rank row, the rank and score show "-" and the win, loss and streak counts show
		// "0".
		DB_ArenaRank.Row MyRank = DB_ArenaMyRank.O;
		if(MyRank != null)
		{
			lblRanking.text = MyRank.Rank.ToString();
			lblScore.text = MyRank.Count.ToString();

			lblUserWinCount.text = MyRank.Attribute.WinCount.ToString();
			lbluserLoseCount.text = MyRank.Attribute.LoseCount.ToString();
			lblContinueWinCount.text = MyRank.Attribute.WinComboCount.ToString();
		}
		else
		{
			lblRanking.text = "-";
			lblScore.text = "-";

			lblUserWinCount.text = "0";;
			lbluserLoseCount.text = "0";
			lblContinueWinCount.text = "0";
		}
		
		DB_ArenaRankInfo.Row arenaRankInfoR = DB_ArenaRankInfo.O;
		if(arenaRankInfoR == null)
		{
			lblSeasonInfo.text = Localization.Get("PE0918");
			lblRefreshInfo.text = Localization.Get("PE0919");
			lblSeasonEnd.text = Localization.Get("PE0919");
		}
		else
		{
			// Both dates are milliseconds since the Unix epoch, shifted by a UTC offset in
			// milliseconds. For example, Date_Start 86,400,000 gives 1970-01-02 00:00, and an
			// offset of 3,600,000 moves it to 01:00.
			System.DateTime Unix = new System.DateTime(1970, 1, 1, 0, 0, 0);
			System.DateTime st = Unix.AddMilliseconds(arenaRankInfoR.Date_Start);
			System.DateTime StartTime = st.AddMilliseconds(DB_Result.I.UtcOffset);
			
			System.DateTime et = Unix.AddMilliseconds(arenaRankInfoR.Date_End);
			System.DateTime EndTime = et.AddMilliseconds(DB_Result.I.UtcOffset);

			lblSeasonInfo.text = arenaRankInfoR.Attribute.Attr.Name;
			// Date_End is the ranking's refresh and Date_Start the season's end.
			lblRefreshInfo.text = EndTime.ToString( Localization.Get("ctrlMessengerList_Item12") );
			lblSeasonEnd.text = StartTime.ToString( Localization.Get("ctrlMessengerList_Item12") );
		}	
		
		labelFreeRideTotalCount.text =  _ArenaInfo.FreeTicketCount.ToString();
		// Starts the UpdateChargeTime loop that keeps the AP count, timer and buttons current.
		RefreshCount();
		obSearching.SetActive(false);

		yield return null;
    }

    /// <summary>
    /// Waits for the dialog agent's notice to finish, then re-enables all input.
    /// </summary>
    private IEnumerator NoticeDialog(string text, string okText, System.Action method, string titleText, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(text, okText, method, titleText, npcType));
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Without current rank info a notice is shown; otherwise the layout switches to the reward
    /// info screen.
    /// </summary>
    public void MsgClickSeasonReward()
    {
        sslProcess.I.Sound.Play_Sound(100);
        if (DB_ArenaRankInfo.O == null)
        {
            StartCoroutine(NoticeDialog(Localization.Get("PE0856"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        }
        else
        {
            sslProcess.I.Layer.Change(SSL.eLayOutInst.ArenaRewardInfo, true);
        }
    }

    /// <summary>
    /// Loads the top list, the player's own rank and the nearby list in sequence. It then collects
    /// member IDs from the other-rank table first and the top-rank table second; the list keeps
    /// duplicates. User data is fetched for those IDs before the popup opens, and nothing opens
    /// when both tables are empty.
    /// </summary>
    public void MsgClickShowRanking()
    {
        sslProcess.I.Sound.Play_Sound(100);
        List<long> RankUserMID = new List<long>();
        RM.GetArenaTopRankList().RequestSuccess((RM_Base rm1) =>
        {
            RM.GetArenaMyRank().RequestSuccess((RM_Base rm2) =>
            {
                RM.GetArenaMyRankList().RequestSuccess((RM_Base rm3) =>
                {
                    var i = DB_ArenaOtherRank.I.GetEnumerator();
                    while (i.MoveNext())
                    {
                        RankUserMID.Add(((DB_ArenaRank.Row)i.Current.Value).MID);
                    }

                    var j = DB_ArenaTopRank.I.GetEnumerator();
                    while (j.MoveNext())
                    {
                        RankUserMID.Add(((DB_ArenaRank.Row)j.Current.Value).MID);
                    }

                    if (RankUserMID.Count > 0)
                    {
                        RM.GetUsers(RankUserMID.ToArray()).RequestSuccess((RM_Base rm) =>
                        {
                            StartCoroutine(ProcClickShowRanking());
                        });
                    }
                });
            });
        });

    }
	/// <summary>
	/// The dialog is shown without a creation callback, so its instance is found through the
	/// agent's last created ID.
	/// </summary>
	private IEnumerator ProcClickShowRanking()
    {
		yield return StartCoroutine
        (
			sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.RankingPopup, null, false )
		);
		
		this.dialogRankingID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDRankingPopup dialog = sslProcess.I.Layer.GetDialogAgent().Find(this.dialogRankingID) as unitDRankingPopup;
		if ( null != dialog )
		{
			dialog.SetLastRandkAndCurrentPage();
			dialog.DialogEnable();
		}
		
		yield return null;
    }

	public void MsgClickGuidePopup()
	{
		if(this.isInputSignal == true)
		{
			sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
		}
	}

	/// <summary>
	/// Called by name from the coin dialog, which registers it in Initialize.
	/// </summary>
	public void RefreshKiCost()
	{
		StartCoroutine( RefreshThumbnail() );
	}

	/// <summary>
	/// Loads the leader card's thumbnail bundle and applies its material; the texture is left
	/// unchanged when the card row or material is missing.
	/// </summary>
	private System.Collections.IEnumerator RefreshThumbnail()
	{
		CT_CardInfos.Row leaderCardR = CT_CardInfos.I[RO_Deck.GetArena(0).GetLeaderCard(0).CardID];
		if(leaderCardR != null)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, leaderCardR.IconThumbnail));
			UnityEngine.Material mat = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.CardPng, leaderCardR.IconThumbnail);
			if(mat != null)
			{
				this.textureUserThumbnail.material = mat;
				this.textureUserThumbnail.mainTexture = mat.mainTexture;
			}
		}
		
		yield return null;
	}

    /// <summary>
    /// Zero AP returns without a message. Players below level 10 get a notice instead of a search.
    /// </summary>
    public void MsgClick_BattleArena()
    {
        sslProcess.I.Sound.Play_Sound(100);
        if (this._Characterdata.AP.Value <= 0)
        {
            return;
        }
		else if(this._Characterdata.Level.Value < 10)
		{
            StartCoroutine(NoticeDialog(Localization.Get("layoutArena0"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            return;
		}
        StartCoroutine(ArenaMatchingSearch());
    }

    /// <summary>
    /// The three-second countdown runs first, and the enemy list is requested only after it ends.
    /// The wait flag clears on a successful reply, whether empty or not.
    /// </summary>
    public IEnumerator ArenaMatchingSearch()
    {
		yield return StartCoroutine(ActiveSearching());
		
		bool bListRequsting = true;
		bool bNoEnemy = false;
        RM.GetArenaEnemys().RequestSuccess((RM_Base rm1) =>
        {
            // An empty list shows a notice and ends the search without requesting a battle.
            if (rm1.Count <= 0)
            {
                StartCoroutine(NoticeDialog(Localization.Get("PE0857"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
                bNoEnemy = true;
            }
            bListRequsting = false;
        }, false);
        while (bListRequsting == true) yield return new UnityEngine.WaitForEndOfFrame();
        if (bNoEnemy)
        {
            obSearching.SetActive(false);
            yield break;
        }

        // Each row of the matching table overwrites the ID, so the last row enumerated becomes the
        // opponent. If the table is empty, 0 is passed on.
        long MatchUserMID = 0;
        var j = DB_ArenaMatchingRank.I.GetEnumerator();
        while (j.MoveNext())
        {
            MatchUserMID = ((DB_ArenaRank.Row)j.Current.Value).MID;
        }

        StartCoroutine(NetSend_ArenaBattleEncounter(MatchUserMID));

		yield return null;
    }

	/// <summary>
	/// Enters the arena dungeon against gid, then waits until the battle data arrives or the entry
	/// fails. After that, the opponent's character, user, title list and deck list are requested in
	/// order, using the battle's ID. Finally the cards are requested using ten IDs from the
	/// opponent's arena deck: elemental, artifact, four main and four sub. The layout changes to
	/// the encounter screen only after the last of these succeeds.
	/// </summary>
	public IEnumerator NetSend_ArenaBattleEncounter(long gid)
	{
		bool ReqBatttle = false;
		bool bEnterFailed = false;
		CT_LandmarkInfos.Row  landmarkInfo = CT_LandmarkInfos.I[_ArenaInfo.LandMarkID];
		RM.InDungeon("Arena", (int)_ArenaInfo.DungeonID, gid).Request(rm =>
		{
			// A non-zero result code marks the entry as failed, which ends the wait loop below.
			int result = rm.Method.ResultCode;
			if (0 != result)
			{
				bEnterFailed = true;
				return;
			}
			// The current dungeon and landmark are recorded before the battle request.
			sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[_ArenaInfo.DungeonID];
			sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[_ArenaInfo.LandMarkID];
			
			RM.GetBattle().RequestSuccess((RM_Base rm2) =>
			{		
				ReqBatttle = true;
			});
		}, false);
		while(!ReqBatttle && !bEnterFailed) yield return new UnityEngine.WaitForEndOfFrame();
		if (bEnterFailed)
		{
			// On failure the searching panel is hidden and key input is allowed again.
			obSearching.SetActive(false);
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
			yield break;
		}

		DB_Battle.Row Battle = DB_Battle.GetBattle();

		bool bRequesting = true;
		RM.GetCharacter(Battle.ID).RequestSuccess((RM_Base rm)=> 
		{
			RM.GetUser(Battle.ID).RequestSuccess((RM_Base rm2)=> 
			{
				RM.GetTitleList(Battle.ID).RequestSuccess((RM_Base rm3)=> 
				{
					RM.GetDeckList(Battle.ID).RequestSuccess((RM_Base rm4)=> 
					{
						RO_Deck arenaDeck = RO_Deck.GetArena(Battle.ID);
						RM.GetCard( Battle.ID, 
									(long)arenaDeck.Attribute.Elemental, 
									(long)arenaDeck.Attribute.Artifact, 
									(long)arenaDeck.Attribute.Main1,
									(long)arenaDeck.Attribute.Main2,
									(long)arenaDeck.Attribute.Main3,
									(long)arenaDeck.Attribute.Main4,
									(long)arenaDeck.Attribute.Sub1,
									(long)arenaDeck.Attribute.Sub2,
									(long)arenaDeck.Attribute.Sub3,
									(long)arenaDeck.Attribute.Sub4).RequestSuccess((RM_Base rm5)=> 
						{
							bRequesting = false;
						}, false);
					}, false);
				}, false);
			}, false);
		}, false);
	
		while (bRequesting == true) yield return new UnityEngine.WaitForEndOfFrame();
		
		
		sslProcess.I.Layer.Change(SSL.eLayOutInst.ArenaEncounter);
	}

    public void MsgClick_BattleCancel()
    {
        obSearching.SetActive(false);
        // Stopping all coroutines also stops the UpdateChargeTime loop, so RefreshCount starts it
        // again here.
        StopAllCoroutines();
        RefreshCount();
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    /// <summary>
    /// Shows the searching panel and its close button, then counts down. The label shows 3, 2 and 1
    /// for one second each: Count goes 3 to 2, 2 to 1, then 1 to 0 and the loop breaks. The close
    /// button is hidden once the final searching text appears.
    /// </summary>
    IEnumerator ActiveSearching()
    {
        obBtnSearchClose.SetActive(true);
		obSearching.SetActive(true);

        int Count = 3;
        while (true)
        {
            labelSearching.text = Localization.Get("ARENA_Popup02") + Count.ToString();
            Count -= 1;
            yield return new UnityEngine.WaitForSeconds(1.0f);
            if (Count <= 0) break;
        }
        labelSearching.text = Localization.Get("ARENA_Popup03");
        obBtnSearchClose.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Takes the last row of the AP shop table on first use. The confirm text shows the price of
    /// that row's first payment entry and the free ticket cap. Confirming calls ApCharge;
    /// cancelling re-enables all input.
    /// </summary>
    public void MsgClick_ApCharge()
    {
        sslProcess.I.Sound.Play_Sound(100);
        sslDialogAgent D = sslProcess.I.Layer.GetDialogAgent();

        if (_ApShopData == null)
        {
            var i = DB_APShop.I.GetEnumerator();
            while (i.MoveNext())
            {
                _ApShopData = (DB_Shop.Row)i.Current.Value;
            }
        }
        string conditionMsg = string.Format(Localization.Get("ARENA_Popup01"), _ApShopData.Attribute.Pays[0].Price, _ArenaInfo.FreeTicketCount);
        StartCoroutine(D.ConfirmDialog(conditionMsg, Localization.Get("PE0451"), Localization.Get("PE0041"), ApCharge, sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common20"), SSL.eNpcPopupT.NpcPopup_Khali, false));
    }

    /// <summary>
    /// Buys the cached AP shop item, then plays a sound and re-enables all input on success.
    /// </summary>
    public void ApCharge()
    {
        RM.BuyPointItem(8, _ApShopData.Idx).RequestSuccess((RM_Base rm) =>
        {
            sslProcess.I.Sound.Play_Sound(108);
            sslProcess.I.GetInput.SetClickAllowAll();
        });
    }
}
