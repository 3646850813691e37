/*
 * A card widget that shows a card from either a bare table ID and level or an inventory entry,
 * loading its image and effect prefabs from asset bundles. Restore must run first: it sets up the
 * number displays, clears the flags and sets isRestore, and CardSetting only logs an error until
 * then. CardSetting starts the Setting coroutine at once when no load is running (isComplete
 * true). Otherwise it replaces the single pending request in WaitQueue, which Update starts once
 * the running load finishes, so only the newest request made during a load gets shown. Setting
 * fills the texts, image, level, cost, HP/ATK and the season, new, time-limit and rank markers,
 * switching between the Invalid, Loading and Loaded objects. Separate coroutines attach season,
 * same-holy and max-level effects, and the click handlers forward to registered targets through
 * SendMessage under a one-second lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria;
using Dorvaria.Japan;
using Japan = Dorvaria.Japan;

/// <summary>
/// 카드 프리팹과 연결되어, 이하 서비스 코드를 구현합니다.
/// </summary>

public class ctrlCard : sslControlUnit {
	
	/// <summary>
	/// Each state maps to one of visibleInvalid, visibleLoading and visibleLoaded, and Display
	/// activates exactly that one.
	/// </summary>
	private enum CardDisplay {
		Invaild		,
		Loading		,
		Loaded		,
	}
	
	/// <summary>
	/// Passed on to matineeSeasonCardEffect; UpdateBigOrSmall picks Big when this card's ID equals
	/// the other card's CardID, and Small otherwise.
	/// </summary>
	public enum SeasonEffectType {
		None		,
		Small		,
		Big			,
	}

	/// <summary>
	/// One display request. Data is null for a request made from a bare card ID, and then LV
	/// selects the stat row; with Data set, level and stats come from the inventory entry.
	/// </summary>
	public class PushCard {
		public int ID;
		public InventoryData Data;
		public int LV;
	}
	
	/// <summary>
	/// Seconds between swaps of the max-level sprite and the level number in Update.
	/// </summary>
	private const float FLICK_TERM = 2f;

	private bool hideForDeck = false;
	
	private bool canUpdate = true;
	
	#region Variable
	/// <summary>
	/// Holds at most one pending request, because both CardSetting overloads clear it before
	/// enqueueing.
	/// </summary>
	private System.Collections.Generic.Queue<PushCard> WaitQueue = new System.Collections.Generic.Queue<PushCard>();
	
	/// <summary>
	/// Bundles loaded for the shown card; DataReset hands the whole stack to the resource manager's
	/// DropStack before a new card loads and on Release.
	/// </summary>
	protected System.Collections.Generic.Stack<sslResourceManager.BundleStack> cardStack = new System.Collections.Generic.Stack<sslResourceManager.BundleStack>();
	
	/// <summary>
	/// True while no Setting coroutine is running; every exit path of Setting sets it back to true,
	/// and ResetIsComplete can force it.
	/// </summary>
	private bool isComplete = true;
	/// <summary>
	/// Static, so shared by every ctrlCard instance; Update increments it each time a queued
	/// request starts and wraps it to 0 on reaching uint.MaxValue.
	/// </summary>
	private static uint stackIndex = 0;	
	private bool isMaxLevel = false;
	/// <summary>
	/// Time.time after which Update next swaps the max-level display.
	/// </summary>
	private float nextFlickTime = 0f;
	#endregion
	
	#region Component
	/// <summary>
	/// Awake only checks that this array is non-empty.
	/// </summary>
	public UIPanel[] priorityPanel;
	
	public GameObject visibleInvalid;
	public GameObject visibleLoading;
	public GameObject visibleLoaded;
	public GameObject visibleSelect;
	public GameObject visibleLeader;
	public GameObject visibleAddedDeck;
	public BoxCollider selectCollider;
	public UISprite flagSeason;
	public UISprite sprFlagNew;	
	public UISprite sprRank;
	public UISprite sprTimeLimitFlag;
	public UISprite sprMaxLevel;
	public UILabel textCardTitle;
	public UILabel textCardName;
	public ctrlNumber numberCardLevel;
	public ctrlNumber numberCardCost;
	public ctrlNumber numberCardHP;
	public ctrlNumber numberCardATK;
	public UITexture sprCardImage;
	
	public GameObject layerExpired;
	public GameObject btnRecharge;
	
	public GameObject matineeRoot;
	public UIWidget matineeWidget;
	
	public GameObject seasonEffectRoot;
	public UIWidget seasonEffectWidget;
	
	public UISprite	haveInInventory;

	public GameObject maxLevelEffectRoot;
	/// <summary>
	/// When left empty, AddActivateMaxLevelEffect loads nothing.
	/// </summary>
	public string maxLevelEffectName = string.Empty;	// 진화 레이아웃에서만 사용
	
	public GameObject sameHolyEffectRoot;			// 조합, 진화 재료 리스트 아이템에서만 사용 : 진화 재료 리스트 아이템에서는, sprite byte50 col 50
	public UIWidget	sameHolyEffectWidget;
	#endregion
	
	#region Property
	/// <summary>
	/// Set by Restore; both CardSetting overloads refuse to run until it is true.
	/// </summary>
	bool isRestore = false;
	/// <summary>
	/// Picks the "Dialog" layer instead of "Default" when SetSeasonCardEffect relayers everything
	/// under seasonEffectRoot.
	/// </summary>
	public bool isDialogForSeaseonFx = false;			// 시즌 이펙트가 dialog 용 alpha texture 를 사용하는지 여부 : Season 조합, 강림챠트 결과에서 사용

	/// <summary>
	/// When false, both CardSetting overloads return at once and the shown card stays; a request
	/// already in WaitQueue is still started by Update.
	/// </summary>
	public bool CanUpdate
	{
		get { return canUpdate; }
		set
		{
			canUpdate = value;			
		}
	}
	
	/// <summary>
	/// Hides or shows all three state objects together; setting the current value again does
	/// nothing.
	/// </summary>
	public bool HideForDeck
	{
		get { return hideForDeck; }
		set
		{
			if (value == hideForDeck) return;
			
			if(visibleInvalid != null) visibleInvalid.SetActive(!value);
			if(visibleLoading != null) visibleLoading.SetActive(!value);
			if(visibleLoaded != null) visibleLoaded.SetActive(!value);
			
			hideForDeck = value;
		}
	}
	
	bool isSelected = false;
	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
			visibleSelect.SetActive (value);
		}
	}
	
	bool canBeSelect = true;
	/// <summary>
	/// Clearing it also clears IsSelected, which hides visibleSelect; setting it true leaves the
	/// selection as it is.
	/// </summary>
	public bool CanBeSelect
	{
		get
		{
			return canBeSelect;
		}
		set
		{
			canBeSelect = value;
			if (!canBeSelect) IsSelected = false;		// 선택할수 없는 애는 Selected 상태도 false가 되야함
		}
	}
	
	bool isLeaderCard = false;
	public bool IsLeaderCard
	{
		get
		{
			return isLeaderCard;
		}
		set
		{
			isLeaderCard = value;
			visibleLeader.SetActive (isLeaderCard);
		}
	}
	
	bool isAddedDeckCard = false;
	public bool IsAddedDeckCard
	{
		get
		{
			return isAddedDeckCard;
		}
		set
		{
			isAddedDeckCard = value;
			visibleAddedDeck.SetActive (isAddedDeckCard);
		}
	}
	
	/// <summary>
	/// Reads Data.CardID, not currentCard.ID, so it returns 0 for a card set by ID alone as well as
	/// when nothing is shown.
	/// </summary>
	public int CardID
	{
		get
		{
			if (currentCard == null || currentCard.Data == null) return 0;
			return currentCard.Data.CardID;
		}
	}

	/// <summary>
	/// Returns 0 unless the shown card came from an inventory entry.
	/// </summary>
	public long InvenIdx
	{
		get
		{
			if (currentCard == null || currentCard.Data == null) return 0;
			return currentCard.Data.Idx;
		}
	}
	
	/// <summary>
	/// Write-only; the marker sprite is enabled when the value is false, and Awake starts it
	/// disabled.
	/// </summary>
	public bool HaveInInventory
	{
		set
		{
			if(null != haveInInventory) haveInInventory.enabled = !value;
		}
	}
	#endregion // Property
	
	/// <summary>
	/// A missing required reference only logs an error; initialization goes on either way.
	/// </summary>
	protected override void Awake() 
	{
		base.Awake();
		
		// 필수 컴포넌트 유무
		// - 선택적 컴포넌트는 프리팹에서 null 을 허용하지 않습니다. 초기화를 null 로 하고, 사용하지 않으면 GameObject 를 SetActive(false) 해줍니다.
		if( visibleInvalid == null
			 || visibleLoading == null
			 || visibleLoaded == null
			 || visibleSelect == null
			 || visibleLeader == null
			 || visibleAddedDeck == null
			 || flagSeason == null
			 || sprRank == null
			 || sprMaxLevel == null
			 || priorityPanel.Length <= 0
			 || textCardTitle == null
			 || textCardName == null
			 || numberCardLevel == null
			 || numberCardCost == null
			 || numberCardHP == null
			 || numberCardATK == null
			 || sprCardImage == null)
		{
			Debug.LogError ("ctrlCard in not Valid");
		}
		
		if(null != haveInInventory) haveInInventory.enabled = false;
	}
		
	public void SetTouchEnble(bool flag)
	{
		if (selectCollider != null)
			selectCollider.enabled = flag;
	}

	/// <summary>
	/// Reloads the number atlas into the four number widgets, clears selection, leader, deck and
	/// time-limit flags, hides the expiry layer and recharge button, and shows the Invalid state
	/// before waiting on the base Restore.
	/// </summary>
	public override IEnumerator Restore(System.Action SetFunction = null)
	{
		////////////////////////////////////////////////////////////////

		//////////////////////////////////
		// Rank Pop
		this.numberCardLevel.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas
		                                                                     , sslResourceManager.ATLAS_NUMBER
		                                                                     , true)
		                          , null);
		this.numberCardCost.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas
		                                                                     , sslResourceManager.ATLAS_NUMBER
		                                                                     , true)
		                          , null);
		this.numberCardHP.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas
		                                                                     , sslResourceManager.ATLAS_NUMBER
		                                                                     , true)
		                          , null);
		this.numberCardATK.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas
		                                                                     , sslResourceManager.ATLAS_NUMBER
		                                                                     , true)
		                          , null);
		//////////////////////////////////
		
		this.CanBeSelect = true;
		this.IsSelected = false;
		this.IsLeaderCard = false;
		this.IsAddedDeckCard = false;
		this.isLimitedCard = false;
		
		// All three are switched on here, and the Display call below then leaves only
		// visibleInvalid active.
		this.visibleInvalid.gameObject.SetActive( true );
		this.visibleLoading.gameObject.SetActive( true );
		this.visibleLoaded .gameObject.SetActive( true );
		if( null != this.layerExpired )
		this.layerExpired.SetActive( false );
		

		if( null != this.btnRecharge )
			this.btnRecharge.SetActive( false );
		
		this.Display( CardDisplay.Invaild );
		// Set before the base Restore completes, so CardSetting is accepted while that is still
		// running.
		this.isRestore = true;
		
		// Started without waiting, so Restore does not block on the max-level effect load.
		this.StartCoroutine( this.RestoreAsync() );
		
		yield return this.StartCoroutine( base.Restore( SetFunction ) );
	}
	
	/// <summary>
	/// Begins loading the max-level effect only in the Evolution layout, and does not wait for it.
	/// </summary>
	public IEnumerator RestoreAsync()
	{	
		if( sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Evolution )
			this.StartCoroutine( this.AddActivateMaxLevelEffect() );

		yield return null;
	}

	/// <summary>
	/// Destroys the season, same-holy and max-level effect objects and drops the card's bundles
	/// before the base release.
	/// </summary>
	public override IEnumerator Release()
	{
		DeleteParticleEffect( ref this.seasonCardEffect );
		DeleteParticleEffect( ref this.sameHolyEffect );
		
		if( null != this.maxLevelEffect )
		{
			Destroy( this.maxLevelEffect );
			this.maxLevelEffect = null;
		}
		
		this.DataReset();
		
		yield return this.StartCoroutine( base.Release() );
	}
		
	// Selected Enemy Card Should SetCard CardID
	public IEnumerator CardSetting(int CardID, int CardLv = 1)
	{
		// With no load running the request starts at once; otherwise it replaces the pending one.
		// For requests A, B and C made while A loads, B is dropped and C is shown after A. ID 0
		// ends in the Invalid state.
		if (!canUpdate) { yield break; }
		
		//-----------------------------------------------------
		if( !this.isRestore )
		{
			Debug.LogError( "ctrlCard is not Ready, before call Restore() Function!" );
			yield break;
		}
		//-----------------------------------------------------

		PushCard card;
		if( this.isComplete )
		{
			///////////////////////////////////////////////////////////////////////////////////////
			// Show Loading
			this.isComplete = false;
			
			this.Display( CardDisplay.Loading );
			///////////////////////////////////////////////////////////////////////////////////////
			
			card = new PushCard();
			card.ID = CardID;
			card.Data = null;
			card.LV = CardLv;
			
			this.StartCoroutine( this.Setting( card ) );
		}
		else
		{
			// Clearing before enqueueing keeps only the newest request.
			this.WaitQueue.Clear();
			
			card = new PushCard();
			card.ID = CardID;
			card.Data = null;
			card.LV = CardLv;
			
			this.WaitQueue.Enqueue( card );
		}

		yield return null;
	}

	GameObject rechargeTarget;
	string rechargeFunc = string.Empty;
	
	// inventory data Should SetCard Data
	public IEnumerator CardSetting(InventoryData data, GameObject objRecharge = null, string funcRecharge = "")
	{
		// Works like the ID overload, but Data is set, so level, stats, rank and flags come from
		// the entry and LV stays 0. data must not be null, since data.CardID is read on both
		// branches.
		if (!canUpdate) { yield break; }
		
		//-----------------------------------------------------
		if( !this.isRestore )
		{
			Debug.LogError( "CardSetting is not Ready, before call Restore() Function!" );
			yield break;
		}
		//-----------------------------------------------------

		PushCard card;
		if( this.isComplete )
		{
			///////////////////////////////////////////////////////////////////////////////////////
			// Show Loading
			this.isComplete = false;
			
			this.Display( CardDisplay.Loading );
			///////////////////////////////////////////////////////////////////////////////////////
			
			card = new PushCard();
			card.ID = data.CardID;
			card.Data = data;
			
			this.StartCoroutine( this.Setting( card ) );
		}
		else
		{
			this.WaitQueue.Clear();
			
			card = new PushCard();
			card.ID = data.CardID;
			card.Data = data;
			
			this.WaitQueue.Enqueue( card );
		}

		// Stored at once, even when the card is only queued, so OnClickRecharge uses these values
		// before the new card appears.
		this.rechargeTarget = objRecharge;
		this.rechargeFunc = funcRecharge;

		yield return null;
	}
	
	/// <summary>
	/// Seconds a click stays locked after OnClickButton or OnClickHoldButton.
	/// </summary>
	const float CLICK_DELTA = 1f;
	bool _clickLock = false;
	public bool ClickLock { set { _clickLock = value; } get { return _clickLock; } }
	float ClickDelta = 0f;
	
	// Update is called once per frame
	void Update()
	{
		// Fresh click locked
		if (_clickLock) {
			// The click handlers reset ClickDelta to 0, so the lock lifts once more than one
			// second has passed since the click.
			ClickDelta += Time.deltaTime;
			if (ClickDelta > CLICK_DELTA) { _clickLock = false; }
		}
		
		// 대기중인 카드 셋업
		if( (0 != this.WaitQueue.Count) && this.isComplete )
		{
			// At most one queued request starts per frame, and only when no Setting runs;
			// isComplete is cleared before the coroutine starts, so CardSetting calls in the
			// meantime queue instead of starting a second load.
			stackIndex++;
			if (stackIndex == uint.MaxValue)
				stackIndex = 0;
				
			this.isComplete = false;
			
			///////////////////////////////////////////////////////////////////////////////////////
			// Show Loading
			this.Display( CardDisplay.Loading );
			///////////////////////////////////////////////////////////////////////////////////////
			
			PushCard card = this.WaitQueue.Dequeue();
			this.StartCoroutine( this.Setting( card ) );
		}
		
		//-----------------------------------------------------------
		// 만렙표시 Flickering
		if (this.isMaxLevel)			
		{
			// Setting shows the sprite and schedules the first swap FLICK_TERM ahead; with Setting
			// at t=8, the number appears at about t=10 and the sprite returns at about t=12.
			if(this.nextFlickTime < Time.time)
			{
				this.nextFlickTime = Time.time + FLICK_TERM;
				
				if(this.sprMaxLevel.gameObject.activeSelf)
				{
					this.sprMaxLevel.gameObject.SetActive(false);
					
					this.numberCardLevel.gameObject.SetActive(true);
				}
				else
				{
					this.sprMaxLevel.gameObject.SetActive(true);
					
					this.numberCardLevel.gameObject.SetActive(false);
				}
			}
		}
	}

	bool isLimitedCard = false;
	float nextUpdateTime = 0f;
	
	void LateUpdate()
	{
		if( this.nextUpdateTime > Time.time ) return;
		if( this.isLimitedCard == false ) return;
		
		this.nextUpdateTime = Time.time + 1f;
	}

	/// <summary>
	/// Returns early when the expiry state is unchanged, so the recharge button is recomputed only
	/// when the card turns expired; becoming unexpired just hides the layer.
	/// </summary>
	public void UpdateTimeLimitLayer()
	{
		if( false == this.isLimitedCard || null == this.layerExpired ) return;
		
		bool isExp = SSLUtil.IsExpiredCard(currentCard.Data);
		if( isExp == this.layerExpired.activeSelf ) return;

		this.layerExpired.SetActive( isExp );

		///////////////////////////
		if( null != this.btnRecharge )
		{
			if( isExp )
			{
				bool activateBtnRecharge = false;
				var cardInfosR = Japan.CT_CardInfos.I[currentCard.Data.CardID];
				// The button shows only for stack-duration time-limit cards whose next extension
				// stays within ExtendLimitCount: with ExtendCount 2 and a limit of 3 it shows,
				// with ExtendCount 3 it does not.
				if (SSLUtil.IsTimeLimitCard(this.currentCard.Data) && cardInfosR.DurationType == Table.Enumerations.DurationType.StackDuration)
				{
					var cardDurationInfosR = sslProcess.I.Table.dicCardDurationInfos.Get(this.currentCard.Data.CardID);
					if ( cardDurationInfosR != null && this.currentCard.Data.ExtendCount + 1 <= cardDurationInfosR.ExtendLimitCount)
					{
						activateBtnRecharge = true;
					}
				}

				this.btnRecharge.SetActive( activateBtnRecharge );
			}
		}
	}
	
	/// <summary>
	/// Any value outside the three cases leaves the objects as they are.
	/// </summary>
	void Display(CardDisplay type)
	{
		switch (type)
		{
		case CardDisplay.Invaild :
			this.visibleInvalid.SetActive( true );
			this.visibleLoading.SetActive( false );
			this.visibleLoaded.SetActive( false );
			break;
		case CardDisplay.Loading :
			this.visibleInvalid.SetActive( false );
			this.visibleLoading.SetActive( true );
			this.visibleLoaded.SetActive( false );
			break;
		case CardDisplay.Loaded :
			this.visibleInvalid.SetActive( false );
			this.visibleLoading.SetActive( false );
			this.visibleLoaded.SetActive( true );
			break;
		}
	}

	/// <summary>
	/// Releases every bundle held in cardStack through the resource manager.
	/// </summary>
	public void DataReset()
	{
		sslProcess.I.Resources.DropStack( this.cardStack );
	}
	
	PushCard currentCard = null;
	
	/// <summary>
	/// Loads one request into the widgets. A request that matches the shown card (same ID, and
	/// either both without data or both with data of equal CardID and Lv) skips loading. Any other
	/// request resets state, sets expiry and recharge, checks the ID, loads the image bundle, fills
	/// stats and markers and ends in Loaded.
	/// </summary>
	protected IEnumerator Setting(PushCard card)
	{
		#region Check Same Card
		if (null != this.currentCard)
		{
			bool isSame = false;
			
			if (this.currentCard.ID == card.ID) 
			{
				if (null == card.Data && null == this.currentCard.Data)
				{
					isSame = true;
				}
				else if (null != this.currentCard.Data && null != card.Data)
				{
					if (this.currentCard.Data.CardID == card.Data.CardID &&
					    this.currentCard.Data.Lv == card.Data.Lv)
					{
						isSame = true;
					}
				}
			}
			
			if (isSame)
			{
				// The new request replaces the stored one so InvenIdx and the info popup read the
				// new entry, while the image, stats, expiry layer and recharge button are kept.
				this.currentCard = card;
				this.isComplete = true;
				
				///////////////////////////////////////////////////////////////////////////////////////
				// Show Card
				this.Display( CardDisplay.Loaded );
				
				this.SetFalgNewCard( card );
				this.SetFlagTimeLimit( card );
				
				///////////////////////////////////////////////////////////////////////////////////////
				
				yield break;
			}
		}
		#endregion

		#region Reset
		// Clears selection and leader state, since a newly loaded card starts unselected.
		this.IsSelected = false;
		this.CanBeSelect = true;
		this.IsLeaderCard = false;
		
		// The previous card's bundles are dropped before the new image bundle loads.
		this.DataReset();
		
		///////////////////////////////////////////////////////////////////////////////////////
		// 초기화
		if( null != this.layerExpired )
			this.layerExpired.SetActive( false );

		if( null != this.btnRecharge )
			this.btnRecharge.SetActive( false );

		this.isLimitedCard = false;
		if( null != card.Data)
		{
			// Expiry and recharge apply only to inventory entries; ID-only requests keep both
			// hidden.
			this.isLimitedCard = SSLUtil.IsTimeLimitCard(card.Data);
			
			if( null != this.layerExpired && this.isLimitedCard )
			{
				bool isExp = SSLUtil.IsExpiredCard(card.Data);
				this.layerExpired.SetActive( isExp );
				
				///////////////////////////
				// 부분 갱신 지원(기간 연장) 카드에 대한 처리
				if( null != this.btnRecharge )
				{
					bool activateBtnRecharge = false;
					var cardInfosR = Japan.CT_CardInfos.I[card.Data.CardID];
					if (SSLUtil.IsTimeLimitCard(card.Data) && cardInfosR.DurationType == Table.Enumerations.DurationType.StackDuration)
					{
						var cardDurationInfosR = sslProcess.I.Table.dicCardDurationInfos.Get(card.Data.CardID);
						if ( cardDurationInfosR != null && card.Data.ExtendCount + 1 <= cardDurationInfosR.ExtendLimitCount)
						{
							activateBtnRecharge = true;
						}
					}

					this.btnRecharge.SetActive( activateBtnRecharge );
				}
			}
		}
		///////////////////////////////////////////////////////////////////////////////////////
		#endregion // Reset
		
		#region Check Empty Card Data
		if (0 == card.ID) 
		{
			///////////////////////////////////////////////////////////////////////////////////////
			// Show Card
			this.Display( CardDisplay.Invaild );
			///////////////////////////////////////////////////////////////////////////////////////
			
			this.isComplete = true;
			// ID 0 is an empty slot: it ends in the Invalid state and leaves currentCard as it
			// was.
			yield break;
		}
		#endregion
		
		#region Check Valid CardID
		// The table lookup returns null for an ID it does not hold, and that case also ends in the
		// Invalid state.
		var cardR = Japan.CT_CardInfos.I[card.ID];		
		if(null == cardR) 
		{
			Debug.LogError(string.Format("Card ID is not Exist in Table! {0}", card.ID));
			///////////////////////////////////////////////////////////////////////////////////////
			// Show Card
			this.Display( CardDisplay.Invaild );			
			///////////////////////////////////////////////////////////////////////////////////////
			this.isComplete = true;
			yield break;
		}
		#endregion // Check Valid CardID
		
		#region Basic DATA
		///////////////////////////////////////////////////////////////////////////////////////
		// Show Card
		this.Display( CardDisplay.Loading );
		///////////////////////////////////////////////////////////////////////////////////////
		
		
		this.textCardTitle.text		= cardR.Title;
		this.textCardName.text		= cardR.Name;

		// Cleared before the bundle loads so the previous card's image is not visible during the
		// wait.
		this.sprCardImage.material = null;
		this.sprCardImage.mainTexture = null;
		
		yield return this.StartCoroutine( this.LoadBundle( SSL.ePathT.CardPng, cardR.NormalImage, true ) );
		
		// The texture is taken from the bundle's material; when the material is missing the image
		// stays empty.
		Material mat = this.GetBundleAsset<Material>( SSL.ePathT.CardPng, cardR.NormalImage, true );
		if( null != mat )
		{
			this.sprCardImage.material = mat;
			this.sprCardImage.mainTexture = mat.mainTexture;
		}
		mat = null;
		
		
		// Elemental and artifact cards have no HP or ATK display.
		if (cardR.ItemType == Table.Enumerations.ItemType.Elemental ||
		    cardR.ItemType == Table.Enumerations.ItemType.Artifact)
		{
			this.numberCardHP.gameObject.SetActive( false );
			this.numberCardATK.gameObject.SetActive( false );
		}
		else
		{
			this.numberCardHP.gameObject.SetActive( true );
			this.numberCardATK.gameObject.SetActive( true );
		}
		
		// LEVEl
		if( null == card.Data )
		{
			// ID-only requests read stats by ID and level; with no matching row, the level, HP and
			// ATK widgets keep the numbers they already showed.
			var statData = CT_CardStatInfos.I.GetData(card.ID, card.LV);
			if(null != statData)
			{
				this.numberCardLevel.InputNumber = card.LV;
				
				this.numberCardHP.InputNumber	= (int)statData.HP;
				this.numberCardATK.InputNumber	= (int)statData.ATK;
			}
		}
		else
		{
			
			// Only inventory entries set isMaxLevel; Update uses it to drive the swap between
			// sprite and number.
			this.isMaxLevel = DeckUtil.IsMaxLevel( card.Data );
			
			if( this.isMaxLevel )
			{
				this.sprMaxLevel.gameObject.SetActive(true);

				this.numberCardLevel.InputNumber = card.Data.Lv;
				this.numberCardLevel.gameObject.SetActive(false);
				
				this.nextFlickTime = Time.time + FLICK_TERM;
			}
			else
			{
				this.sprMaxLevel.gameObject.SetActive(false);
				this.numberCardLevel.InputNumber = card.Data.Lv;
				this.numberCardLevel.gameObject.SetActive(true);
			}

			// Has an effect only in the Evolution layout.
			this.SetMaxLevelEffect( this.isMaxLevel );
			
			int cardATK = card.Data.GetATK;
			int cardHP = card.Data.GetHP;
			// The rank multiplier scales both stats, and the cast truncates: ATK 1001 with StatAdd
			// 1.5 gives 1501.5, shown as 1501. With no rank row, the base values are shown.
			var _RankInfo = Japan.CT_CardRankInfos.I[card.Data.Rank];
			
			if (null != _RankInfo)
			{
				cardATK = (int)(cardATK * _RankInfo.StatAdd);
			}
			
			if (null != _RankInfo)
			{
				cardHP = (int)(cardHP * _RankInfo.StatAdd);
			}
			
			this.numberCardHP.InputNumber		= cardHP;
			this.numberCardATK.InputNumber		= cardATK;
		}

		this.numberCardCost.InputNumber		= (int)cardR.Cost;
		
		// The season flag shows only when DB_CardMultiple has a season entry for the card and
		// CT_SeasonCardInfos has a row for it.
		this.flagSeason.enabled = false;
		if (null != cardR)
		{
			Japan.CT_SeasonCardInfos.Row seasonCardInfoR = null;
			if (null != Japan.DB_CardMultiple.GetSeasonCard((int)cardR.CardID))
			{
				seasonCardInfoR = Japan.CT_SeasonCardInfos.I[cardR.CardID];
			}
			
			if (null != seasonCardInfoR)
			{
				this.flagSeason.enabled = true;
				this.flagSeason.spriteName = seasonCardInfoR.SeasonIcon;
			}
		}
		
		this.SetFalgNewCard( card );
		this.SetFlagTimeLimit( card );
		
		// No rank sprite for ID-only requests or for elemental, artifact and item cards.
		this.sprRank.enabled = false;
		if (null != card && null != card.Data)
		{
			if (card.Data.GetItemType != Table.Enumerations.ItemType.Elemental &&
			    card.Data.GetItemType != Table.Enumerations.ItemType.Artifact &&
			    card.Data.GetItemType != Table.Enumerations.ItemType.ItemCard)
			{
				var cardRankR = Japan.CT_CardRankInfos.I[card.Data.Rank];
				if (null != cardRankR)
				{
					this.sprRank.enabled = true;
					// Grades 1–2 use Image_Grade_1, 3–4 use Image_Grade_3, and 5 and up use
					// Image_Grade_5.
					if (2 >= cardR.Grade)
					{
						this.sprRank.spriteName = cardRankR.Image_Grade_1;
					}
					else if (3 <= cardR.Grade && 4 >= cardR.Grade)
					{
						this.sprRank.spriteName = cardRankR.Image_Grade_3;
					}
					else if (5 <= cardR.Grade)
					{
						this.sprRank.spriteName = cardRankR.Image_Grade_5;
					}
				}
			}
		}
		#endregion Basic DATA

		// Stored only after loading, so a request that arrives mid-load is compared against the
		// previous card.
		this.currentCard = card;
		
		this.isComplete = true;
		
		///////////////////////////////////////////////////////////////////////////////////////
		// Show Card
		this.Display( CardDisplay.Loaded );
		///////////////////////////////////////////////////////////////////////////////////////
		
		yield return null;
	}
	
	/// <summary>
	/// Shows the new flag when the entry was registered at most 30 minutes before server time: 25
	/// minutes gives shown, 31 gives hidden. A registration time later than server time gives a
	/// negative difference and also shows it.
	/// </summary>
	void SetFalgNewCard(PushCard card)
	{
		if (null == this.sprFlagNew) return;
		if (null == card || null == card.Data)
		{
			this.sprFlagNew.gameObject.SetActive(false);
			return;
		}
		
		System.TimeSpan timeDif = System.TimeSpan.MinValue;
		var s_time = Japan.DB_Result.I.ServerTime;
		
		timeDif = new System.TimeSpan( s_time.Ticks - card.Data.GetRegDate.Ticks );
		
		if( 30 >= timeDif.TotalMinutes )
			this.sprFlagNew.gameObject.SetActive(true);
		else
			this.sprFlagNew.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hidden first, then shown only for inventory entries that are time-limit cards.
	/// </summary>
	void SetFlagTimeLimit(PushCard card)
	{
		if (null == this.sprTimeLimitFlag) return;

		this.sprTimeLimitFlag.gameObject.SetActive(false);
			
		if (null == card || null == card.Data || false == SSLUtil.IsTimeLimitCard(card.Data))
		{
			return;
		}
			
		this.sprTimeLimitFlag.gameObject.SetActive(true);
	}




	
	//-----------------------------------------------------------------
	GameObject seasonCardEffect = null;
	/// <summary>
	/// Card ID the current season effect was built for; SetSeasonCardEffect keeps the effect when
	/// asked for the same ID.
	/// </summary>
	int seaseonFxCardID = 0;

	//-----------------------------------------------------------------
	void DeleteParticleEffect( ref GameObject effect )
	{
		// Every child particle system is stopped and cleared before Destroy, which Unity defers to
		// the end of the frame. The ref clears the caller's field, so later null checks see that
		// the effect is gone.
		if( null == effect ) return;
		
		var AllParticle = effect.GetComponentsInChildren<ParticleSystem>();

		if(null != AllParticle)
		foreach(var loop in AllParticle)
		{
			loop.Stop();
			loop.Clear();
		}
		
		Destroy( effect );
		effect = null;
	}
	
	// 큰카드 또는 작은카드에 대한 이펙트 토글링
	public void UpdateBigOrSmall( ctrlCard currCard )
	{
		// With nothing shown the effect is turned off; otherwise Big is used when this card's ID
		// equals currCard.CardID, which is 0 for an ID-only card.
		if( null == currCard ) return;

		if( null == this.currentCard )
		{
			this.StartCoroutine( this.TurnOnSeasonEffect( false, 0, SeasonEffectType.Big ) );
			return;
		}
		
		this.StartCoroutine( this.TurnOnSeasonEffect( true, this.currentCard.ID, this.currentCard.ID == currCard.CardID ? SeasonEffectType.Big : SeasonEffectType.Small ) );
	}
	
	/// <summary>
	/// Builds the effect only when turning on with a non-zero ID; turning off just hides an
	/// existing one. The object toggled is the effect's parent, which is seasonEffectRoot.
	/// </summary>
	public IEnumerator TurnOnSeasonEffect( bool isOn, int cardId, SeasonEffectType effectType = SeasonEffectType.Big )
	{
		if( isOn ) if( cardId != 0 )
		yield return this.StartCoroutine( this.SetSeasonCardEffect( cardId ) );
		
		/////////////////////////////////
		if( null == this.seasonCardEffect )
			yield break;
		
		////////////////////////////
		var compSeasonEffect = this.seasonCardEffect.GetComponent<matineeSeasonCardEffect>();
		
		if( null != compSeasonEffect )
			compSeasonEffect.TurnOnSeaseonEffect( isOn, effectType );

		this.seasonCardEffect.transform.parent.gameObject.SetActive( isOn );
	}
	
	/// <summary>
	/// Deletes the current effect when the card has no season entry or row; keeps it when it was
	/// built for the same ID; rebuilds it for a different ID.
	/// </summary>
	public IEnumerator SetSeasonCardEffect( int cardID )
	{
		var cardMulti = DB_CardMultiple.GetSeasonCard(cardID);
		if (null == cardMulti)
		{
			DeleteParticleEffect( ref this.seasonCardEffect );
			yield break;
		}

		var seasonInfosR = CT_SeasonCardInfos.I[cardMulti.ID];
		if(null == seasonInfosR)
		{
			DeleteParticleEffect( ref this.seasonCardEffect );
			yield break;
		}

		if( null != this.seasonCardEffect )
		{
			if( this.seaseonFxCardID != cardID )
			{
				DeleteParticleEffect( ref this.seasonCardEffect );
			}
			else
			{
				yield break;
			}
		}

		string layerName = this.isDialogForSeaseonFx ? "Dialog" : "Default";

		///////////////////////////////////////////////////////////////////////////////////////
		if (!string.IsNullOrEmpty( seasonInfosR.SeasonEffect ))
		{			
			yield return this.StartCoroutine( this.LoadBundle( SSL.ePathT.Effect, seasonInfosR.SeasonEffect, true ) );
			GameObject effectPrefab = this.GetBundleAsset<GameObject>( SSL.ePathT.Effect, seasonInfosR.SeasonEffect, true );
			if( null == effectPrefab ) yield break;
			
			this.seasonCardEffect = NGUITools.AddChild( this.seasonEffectRoot, effectPrefab );		
	
			if( null != this.seasonCardEffect )
			{
				// The whole root is moved to the chosen layer, including the newly added effect.
				SSLUtil.ChangeLayersRecursively( this.seasonEffectRoot.transform, layerName );
				
				Transform[] subTransforms = this.seasonCardEffect.GetComponentsInChildren<Transform>();
				if(null != subTransforms)
				{
					foreach(Transform subTR in subTransforms)
					{
						// Every transform in the new instance is set to unit scale.
						subTR.localScale = Vector3.one;
					}
				}
				
				var packRQ = this.seasonCardEffect.GetComponent<ctrlRenderQueuePack>();
				if(null != packRQ)
				{
					packRQ.SetWidget( this.seasonEffectWidget );
				}
			}

			effectPrefab = null;
			
			// Recorded only after a successful load path, so a card with an empty SeasonEffect
			// name keeps the old ID.
			this.seaseonFxCardID = (int)seasonInfosR.CardID;
		}
		///////////////////////////////////////////////////////////////////////////////////////
	}




	
	//-----------------------------------------------------------------
	GameObject sameHolyEffect = null;
	int sameHolyFxID = 0;

	/// <summary>
	/// Reads currentCard.ID, so the caller must ensure a card is shown; does nothing when either
	/// root reference is missing or the holy row has no SameHolyEffect name.
	/// </summary>
	private IEnumerator MakeSameHolyEffect()
	{
		if (null == this.sameHolyEffectRoot || null == this.sameHolyEffectWidget) yield break;

		var holyCardInfosR = Japan.CT_CardInfos.I[this.currentCard.ID];
		if (null == holyCardInfosR) yield break;
			
		var holyInfosR = Japan.CT_HolyInfos.I[(int)holyCardInfosR.HolyID];
		if (null == holyInfosR
		    || string.IsNullOrEmpty( holyInfosR.SameHolyEffect))
			yield break;
		
		yield return this.StartCoroutine( this.LoadBundle( SSL.ePathT.Effect, holyInfosR.SameHolyEffect, true ) );
		GameObject effectPrefab = this.GetBundleAsset<GameObject>( SSL.ePathT.Effect, holyInfosR.SameHolyEffect, true );
		if( null == effectPrefab ) yield break;
		
		this.sameHolyEffect = NGUITools.AddChild( this.sameHolyEffectRoot, effectPrefab );		
		
		if( null != this.sameHolyEffect )
		{	
			Transform[] subTransforms = this.sameHolyEffect.GetComponentsInChildren<Transform>();
			if(null != subTransforms)
			{
				foreach(Transform subTR in subTransforms)
				{
					subTR.localScale = Vector3.one;
				}
			}
			
			var packRQ = this.sameHolyEffect.GetComponent<ctrlRenderQueuePack>();
			if(null != packRQ)
			{
				packRQ.SetWidget( this.sameHolyEffectWidget );
			}
		}
		
		effectPrefab = null;
	}
	
	/// <summary>
	/// Only inventory-backed cards with a non-zero ID qualify. Turning on rebuilds only for a new
	/// card or a missing effect, while turning off hides sameHolyEffectRoot and keeps the object.
	/// sameHolyFxID is recorded even when no effect could be built.
	/// </summary>
	public IEnumerator SetSetSameHolyEffect( bool setOn )
	{
		if (null == this.currentCard || null == this.currentCard.Data || 0 == this.currentCard.ID)
			yield break;
		
		if (setOn)
		{
			if (this.sameHolyFxID != this.currentCard.ID)
			{
				this.DeleteParticleEffect (ref this.sameHolyEffect);
			}
			
			if (null == this.sameHolyEffect)
			{
				yield return this.StartCoroutine( this.MakeSameHolyEffect() );
			}
			
			this.sameHolyFxID = this.currentCard.ID;
		}
		
		if (null == this.sameHolyEffect)	yield break;
		
		this.sameHolyEffect.gameObject.transform.parent.gameObject.SetActive(setOn);
	}




	
	//-----------------------------------------------------------------
	GameObject maxLevelEffect = null;
	
	/// <summary>
	/// Loads at most once per instance; later calls do nothing while the object exists, and
	/// SetMaxLevelEffect only toggles its root.
	/// </summary>
	IEnumerator AddActivateMaxLevelEffect()
	{
		if(null == this.maxLevelEffect
		   && null != this.maxLevelEffectRoot
		   && !string.IsNullOrEmpty( this.maxLevelEffectName ) )
		{
			yield return this.StartCoroutine( this.LoadBundle( SSL.ePathT.Effect, this.maxLevelEffectName, true ) );
			GameObject effectPrefab = this.GetBundleAsset<GameObject>( SSL.ePathT.Effect, this.maxLevelEffectName, true );
			if( null == effectPrefab ) yield break;
				
			this.maxLevelEffect = NGUITools.AddChild( this.maxLevelEffectRoot, effectPrefab );		
			
			if( null != this.maxLevelEffect )
			{
				var packRQ = this.maxLevelEffect.GetComponent<ctrlRenderQueuePack>();
				if(null != packRQ)
				{
					packRQ.SetWidget( this.seasonEffectWidget );
				}
			}
			
			effectPrefab = null;
		}
	}
	
	/// <summary>
	/// Outside the Evolution layout the root is left untouched.
	/// </summary>
	void SetMaxLevelEffect(bool isOn)
	{
		if( SSL.eLayOutInst.Evolution != sslProcess.I.Layer.GetLayoutType() ) return;
		if (null != this.maxLevelEffectRoot) this.maxLevelEffectRoot.SetActive(isOn);
	}





	//-----------------------------------------------------------------
	
	GameObject target;
	string targetfunc;

	/// <summary>
	/// The target receives the message named by func, with this card as the argument.
	/// </summary>
	public void RegistryClickEvent( GameObject caller = null, string func = "" )
	{
		this.target = caller;
		this.targetfunc = func;
	}
	
	/// <summary>
	/// Clicks during the lock are ignored, and without a registered target a click does nothing and
	/// sets no lock.
	/// </summary>
	public void OnClickButton()
	{
		if (_clickLock) return;

		#region Button Call Function
		if (null != this.target && !string.IsNullOrEmpty( this.targetfunc ))
		{
			_clickLock = true;
			ClickDelta = 0;
			
			this.target.SendMessage( this.targetfunc
			                 	   , this );
		}
		#endregion Button Call Function
	}

	/// <summary>
	/// A hold opens the card info popup only for inventory-backed cards; SetDialog_ClickInfoPopup
	/// fills it once the dialog exists.
	/// </summary>
	public void OnClickHoldButton()
	{
		if (_clickLock) return;
		
		if (null != this.currentCard && null != this.currentCard.Data) {
			_clickLock = true;
			ClickDelta = 0;
			this.StartCoroutine( sslProcess.I.Layer.GetDialogAgent().ShowReturn<InventoryData>( SSL.eDialogInst.CardInfoPopup, this.SetDialog_ClickInfoPopup, this.currentCard.Data, true, false ) );
		}
	}

    /// <summary>
    /// Finds the opened dialog by its id and passes the entry's Idx to the popup.
    /// </summary>
    protected void SetDialog_ClickInfoPopup( System.Guid id, InventoryData data )
    {
        unitDCardInfoPopup popup = sslProcess.I.Layer.GetDialogAgent().Find( id ).GetComponent<unitDCardInfoPopup>();
        if( null != popup )
        {
			popup.Setting( data.Idx, null, string.Empty, SSL.eLayOutInst.None );
        }
	}

	/// <summary>
	/// This handler ignores the click lock, unlike the click and hold handlers.
	/// </summary>
	public void OnClickRecharge()
	{
		if( null != this.rechargeTarget && !string.IsNullOrEmpty( this.rechargeFunc ) )
		{			
			this.rechargeTarget.SendMessage( this.rechargeFunc
			                        , this );
		}
	}

	/// <summary>
	/// Lets Update start the next queued request even while a Setting coroutine has not finished.
	/// </summary>
	public void ResetIsComplete()
	{
		if(false == this.isComplete)
		{
			this.isComplete = true;
		}
	}
}
