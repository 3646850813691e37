/*
 * Fills the pre-battle encounter screen from the battle now in progress. Initialize loads the
 * current dungeon's background with a blur, then the encounter images of the enemy leader and the
 * player's own leader. It then creates the optional player status control and waits for
 * Setting_New to fill both sides' level, name, rank, speech and house flags. The buttons lead to
 * MsgBattle, MsgDeck and MsgSurrender. Shutdown releases the status control, and OnDestroy drops
 * the texture and material references.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Dorvaria.Japan;
using SSL;
using static Table.Enumerations;

public class layoutOutPostEncounter : sslLayoutUnit
{
    #region ===== Inspector Data =====
	public UILabel myInput_Atk;                                                 //내 덱 - 공격력
	public UILabel myInput_Hp;                                                  //내 덱 - 체력
	public UILabel myInput_Lv;                                                  //내 덱 - 레벨
	public UILabel myInput_Name;                                                //내 덱 - 닉네임
	public UILabel myInput_Rank;                                                //내 덱 - 옵아vs의 순위

	public UISprite myInputIcon_House;                                          //내 덱 - 소속된 하우스 아이콘

	public UILabel otherInput_Atk;                                              //적 덱 - 공격력
	public UILabel otherInput_Hp;                                               //적 덱 - 체력
	public UILabel otherInput_Lv;                                               //적 덱 - 레벨
	public UILabel otherInput_Name;                                             //적 덱 - 닉네임
	public UILabel otherInput_Rank;                                             //적 덱 - 옵아vs의 순위

	public UISprite otherInputIcon_House;                                       //적 덱 - 소속된 하우스 아이콘

    public UILabel otherSpeech;												    //적 덱 - 대사

    /// <summary>
    /// Given the leaders' encounter images in Initialize and cleared in OnDestroy.
    /// </summary>
    public UITexture myCharacter;
    public UITexture otherCharacter;
    
    /// <summary>
    /// The family boxes use the house's Encounter sprite from their current atlas. The house icons
    /// instead get the icons atlas from a bundle.
    /// </summary>
    public UISprite myFamilyInfoBox;
    public UISprite otherFamilyInfoBox;
    

   
    public UITexture background;
    #endregion
    #region ===== Logical Data =====
    /// <summary>
    /// Parent for the status control. The control is only created when this and
    /// prefPlayerStatusKiName are both set.
    /// </summary>
    public GameObject rootPlayerStatusKi = null;
    public UIWidget rootWidgetStatusKi = null;

    /// <summary>
    /// Created and owned by this layout; Shutdown releases it and destroys its object.
    /// </summary>
    protected ctrlPlayerStatusKi scriptPSKi = null;

    public string prefPlayerStatusKiName = string.Empty;
    #endregion
    #region ===== MonoDevelop Methods =====
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        #region ===== BackGround =====
        CT_DungeonInfos.Row dungeonInfo = sslProcess.I.dataLocal.current_Dungeon;

        yield return StartCoroutine(LoadBundle(ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage, true));
        Material matBack = GetBundleAsset<Material>(ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage, true);
        if (null != matBack)
        {
            background.material = matBack;
            background.mainTexture = matBack.mainTexture;
        }
        ShaderImageBlurCode shaderBlur = background.GetComponent<ShaderImageBlurCode>();
        if (null != shaderBlur)
        {
            shaderBlur.SetProcess(0f, 0.1f);
        }
        #endregion

        // Selects the battle with status Ing. Its fields are read without checks, so it must exist
        // before this layout starts.
        BattleData batttleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Ing);

        #region ===== Other Character Image =====
        // Enemy leader image: the enemy deck entry at PVP_LeaderDeckSlotNum. For example, slot 2
        // reads Deck_EnemyPlayer[2].CardID.
        CT_CardInfos.Row cardInfo = CT_CardInfos.I[batttleData.Deck_EnemyPlayer[batttleData.PVP_LeaderDeckSlotNum].CardID];

        if (null != cardInfo)
        {
            yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.EncounterImage, true));
            Material matOther = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.EncounterImage, true);
            if (null != matOther)
            {
                otherCharacter.material = matOther;
                otherCharacter.mainTexture = matOther.mainTexture;
            }
        }

        // The player's side uses the leader of deck 0, the same leader whose cost MsgBattle
        // checks.
        cardInfo = CT_CardInfos.I[RO_Deck.GetLeader(0).Attribute.Leader];
        if (null != cardInfo)
        {
            yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.EncounterImage, true));
            Material matCard = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.EncounterImage, true);
            if (null != matCard)
            {
                myCharacter.material = matCard;
                myCharacter.mainTexture = matCard.mainTexture;
            }
        }
        #endregion

        if (null != rootPlayerStatusKi && !string.IsNullOrEmpty(prefPlayerStatusKiName))
        {
            GameObject controlPSKi = sslProcess.I.Resources.GetResPrefabControl(prefPlayerStatusKiName);
            if (null != controlPSKi)
            {
                GameObject InstPSKi = NGUITools.AddChild(rootPlayerStatusKi, controlPSKi);
                if (null != InstPSKi)
                {
                    scriptPSKi = InstPSKi.GetComponent<ctrlPlayerStatusKi>();
                    if (null != scriptPSKi)
                    {
                        // The control is given rootWidgetStatusKi before Restore runs.
                        scriptPSKi.matineeWidget = rootWidgetStatusKi;
                        yield return StartCoroutine(scriptPSKi.Restore(null));
                    }
                }
            }
        }
        // The labels are filled last, after every image and the status control are ready.
        yield return StartCoroutine(Setting_New());

    }

    public override System.Collections.IEnumerator Shutdown()
    {
        if (null != scriptPSKi)
        {
            // Release completes before the object is destroyed.
            yield return StartCoroutine(scriptPSKi.Release());
            DestroyImmediate(scriptPSKi.gameObject, true);
        }
        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG((int)Sound_Kind.Battle_BG, null, null);
        base.LayoutEnable();
    }

    public override void LayoutDisable()
    {
        base.LayoutDisable();
    }
    #endregion
    #region ===== Unity Life Cycle ===== 
    /// <summary>
    /// Clears the texture and material of each UITexture, then the field itself, so this layout no
    /// longer holds them. The null checks cover fields never assigned and repeated calls.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (null != myCharacter)
        {
            myCharacter.mainTexture = null;
            myCharacter.material = null;
            myCharacter = null;
        }

        if (null != otherCharacter)
        {
            otherCharacter.mainTexture = null;
            otherCharacter.material = null;
            otherCharacter = null;
        }

        if (null != background)
        {
            background.mainTexture = null;
            background.material = null;
            background = null;
        }
    }
    #endregion

    #region ===== Private Methods =====
    /// <summary>
    /// Fills the same labels as Setting_New in the same way; only Setting_New is called by
    /// Initialize.
    /// </summary>
    public IEnumerator Setting()
    {
		BattleData batttleData = DB_Battle.GetBattle().GetBattleData (BattleStatus.Ing);

        DeckUtil.DeckStat myDeckStat = new DeckUtil.DeckStat();
        DeckUtil.GetDeckStats(ref myDeckStat, null);
        DeckUtil.DeckStat enemyDeckStat = new DeckUtil.DeckStat();
        DeckUtil.GetDeckStatsByIDeck(ref enemyDeckStat, batttleData);

        // N0 adds group separators and drops decimals using the current culture, e.g. 12345
        // becomes "12,345" where the separator is a comma.
        myInput_Atk.text = string.Format("{0:N0}", myDeckStat._ATK);
		myInput_Hp.text = string.Format ("{0:N0}", myDeckStat._HP);
		myInput_Lv.text = string.Format(Localization.Get("layoutDeck13"), DB_Character.O.Level.Value);
		myInput_Name.text = DB_User.O.NickName;
		// A null own-rank record shows the unranked text; otherwise the rank is formatted into
		// "layoutOutPostEncounter0".
		myInput_Rank.text = DB_OutpostRank.GetMyOutpostRankData () == null ? Localization.Get("layoutOutPostEncounter1") : string.Format(Localization.Get("layoutOutPostEncounter0"), DB_OutpostRank.GetMyOutpostRankData().Rank);

        otherInput_Atk.text = string.Format("{0:N0}", enemyDeckStat._ATK);
		otherInput_Hp.text = string.Format ("{0:N0}", enemyDeckStat._HP);
		otherInput_Lv.text = string.Format(Localization.Get("layoutDeck13"), batttleData.PVP_Lv);
		otherInput_Name.text = batttleData.PVP_NickName;
		// For the enemy, rank 0 plays the role that a null record plays for the player.
		otherInput_Rank.text = batttleData.PVP_OutpostRank == 0 ? Localization.Get("layoutOutPostEncounter1") : string.Format(Localization.Get("layoutOutPostEncounter0"), batttleData.PVP_OutpostRank);

        // Only another player has an introduction line. For other opponents the label's parent is
        // hidden, so the whole speech box disappears.
        if (batttleData.MonsterType == MonsterType.AnotherPlayer)
            otherSpeech.text = batttleData.PVP_Introduction;
        else
            otherSpeech.transform.parent.gameObject.SetActive(false);

		SetHouseFlag ((int)DB_Character.O.House.Value, myFamilyInfoBox, false);
		SetHouseFlag (batttleData.PVP_HouseID, otherFamilyInfoBox, false);


		SetHouseFlag ((int)DB_Character.O.House.Value, myInputIcon_House, true);
		SetHouseFlag (batttleData.PVP_HouseID, otherInputIcon_House, true);
        yield return null;
    }

    /// <summary>
    /// Called by Initialize to fill every label and flag on both sides. It reads the player's own
    /// data from the local character, user and rank stores, and the enemy's from the in-progress
    /// battle.
    /// </summary>
    public IEnumerator Setting_New()
    {
        Debug.LogWarning("===================== 신규 전투 시스템 적용 =====================");
        BattleData battleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Ing);

        DeckUtil.DeckStat myDeckStat = new DeckUtil.DeckStat();
        // A null argument with no battle data computes the player's own deck stats. The enemy's
        // stats come from the battle data.
        DeckUtil.GetDeckStats(ref myDeckStat, null);
        DeckUtil.DeckStat enemyDeckStat = new DeckUtil.DeckStat();
        DeckUtil.GetDeckStatsByIDeck(ref enemyDeckStat, battleData);

        myInput_Atk.text = string.Format("{0:N0}", myDeckStat._ATK);
        myInput_Hp.text = string.Format("{0:N0}", myDeckStat._HP);
        myInput_Lv.text = string.Format(Localization.Get("layoutDeck13"), DB_Character.O.Level.Value);
        myInput_Name.text = DB_User.O.NickName;
        myInput_Rank.text = DB_OutpostRank.GetMyOutpostRankData() == null
            ? Localization.Get("layoutOutPostEncounter1")
            : string.Format(Localization.Get("layoutOutPostEncounter0"), DB_OutpostRank.GetMyOutpostRankData().Rank);

        otherInput_Atk.text = string.Format("{0:N0}", enemyDeckStat._ATK);
        otherInput_Hp.text = string.Format("{0:N0}", enemyDeckStat._HP);
        otherInput_Lv.text = string.Format(Localization.Get("layoutDeck13"), battleData.PVP_Lv);
        otherInput_Name.text = battleData.PVP_NickName;
        // An enemy rank of 0 shows the unranked text, matching a missing rank record on the
        // player's side.
        otherInput_Rank.text = battleData.PVP_OutpostRank == 0
            ? Localization.Get("layoutOutPostEncounter1")
            : string.Format(Localization.Get("layoutOutPostEncounter0"), battleData.PVP_OutpostRank);

        // Hides the speech box's parent unless the opponent is another player.
        if (battleData.MonsterType == MonsterType.AnotherPlayer)
            otherSpeech.text = battleData.PVP_Introduction;
        else
            otherSpeech.transform.parent.gameObject.SetActive(false);

        // Each side's house is drawn twice: a family box sprite from the current atlas (false) and
        // an icon from the bundled icons atlas (true).
        this.SetHouseFlag((int)DB_Character.O.House.Value, myFamilyInfoBox, false);
        this.SetHouseFlag(battleData.PVP_HouseID, otherFamilyInfoBox, false);
        this.SetHouseFlag((int)DB_Character.O.House.Value, myInputIcon_House, true);
        this.SetHouseFlag(battleData.PVP_HouseID, otherInputIcon_House, true);

        yield return null;
    }

	private void SetHouseFlag(int houseId, UISprite obj, bool isUseBundleResource)
	{		
		// The house id must exist in CT_HouseInfos, since the row is used without a null check.
		CT_HouseInfos.Row houseInfo = CT_HouseInfos.I [houseId];
		UISprite s = obj.GetComponent<UISprite> ();

		if (!isUseBundleResource)
			s.spriteName = houseInfo.Encounter;
		else {

			// The atlas is set before spriteName so the name is resolved in the icons atlas rather
			// than the sprite's previous one.
			s.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
			s.spriteName = houseInfo.HouseIcon;
		}
	}

	//퀵덱 선택 팝업
	private IEnumerator OpenQuickDeckSelect()
	{
		// The network lock covers showing the popup and waiting for its setup; it is removed only
		// after both finish.
		yield return StartCoroutine (sslProcess.I.Layer.GetDialogAgent ().LockDialog (eLoadingVis.Network, true));

		yield return StartCoroutine (sslProcess.I.Layer.GetDialogAgent ().Show (eDialogInst.QuickDeckSelect, null, false));

		// The popup is found through GetLastID, so no other dialog may be shown between Show and
		// this line.
		Guid dlgID = sslProcess.I.Layer.GetDialogAgent ().GetLastID ();
		unitDQuickDeckSelect dlgQDS = sslProcess.I.Layer.GetDialogAgent ().Find (dlgID) as unitDQuickDeckSelect;

		if (null != dlgQDS) {
			// The popup is told to call MsgCloseQuickDeckDlg on this object when it closes.
			yield return StartCoroutine (dlgQDS.SetQuickDeckSelectPopup(gameObject, "MsgCloseQuickDeckDlg"));
		}

		sslProcess.I.Layer.GetDialogAgent ().UnLockDialog (eLoadingVis.Network);
	}

    public void MsgBattle()
    {
        sslProcess.I.Sound.Play_Sound((int)Sound_Grp_EncounterScene.Battle_readybutton, null, null);
        // Example: 3 Ki against a leader cost of 5 opens the Ki flow popup instead of entering the
        // battle.
        if (DB_Character.O.Ki.Value < RO_Deck.GetLeader(0).Attribute.Cost)
            sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
        else
            NetSend_BattleOutpostEnter();
    }

	public void NetSend_BattleOutpostEnter()
	{
    }

	public void MsgDeck(){
        sslProcess.I.Sound.Play_Sound((int)Sound_Grp_KindOfTable.Commons, null, null);
        StartCoroutine(OpenQuickDeckSelect());
	}

    public void MsgSurrender()	
    {
        sslProcess.I.Sound.Play_Sound((int)Sound_Grp_KindOfTable.Commons, null, null);
        NetSend_BattleOut();        
	}

    public void NetSend_BattleOut()
    {		
    }

	public void MsgCloseQuickDeckDlg()	//퀵덱선택 팝업 닫기
	{
	}
    #endregion
}
