/*
 * Drives the pre-battle encounter screen of a daily dungeon, where the player's leader deck faces
 * the enemy leader. Initialize chains server requests for the opponent's user, character, deck
 * list and arena cards, and waits until the last one succeeds. It then loads the dungeon
 * background and both characters' encounter art, builds the Ki status panel, fills the stat labels
 * and starts the intro matinee. Button handlers then start a battle (after a Ki check), change the
 * leader deck, skip the fight for a currency price, or leave the dungeon. _currMyDeckNum is the
 * deck index that the summary labels, the Ki check and the assistant popup all read, so every
 * handler that changes the leader deck updates it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Table;
using static Table.Enumerations;
using UnityEngine;

using Stats = DeckUtil.DeckStat;

public class layoutDailyDungeonEncounter : sslLayoutUnit
{
	public string prefPlayerStatusKiName = string.Empty;
	public UILabel myInput_Atk;
	public UILabel myInput_Hp;
	public UILabel myInput_Lv;
	public UILabel myInput_Name;
	public UISprite myInputIcon_House;
	public UILabel otherInput_Atk;
	public UILabel otherInput_Hp;
	public UILabel otherInput_Lv;
	public UILabel otherInput_Name;
	public UISprite otherInputIcon_House;
	public GameObject myCharacter;
	public GameObject otherCharacter;
	public UISprite myFamilyInfoBox;
	public UISprite otherFamilyInfoBox;
	public UITexture background;
	public GameObject rootPlayerStatusKi;
    [SerializeField]
    private UISprite    sprPlayerHolyIcon;
    [SerializeField]
    private UILabel     lblQuickDeckNum;
    [SerializeField]
    private UILabel     lblQuickDeckCost;
    protected ctrlPlayerStatusKi    scriptPSKi;
    private int _currMyDeckNum = -1;
    /// <summary>
    /// Labels for each purchase currency, indexed by the integer value of BuyType in MsgBattlePass,
    /// so that enum's values must stay within the seven entries. The array is built when the
    /// instance is created, which means Localization must already be loaded by then.
    /// </summary>
    protected string[] strBuyType = new string[]
    {
                Localization.Get("unitDItemBuyPopup0"),
                Localization.Get("unitDItemBuyPopup1"),
                Localization.Get("unitDItemBuyPopup2"),
                Localization.Get("unitDItemBuyPopup3"),
                Localization.Get("unitDItemBuyPopup4"),
                Localization.Get("unitDItemBuyPopup5"),
                Localization.Get("unitDItemBuyPopup6")
    };

	public override IEnumerator Initialize()
	{
		// The base layout must finish initialising first, because LoadBundle and GetBundleAsset
		// are used later in this method.
		yield return StartCoroutine(base.Initialize());

		{
			DB_Battle.Row battleData = DB_Battle.GetBattle();

			// Cleared only by the innermost success callback, after the user, character, deck list
			// and arena cards have all been fetched in order.
			bool Requesting = true;

			RM.GetUser(battleData.ID)
				.RequestSuccess(rm =>
				RM.GetCharacter(battleData.ID)
				.RequestSuccess(rm1 =>
				RM.GetDeckList(battleData.ID)
				.RequestSuccess(rm2 =>
				{
					// The arena deck can only be read after GetDeckList succeeds. Its ten card IDs
					// (elemental, artifact, four main and four sub) are then requested in a single
					// call.
					RO_Deck arena = RO_Deck.GetArena(battleData.ID);
					RM.GetCard(battleData.ID, new long[]
                    {
                        arena.Attribute.Elemental,
                        arena.Attribute.Artifact,
                        arena.Attribute.Main1,
                        arena.Attribute.Main2,
                        arena.Attribute.Main3,
                        arena.Attribute.Main4,
                        arena.Attribute.Sub1,
                        arena.Attribute.Sub2,
                        arena.Attribute.Sub3,
                        arena.Attribute.Sub4
                    })
					.RequestSuccess(rm5 =>
					{
						Requesting = false;
					});
				})));

			// Polls once per frame until the final request callback fires. Nothing else ends this
			// loop, so initialisation stays here until that callback runs.
			while (Requesting)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		CT_DungeonInfos.Row dungeonInfo = sslProcess.I.dataLocal.current_Dungeon;

		// The bundle has to be loaded before GetBundleAsset can return the material. A null
		// material leaves the background as it was.
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage, true));

		Material matBack = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage, true);

		if (matBack != null)
		{
			background.material = matBack;
			background.mainTexture = matBack.mainTexture;
		}
		var shaderBlur = background.GetComponent<ShaderImageBlurCode>();
		if (shaderBlur != null)
		{
			// Sets the background blur to fixed parameters, and only when a ShaderImageBlurCode
			// component is attached.
			shaderBlur.SetProcess(0.0f, 0.1f);
		}

		{
			BattleData batttleData = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);

			// The enemy's art comes from the card in the enemy deck slot given by
			// PVP_LeaderDeckSlotNum of the battle in progress.
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[batttleData.Deck_EnemyPlayer[batttleData.PVP_LeaderDeckSlotNum].CardID];

			if (cardInfo != null){
				yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfo.EncounterImage, true));

				Material matOther = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.EncounterImage, true);

				if (matOther != null)
				{
					// Renderer.material returns this renderer's own material instance, so changing
					// its texture does not affect other objects that share the source material.
					Material matEnemy = otherCharacter.GetComponent<Renderer>().material;
					matEnemy.mainTexture = matOther.mainTexture;
				}
			}
		}

		yield return StartCoroutine(SetMyCard());

        // The Ki status panel is optional: it is built only when a parent object and a prefab name
        // are both set, and each later null check skips the step that follows it.
        if (rootPlayerStatusKi != null && !string.IsNullOrEmpty(prefPlayerStatusKiName))
        {
            GameObject controlPSKi = sslProcess.I.Resources.GetResPrefabControl(prefPlayerStatusKiName);

            if (controlPSKi != null)
            {
                GameObject InstPSKi = NGUITools.AddChild(rootPlayerStatusKi, controlPSKi);

                if (InstPSKi != null)
                {
                    scriptPSKi = InstPSKi.GetComponent<ctrlPlayerStatusKi>();
                    if (scriptPSKi != null)
                    {
                        yield return StartCoroutine(scriptPSKi.Restore());
                    }
                }
            }
        }        

        // The leader deck's ID is used as the deck index for the quick-deck label, the cost sum
        // and the Ki check.
        _currMyDeckNum = (int)RO_Deck.GetLeader().ID;
        // Started without waiting, because the holy icon and cost labels do not have to be ready
        // before Setting_New.
        StartCoroutine(UpdateHolyStatInfos());

        yield return StartCoroutine(Setting_New());
	}

	public override IEnumerator Shutdown()
	{
        // The Ki panel is released and destroyed before the base shutdown, reversing the order in
        // which Initialize created it.
        if (scriptPSKi != null)
        {
            yield return StartCoroutine(scriptPSKi.Release());
            GameObject.DestroyImmediate(scriptPSKi.gameObject, true);
        }

		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG(9);

		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
        base.LayoutDisable();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

		ctrlRenderQueuePack _handlerRenderQueuePack = this.gameObject.GetComponent<ctrlRenderQueuePack>();
		if (null != _handlerRenderQueuePack)
		{
			if (_handlerRenderQueuePack.RenderQueue != null)
			{
				foreach(ctrlRenderQueue _obj in _handlerRenderQueuePack.RenderQueue)
				{
					if (null == _obj || null == _obj.gameObject)
						continue;

					Renderer _renderer = this.GetComponent<Renderer>();
					if (_renderer == null || _renderer.materials == null)
						continue;

					foreach (Material _mat in _renderer.materials)
					{
						_mat.mainTexture = null;
					}
				}
			}
		}

		// Clears the background's texture and material references before dropping the field, so
		// the destroyed layout no longer holds the bundle assets.
		if (null != background)
		{
			background.mainTexture = null;
			background.material = null;
			background = null;
		}
	}

	// 배치받아 대기
	public IEnumerator Setting()
	{
		SetMyInformation();
		SetOtherInformation();

		matineeDailyDungeonEncounter scriptMatinee = GetComponentInParent<matineeDailyDungeonEncounter>();
		StartCoroutine(scriptMatinee.DailyDungeonActive());

		yield return null;
	}

	/// <summary>
	/// Fills the same labels as SetMyInformation and SetOtherInformation inline, then starts the
	/// matinee's active phase. This is the variant Initialize waits on.
	/// </summary>
	public IEnumerator Setting_New()
	{
		Stats myDeckStats = new Stats();

        // A null second argument is passed to GetDeckStats, and the ATK and HP it returns are
        // shown with thousands separators (N0).
        DeckUtil.GetDeckStats(ref myDeckStats, null);

		myInput_Atk.text = string.Format("{0:N0}", myDeckStats._ATK);
        myInput_Hp.text = string.Format("{0:N0}", myDeckStats._HP);

        myInput_Lv.text = string.Format("{0}", DB_Character.O.Level.Value);
        myInput_Name.text = DB_User.O.NickName;

        SetHouseFlag((int)DB_Character.O.House.Value, myFamilyInfoBox, false);
        SetHouseFlag((int)DB_Character.O.House.Value, myInputIcon_House, true);

        BattleData batttleData = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);

		Stats enemyDeckStats = new Stats();
        DeckUtil.GetDeckStatsByIDeck(ref enemyDeckStats, batttleData);

		otherInput_Atk.text = string.Format("{0:N0}", enemyDeckStats._ATK);
		// A total monster HP of zero or less falls back to the HP summed from the enemy deck.
		// Otherwise the battle's stored total is shown, for example 12,500 when PVP_TotalMonsterHP
		// is 12500.
		if (batttleData.PVP_TotalMonsterHP <= 0)
		{
			otherInput_Hp.text = string.Format("{0:N0}", enemyDeckStats._HP);
		}
		else
		{
			otherInput_Hp.text = string.Format("{0:N0}", batttleData.PVP_TotalMonsterHP);
		}
        otherInput_Lv.text = string.Format("{0}", batttleData.PVP_Lv);
		otherInput_Name.text = batttleData.PVP_NickName;

        SetHouseFlag(batttleData.PVP_HouseID, otherFamilyInfoBox, false);
        SetHouseFlag(batttleData.PVP_HouseID, otherInputIcon_House, true);

        // GetComponentInParent is not null-checked, so this layout has to sit under a
        // matineeDailyDungeonEncounter.
        matineeDailyDungeonEncounter scriptMatinee = GetComponentInParent<matineeDailyDungeonEncounter>();
		StartCoroutine(scriptMatinee.DailyDungeonActive());

		yield return null;
	}


    /// <summary>
    /// Refreshes the player's ATK, HP, level, nickname and house images. UpdateMyCard calls it
    /// again after the leader deck changes.
    /// </summary>
    private void SetMyInformation()
    {
		Stats myDeckStats = new Stats();

        DeckUtil.GetDeckStats(ref myDeckStats, null);

        myInput_Atk.text = string.Format("{0:N0}", myDeckStats._ATK);
        myInput_Hp.text  = string.Format("{0:N0}", myDeckStats._HP);

		myInput_Lv.text = string.Format("{0}", DB_Character.O.Level.Value);
		myInput_Name.text = DB_User.O.NickName;

		SetHouseFlag((int)DB_Character.O.House.Value, myFamilyInfoBox, false);
		SetHouseFlag((int)DB_Character.O.House.Value, myInputIcon_House, true);
    }

    private void SetOtherInformation()
    {
        BattleData batttleData = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);

		Stats myDeckStats = new Stats();

        DeckUtil.GetDeckStatsByIDeck(ref myDeckStats, batttleData);

        otherInput_Atk.text = string.Format("{0:N0}", myDeckStats._ATK);
		// Unlike Setting_New, the fallback to deck HP here applies only when the total is exactly
		// zero.
		if (batttleData.PVP_TotalMonsterHP == 0)
		{
			otherInput_Hp.text = string.Format("{0:N0}", myDeckStats._HP);
		}
		else
		{
			otherInput_Hp.text = string.Format("{0:N0}", batttleData.PVP_TotalMonsterHP);
		}

        otherInput_Lv.text = string.Format("{0}", batttleData.PVP_Lv);
        otherInput_Name.text = batttleData.PVP_NickName;

        SetHouseFlag(batttleData.PVP_HouseID, otherFamilyInfoBox, false);
        SetHouseFlag(batttleData.PVP_HouseID, otherInputIcon_House, true);
    }

    /// <summary>
    /// For the family info box (false), only the sprite name is set to the house's Encounter entry,
    /// using the sprite's current atlas. For the small icon (true), the atlas is swapped to the
    /// shared icon atlas from the layer's bundles and the HouseIcon entry is used.
    /// </summary>
    private void SetHouseFlag(int houseId, UISprite obj, bool isUseBundleResource)
    {
        CT_HouseInfos.Row houseInfo = CT_HouseInfos.I[houseId];

        UISprite sprite = obj.GetComponent<UISprite>();
        if(!isUseBundleResource){
            sprite.spriteName = houseInfo.Encounter;
        }
        else{
            sprite.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
            sprite.spriteName = houseInfo.HouseIcon;
        }
    }

    /// <summary>
    /// Loads the encounter image of the current leader deck's leader card and puts its texture on
    /// the player character's material. Nothing changes if the card row or the material is missing.
    /// </summary>
    private IEnumerator SetMyCard()
    {
        CT_CardInfos.Row cardInfo = CT_CardInfos.I[(long)RO_Deck.GetLeader().GetLeaderCard().CardID];

        if (cardInfo != null)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfo.EncounterImage, true));

            Material matCard = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.EncounterImage, true);

            if (matCard != null)
            {
                Material matPlayer = myCharacter.GetComponent<Renderer>().material;
				matPlayer.mainTexture = null; 
                matPlayer.mainTexture = matCard.mainTexture;
            }
        }
    }

    /// <summary>
    /// Input is locked with the network loading indicator while the quick deck dialog is shown and
    /// set up. The dialog is given this object and the method name MsgCloseQuickDeckDlg, so
    /// renaming that method would break the close notification. Key-event clicks are re-enabled at
    /// the end.
    /// </summary>
    private IEnumerator OpenQuickDeckSelect()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.QuickDeckSelect, null, false));

        System.Guid dlgID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        unitDQuickDeckSelect dlgQDS = sslProcess.I.Layer.GetDialogAgent().Find(dlgID) as unitDQuickDeckSelect;

        if (null != dlgQDS)
        {
            yield return StartCoroutine(dlgQDS.SetQuickDeckSelectPopup(this.gameObject, "MsgCloseQuickDeckDlg"));
        }

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
        sslProcess.I.GetInput.SetClickAllow(true,sslInputManager.KEY_EVENT);
    }

    /// <summary>
    /// Reloads the leader card art and refreshes the player's stat labels while the dialog agent is
    /// locked, then unlocks it.
    /// </summary>
    private IEnumerator UpdateMyCard()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network));

        yield return StartCoroutine(SetMyCard());
        SetMyInformation();

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
    }

    /// <summary>
    /// Shows a notice dialog with a default title key when none is given. After a 0.25 second
    /// pause, all clicks are allowed again.
    /// </summary>
    private IEnumerator NoticeDialog(string text, string okText, Action method, string titleText = null, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina)
    {
        if (titleText == null)
            titleText = Localization.Get("common8");
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(text, okText, method, titleText, npcType));
        yield return new WaitForSeconds(0.25f);

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Recomputes the holy icon, deck number and total cost for the deck at _currMyDeckNum. Slots 0
    /// through 9 are cast to DeckSlotNum, and every slot whose inventory item and card row are
    /// found adds its Cost to the total. Only the card in ElementalSlot decides the holy mark. With
    /// no such card, the icon atlas and sprite name are cleared.
    /// </summary>
    private IEnumerator UpdateHolyStatInfos()
    {
        var dicCurrentDeckCards = RO_Deck.GetDeck(_currMyDeckNum).GetInventorys();

        CT_HolyInfos.Row myElemHolyInfosR = null;
        int totalCost = 0;

        if (dicCurrentDeckCards != null)
        {
            for(int i=0; i<=9; i++)
            {
                if(dicCurrentDeckCards.ContainsKey((SSL.DeckSlotNum)i))
                {
                    InventoryData invenData = RO_Card.GetInventory(dicCurrentDeckCards[(SSL.DeckSlotNum)i].Idx, DB_Account.I.MID);

                    if (invenData != null)
                    {
                        CT_CardInfos.Row cardInfosR = CT_CardInfos.I[invenData.CardID];
                        if (cardInfosR != null)
                        {
                            totalCost += cardInfosR.Cost;

                            if(SSL.DeckSlotNum.ElementalSlot == (SSL.DeckSlotNum)i)
                            {
                                myElemHolyInfosR = CT_HolyInfos.I[(int)cardInfosR.HolyID];
                            }
                        }
                    }
                }                
            }
        }

        if (myElemHolyInfosR != null)
        {
            UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS);

            if (iconAtlas != null)
            {
                sprPlayerHolyIcon.atlas = iconAtlas;
                sprPlayerHolyIcon.spriteName = myElemHolyInfosR.HolyMark;
            }
        }
        else
        {
            sprPlayerHolyIcon.atlas = null;
            sprPlayerHolyIcon.spriteName = string.Empty;
        }        

        if(-1 < _currMyDeckNum)
        {
            // The label is one-based, so deck index 0 is shown as "1". An index of -1 leaves the
            // label unchanged.
            lblQuickDeckNum.text = (_currMyDeckNum + 1).ToString();
        }

        lblQuickDeckCost.text = totalCost.ToString();

        yield return null;
    }

    /// <summary>
    /// Ki needed = deck cost times the elemental card's Ki-reduction factor, or the full cost when
    /// that factor is zero. The result is rounded with Math.Round, which rounds midpoints to even.
    /// Example: cost 30 and factor 0.8 give 24, so 24 or more Ki passes; a result of 22.5 rounds to
    /// 22.
    /// </summary>
    private bool IsEnoughKi()
    {
        int deckCost = (int)RO_Deck.GetDeck(_currMyDeckNum).Attribute.Cost;

        float costFactor = 0f;
		float ele_buffer_decrease = RO_Card.GetEleBuffKiDecCombat(RO_Deck.GetDeck(_currMyDeckNum).Attribute.Elemental);
        if (ele_buffer_decrease != 0f)
        {
            costFactor = deckCost * ele_buffer_decrease;            
        }
        else
        {
            costFactor = deckCost;
        }

        double kiPoint = Math.Round(costFactor);

        if ((int)DB_Character.O.Ki.Value >= kiPoint)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// If Ki is short, the Ki flow popup opens and the buttons stay active. Otherwise the
    /// battle-start request is sent and the buttons are disabled at once.
    /// </summary>
    public void MsgBattle()
    {
        sslProcess.I.Sound.Play_Sound(111);

        // 기공량 부족 여부 체크!
        if (!IsEnoughKi())
        {
            sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
        }
        else
        {
            NetSend_BattleEnter();
            ButtonDisable();
        }
    }

    public void NetSend_BattleEnter()
    {
        BattleData batttleData = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);
        // The enemy's maximum total HP is what gets sent as its current leader HP.
        int enemyLeaderCurHp = batttleData.PVP_TotalMonsterMaxHP;
        int selectedMyLeaderDeckCost = (int)RO_Deck.GetLeader().Attribute.Cost;

        //선택된 덱의 속성값에 해당하는 카드ID값을 가져옴
        long elementID = RO_Deck.GetLeader().Attribute.Elemental;
        // The character's card collection is indexed by the leader deck's elemental card ID to get
        // the card ID and level sent with the start request.
        int currentSelectedCardID = (int)DB_Character.O.Cards[elementID].CardID;
        int currentSelectedCardLevel = (int)DB_Character.O.Cards[elementID].Level;

        RM.BattleStart(selectedMyLeaderDeckCost, enemyLeaderCurHp, currentSelectedCardID, currentSelectedCardLevel)
        .RequestSuccess(rm => {
            //배틀스타트 성공후 화면 연출 처리
            matineeDailyDungeonEncounter matinee = GetComponentInParent<matineeDailyDungeonEncounter>();

			// After the server accepts the start, the matinee's passive phase plays and calls
			// BattleIn when it finishes.
			StartCoroutine(matinee.DailyDungeonPasive(this.BattleIn));
        });
    }

    public void BattleIn()
    {
		// The lock coroutine is started without waiting, so the layout change begins in the same
		// frame.
		StartCoroutine(
			sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Battle));

		// 배틀 정보 데이터 가지고 씬 넘기기
		sslProcess.I.Layer.Change(SSL.eLayOutInst.NewBattle, false);
    }

    public void MsgDeck()
    {
        sslProcess.I.Sound.Play_Sound(100);

        StartCoroutine(OpenQuickDeckSelect());
    }

    /// <summary>
    /// Called when the quick deck dialog closes. It reads the leader deck again, because the dialog
    /// may have changed it, and refreshes both the summary labels and the card art.
    /// </summary>
    public void MsgCloseQuickDeckDlg()
    {
        _currMyDeckNum = (int)RO_Deck.GetLeader().ID;

        StartCoroutine(UpdateHolyStatInfos());
        StartCoroutine(UpdateMyCard());
    }

    public void MsgSurrender()
    {
        sslProcess.I.Sound.Play_Sound(100);

        ButtonDisable();

        // The dungeon request here uses battle ID 0, whereas NetSend_BattlePass sends the current
        // battle's ID. On success the dungeon intro is skipped, the stage-return flag is cleared,
        // the dungeon layout is loaded and auto exploration stops.
        RM.InDungeon(DB_Dungeon.I.InDungeon.GetDungeonType(), (int)DB_Dungeon.I.InDungeon.DungeonID, 0L)
                .RequestSuccess(rm =>
                {
                    sslProcess.I.dataLocal.AdventureIntroSkip = true;

                    sslProcess.I.dataLocal.IsReturnStage = false;

                    sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, false);

					AutoExplorationManager.I.AutoStop();
                });
    }

	public void MsgBattlePass()
	{
		sslProcess.I.Sound.Play_Sound(100);

		ButtonDisable();

    	var current_mission = DB_Dungeon.I.InDungeon.GetDungeonData();

    	// The skip count is clamped to 0 through 4 before the price lookup.
    	var currAvoid = Mathf.Clamp(current_mission.AvoidCount, 0, 4);

    	CT_AvoidCountInfos.Row avoidRow = null;

		var avoidRowList = CT_AvoidCountInfos.I.Finds<CT_AvoidCountInfos.Row>("AvoidCountID", sslProcess.I.dataLocal.current_Dungeon.AvoidCountID);
		// Takes the first row whose AvoidCount is above the clamped count, in the order Finds
		// returns them. Example: with count 2 and rows 1, 2 and 3, the row with 3 is chosen. If no
		// row is found, the pass is refused.
		for (int i = 0; i < avoidRowList.Count; i++) {
			if (avoidRowList[i].AvoidCount > currAvoid) {
    			avoidRow = avoidRowList[i];
				break;
			}
		}

		if (avoidRow == null)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0821"), Localization.Get("common0"), CancelPass));
			return;
		}

    	var assetValue = 0;
    	switch(avoidRow.BuyType)
    	{
    		// Cash compares against the sum of charged and free Dina. A BuyType with no case here
    		// leaves the balance at 0.
    		case BuyType.Cash: assetValue = (int)(DB_Character.O.ChargedDina.Value + DB_Character.O.FreeDina.Value); break;
    		case BuyType.Karma: assetValue = (int)DB_Character.O.Karma.Value; break;
    		case BuyType.Fame: assetValue = (int)DB_Character.O.Fame.Value; break;
    	}

		if (avoidRow.Value > assetValue)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("PE0846"), strBuyType[(int)avoidRow.BuyType]), Localization.Get("common0"), CancelPass));
			return;
		}

		// A further limit that uses the unclamped skip count: it refuses once there are fewer
		// price rows than skips used plus one.
		if (avoidRowList.Count < (current_mission.AvoidCount + 1))
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0821"), Localization.Get("common0"), CancelPass));
			return;
		}

		var message = string.Format(Localization.Get("layoutDailyDungeonEncounter1"), avoidRow.Value, strBuyType[(int)avoidRow.BuyType]);

		// Confirming calls NetSend_BattlePass. Declining, or any of the refusals above, calls
		// CancelPass to re-enable the buttons that were disabled at the start.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(message, Localization.Get("common0"), Localization.Get("common1"), this.NetSend_BattlePass, CancelPass, Localization.Get("PE0754")));
	}

	// 전투 패스 놉 선택시 호출되는 함수
	public void CancelPass()
	{
		ButtonEnable();

		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}

    public void NetSend_BattlePass()
    {
        // The avoid request and the dungeon re-entry run in sequence: re-entry with the current
        // battle's ID is sent only after the avoid succeeds, and the layout change only after the
        // re-entry succeeds.
        RM.BattleAvoid()
    		.RequestSuccess(rm => {
                DB_Battle.Row current_battleData = DB_Battle.GetBattle();
				RM.InDungeon(DB_Dungeon.I.InDungeon.GetDungeonType(), (int)DB_Dungeon.I.InDungeon.DungeonID, current_battleData.ID)
                .RequestSuccess(rm2 => {
					sslProcess.I.dataLocal.AdventureIntroSkip = true;
					sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, false);
                });
            });
    }

    public void ClickAssistantUse()
    {
        StartCoroutine(AssistantListPopup());
    }

    /// <summary>
    /// Opens the assistant popup and hands it the current deck index and CallBackFunc, which goes
    /// through MsgBattle so the same Ki check applies. An empty dialog ID or a different dialog
    /// type skips the setup.
    /// </summary>
    public IEnumerator AssistantListPopup()
    {
    	yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.AssistantPopup, null, true));

        System.Guid assistantID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        if (assistantID != System.Guid.Empty)
        {
            unitDAssistantPopup assistantPopup = sslProcess.I.Layer.GetDialogAgent().Find(assistantID) as unitDAssistantPopup;

            if (assistantPopup != null)
            {
                assistantPopup.SetAssistantPopup(CallBackFunc, _currMyDeckNum);
            }
        }
    }

    public void CallBackFunc()
    {
        MsgBattle();
    }

    /// <summary>
    /// Moves to the next usable deck from GetNextValidDeck. When it differs from the current one,
    /// the server is told to make it the leader deck, and on success the labels and art are
    /// refreshed and clicks are allowed again. When it is the same, only clicks are allowed again.
    /// </summary>
    public void MsgClickQuickDeckNumLeft()
    {
        int nextValidDeck = GetNextValidDeck();

        if(nextValidDeck != _currMyDeckNum)
        {            
			_currMyDeckNum = nextValidDeck;
            RM.SetLeaderDeck(_currMyDeckNum)
			.RequestSuccess(rm => 
			    {
				    StartCoroutine(UpdateHolyStatInfos());

				    StartCoroutine(UpdateMyCard());

                    sslProcess.I.GetInput.SetClickAllowAll();
			    }
			);
        }
        else 
        {
            sslProcess.I.GetInput.SetClickAllowAll();
        }
    }

    /// <summary>
    /// Searches deck indexes above the current one up to 4. An index qualifies if it is below the
    /// DeckSlot count for the character's level, or if it is 4 and DeckEx is positive, and the deck
    /// also has to exist and contain cards. Example: with 3 open slots, current deck 2 and no
    /// DeckEx, indexes 3 and 4 fail, the loop ends at 5, and since 3 &lt; 5 the search wraps around
    /// to deck 0.
    /// </summary>
    private int GetNextValidDeck()
    {
        int slotform = 0;

        CT_CharExpInfos.Row _currExpInfo = CT_CharExpInfos.I[DB_Character.O.Level.Value];

        if (_currExpInfo != null)
            slotform = (int)_currExpInfo.DeckSlot;

        int i = _currMyDeckNum + 1;
        for (;
            i <= 4; i++)
        {
            //현재레벨에서 사용 가능한 덱 슬롯을 검사(최초 0)
            //또는 4번덱(PK덱)이 열린상태라면
            if(slotform > i || ((DB_Character.O.DeckEx.Value > 0 && i == 4) ))
            {
                if (RO_Deck.GetDeck(i) == null)
                    continue;

                Dictionary<SSL.DeckSlotNum, InventoryData> deck = RO_Deck.GetDeck(i).GetInventorys();
                if (deck != null && 0 < deck.Count)
                {
                    return i;
                }
            }
        }

        if(slotform < i){
            //마지막 덱슬롯이 닫힌상태로 모든 덱슬롯을 확인했을시 0번덱(기본덱)을 갖도록 빈(-1)루프를 2번돌지 않도록 수정
            return 0;
        }

        // Reached only when the slot count is at least the index where the loop stopped, so that
        // no wrap to deck 0 happens.
        return -1;
    }

    /// <summary>
    /// Re-enters the battle with the current leader deck, without calling IsEnoughKi.
    /// </summary>
    public void NetSend_DeckNumChange()
    {
        NetSend_BattleEnter();
    }
}
