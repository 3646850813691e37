/*
 * A status dialog showing the player's Dina (free plus charged), Karma and Fame, with the house
 * icon and either the leader's holy icon or, in the dungeon layout, the dungeon name, explore
 * percentage, momentum bar and coin collection event count. Initialize fills the fixed parts
 * through UpdateInformation, which also decides inDungeon and isCollectionEvent, and then raises a
 * running tutorial popup above this one. LateUpdate refreshes the currency labels only when a
 * value changes, and in a dungeon it also updates the momentum bar and event count every frame.
 * Other units drive ExploreStepUpdate, and the quick deck popup is given RefreshByChangeDeck,
 * which updates the holy icon and forwards to the caller registered through SetLayoutUpdateFunc.
 */
using UnityEngine;
using System.Collections;
using SSL;
using System;
using Dorvaria.Japan;
using Mosframe;

public class unitDCoinCollection : sslDialogUnit 
{
	//////////////////////////////////////////////
	#region UNIT LIFE CYCLE
	public override void GotoTop()
	{
		base.GotoTop();
	}
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		// UpdateInformation may wait on an atlas bundle, and it finishes before the tutorial
		// check.
		yield return StartCoroutine(UpdateInformation());

		// Tutorial Check
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying )
		{
			sslDialogUnit tutorialPopup = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.TutorialPopup);
			if( null != tutorialPopup )
				tutorialPopup.GotoTop();
		}
	}
	
	public override IEnumerator Shutdown()
	{
		InputEventIcon = null;
		yield return StartCoroutine(base.Shutdown());
	}
	#endregion
	
	
	//////////////////////////////////////////////
	#region PROTECTED AND PRIVATE
	[SerializeField] UILabel InputCash = null;
	[SerializeField] UILabel InputKarma = null;
	[SerializeField] UILabel InputAchievements = null;
	[SerializeField] UILabel InputInfo = null;
	[SerializeField] UILabel InputPerStage = null;
	[SerializeField] UISprite InputFamily = null;
	[SerializeField] UISprite InputHoly = null;

	// Dungeon
	[SerializeField] GameObject layerDungeon = null; 
	[SerializeField] GameObject layerEvent = null; 
	[SerializeField] UILabel inputExploreValue = null;
	[SerializeField] UILabel InputEventValue = null;
	[SerializeField] UILabel InputEventName = null;
	
	[SerializeField] UISprite InputEventIcon = null;
	[SerializeField] UIProgressBar ProgressExplore = null;
	[SerializeField] UIProgressBar ProgressMomentum = null;
	
	/// <summary>
	/// Set in Awake only when every serialized reference is assigned; LateUpdate does nothing while
	/// it is false.
	/// </summary>
	bool isValid = false;
	/// <summary>
	/// Set by UpdateInformation from the layout type; it gates the dungeon-only updates in
	/// LateUpdate and ExploreStepUpdate.
	/// </summary>
	bool inDungeon = false;

	/// <summary>
	/// True only when an active season has a matching coin collection entry.
	/// </summary>
	bool isCollectionEvent = false;
	
	CT_DungeonInfos.Row _dungeonInfo;

	/// <summary>
	/// _elemID and _holyID cache the leader's card and holy IDs so RefreshByChangeDeck can skip
	/// updates when nothing changed.
	/// </summary>
	int _elemID;
	int _holyID;
	
	//----------------------------------------------------------------------------------------------------
	// 유니티에서 제작된후 최초 로딩 될때. 정상값험 검사 한다
	//----------------------------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		if( null != InputCash && 
		   null != InputKarma &&
		   null != InputAchievements &&
		   null != InputInfo && 
		   null != InputPerStage && 
		   null != InputFamily && null != InputHoly &&
		   null != layerDungeon && null != layerEvent &&
		   null != inputExploreValue && null != InputEventValue &&
		   null != InputEventName && null != InputEventIcon &&
		   null != ProgressExplore && null != ProgressMomentum )
		{
			isValid = true;
		}
		else
		{
			Debug.LogError("unitDCoinCollection in not Valid");
		}
	}

	/// <summary>
	/// Starting at long.MinValue makes the first LateUpdate write all three labels unless a value
	/// is exactly long.MinValue.
	/// </summary>
	long currentCash = long.MinValue;
	long currentKarma = long.MinValue;
	long currentFame = long.MinValue;
	
	void LateUpdate()
	{
		if ( null == DB_Character.O )
			return;
		
		if( !isValid )
			return;
		
		if (null == sslProcess.I.dataClone)
			return;
		
		// The shown cash is the sum of free and charged Dina, e.g. 1200 + 300 formats as 1,500 in
		// a culture with comma grouping.
		long Cash = DB_Character.O.FreeDina.Value + DB_Character.O.ChargedDina.Value;
		long Karma = DB_Character.O.Karma.Value;
		long Fame = DB_Character.O.Fame.Value;
			
		// Label text is reassigned only when the value differs from the cached one.
		if (Cash != currentCash)
		{
			currentCash = Cash;
			InputCash.text = string.Format("{0:N0}",Cash);
		}
		
		if (Karma != currentKarma)
		{
			currentKarma = Karma;
			InputKarma.text = string.Format("{0:N0}",Karma);
		}
		
		if (Fame != currentFame)
		{
			currentFame = Fame;
			InputAchievements.text = string.Format("{0:N0}",Fame);
		}

		if( inDungeon )
		{	
		if(isCollectionEvent)	{
			// A missing rank entry is shown as 0.
			DB_CollectionCoinRank.Row MyRank = DB_CollectionCoinRank.GetMyRankInfo();
			if( null != MyRank ){
				InputEventValue.text =string.Format("{0:N0}",MyRank.Count);
			}
			else{
				InputEventValue.text =string.Format("{0:N0}",0);	
			}
		}
				
		// The momentum fraction uses float division, e.g. Momentum 30 with MMT 120 fills the bar
		// to 0.25.
		ProgressMomentum.value = (float)DB_Character.O.Momentum.Value / DB_Balance.GetPlayerInfo().MMT;
		}
	}
	#endregion
	
	
	//////////////////////////////////////////////
	#region MESSAGE
	public void ExploreStepUpdate(int curRoom)
	{

		// Does nothing until UpdateInformation has found dungeon info inside the dungeon layout.
		if (((null != _dungeonInfo) && ((this.inDungeon == true) )))
		{
			int perRoom ;
			
			// A step past MaxStep always shows 100%.
			if( DB_Dungeon.I.InDungeon.Step > DB_Dungeon.I.InDungeon.MaxStep )
			{
				inputExploreValue.text = string.Format("{0}%",100);	
				perRoom = 100;
			}
			else
			{
				// Integer percentage, e.g. room 7 of 8 gives 700 / 8 = 87; room 8 of 8 gives 100,
				// which shows as 99 unless State is 3.
				perRoom = curRoom * 100 / DB_Dungeon.I.InDungeon.MaxStep;

				if( 100 <= perRoom )
				{	if( DB_Dungeon.I.InDungeon.State == 3 ) {	perRoom = 100;	}
					else{perRoom = 99;}
				}

				if (null != inputExploreValue){
					inputExploreValue.text = string.Format("{0}%",perRoom);
				}
				
			}
			// Maps the 0–100 percentage onto the bar's 0–1 range.
			ProgressExplore.value = (float)perRoom / 100;	
		}
	}
	public IEnumerator UpdateInformation()
	{
		// Both the family and holy sprites draw from the shared icon atlas.
		UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas,sslResourceManager.ATLAS_ICONS,true);
		if(null != iconAtlas)
		{
			InputFamily.atlas = iconAtlas;
			InputHoly.atlas = iconAtlas;
		} 
		
		CT_HouseInfos.Row houseInfo = CT_HouseInfos.I[DB_Character.O.House.Value];
		if( null != houseInfo )
		{
			// Every button state uses the same house icon, so pressing or hovering does not change
			// its look.
			UIButtonManaged btnSet = InputFamily.GetComponent<UIButtonManaged>() as UIButtonManaged ;
			if( null != btnSet )
			{
				btnSet.pressedSprite = houseInfo.HouseIcon;
				btnSet.normalSprite = houseInfo.HouseIcon;
				btnSet.disabledSprite = houseInfo.HouseIcon;
				btnSet.hoverSprite = houseInfo.HouseIcon;
			}
			InputFamily.spriteName = houseInfo.HouseIcon;
		}

		// Stores the CardID of the card referenced by the leader's Elemental attribute for
		// comparison in RefreshByChangeDeck.
		_elemID = (int)RO_Card.GetCard((long)RO_Deck.GetLeader().Attribute.Elemental).CardID;	
		
		_holyID = (int)RO_Deck.GetLeader().GetHolyID();
		CT_HolyInfos.Row holyInfo = CT_HolyInfos.I[_holyID];
		if( null != holyInfo )
		{
			InputHoly.spriteName = holyInfo.HolyStarDisable;
		}
		
		// In the dungeon layout the holy icon is hidden and the dungeon layer shown; elsewhere the
		// nickname fills InputInfo.
		if( sslProcess.I.Layer.GetLayoutType() == eLayOutInst.Dungeon )
		{
			inDungeon = true;
			layerDungeon.SetActive(true);
			InputHoly.gameObject.SetActive(false);
			_dungeonInfo = CT_DungeonInfos.I[DB_Dungeon.I.InDungeon.DungeonID];
			if( null != _dungeonInfo )
			{
			InputInfo.text = _dungeonInfo.Name;
			
			DungeonData _dungeonData = DB_Dungeon.I.InDungeon.GetDungeonData();
			if( null != _dungeonData )
			{
				// Sets the initial explore progress from the saved room number.
				ExploreStepUpdate(_dungeonData.RoomNo);
			}
			}

			// Without an active season the event layer is hidden; with a season but no coin entry,
			// the layer is left unchanged.
			DB_Season.Row Season = DB_Season.I.GetActiveEvent<DB_Season.Row>();
			if( null != Season ) 
			{
				CT_CollectCoinInfos.Row CoinInfo = CT_CollectCoinInfos.I[Season.Attribute.CoinID];
				if( null != CoinInfo ) 
				{
					isCollectionEvent = true;
					layerEvent.SetActive(true);
					// Waits for the coin atlas bundle; the icon and name are set only if the atlas
					// loads.
					yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, CoinInfo.Atlas, true));
					UIAtlas atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, CoinInfo.Atlas, true);
							
							
					if( null != atlas )
					{
						InputEventIcon.atlas = atlas;
						InputEventIcon.spriteName = CoinInfo.CollectionItemIcon;
						InputEventName.text = CoinInfo.Name;
					}
				}
			}
			else
			{
				isCollectionEvent = false;
				layerEvent.SetActive(false);	
			}
		}
		else
		{
			inDungeon = false;
			layerDungeon.SetActive(false);
			InputHoly.gameObject.SetActive(true);
			InputInfo.text = DB_User.O.NickName;
		}			
	}
	
	/// <summary>
	/// Target and method name that RefreshByChangeDeck invokes through SendMessage.
	/// </summary>
	GameObject _caller = null;
	string _func = string.Empty;
	
	public void SetLayoutUpdateFunc(GameObject caller,string func)
	{
		_caller = caller;
		_func = func;
	}

	//////////////////////////////////////////////
	#region MESSAGE
	public void MsgbtnCashCharge()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		StartCoroutine(OpenChargePopup(unitDShopPopup.ShopTabType.Dina));
	}

	/// <summary>
	/// Shows the shop, then finds it by the last dialog ID; for the Dina tab, SetDinaToTop is
	/// called on it.
	/// </summary>
	IEnumerator OpenChargePopup(unitDShopPopup.ShopTabType shopType)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.ShopPopup));
		Guid dialogId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		
		unitDShopPopup chargePopup = sslProcess.I.Layer.GetDialogAgent().Find(dialogId) as unitDShopPopup ;
		if( null != chargePopup ) {
			if( shopType == unitDShopPopup.ShopTabType.Dina ) {
				chargePopup.SetDinaToTop();
			}
		}
	}	

	public void MsgBtnKarmaCharge()
	{
	}

	// Quick 덱 세팅 팝업 호출
	public void MsgQuickDeckSelect()
	{
		// Inside the deck layout, a notice is shown instead of opening the quick deck popup.
		if(sslProcess.I.Layer.GetLayoutType() == eLayOutInst.Deck)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0807"), Localization.Get("PE0451"), sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("PE0580"), eNpcPopupT.NpcPopup_Mei) );
		}
		else
		{
			sslProcess.I.Sound.Play_Sound(100, null, null);
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.QuickDeckSelect, (Guid dialogID) => 
			                                                        {
				unitDQuickDeckSelect quickDeck = sslProcess.I.Layer.GetDialogAgent().Find(dialogID) as unitDQuickDeckSelect ;
				if( null != quickDeck) {
					// The quick deck popup receives this object and the method name
					// RefreshByChangeDeck.
					StartCoroutine(quickDeck.SetQuickDeckSelectPopup(base.gameObject,"RefreshByChangeDeck"));
				}
			} ) );
		}
	}

	public void RefreshByChangeDeck()
	{
		//------------------------------
		//HOLY 갱신 .......
		RO_Deck DeckR = RO_Deck.GetLeader();
		// Finds the leader's elemental card by matching its Idx.
		RO_Card RcardCurrent = DB_Character.O.Cards.Find("Idx",DeckR.Attribute.Elemental);
		int holyID = (int)CT_CardInfos.I[RcardCurrent.CardID].HolyID;
		// The holy icon is only refreshed outside the dungeon, where UpdateInformation leaves it
		// visible.
		if(sslProcess.I.Layer.GetLayoutType() != eLayOutInst.Dungeon )
		{
		 	if( _holyID != holyID )
			{
				_holyID = holyID;

				CT_HolyInfos.Row holyInfo = CT_HolyInfos.I[holyID];
				if( null != holyInfo )
				{
					InputHoly.spriteName = holyInfo.HolyStarDisable;
				}
			}
		}
		//============================
		//ELEMENT 갱신
		
		if( null != _caller && !string.IsNullOrEmpty(_func) )
		{	
			// In the main layout the caller is notified only when the elemental card changed; in
			// other layouts it is notified on every call while a caller is registered.
			if( SSL.eLayOutInst.Main == sslProcess.I.Layer.GetLayoutType() )	{	if( _elemID == RcardCurrent.CardID )	{	return;	}	}
			_elemID = (int)RcardCurrent.CardID;
			_caller.SendMessage(_func);
		}
	}
	#endregion
	#endregion
	
}
