/*
 * Drives the pre-battle encounter screen. Initialize spawns the player Ki status control, loads
 * the dungeon background and enemy art from bundles, and fills in the enemy's name, level,
 * follower count, holy attribute and HP gauge. It then works out the player's deck matchup through
 * UpdateHolyStatInfos. LateUpdate refreshes the disappear countdown each frame from the
 * in-progress battle. Button handlers first apply tutorial gating, then either open dialogs (quick
 * deck, assistant, pass confirmation) or send server requests. _currMyDeckNum is the shared state
 * that links deck cycling, the matchup display, the Ki check and battle entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Table;
using static Table.Enumerations;
using SSL;
using Mosframe.Linq;
using LitJson;
using Dorvaria.Japan;
using Mosframe;

/// <summary>
/// Initialize fills the screen from the in-progress battle. Shutdown releases and destroys what was
/// spawned, so Shutdown expects Initialize to have run.
/// </summary>
public class layoutBattleEncounter : sslLayoutUnit
{
	/// <summary>
	/// The base layout is initialized before InitializeSync because InitializeSync uses bundle
	/// loading from the base. The tutorial WaitOK is only sent when the tutorial is playing, its
	/// stored value is 4 and it is waiting.
	/// </summary>
	public override IEnumerator Initialize ()
	{
		yield return StartCoroutine (base.Initialize ());

		yield return StartCoroutine ( this.InitializeSync () );

		if(sslProcess.I.enableTutorial
			&& sslProcess.I.Tutorial.IsPlaying
			&& 4 == DB_Character.O.Tutorial.Value
			&& sslProcess.I.Tutorial.IsWaiting())
		{
			// This is started but not awaited, so Initialize finishes without waiting for the
			// tutorial send.
			StartCoroutine ( sslProcess.I.Tutorial.WaitSend (eTutWait.WaitOK) );
		}
	}
	/// <summary>
	/// The Ki status control is released before its object is destroyed, so it can finish cleanup
	/// while it still exists. After this runs InstList is null, so no code that touches it may run
	/// after Shutdown.
	/// </summary>
	public override IEnumerator Shutdown ()
	{
		if( null != scriptPSKi )
		{
			yield return StartCoroutine ( scriptPSKi.Release () );
				
			DestroyImmediate( scriptPSKi.gameObject, true );
		}

		if (InstList.Count != 0)
		{
			for( int i = 0; i < InstList.Count; i++ )
			{
				ctrlBattleEncounter_SkillItem skillItem = InstList[i].GetComponent<ctrlBattleEncounter_SkillItem> ();
				if( null != skillItem )
				{
					// Each item's Release is awaited before DestroyImmediate, so cleanup runs on a
					// live object. Objects without the skill item component are only destroyed.
					yield return StartCoroutine ( skillItem.Release () );
				}
				
				DestroyImmediate ( InstList[i], true );
			}
			InstList.Clear ();
		}
		InstList = null;
		// Clears the holy icon sprite's atlas and sprite name so it no longer refers to the icon
		// atlas.
		inputHolyIcon.atlas = null;
		inputHolyIcon.spriteName = string.Empty;

		yield return StartCoroutine (base.Shutdown ());
	}
	
	/// <summary>
	/// Picks the background music by monster type: one track for a boss and another for everything
	/// else. Nothing plays if there is no in-progress battle.
	/// </summary>
	public override void LayoutEnable ()
	{
		BattleData battleData = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);

		if (battleData != null)
		{
			if( battleData.MonsterType == MonsterType.Boss )
			{
				SOUNDDATA boss_sd = sslProcess.I.Sound.Play_SoundBG(16);

				if(sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
				{
					// During a playing tutorial the boss track's volume is lowered to 0.4.
					boss_sd._volume = 0.4f;
				}
			}
			else
			{
				sslProcess.I.Sound.Play_SoundBG(8);
			}
		} 

		base.LayoutEnable ();
	}
	public override void LayoutDisable ()
	{
		base.LayoutDisable ();
	}
	
	/// <summary>
	/// Checks every required reference and only logs an error when one is missing, so execution
	/// continues. Unity calls Awake once per object, so the Add calls below, which would throw on a
	/// duplicate key, fill the table once.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

		if( null != inputTimer &&
		    null != inputTimerParent &&
		    null != inputMonster &&
		    null != hpProgressBar &&
		    null != inputHPPercentage &&
		    null != sprDungeonBG &&
		    !string.IsNullOrEmpty(this.prefPlayerStatusKiName) &&
		    null != rootPlayerStatusKi &&
		    null != inputName &&
		    null != inputFollower &&
		    null != inputHoly &&
		    null != inputHp &&
		    null != inputTitle &&
		    null != inputHolyIcon &&
		    null != sprBossEncounter &&
		    null != btnBattlePass &&
		    null != btnAssistant &&
		    null != sprHolyStatusColorPanel &&
		    null != sprPlayerHolyIcon &&
		    null != lblHolyStatus &&
		    null != lblQuickDeckNum &&
		    null != lblQuickDeckCost)
		{
			// PASS
		} 
		else 
		{
			Debug.LogError("layoutBattleEncounter in not Valid");
		}

		// Only these five attributes get a label color. InitializeSync checks ContainsKey, so any
		// other attribute keeps the label's existing color.
		this.dicHolyLabelColors.Add(HolyID.Odius, new Color(0,200,0));
		this.dicHolyLabelColors.Add(HolyID.Tirsha, new Color(255,0,0));
		this.dicHolyLabelColors.Add(HolyID.Toninure, new Color(255,200,0));
		this.dicHolyLabelColors.Add(HolyID.Feisis, new Color(0,90,255));
		this.dicHolyLabelColors.Add(HolyID.Setinel, new Color(200,0,255));
	}

	/// <summary>
	/// Runs every frame and does nothing until a battle row with in-progress battle data exists.
	/// </summary>
	void LateUpdate ()
	{
		DB_Battle.Row battleDB = DB_Battle.GetBattle();
		if( null == battleDB )
		{
			return;
		}

		BattleData battleData = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);
		if (battleData == null)
		{
			return;
		}
		
		if (battleData.IsDisappear)
		{
			// The countdown is shown only when the tutorial is both disabled and not playing.
			// Otherwise it stays hidden.
			if(!sslProcess.I.enableTutorial && !sslProcess.I.Tutorial.IsPlaying)
			{
				this.inputTimerParent.SetActive (true);
			}
			else
			{
				this.inputTimerParent.SetActive (false);
			}
			
			TimeSpan dateTime;
			// Remaining time is measured against server time, not the device clock.
			TimeSpan tLimitTime = battleData.DisappearDate - DB_Result.I.ServerTime;
			if (tLimitTime.TotalSeconds > 0)
			{
				int limitSec = 0;
				// Adding 0.5 before the int cast rounds to the nearest second. For example, 3725.4
				// s gives 3725 and shows 01:02:05, while 3725.6 s gives 3726 and shows 01:02:06.
				// The hh specifier prints only the hours part of the TimeSpan, so whole days are
				// not shown.
				limitSec = (int)( (battleData.DisappearDate - DB_Result.I.ServerTime).TotalSeconds + 0.5 );
				dateTime = TimeSpan.FromSeconds( limitSec );
				this.inputTimer.text = string.Format("{0:hh\\:mm\\:ss} ", dateTime);
			}
			else
			{
				// At zero or below, a localized text replaces the timer instead of a negative
				// time.
				this.inputTimer.text = Localization.Get("layoutBattleEncounter0");
			}
		}
		else
		{
			this.inputTimerParent.SetActive (false);
		}
	}

	/// <summary>
	/// Material and texture references on both textures are cleared before the fields are dropped.
	/// </summary>
	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		if (null != this.inputMonster) {
			this.inputMonster.material = null;
			this.inputMonster.mainTexture = null;
			this.inputMonster = null;
		}

		if (null != this.sprDungeonBG) {
			this.sprDungeonBG.material = null;
			this.sprDungeonBG.mainTexture = null;
			this.sprDungeonBG = null;
		}
	}
	
	/// <summary>
	/// The order is: Ki status control, enemy lookup, boss or pass buttons, background, enemy art
	/// and labels, holy attribute, HP, leader deck, matchup. The loads are awaited in sequence.
	/// </summary>
	private IEnumerator InitializeSync ()
	{
		// StatusKi 생성
		if(null != this.rootPlayerStatusKi
		   && !string.IsNullOrEmpty(this.prefPlayerStatusKiName)
		   )
		{
			// The prefab is looked up by the configured name, instantiated under the root, and its
			// Restore is awaited.
			GameObject controlPSKi = sslProcess.I.Resources.GetResPrefabControl (this.prefPlayerStatusKiName);
			
			if( null != controlPSKi )
			{
				GameObject InstPSKi = NGUITools.AddChild( this.rootPlayerStatusKi, controlPSKi );
				
				if( null != InstPSKi )
				{
					this.scriptPSKi = InstPSKi.GetComponent<ctrlPlayerStatusKi>();
					
					if( null != this.scriptPSKi )
					{
						yield return StartCoroutine( this.scriptPSKi.Restore() );
					}
				}
			}
		}

		CT_EnemyInfos.Row monsterInfo = null;
		
		// The enemy is identified by the card in the enemy deck's elemental slot. If there is no
		// battle or no enemy row, the method logs an error and stops, leaving the rest of the
		// screen unfilled.
		BattleData battledata = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);
		if (battledata != null) {
			monsterInfo = CT_EnemyInfos.I [battledata.Deck_EnemyMonster [DeckSlotNum.ElementalSlot].ID];
			if (monsterInfo == null) {
				xDebug.LogError("monsterInfo is null : " + battledata.Deck_EnemyMonster [DeckSlotNum.ElementalSlot].ID);
				yield break;
			}
		} else {
			Debug.LogError("battleData is null");
			yield break;
		}

		// The pass button is offered only against non-boss monsters. A boss shows the boss banner
		// instead.
		if (battledata.MonsterType == MonsterType.Boss) {
			this.sprBossEncounter.gameObject.SetActive (true);
			this.btnBattlePass.SetActive (false);
		} else {
			this.sprBossEncounter.gameObject.SetActive (false);
			this.btnBattlePass.SetActive (true);
		}


		CT_DungeonInfos.Row setDungeonR = CT_DungeonInfos.I[(long)DB_Dungeon.I.InDungeon.DungeonID];
		if(setDungeonR != null )
		{
			// 배경이미지를 가져오는 코드
			yield return StartCoroutine( this.LoadBundle( ePathT.Tex2DDungeon, setDungeonR.BackGroundImage, true ) );
			
			Material matBack = this.GetBundleAsset<Material>( ePathT.Tex2DDungeon, setDungeonR.BackGroundImage, true );
			if( null != matBack )
			{
				this.sprDungeonBG.material = matBack;
				this.sprDungeonBG.mainTexture = matBack.mainTexture;
			} 
		}

		// Applies the background's blur component, if present, with fixed parameters.
		ShaderImageBlurCode shaderBlur = this.sprDungeonBG.GetComponent<ShaderImageBlurCode>();
		if (null != shaderBlur)
		{
			shaderBlur.SetProcess(0.0f, 0.1f);
		}

		// monsterInfo is non-null here because the null case already ended the coroutine.
		CT_CardInfos.Row setCardR = CT_CardInfos.I[(long)monsterInfo.CardID];
		if(setCardR != null )
		{
			// 몬스터 이미지를 가져오는 코드
			yield return StartCoroutine( this.LoadBundle( ePathT.CardPng, setCardR.EncounterImage, true ) );
			
			Material matEncounter = this.GetBundleAsset<Material>( ePathT.CardPng, setCardR.EncounterImage, true );
			if( null != matEncounter )
			{
				this.inputMonster.material = matEncounter;
				this.inputMonster.mainTexture = matEncounter.mainTexture;
			}
			
			// A Title of "0" means no title, so the label is cleared.
			if(setCardR.Title.Equals("0"))
			{
				this.inputTitle.text = string.Empty;
			}
			else
			{
				this.inputTitle.text = setCardR.Title;
			}
			this.inputName.text = string.Format(Localization.Get("ctrlSocialRaidMemberItem2"), battledata.Deck_EnemyMonster[DeckSlotNum.ElementalSlot].Level, setCardR.Name);
			// The follower count excludes the elemental slot entry. For example, 4 enemy cards
			// show "3".
			this.inputFollower.text = string.Format("{0}", battledata.Deck_EnemyMonster.Count - 1);
		}
		else
		{
			Debug.LogError(string.Format("Monster CardInfo is Null >> MonsterID:{1} >> CardID:{0} ", monsterInfo.EnemyID, monsterInfo.CardID));
		}

		// The enemy's holy row is stored in _holyInfoMon so that UpdateHolyStatInfos can compare
		// it. It also sets the name, the icon from the shared icon atlas, and the label color.
		this._holyInfoMon = CT_HolyInfos.I [(int)setCardR.HolyID];
		if (null != this._holyInfoMon) {
			this.inputHoly.text = this._holyInfoMon.Name;
			UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas> (ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
			if (null != iconAtlas) {
				this.inputHolyIcon.atlas = iconAtlas;
				this.inputHolyIcon.spriteName = this._holyInfoMon.HolyMark;
			}
			
			if (this.dicHolyLabelColors.ContainsKey (setCardR.HolyID)) {
				this.inputHoly.color = this.dicHolyLabelColors [setCardR.HolyID];
			}
		}

		// N0 adds group separators and drops decimals; for example, 12345 shows as "12,345" in an
		// English culture.
		this.inputHp.text = string.Format ("{0:N0}", battledata.PVP_TotalMonsterHP);
		
		float totalHP = (float)battledata.PVP_TotalMonsterHP;
		float maxHP = battledata.PVP_TotalMonsterMaxHP;
		// This guard avoids dividing by zero. For example, 750/1000 gives a bar value of 0.75 and
		// "75%". The int cast truncates, so 999/1000 shows "99%".
		if( 0 < maxHP )
		{
			// 몬스터 체력 게이지
			if (null != this.hpProgressBar)
			{
				this.hpProgressBar.value = totalHP / maxHP;
			}
			
			// 몬스터 체력 비율
			if (null != this.inputHPPercentage)
			{
				this.inputHPPercentage.text = string.Format ("{0}%", (int)((totalHP / maxHP) * 100f));
			}
		}

		// The deck selection starts at the current leader deck.
		this._currMyDeckNum = (int)RO_Deck.GetLeader(0).ID;

		// Started after _holyInfoMon is set, which the matchup comparison depends on. It is not
		// awaited.
		StartCoroutine (this.UpdateHolyStatInfos ());



		
		
		yield return null;
	}

	/// <summary>
	/// Sums the card costs in the selected deck and reads the holy attribute of its elemental slot
	/// card. It then updates the player icon, the matchup panel, the deck number and the cost
	/// label. It runs again whenever _currMyDeckNum changes.
	/// </summary>
	private IEnumerator UpdateHolyStatInfos()
	{
		//---- 현재 DeckInfo에서 성물 가져오기----
		//  맨처음 정령슬롯에서 건너갈때, QuickDeck의 성물속성을 체크하여 유리불리를 체크한다.
		Dictionary<DeckSlotNum, InventoryData> dicCurrentDeckCards = RO_Deck.GetDeck(this._currMyDeckNum).GetInventorys(0);
		CT_HolyInfos.Row myElemHolyInfosR = null;
		int totalCost = 0;
		if (dicCurrentDeckCards != null) {
			// Scans slot values from ElementalSlot through 9 inclusive. Slots missing from the
			// dictionary are skipped.
			for (int i = (int)DeckSlotNum.ElementalSlot; i <= 9; i++) {
				if (dicCurrentDeckCards.ContainsKey ((DeckSlotNum)i)) {
					// A missing inventory entry or card row adds nothing to the cost. If the
					// elemental card is missing, the player icon is cleared.
					InventoryData invenData = RO_Card.GetInventory (dicCurrentDeckCards [((DeckSlotNum)i)].Idx, (long)DB_Account.I.MID);
					
					if (invenData != null) {
						CT_CardInfos.Row cardInfosR = CT_CardInfos.I [invenData.CardID];
						if (cardInfosR != null) {
							totalCost += cardInfosR.Cost;
							if (i == (int)DeckSlotNum.ElementalSlot) {
								myElemHolyInfosR = CT_HolyInfos.I [(int)cardInfosR.HolyID];
							}
						}
					}
				}
			}
		}

		if (myElemHolyInfosR != null) {
			UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas> (ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
			
			if (null != iconAtlas) {
				this.sprPlayerHolyIcon.atlas = iconAtlas;
				this.sprPlayerHolyIcon.spriteName = myElemHolyInfosR.HolyMark;
			}
		}else {
			this.sprPlayerHolyIcon.atlas = null;
			this.sprPlayerHolyIcon.spriteName = string.Empty;
		}

		// The matchup rule: if the elemental card's AddAtkAtom equals the enemy holy the panel is
		// red, if SubAtkAtom matches it is blue, otherwise black. With no enemy holy row, the
		// panel and label are shown without being updated.
		if( this._holyInfoMon != null )
		{
			if( myElemHolyInfosR != null)
			{
				this.sprHolyStatusColorPanel.gameObject.SetActive(true);
				this.lblHolyStatus.gameObject.SetActive(true);
				if(myElemHolyInfosR.AddAtkAtom == this._holyInfoMon.HolyID)
				{
					this.sprHolyStatusColorPanel.color = Color.red;	// 불리
					this.lblHolyStatus.text = Localization.Get("layoutBattleEncounter1");
				}
				else if(myElemHolyInfosR.SubAtkAtom == this._holyInfoMon.HolyID)
				{
					this.sprHolyStatusColorPanel.color = new Color(0/255f, 140/255f, 255/255f);	// 유리
					this.lblHolyStatus.text = Localization.Get("layoutBattleEncounter2");
				}
				else
				{
					this.sprHolyStatusColorPanel.color = Color.black;	// 일반
					this.lblHolyStatus.text = Localization.Get("layoutBattleEncounter3");
				}
			}
			else
			{
				this.sprHolyStatusColorPanel.gameObject.SetActive(false);
				this.lblHolyStatus.gameObject.SetActive(false);
			}
		}
		else
		{
			this.sprHolyStatusColorPanel.gameObject.SetActive(true);
			this.lblHolyStatus.gameObject.SetActive(true);
		}

		// 덱 번호
		if( 0 <= this._currMyDeckNum )
		{
			this.lblQuickDeckNum.text = string.Format("{0}", this._currMyDeckNum+1);
		}

		this.lblQuickDeckCost.text = totalCost.ToString ();

		yield return null;
	}
	
	/// <summary>
	/// While the tutorial is playing, only progress index 7 goes on to battle entry, after sending
	/// WaitOK if it is waiting. Every other step just re-enables clicks and stops.
	/// </summary>
	IEnumerator RequestbattleEnter()
	{
		if(sslProcess.I.enableTutorial
		   && sslProcess.I.Tutorial.IsPlaying )
		{
			if(sslProcess.I.Tutorial.CurrentProgress.Index == 7 )
			{
				if(sslProcess.I.Tutorial.IsWaiting())
				{
					yield return StartCoroutine ( sslProcess.I.Tutorial.WaitSend (eTutWait.WaitOK) );
					sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
				}
			}
			else
			{
				sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
				yield break;
			}
		}

		// If the selected deck is already the leader, battle entry is sent directly. Otherwise the
		// deck is first made leader, because NetSend_BattleEnter reads the leader deck.
		if (this._currMyDeckNum == RO_Deck.GetLeader (0).ID) {
			this.NetSend_BattleEnter ();
		}else {
			this.NetSend_DeckNumChange();
		}
	}

	/// <summary>
	/// The dialog is locked while the popup is created. The popup is found by the last shown ID and
	/// is given this object plus the MsgCloseQuickDeckDlg message name as its close callback.
	/// </summary>
	IEnumerator OpenQuickDeckSelect()
	{
		yield return StartCoroutine ( sslProcess.I.Layer.GetDialogAgent().LockDialog (SSL.eLoadingVis.Network, true) );
		
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( eDialogInst.QuickDeckSelect, null, false ) );
		
		Guid dlgID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDQuickDeckSelect dlgQDS = sslProcess.I.Layer.GetDialogAgent().Find(dlgID) as unitDQuickDeckSelect;
		if(null != dlgQDS)
		{
			// 슬롯 갱신
			yield return StartCoroutine ( dlgQDS.SetQuickDeckSelectPopup (this.gameObject, "MsgCloseQuickDeckDlg") );
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog (SSL.eLoadingVis.Network);

		sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
	}

	/// <summary>
	/// Enables all clicks only after the notice dialog coroutine finishes.
	/// </summary>
	private IEnumerator NoticeDialog(string text, string okText, Action method, string titleText, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina)
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog( text, okText, method, titleText, npcType ) );
		
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// The Ki needed is the deck cost multiplied by the elemental buff factor, or the plain cost
	/// when the factor is 0. Math.Round rounds halves to even: cost 7 with factor 0.5 needs 4, and
	/// cost 5 with factor 0.5 needs 2.
	/// </summary>
	bool IsEnoughKi()
	{
		int nCost = (int)RO_Deck.GetDeck( this._currMyDeckNum ).Attribute.Cost;

		float KiDec = 0;
		float fTemp = RO_Card.GetEleBuffKiDecCombat(RO_Deck.GetDeck( this._currMyDeckNum ).Attribute.Elemental);
		if (fTemp != 0)
		{
			KiDec = nCost * fTemp;
		}
		else
		{
			KiDec = nCost; 
		}

		double nTempCost = Math.Round(KiDec);

		if (DB_Character.O.Ki.Value >= (xXorLong)nTempCost)
		{
			return true;
		}

		return false;
	}
	#region PUBLIC

	#region - BUTTON EVENT
	public void MsgClickInfoButton()
	{

	}

	

	/// <summary>
	/// D버튼 클릭
	/// </summary>
	public void MsgClickDeck()
	{
		sslProcess.I.Sound.Play_Sound(100);
		if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying) {
			sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
			return;
		}else if(sslProcess.I.enableTutorial
		         && sslProcess.I.Tutorial.IsPlaying 
		         && sslProcess.I.Tutorial.IsWaiting()){
			
			StartCoroutine ( sslProcess.I.Tutorial.WaitSend (eTutWait.WaitCancel) );
			return;
		}
		
		StartCoroutine ( this.OpenQuickDeckSelect () );
	}

	/// <summary>
	/// Ki is checked for the currently selected deck, not the leader deck. When Ki is short, the Ki
	/// popup opens and no entry is sent.
	/// </summary>
	public void MsgClickBattle()
	{
		sslProcess.I.Sound.Play_Sound(111);
		//기운체크
		if( !IsEnoughKi() )
		{
			sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
			return;
		}

		StartCoroutine ( this.RequestbattleEnter () );
	}

	/// <summary>
	/// In a waiting tutorial this cancels the wait. Otherwise it re-enters the dungeon on the
	/// server and, on success, marks the intro as skipped, switches to the dungeon layout and stops
	/// auto exploration.
	/// </summary>
	public void MsgClickSkip()
	{
		sslProcess.I.Sound.Play_Sound(103);
		
		if(sslProcess.I.enableTutorial
		   && sslProcess.I.Tutorial.IsPlaying
		   && sslProcess.I.Tutorial.IsWaiting())
		{
			StartCoroutine (sslProcess.I.Tutorial.WaitSend (eTutWait.WaitCancel));
			sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
		}
		else
		{
			RM.InDungeon(DB_Dungeon.I.InDungeon.GetDungeonType(), (int)DB_Dungeon.I.InDungeon.DungeonID)
				.RequestSuccess((rm) => {
					
				sslProcess.I.dataLocal.AdventureIntroSkip = true;

				sslProcess.I.Layer.Change (eLayOutInst.Dungeon, false);
				
				AutoExplorationManager.I.AutoStop();


			});
		}
	}

	/// <summary>
	/// Moves to the next valid deck and refreshes the matchup only when the deck actually changes.
	/// All clicks are re-enabled in either case.
	/// </summary>
	public void MsgClickQuickDeckNumLeft()
	{
		sslProcess.I.Sound.Play_Sound(100);
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying )
		{
			sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
			return;
		}

		int nextValidDeck = this.GetNextValidDeck ();
		if (nextValidDeck != this._currMyDeckNum)
		{
			this._currMyDeckNum = nextValidDeck;

			StartCoroutine ( this.UpdateHolyStatInfos () );
		}

		sslProcess.I.GetInput.SetClickAllowAll ();
	}

	/// <summary>
	/// Looks for the first deck after the current one, up to deck 4, that is unlocked and has at
	/// least one card. A deck is unlocked if its index is below the level's DeckSlot, or if it is
	/// deck 4 and DeckEx is positive. For example, with DeckSlot 3, current deck 1, deck 2 empty
	/// and no DeckEx, the loop ends at i = 5 and the method returns 0.
	/// </summary>
	private int GetNextValidDeck ()
	{
		int limitDeckNum = 0;
		CT_CharExpInfos.Row levelLimitR = CT_CharExpInfos.I[ (long)DB_Character.O.Level.Value ];
		if (levelLimitR != null)
		{
			limitDeckNum = levelLimitR.DeckSlot;	// 현재 레벨에 따라 이벤트 덱을 포함한 전체 DeckSlot 수
		}

		int i;
		for (i = this._currMyDeckNum + 1; i <= 4;i++)
		{
			if(limitDeckNum > i || (DB_Character.O.DeckEx.Value > 0 && i == 4))
			{
				if (RO_Deck.GetDeck (i) != null)
				{
					Dictionary<DeckSlotNum, InventoryData> getInventorys = RO_Deck.GetDeck (i).GetInventorys ();
					if (getInventorys != null && 0 < getInventorys.Count)
					{
						return i;
					}
				}
			}
		}

		// If nothing is found, the method falls back to 0 when the scan ran past the slot limit.
		// It returns -1 only when the limit is at least the final i.
		if (limitDeckNum < i)
		{
			// 마지막 스테이지까지 검색하였지만 미결정이면 leaderdeck으로 넘김
			return 0;
		}

		// leaderdeck 넘어감
		return -1;
	}

	/// <summary>
	/// Called by the quick deck popup through its message name. It resyncs the selection to the
	/// server's current leader deck.
	/// </summary>
	public void MsgCloseQuickDeckDlg()
	{
		this._currMyDeckNum = (int)RO_Deck.GetLeader (0).ID;

		StartCoroutine (this.UpdateHolyStatInfos ());
	}

	/// <summary>
	/// 어시스트 클릭
	/// </summary>
	public void MsgClickAssistantUse()
	{
		sslProcess.I.Sound.Play_Sound(100);
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying )
		{
			sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
			return;
		}

		StartCoroutine (this.AssistantListPopup());

	}

	// 어시스트 팝업 인스턴스 요청
	IEnumerator AssistantListPopup ()
	{
		yield return StartCoroutine ( sslProcess.I.Layer.GetDialogAgent().Show( eDialogInst.AssistantPopup, null, true) );

		Guid assistantID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if(assistantID != Guid.Empty)
		{
			unitDAssistantPopup assistantPopup = sslProcess.I.Layer.GetDialogAgent().Find(assistantID) as unitDAssistantPopup;
			
			if(null != assistantPopup)
			{
				assistantPopup.SetAssistantPopup(this.CallBackFunc
				                                 ,this._currMyDeckNum);
			}
		}
	}

	/// <summary>
	/// Buttons are disabled first, and every early exit goes through CancelPass, which re-enables
	/// them.
	/// </summary>
	public void MsgBattlePass()
	{
		sslProcess.I.Sound.Play_Sound(100);

		if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying) {
			sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
			return;
		}

		base.ButtonDisable ();
		DungeonData dungeonData = DB_Dungeon.I.InDungeon.GetDungeonData();
		// The avoid count is clamped to 0..4, and the first row whose AvoidCount exceeds it is
		// used. For example, count 1 with rows 1, 2 and 3 picks row 2.
		int avoidCountIndex = Mathf.Clamp(dungeonData.AvoidCount, 0, 4);
		CT_AvoidCountInfos.Row rAvoidPassR = null;
		List<CT_AvoidCountInfos.Row> avoidCountInfosR = CT_AvoidCountInfos.I.Finds<CT_AvoidCountInfos.Row>("AvoidCountID", sslProcess.I.dataLocal.current_Dungeon.AvoidCountID);
		int i;
		for (i = 0; i < avoidCountInfosR.Count; i++) {
			if( avoidCountInfosR[i].AvoidCount > avoidCountIndex) {
				rAvoidPassR = avoidCountInfosR[i];
				break;
			}
		}


		if (null == rAvoidPassR) {
			StartCoroutine ( sslProcess.I.Layer.GetDialogAgent().NoticeDialog (Localization.Get("PE0821")
				, Localization.Get ("common0"), this.CancelPass, null) );
			return;
		}

		long playerValue = 0;
		// Cash combines charged and free currency. Other buy types leave playerValue at 0, so any
		// positive price fails.
		switch (rAvoidPassR.BuyType) {
		case Table.Enumerations.BuyType.Cash: 
			playerValue = DB_Character.O.ChargedDina.Value + DB_Character.O.FreeDina.Value;
			break;
		case Table.Enumerations.BuyType.Karma:
			playerValue = DB_Character.O.Karma.Value;
			break;
		case Table.Enumerations.BuyType.Fame:
			playerValue = DB_Character.O.Fame.Value;
			break;
		}

		if( rAvoidPassR.Value > playerValue ) {
			StartCoroutine ( sslProcess.I.Layer.GetDialogAgent().NoticeDialog (
				string.Format(Localization.Get("PE0846"), strBuyType[(int)rAvoidPassR.BuyType])
				, Localization.Get ("common0"), this.CancelPass, null) );
			return;
		} else if (avoidCountInfosR.Count < dungeonData.AvoidCount + 1) {
			StartCoroutine ( sslProcess.I.Layer.GetDialogAgent().NoticeDialog (Localization.Get("PE0821")
				, Localization.Get ("common0"), this.CancelPass, null) );
			return;
		}
		
		string text = string.Format(Localization.Get("layoutBattleResult08")
			,rAvoidPassR.Value.Value
			,strBuyType[(int)rAvoidPassR.BuyType]
			);
		
		
		// Confirming sends the pass request, and declining restores the buttons.
		StartCoroutine( sslProcess.I.Layer.GetDialogAgent ().ConfirmDialog ( text
		                                                                    , Localization.Get ("common0")
		                                                                    , Localization.Get ("common1")
		                                                                    , this.NetSend_BattlePass
		                                                                    , this.CancelPass
		                                                                    , Localization.Get("PE0754")));
	}

	/// <summary>
	/// Re-enables the layout buttons and dialog-key clicks.
	/// </summary>
	public void CancelPass()
	{
		base.ButtonEnable ();
		sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENTDIALOG);
	}




	/// <summary>
	/// Re-enables the buttons and event-key clicks.
	/// </summary>
	public void CancelSurender()
	{
		this.ButtonEnable ();
		
		sslProcess.I.GetInput.SetClickAllow (true, sslInputManager.KEY_EVENT);
	}




	#endregion

	public void CallBackFunc()
	{
		MsgClickBattle();
	}

	/// <summary>
	/// Everything sent comes from the leader deck. The elemental card is looked up in the
	/// character's cards by the deck's elemental attribute.
	/// </summary>
	public void NetSend_BattleEnter()
	{
		ButtonDisable ();

		BattleData battleData = DB_Battle.GetBattle().GetBattleData(SSL.BattleStatus.Ing);
	
		int EnemyMaxHP  = battleData.PVP_TotalMonsterMaxHP;
		
		//char
		int UseKi = (int)RO_Deck.GetLeader (0).Attribute.Cost;
		int ElementalID = (int)DB_Character.O.Cards [RO_Deck.GetLeader (0).Attribute.Elemental].CardID;
		int ElementalLv = (int)DB_Character.O.Cards [RO_Deck.GetLeader (0).Attribute.Elemental].Level;

		RM.BattleStart(UseKi
		                     ,EnemyMaxHP
		                     ,ElementalID
		                     ,ElementalLv
		                     )
			.Request((rm) => {
			switch(rm.Method.ResultCode)
			{
			// For this result code, the battle is fetched again and the start request is retried
			// once. The layout changes only if the retry succeeds.
			case 10213:{
					RM.GetBattle()
						.RequestSuccess((rm1) => {
								
						// These values are read again because GetBattle refreshed the battle data
						// that the earlier locals came from.
						battleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Ing);					
						EnemyMaxHP  = battleData.PVP_TotalMonsterMaxHP;
				
						//char
						UseKi = (int)RO_Deck.GetLeader (0).Attribute.Cost;
						ElementalID = (int)DB_Character.O.Cards [RO_Deck.GetLeader (0).Attribute.Elemental].CardID;
						ElementalLv = (int)DB_Character.O.Cards [RO_Deck.GetLeader (0).Attribute.Elemental].Level;

						RM.BattleStart(UseKi
						               ,EnemyMaxHP
						               ,ElementalID
						               ,ElementalLv
						               )
							.RequestSuccess((rm2) => {

							StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Battle, true));
								
							sslProcess.I.Layer.Change (eLayOutInst.NewBattle);
						});
					});
				}
				break;
			// On success the battle loading lock is shown before the switch to the new battle
			// layout. Other result codes take no action in this callback.
			case 0:
				{
					StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Battle, true));
					sslProcess.I.Layer.Change (eLayOutInst.NewBattle);
				}
				break;
			}
		});
	}

	/// <summary>
	/// The avoid request must succeed before the dungeon is re-entered. The intro skip flag is then
	/// set and the dungeon layout shown.
	/// </summary>
	public void NetSend_BattlePass()
	{
		RM.BattleAvoid ()
			.RequestSuccess (
				(rm) => {
			RM.InDungeon(DB_Dungeon.I.InDungeon.GetDungeonType(), (int)DB_Dungeon.I.InDungeon.DungeonID)
				.RequestSuccess((inDungeon) => {
				
				sslProcess.I.dataLocal.AdventureIntroSkip = true;
				sslProcess.I.Layer.Change (eLayOutInst.Dungeon, false);
			});
		});
	}

	#endregion

	/// <summary>
	/// These references are assigned in the inspector, and Awake logs an error if any is missing.
	/// </summary>
	public UILabel inputTimer;
	public GameObject inputTimerParent;
	public UITexture inputMonster;
	public UIProgressBar hpProgressBar;
	public UILabel inputHPPercentage;
	public UITexture sprDungeonBG;
	public GameObject rootPlayerStatusKi;
	public UILabel inputName;
	public UILabel inputFollower;
	public UILabel inputHoly;
	public UILabel inputHp;
	public UILabel inputTitle;
	public UISprite inputHolyIcon;
	public GameObject sprBossEncounter;
	public GameObject btnBattlePass;
	public GameObject btnAssistant;

	/// <summary>
	/// An empty name skips spawning the Ki status control.
	/// </summary>
	public string prefPlayerStatusKiName = string.Empty;
	

	#region HOLY

	/// <summary>
	/// Makes the selected deck the leader on the server, then enters battle, which reads the leader
	/// deck.
	/// </summary>
	public void NetSend_DeckNumChange()
	{
		RM.SetLeaderDeck (this._currMyDeckNum)
			.RequestSuccess ((rm) => {
			this.NetSend_BattleEnter ();
		});
	}

	#endregion

	#region - AUTO BATTLE
	
	/// <summary>
	/// Goes straight to battle entry without the click sound or the Ki check.
	/// </summary>
	public void AutoBattleStart()
	{
		StartCoroutine (this.RequestbattleEnter ());
	}

	#endregion

	/// <summary>
	/// This is a field initializer, so the texts are localized once, when the object is
	/// constructed.
	/// </summary>
	protected string[] strBuyType = {	
		Localization.Get("unitDItemBuyPopup0"),
		Localization.Get("unitDItemBuyPopup1"),
		Localization.Get("unitDItemBuyPopup2"),
		Localization.Get("unitDItemBuyPopup3"),
		Localization.Get("unitDItemBuyPopup4"),
		Localization.Get("unitDItemBuyPopup5"),
		Localization.Get("unitDItemBuyPopup6"),
	};

	#region - ELEMENT

	[SerializeField]
	private UISprite sprHolyStatusColorPanel;
	[SerializeField]
	private UISprite sprPlayerHolyIcon;
	[SerializeField]
	private UILabel lblHolyStatus;
	[SerializeField]
	private UILabel lblQuickDeckNum;
	[SerializeField]
	private UILabel lblQuickDeckCost;

	/// <summary>
	/// Set in InitializeSync and released and destroyed in Shutdown.
	/// </summary>
	protected ctrlPlayerStatusKi scriptPSKi;
	/// <summary>
	/// Each entry is released, if it has a skill item component, and then destroyed in Shutdown.
	/// </summary>
	private List<GameObject> InstList = new List<GameObject> ();

	private Dictionary<HolyID, Color> dicHolyLabelColors = new Dictionary<HolyID, Color> ();

	#endregion
	/// <summary>
	/// Stays -1 until InitializeSync loads the leader deck. It is read by the Ki check, the
	/// matchup, the assistant popup and battle entry.
	/// </summary>
	private int _currMyDeckNum = -1;

	/// <summary>
	/// The enemy's holy row, set in InitializeSync and compared against the player's elemental card
	/// in UpdateHolyStatInfos.
	/// </summary>
	private Dorvaria.Japan.CT_HolyInfos.Row _holyInfoMon;
}
