/*
 * Drives the deck-editing screen. It loads a stored deck into a slot-to-inventory-index map,
 * builds one card control per slot, and lets the player insert, remove, swap, recommend and choose
 * a leader before saving to the server. Each card's drag component calls MsgCardSlotClicked and
 * MsgSwapSlot by name. Update buffers those clicks and resolves them after a short delay into a
 * single click (open the card picker or pick a leader) or a double click (remove a card). Edits
 * change dicEditedDeck and then call UpdateCardData and UpdateCardsDetailInfo, which redraw the
 * cards, the buff/link icons, the same-holy highlights and the stat labels measured against
 * dicOriginalDeck. Deck tabs switch which stored deck is copied in; they are gated by level or by
 * a purchased extra deck, and saving chains three server requests before re-baselining the backup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria;
using Dorvaria.Japan;
using Mosframe;
using SSL;

public class layoutDeck : sslLayoutUnit
{
	[SerializeField]
	private GameObject[] elemArtifactCardRoots;
	[SerializeField]
	private GameObject[] mainCardRoots;
	[SerializeField]
	private GameObject[] supportCardRoots;
	[SerializeField]
	private GameObject[] deckButtons;
	[SerializeField]
	private GameObject[] deckButtonLocks;
	[SerializeField]
	private UILabel[] deckBtnLockLabels;
	[SerializeField]
	private UISprite[] buffLinkSprites;
	[SerializeField]
	private UISprite[] buffLinkBackSprites;
	[SerializeField]
	private TweenPosition TPos;
	[SerializeField]
	private UILabel numberHP;
	[SerializeField]
	private UILabel numberATK;
	[SerializeField]
	private UILabel numberCost;
	[SerializeField]
	private UILabel numberActiveSkill;
	[SerializeField]
	private UILabel totalCardCount;
	[SerializeField]
	private UILabel maxCardCount;
	[SerializeField]
	private unitTabManager deckTabManager;
	[SerializeField]
	private GameObject frameSelectLeader;
	[SerializeField]
	private UITexture texBackground;
	[SerializeField]
	private GameObject btnCoverHolyRecommend;
	[SerializeField]
	private UILabel lbl_btnHolyRecommend;

	/// <summary>
	/// Working copy of the deck being edited, mapping deck slot to inventory index. A missing key
	/// means an empty slot. Card redraws, icons, stats and the save request all read from it.
	/// </summary>
	private Dictionary<DeckSlotNum, long> dicEditedDeck;
	/// <summary>
	/// Baseline snapshot taken by MakeBackupDeck after loading or saving. It is null when the
	/// loaded deck was empty. Stat labels and CheckDeckListChange compare the edited deck against
	/// it.
	/// </summary>
	private Dictionary<DeckSlotNum, long> dicOriginalDeck;
	/// <summary>
	/// Index of the deck tab being edited. It also indexes deckTabManager.TabObjectName and is sent
	/// as the deck number when saving.
	/// </summary>
	private int currEditingDeckTabNum;
	private GameObject prefCard;
	/// <summary>
	/// prevClickTime and clickCount form the click buffer. MsgCardSlotClicked fills them, and
	/// UpdateInputProc resolves them once doubleClickTerm seconds pass.
	/// </summary>
	private float prevClickTime;
	private int clickCount;
	private bool isSelectLeaderMode;
	/// <summary>
	/// Set on the first buffered click outside leader mode, so later clicks only raise the count
	/// instead of restarting the timer. Cleared by ClearClickInfo and by SlideDeck(false).
	/// </summary>
	private bool isEmptySlotLock;
	/// <summary>
	/// True while the card picker is open. UpdateInputProc holds pending clicks until
	/// SlideDeck(false) clears it.
	/// </summary>
	private bool isCardSelect;
	protected unitDMainMenu dialogMainMenu;
	protected unitDCoinCollection dialogCoin;
	/// <summary>
	/// Time.time at which UpdateTimeLimits may next run. It starts at 0, so the first Update
	/// refreshes at once.
	/// </summary>
	private float nextUpdateTimeLimit;
	/// <summary>
	/// Time.time before which the recommendation buttons are ignored. Each accepted press pushes it
	/// 1 second ahead.
	/// </summary>
	private float ClickDelayTerm;
	/// <summary>
	/// Shop row chosen by AddPaidDeck and read by NetSend_ShopBuy, so it must be set before that
	/// call.
	/// </summary>
	private DB_Shop.Row _paidDeckShopInfosR;

	/// <summary>
	/// Measured from the first buffered click outside leader mode. With 0.25, clicks on one slot at
	/// 1.00 and 1.10 resolve as a double click once Time.time passes 1.25.
	/// </summary>
	[SerializeField]
	private float doubleClickTerm = 0.25f;
	[SerializeField]
	private string prefCardName = string.Empty;
	[SerializeField]
	private string texBackgroundName = string.Empty;
	[SerializeField]
	private string guideImageName = string.Empty;
	[SerializeField]
	private float TimeLimitUpdateTerm = 0.5f;

	/// <summary>
	/// One card control per deck slot, filled by CreateCards. UpdateCardData and
	/// DeActivateExtractedCard index it for every slot from ElementalSlot to SupportSlot4, so each
	/// of those keys must be present.
	/// </summary>
	private Dictionary<DeckSlotNum, ctrlCard> ctrlCards = new Dictionary<DeckSlotNum, ctrlCard>();
	/// <summary>
	/// Output buffer for DeckUtil's recommendation calls. CopyAutoDeckCards copies it into the
	/// edited deck only when it is non-empty.
	/// </summary>
	private Dictionary<DeckSlotNum, InventoryData> autoDeck = new Dictionary<DeckSlotNum, InventoryData>();
	/// <summary>
	/// Stats of dicOriginalDeck, recomputed only when the baseline changes (initial load, tab
	/// switch, successful save), so each redraw compares against a fixed reference.
	/// </summary>
	private DeckUtil.DeckStat _originDeckStat = default(DeckUtil.DeckStat);
	/// <summary>
	/// newLeaderSlotNum carries a recommended leader into currLeaderDeckNum, or one picked in
	/// leader mode. oldLeaderSlotNum holds the saved leader slot, so CheckDeckListChange can detect
	/// a change of leader only.
	/// </summary>
	private DeckSlotNum newLeaderSlotNum = DeckSlotNum.None;
	private DeckSlotNum currLeaderDeckNum = DeckSlotNum.None;
	private DeckSlotNum oldLeaderSlotNum = DeckSlotNum.None;
	private DeckSlotNum lastClickedSlotNum = DeckSlotNum.None;
	/// <summary>
	/// Id of the card picker once it has been created. ShowCardSelectPopup reuses it instead of
	/// creating another, and Shutdown hides it when set.
	/// </summary>
	private System.Guid dlgCardSelect_ID = System.Guid.Empty;

	#region System Methods
	/// <summary>
	/// Loads the background material from its bundle when a name is configured. It then shows the
	/// coin and main menu dialogs and caches them, each disabled right away; LayoutEnable turns
	/// them on. InitializeAsync starts last, after prefCard is resolved, because CreateCards clones
	/// that prefab.
	/// </summary>
	public override IEnumerator Initialize()
	{
		if (null != texBackground && false == string.IsNullOrEmpty(texBackgroundName))
		{
			Material matBackground = null;

			yield return (StartCoroutine(this.LoadBundle(ePathT.Tex2DBack, texBackgroundName)));

			matBackground = this.GetBundleAsset<Material>(ePathT.Tex2DBack, texBackgroundName);

			if (null != matBackground && null != texBackground)
			{
				texBackground.material = matBackground;
				texBackground.mainTexture = matBackground.mainTexture;
			}
		}

		// 공용 다이얼로그 확인
		yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CoinCollection,
                                                                            ((System.Guid createGuid) =>
		{
			// The callback receives the new dialog's id. The dialog is disabled at once so it
			// stays hidden until LayoutEnable.
			dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;

			if (null != dialogCoin)
			{
				dialogCoin.DialogDisable();
			}
		}), false)));

		yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MainMenu,
                                                                            ((System.Guid createGuid) =>
		{
			dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;

			if (null != dialogMainMenu)
			{
				dialogMainMenu.DialogDisable();
			}
		}), false)));
		prefCard = sslProcess.I.Resources.GetResPrefabControl(prefCardName);
		StartCoroutine(this.InitializeAsync());
	}

	/// <summary>
	/// Each card control is re-enabled and released before its object is destroyed, one card at a
	/// time. The deck maps are then cleared and nulled, the shared dialogs and the card picker are
	/// hidden, and frameStack resources are dropped. UpdateTimeLimits checks ctrlCards for null, so
	/// nulling it here stops the per-card refresh.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		if (null != prefCard)
		{
			prefCard = null;
		}

		if (null != ctrlCards)
		{
			foreach (ctrlCard card in ctrlCards.Values)
			{
				card.ControlEnable();
				yield return (StartCoroutine(card.Release()));
				Destroy(card.gameObject);
			}
			ctrlCards.Clear();
			ctrlCards = null;
		}

		if (null != dicEditedDeck)
		{
			dicEditedDeck.Clear();
			dicEditedDeck = null;
		}

		if (null != dicOriginalDeck)
		{
			dicOriginalDeck.Clear();
			dicOriginalDeck = null;
		}

		if (null != autoDeck)
		{
			autoDeck.Clear();
			autoDeck = null;
		}

		if (null != dialogMainMenu)
		{
			dialogMainMenu.Hide();
		}

		if (null != dialogCoin)
		{
			dialogCoin.Hide();
		}

		if (System.Guid.Empty != dlgCardSelect_ID)
		{
			sslProcess.I.Layer.GetDialogAgent().Hide(dlgCardSelect_ID);
		}

		sslProcess.I.Resources.DropStack(frameStack);

		yield return null;
	}

	/// <summary>
	/// Background sound starts only when not returning to a stage and the return target is Home.
	/// The shared main menu and coin dialogs, left disabled by Initialize or LayoutDisable, are
	/// re-enabled before the base call.
	/// </summary>
	public override void LayoutEnable()
	{
		if (false == sslProcess.I.dataLocal.IsReturnStage &&
			eLayOutInst.Home == sslProcess.I.dataLocal.ReturnStage)
		{
			sslProcess.I.Sound.Play_SoundBG(4);
		}

		if (null != dialogMainMenu)
		{
			dialogMainMenu.DialogEnable();
		}

		if (null != dialogCoin)
		{
			dialogCoin.DialogEnable();
		}

		base.LayoutEnable();
	}


	public override void LayoutDisable()
	{
		if (null != dialogMainMenu)
		{
			dialogMainMenu.DialogDisable();
		}

		if (null != dialogCoin)
		{
			dialogCoin.DialogDisable();
		}

		base.LayoutDisable();
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// UpdateCardsDetailInfo also writes these two labels, so both paths show the same counts.
	/// </summary>
	public override void UpdateData()
	{
		SetTextToLabel(totalCardCount, DB_Character.O.Cards.Count.ToString());
		SetTextToLabel(maxCardCount, DB_Character.O.MaxCard.Value.ToString());
		base.UpdateData();
	}

	/// <summary>
	/// These return the live dictionaries, not copies. DIC_ORIGINAL_DECK may be null.
	/// </summary>
	public Dictionary<DeckSlotNum, long> DIC_EDITED_DECK { get { return dicEditedDeck; } }
	public Dictionary<DeckSlotNum, long> DIC_ORIGINAL_DECK { get { return dicOriginalDeck; } }
	public int CurrEditingDeckTabNum { get { return currEditingDeckTabNum; } }
	public DeckSlotNum CurrLeaderDeckNum { get { return currLeaderDeckNum; } }

	/// <summary>
	/// Entering leader mode shows the selection frame, disables the main menu dialog and
	/// deactivates the coin dialog object; leaving reverses all three. While it is set,
	/// MsgCardSlotClicked restarts the timer on each click and ProcClick treats a click as a leader
	/// choice.
	/// </summary>
	public bool IsSelectLeaderMode
	{
		get { return isSelectLeaderMode; }
		set
		{
			isSelectLeaderMode = value;

			if (null != frameSelectLeader)
			{
				frameSelectLeader.SetActive(isSelectLeaderMode);
			}

			if (null != dialogMainMenu)
			{
				if (true == isSelectLeaderMode)
				{
					dialogMainMenu.DialogDisable();
				}
				else
				{
					dialogMainMenu.DialogEnable();
				}
			}

			if (null != dialogCoin)
			{
				if (true == isSelectLeaderMode)
				{
					dialogCoin.gameObject.SetActive(false);
				}
				else
				{
					dialogCoin.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Write-only. true restores a white label and hides the cover over the holy recommendation
	/// button; false greys the label and shows the cover. UpdateCardsDetailInfo sets it from
	/// whether the elemental slot is filled.
	/// </summary>
	public bool HasElementalCard
	{
		set
		{
			if (true == value)
			{
				lbl_btnHolyRecommend.color = Color.white;
				btnCoverHolyRecommend.SetActive(false);
			}
			else
			{
				lbl_btnHolyRecommend.color = Color.gray;
				btnCoverHolyRecommend.SetActive(true);
			}
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Checks every serialized reference and name. If any is missing, it logs an error and returns
	/// before disabling the slide tween and syncing the leader frame.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Valid Check
		if (string.IsNullOrEmpty(prefCardName) ||
			null == elemArtifactCardRoots || null == mainCardRoots || null == supportCardRoots ||
			null == deckButtons || null == deckButtonLocks || null == deckBtnLockLabels ||
			null == buffLinkSprites || null == buffLinkBackSprites ||
			null == TPos || null == numberHP || null == numberATK || null == numberCost ||
			null == numberActiveSkill || null == totalCardCount || null == maxCardCount ||
			null == deckTabManager || null == frameSelectLeader ||
			string.IsNullOrEmpty(texBackgroundName) || null == texBackground ||
			string.IsNullOrEmpty(guideImageName) ||
			null == btnCoverHolyRecommend || null == lbl_btnHolyRecommend)
		{
			Debug.LogError("layoutDeck is not Valid");
			return;
		}

		if (null != TPos)
		{
			TPos.enabled = false;
		}

		if (null != frameSelectLeader)
		{
			frameSelectLeader.SetActive(isSelectLeaderMode);
		}
	}

	// Async Initialize & Update Data
	private IEnumerator InitializeAsync()
	{
		// 덱 버튼 초기화 부분
		currEditingDeckTabNum = (int)RO_Deck.GetLeader().ID;
		// The leader deck's ID is used directly as the tab index. The method gates the first four
		// deck buttons by level, loads that deck, snapshots it, builds card controls and draws
		// everything. CreateCards must run before UpdateCardData indexes ctrlCards.
		// _originDeckStat must be set before UpdateCardsDetailInfo compares against it.
		deckTabManager.SetTabType(deckTabManager.TabObjectName[currEditingDeckTabNum]);

		int currLevel = (int)DB_Character.O.Level.Value;
		// deckButtonLocks and deckBtnLockLabels are offset by one from deckButtons: button n uses
		// lock n-1, and button 0 has no lock. Example: at level 10 with button 2 opening at 15,
		// button 2 is hidden and lock 1 shows key layoutDeck13 formatted with 15.
		for (int loop = 0; loop < 4; loop++)
		{
			int openableLv = DeckUtil.GetDeckSlotActivationLevel(loop);

			if (openableLv > currLevel)
			{
				if (null != deckButtons[loop])
				{
					deckButtons[loop].SetActive(false);
				}
				if (0 == loop)
				{
					continue;
				}

				if (null != deckButtonLocks[loop - 1])
				{
					deckButtonLocks[loop - 1].SetActive(true);
				}
				if (null != deckBtnLockLabels[loop - 1])
				{
					deckBtnLockLabels[loop - 1].enabled = true;
					deckBtnLockLabels[loop - 1].text = string.Format(Localization.Get("layoutDeck13"), openableLv); // ~LV에 개방
				}
			}
			else
			{
				if (null != deckButtons[loop])
				{
					deckButtons[loop].SetActive(true);
				}
				if (0 == loop)
				{
					continue;
				}

				if (null != deckButtonLocks[loop - 1])
				{
					deckButtonLocks[loop - 1].SetActive(false);
				}
				if (null != deckBtnLockLabels[loop - 1])
				{
					deckBtnLockLabels[loop - 1].enabled = false;
				}
			}
		}

		// Button 4 is not level gated; it follows the purchased extra deck flag.
		RefreshLastDeckButton();

		// 리더카드 위치 조사
		currLeaderDeckNum = RO_Deck.GetLeader().Attribute.GetLeaderSlotNum();
		oldLeaderSlotNum = currLeaderDeckNum;

		// The stored deck is copied first so MakeBackupDeck snapshots the same content.
		CopyDeckCards(currEditingDeckTabNum);
		MakeBackupDeck();
		CreateCards();

		// 덱 편집계획에 맞게 카드 갱신
		UpdateCardData();

		// 요약 정보 갱신
		DeckUtil.GetDeckStatsByIDeck(ref _originDeckStat, dicOriginalDeck);
		UpdateCardsDetailInfo();

		yield return null;
	}

	/// <summary>
	/// Turns a cloned card into a deck slot. The first UIPanel in the card's hierarchy that carries
	/// a UIButton loses that button and gains a unitDragSwapItem bound to this slot. Clicks and
	/// drops then reach this layout through the method names given as strings, so those names must
	/// match MsgCardSlotClicked and MsgSwapSlot. If no panel has a UIButton, no drag component is
	/// added.
	/// </summary>
	private void RemoveUIButtonAndAddDragComponent(GameObject InstCard, DeckSlotNum slotNum, bool preventDrag)
	{
		unitDragSwapItem UnitDrag = null;
		UIPanel uiPanel = null;
		UIPanel[] uiPanels = InstCard.GetComponentsInChildren<UIPanel>();
		if (null != uiPanels && 0 < uiPanels.Length)
		{
			for (int loop = 0; loop < uiPanels.Length; loop++)
			{
				UIButton uiButton = uiPanels[loop].gameObject.GetComponent<UIButton>();
				if (null != uiButton)
				{
					uiPanel = uiPanels[loop];
					Destroy(uiPanels[loop].gameObject.GetComponent<UIButton>());
					break;
				}
			}
		}

		if (null == uiPanel)
		{
			return;
		}

		if (null != uiPanel.gameObject)
		{
			UnitDrag = uiPanel.gameObject.AddComponent<unitDragSwapItem>();
		}

		if (null != UnitDrag)
		{
			UnitDrag.targetClick = this.gameObject;
			UnitDrag.strClickFunc = "MsgCardSlotClicked";

			UnitDrag.targetSwap = this.gameObject;
			UnitDrag.strSwapFunc = "MsgSwapSlot";

			UnitDrag.deckSlotNum = slotNum;
			// CreateCards passes true only for the elemArtifactCardRoots clones.
			UnitDrag.preventDrag = preventDrag;
		}
	}
	
	/// <summary>
	/// Clones prefCard under each root in order: elemental/artifact roots, then main, then support.
	/// Slots are numbered consecutively from ElementalSlot, so the slot a card gets depends on how
	/// many roots precede it. A clone without ctrlCard is skipped without using a number, which
	/// shifts every later slot. Restore coroutines are started but not awaited.
	/// </summary>
	private void CreateCards()
	{
		GameObject InstCard = null;
		ctrlCard currCtrlCard = null;

		// ---------------------------------------------------
		// create card control ( clone from prefCard )
		// ---------------------------------------------------
		DeckSlotNum slotNumCnt = DeckSlotNum.ElementalSlot;

		for (int loop = 0; loop < elemArtifactCardRoots.Length; ++loop)
		{
			InstCard = NGUITools.AddChild(elemArtifactCardRoots[loop], prefCard);
			if (null != InstCard)
			{
				currCtrlCard = InstCard.gameObject.GetComponent<ctrlCard>();
				if (null == currCtrlCard)
				{
					continue;
				}
				StartCoroutine(currCtrlCard.Restore());
				ctrlCards.Add(slotNumCnt, currCtrlCard);
				RemoveUIButtonAndAddDragComponent(InstCard, slotNumCnt, true);
				slotNumCnt++;
			}
		}

		for (int loop = 0; loop < mainCardRoots.Length; ++loop)
		{
			InstCard = NGUITools.AddChild(mainCardRoots[loop], prefCard);
			if (null != InstCard)
			{
				currCtrlCard = InstCard.gameObject.GetComponent<ctrlCard>();
				if (null == currCtrlCard)
				{
					continue;
				}
				StartCoroutine(currCtrlCard.Restore());
				ctrlCards.Add(slotNumCnt, currCtrlCard);
				RemoveUIButtonAndAddDragComponent(InstCard, slotNumCnt, false);
				slotNumCnt++;
			}
		}

		for (int loop = 0; loop < supportCardRoots.Length; ++loop)
		{
			InstCard = NGUITools.AddChild(supportCardRoots[loop], prefCard);
			if (null != InstCard)
			{
				currCtrlCard = InstCard.gameObject.GetComponent<ctrlCard>();
				if (null == currCtrlCard)
				{
					continue;
				}
				StartCoroutine(currCtrlCard.Restore());
				ctrlCards.Add(slotNumCnt, currCtrlCard);
				RemoveUIButtonAndAddDragComponent(InstCard, slotNumCnt, false);
				slotNumCnt++;
			}
		}
	}

	/// <summary>
	/// The first pass hides controls whose slot is absent from the edited deck. The second pass
	/// loads each present slot's inventory and starts card setup, the leader flag and the seasonal
	/// effect. Entries whose index is 0, or whose inventory lookup fails, are skipped by both
	/// passes, so those controls keep their previous state.
	/// </summary>
	private void UpdateCardData()
	{
		// 사용되지 않는 카드스롯에 대해서 미표시 설정
		for (DeckSlotNum loop = DeckSlotNum.ElementalSlot; loop <= DeckSlotNum.SupportSlot4; loop++)
		{
			if (dicEditedDeck.ContainsKey(loop))
			{
				continue;
			}

			ctrlCards[loop].HideForDeck = true;
		}

		// 카드를 갱신한다.
		for (DeckSlotNum loop = DeckSlotNum.ElementalSlot; loop <= DeckSlotNum.SupportSlot4; loop++)
		{
			if (dicEditedDeck.ContainsKey(loop))
			{
				long invenIdx = dicEditedDeck[loop];
				if (0 == invenIdx)
				{
					continue;
				}

				InventoryData invenData = RO_Card.GetInventory(invenIdx, DB_Account.I.MID);
				if (null == invenData)
				{
					continue;
				}
				ctrlCards[loop].HideForDeck = false;
				// Card setup runs as a coroutine. MsgClickRecharge on this object is named as the
				// card's recharge callback.
				StartCoroutine(ctrlCards[loop].CardSetting(invenData, gameObject, "MsgClickRecharge"));
				ctrlCards[loop].IsLeaderCard = (loop == currLeaderDeckNum);
				StartCoroutine(ctrlCards[loop].TurnOnSeasonEffect(true, invenData.CardID, ctrlCard.SeasonEffectType.Small));
			}
		}
	}

	/// <summary>
	/// Recomputes everything shown besides the cards themselves. It hides all buff/link icons and
	/// redraws them, computes current stats and prints each against _originDeckStat, refreshes the
	/// card counts, and updates the holy recommend button and the same-holy highlights.
	/// </summary>
	private void UpdateCardsDetailInfo()
	{
		// 현재 표시에 사용되는 버프/링크 스킬 아이콘의 활성화 여부를 끈다.
		int currLinkIconIndex;
		for (currLinkIconIndex = 0; currLinkIconIndex < buffLinkSprites.Length; currLinkIconIndex++)
		{
			if (null != buffLinkSprites[currLinkIconIndex])
			{
				buffLinkSprites[currLinkIconIndex].gameObject.SetActive(false);
			}
		}

		for (currLinkIconIndex = 0; currLinkIconIndex < buffLinkBackSprites.Length; currLinkIconIndex++)
		{
			if (null != buffLinkBackSprites[currLinkIconIndex])
			{
				buffLinkBackSprites[currLinkIconIndex].gameObject.SetActive(false);
			}
		}

		// 발동중인 버프와 연계스킬 아이콘을 표시한다.
		UpdateInfoIcons(dicEditedDeck);

		// 변경전 편성팀 정보를 갱신한다.
		DeckUtil.DeckStat currDeckInfo = default(DeckUtil.DeckStat);
		DeckUtil.DeckStat originDeckInfo = default(DeckUtil.DeckStat);

		DeckUtil.GetDeckStatsByIDeck(ref currDeckInfo, dicEditedDeck);
		originDeckInfo = _originDeckStat;

		int cost = 0;
		// The cost label compares against the total cost allowed at the player's current level;
		// this is 0 if that level has no row.
		CT_CharExpInfos.Row charExpInfosR = CT_CharExpInfos.I[(long)DB_Character.O.Level.Value];
		if (null != charExpInfosR)
		{
			cost = (int)charExpInfosR.TotalCost;
		}

		SetTextToLabel(numberHP, DeckUtil.ConvertToCompareString(currDeckInfo._HP, originDeckInfo._HP));
		SetTextToLabel(numberATK, DeckUtil.ConvertToCompareString(currDeckInfo._ATK, originDeckInfo._ATK));
		SetTextToLabel(numberCost, DeckUtil.ConvertToCompareStringForCost(cost, currDeckInfo._COST, originDeckInfo._COST));

		// The skill rate is a fraction shown as a whole percent: 0.357 becomes 35.7, then 36.
		float currSkillRate = currDeckInfo._SR * 100.0f;
		int currSkillRateInt = Mathf.RoundToInt(currSkillRate);

		float originSkillRate = originDeckInfo._SR * 100.0f;
		int originSkillRateInt = Mathf.RoundToInt(originSkillRate);

		SetTextToLabel(numberActiveSkill, DeckUtil.ConvertToCompareString(currSkillRateInt, originSkillRateInt, "%"));

		SetTextToLabel(totalCardCount, DB_Character.O.Cards.Count.ToString());
		SetTextToLabel(maxCardCount, DB_Character.O.MaxCard.Value.ToString());

		HasElementalCard = dicEditedDeck.ContainsKey(DeckSlotNum.ElementalSlot);

		// Not awaited; the coroutine yields on each card's reset.
		StartCoroutine(UpdateSameHolyCardEffect());
	}

	// 버프(성흔)/연계스킬 아이콘 갱신
	private void UpdateInfoIcons(Dictionary<DeckSlotNum, long> deckList)
	{
		// Fills up to four icon positions from left to right. First comes the elemental's holy
		// mark. Then, in slot order, come the elemental skill icon, up to two artifact skill
		// icons, and for other slots the link skill icon when every card it needs is in the deck.
		// A null or empty deck leaves the icons as the caller cleared them.
		if (null == deckList || 0 >= deckList.Count)
		{
			return;
		}

		// Next free icon position. Positions beyond 3 are never written, but the sprite arrays
		// need four entries once four icons qualify.
		int iconCnt = 0;

		// 엘리먼탈 버프(성흔) 아이콘 갱신
		if (true == deckList.ContainsKey(DeckSlotNum.ElementalSlot))
		{
			InventoryData newInv = RO_Card.GetInventory(deckList[DeckSlotNum.ElementalSlot], DB_Account.I.MID);

			if (null != newInv)
			{
				CT_CardInfos.Row cardInfosR = CT_CardInfos.I[newInv.CardID];
				CT_HolyInfos.Row foundHolyInfos = null;
				if (null != cardInfosR)
				{
					// Linear scan of the holy table for the first row whose HolyID matches the
					// elemental card's.
					foreach (KeyValuePair<long, object> currHolyPair in CT_HolyInfos.I)
					{
						CT_HolyInfos.Row currHolyInfosR = (CT_HolyInfos.Row)currHolyPair.Value;
						if (cardInfosR.HolyID == currHolyInfosR.HolyID)
						{
							foundHolyInfos = currHolyInfosR;
							break;
						}
					}
				}

				if (null != foundHolyInfos)
				{
					// 엘리먼탈타입(현재 0번째)에는 CT_HolyInfos에 등록된 버프(성흔)의 아이콘이 표시된다.
					buffLinkSprites[iconCnt].atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
					buffLinkSprites[iconCnt].spriteName = foundHolyInfos.HolyMark;
					buffLinkSprites[iconCnt].gameObject.SetActive(true);
					buffLinkBackSprites[iconCnt].gameObject.SetActive(false);

					iconCnt++;
				}
			}
		}

		// 덱 편성팀 카드들의 연계액티브 아이콘들을 갱신한다.
		for (DeckSlotNum loop = DeckSlotNum.ElementalSlot; loop <= DeckSlotNum.SupportSlot4; loop++)
		{
			if (true == deckList.ContainsKey(loop))
			{
				long currInvenIdx = deckList[loop];
				
				if (0 == currInvenIdx)
				{
					continue;
				}

				InventoryData newInv = RO_Card.GetInventory(currInvenIdx, DB_Account.I.MID);

				if (null == newInv)
				{
					continue;
				}

				CT_CardInfos.Row cardInfosR = CT_CardInfos.I[newInv.CardID];

				// Once four icons are placed, the remaining slots are passed over.
				if (4 <= iconCnt)
				{
					continue;
				}

				// ----- 숙련 버프 타입 (현재 1번째)
				if (DeckSlotNum.ElementalSlot == loop)
				{
					// The card's general skill group resolves to a skill list row, whose SkillID
					// keys the elemental skill table. A miss at either step shows nothing.
					CT_SkillListInfos.Row skillListR = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfosR.GeneralSkillID);
					CT_ElementalSkillInfos.Row elemSkillInfosR = (null == skillListR) ? null : CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", skillListR.SkillID);
					if (null == elemSkillInfosR)
					{
						continue;
					}
					buffLinkSprites[iconCnt].atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
					buffLinkSprites[iconCnt].spriteName = elemSkillInfosR.Image;
					buffLinkSprites[iconCnt].gameObject.SetActive(true);
					buffLinkBackSprites[iconCnt].gameObject.SetActive(false);

					iconCnt++;
				}
				// ----- 잔류 버프 타입 (현재 2번째)
				else if (DeckSlotNum.ArtefactSlot == loop)
				{
					//잔류 버프는 2번째 위치에 표시하기 때문에 리스트에 2개 이상의 버프가 들어 있는 경우에는 1번과 2번에 표시하고 그 이상일 때는 1번에만 표시함.
					List<CT_SkillListInfos.Row> skillListInfosRList = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", cardInfosR.GeneralSkillID);
					if (null == skillListInfosRList || 0 >= skillListInfosRList.Count)
					{
						continue;
					}

					// currListIcon caps this card at two icons, and the loop also stops at four
					// positions. Example: with the holy mark and elemental skill shown (iconCnt
					// 2), three artifact skills fill positions 2 and 3 only.
					int currListIcon = 0;
					foreach (CT_SkillListInfos.Row currSkillListInfosR in skillListInfosRList)
					{
						CT_ArtifactSkillInfos.Row artifactSkillInfosR = CT_ArtifactSkillInfos.I[currSkillListInfosR.SkillID];
						buffLinkSprites[iconCnt].atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
						buffLinkSprites[iconCnt].spriteName = artifactSkillInfosR.Image;
						buffLinkSprites[iconCnt].gameObject.SetActive(true);
						buffLinkBackSprites[iconCnt].gameObject.SetActive(false);

						iconCnt++;
						currListIcon++;

						if (iconCnt >= 4 || currListIcon >= 2)
						{
							break;
						}
					}
				}
				// ----- 연계 스킬 타입 (현재 3번.4번)
				else
				{
					if (iconCnt >= 4)
					{
						continue;
					}


					// 링크스킬 No가 없으면 연계스킬이 없는 종류의 카드
					if (0 == cardInfosR.LinkSkillID)
					{
						// The link group leads to a skill whose LinkListID lists the required
						// CardIDs. Example: if cards 101 and 205 are required and the deck holds
						// only 101, isOn ends false and no icon is drawn. A link list with no rows
						// leaves isOn true.
						continue;
					}

					// 연계스킬 정보들을 준비
					CT_SkillListInfos.Row skillListInfosR = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfosR.LinkSkillID);
					CT_SkillInfos.Row skillInfosR = CT_SkillInfos.I[skillListInfosR.SkillID];
					List<CT_LinkListInfos.Row> linkListInfosR = CT_LinkListInfos.I.Finds<CT_LinkListInfos.Row>("LinkListID", skillInfosR.LinkListID);

					CT_SkillEffectInfos.Row skillEffectInfosR = CT_SkillEffectInfos.I[skillInfosR.SkillEffectID];

					Dictionary<int, InventoryData> cardByDeckIndex = new Dictionary<int, InventoryData>();
					foreach (long loopInvenIdx in deckList.Values)
					{
						InventoryData loopInvenData = RO_Card.GetInventory(loopInvenIdx, DB_Account.I.MID);
						
						if (null != loopInvenData)
						{
							// Keyed by CardID, so deck entries sharing the same CardID keep the
							// last one.
							cardByDeckIndex[loopInvenData.CardID] = loopInvenData;
						}
					}

					bool isOn = true;

					for (int loopLinkList = 0; loopLinkList < linkListInfosR.Count; loopLinkList++)
					{
						if (false == cardByDeckIndex.ContainsKey((int)linkListInfosR[loopLinkList].CardID))
						{
							isOn = false;
						}
					}
					
					// 연계 스킬에 필요한 카드가 해당 덱에 존재하는지 체크
					// 카드가 적용되어 있으면 연계스킬 표시
					if (isOn == true)
					{
						buffLinkSprites[iconCnt].atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
						buffLinkSprites[iconCnt].spriteName = skillEffectInfosR.SkillIcon;
						buffLinkSprites[iconCnt].gameObject.SetActive(true);
						buffLinkBackSprites[iconCnt].gameObject.SetActive(false);

						iconCnt++;
					}
				}
			}
		}
	}

	/// <summary>
	/// A null label is ignored; null or empty text clears the label.
	/// </summary>
	private void SetTextToLabel(UILabel label, string contents)
	{
		if (null == label)
		{
			return;
		}

		if (string.IsNullOrEmpty(contents))
		{
			label.text = string.Empty;
			return;
		}

		label.text = contents;
	}

	/// <summary>
	/// First resets the same-holy effect on every card control. It then counts cards in slots 1 to
	/// 9 whose HolyID equals the elemental card's, with separate main and support counts; a match
	/// outside both ranges adds to the total only. If any count reaches its threshold in the
	/// elemental's holy row, the elemental and all matches light up. Example: thresholds total 4,
	/// main 2, support 3, with two main matches and one support match: main 2 &gt;= 2, so all three
	/// plus the elemental light up. A threshold of 0 is met by any count.
	/// </summary>
	private IEnumerator UpdateSameHolyCardEffect()
	{
		List<DeckSlotNum> sameHolyCardNumList = new List<DeckSlotNum>();

		for (int loop = 0; loop <= 9; loop++)
		{
			if (false == ctrlCards.ContainsKey((DeckSlotNum)loop))
			{
				continue;
			}
			yield return (StartCoroutine(ctrlCards[(DeckSlotNum)loop].SetSetSameHolyEffect(false)));
		}

		if (false == dicEditedDeck.ContainsKey(DeckSlotNum.ElementalSlot))
		{
			yield break;
		}

		InventoryData elemInvenData = RO_Card.GetInventory(dicEditedDeck[DeckSlotNum.ElementalSlot], DB_Account.I.MID);
		if (null == elemInvenData)
		{
			yield break;
		}

		CT_CardInfos.Row elemCardInfosR = CT_CardInfos.I[elemInvenData.CardID];
		if (null == elemCardInfosR)
		{
			yield break;
		}

		CT_HolyInfos.Row elemHolyInfosR = CT_HolyInfos.I[(int)elemCardInfosR.HolyID];
		if (null == elemHolyInfosR)
		{
			yield break;
		}

		int sameHolyCount_Total = 0;
		int sameHolyCount_Main = 0;
		int sameHolyCount_Support = 0;

		InventoryData currInvenData = null;
		CT_CardInfos.Row currCardInfosR = null;

		for (int loop = 1; loop <= 9; loop++)
		{
			if (false == dicEditedDeck.ContainsKey((DeckSlotNum)loop))
			{
				continue;
			}

			currInvenData = RO_Card.GetInventory(dicEditedDeck[(DeckSlotNum)loop], DB_Account.I.MID);
			if (null == currInvenData)
			{
				continue;
			}

			currCardInfosR = CT_CardInfos.I[currInvenData.CardID];
			if (null == currCardInfosR || elemCardInfosR.HolyID != currCardInfosR.HolyID)
			{
				continue;
			}

			sameHolyCount_Total++;
			if (loop >= (int)DeckSlotNum.MainSlot1 && loop <= (int)DeckSlotNum.MainSlot4)
			{
				sameHolyCount_Main++;
			}
			else if (loop >= (int)DeckSlotNum.SupportSlot1 && loop <= (int)DeckSlotNum.SupportSlot4)
			{
				sameHolyCount_Support++;
			}
			
			sameHolyCardNumList.Add((DeckSlotNum)loop);
		}
		
		if (elemHolyInfosR.SameHolyCnt <= sameHolyCount_Total || elemHolyInfosR.MainCnt <= sameHolyCount_Main || elemHolyInfosR.SupportCnt <= sameHolyCount_Support)
		{
			sameHolyCardNumList.Add(DeckSlotNum.ElementalSlot);

			foreach (DeckSlotNum currSlotNum in sameHolyCardNumList)
			{
				if (false == ctrlCards.ContainsKey(currSlotNum))
				{
					continue;
				}

				StartCoroutine(ctrlCards[currSlotNum].SetSetSameHolyEffect(true));
			}
		}

		sameHolyCardNumList.Clear();
		sameHolyCardNumList = null;
	}

	/// <summary>
	/// Returns the link skill's Probe, cast to int, when SSLUtil.IsCheckLinkSkillVaild accepts this
	/// deck for the card, and 0 otherwise. A LinkSkillID of 0 returns 0 before any table lookup.
	/// </summary>
	public static int GetLinkedSkillRate(CT_CardInfos.Row cardInfo, Dictionary<DeckSlotNum, long> deckList)
	{
		int retLinkedSkillRate = 0;
		if (0 == cardInfo.LinkSkillID)
		{
			return retLinkedSkillRate;
		}

		CT_SkillListInfos.Row skillListInfosR = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.LinkSkillID);
		CT_SkillInfos.Row skillInfosR = CT_SkillInfos.I[skillListInfosR.SkillID];
		List<CT_LinkListInfos.Row> linkListInfosR = CT_LinkListInfos.I.Finds<CT_LinkListInfos.Row>("LinkListID", skillInfosR.LinkListID);

		// 현재 편성되어 있는 카드들과 연계스킬에 해당하는 카드들이 일치하는지 체크
		if (true == SSLUtil.IsCheckLinkSkillVaild(cardInfo, deckList))
		{
			retLinkedSkillRate = (int)skillInfosR.Probe;
		}

		return retLinkedSkillRate;
	}

	/// <summary>
	/// The card's own rate is Probe / 100, e.g. Probe 25 gives 0.25. For main cards the link rate
	/// from GetLinkedSkillRate is added after dividing it by 100. Any other ItemType, or a
	/// null card, gives 0.
	/// </summary>
	public static float GetCardSkillRate(CT_CardInfos.Row cardInfo, Dictionary<DeckSlotNum, long> deckList)
	{
		float retSkillRate = 0.0f;

		if (null == cardInfo)
		{
			return retSkillRate;
		}

		CT_SkillInfos.Row skillInfosR = null;

		switch (cardInfo.ItemType)
		{
			case Table.Enumerations.ItemType.Main:
				// The link rate is an integer percentage. Probe 25 plus a link rate of 10 gives
				// 0.25 + 0.10 = 0.35.
				skillInfosR = CT_SkillInfos.I[CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID).SkillID];
				if (null != skillInfosR)
				{
					// 연계가 아닌 고유 확률은 먼저 셋팅해 준다.
					retSkillRate = (float)skillInfosR.Probe / 100.0f;
				}

				// 연계
				retSkillRate += layoutDeck.GetLinkedSkillRate(cardInfo, deckList) / 100.0f;

				break;
			case Table.Enumerations.ItemType.Support:
				skillInfosR = CT_SkillInfos.I[CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID).SkillID];
				if (null != skillInfosR)
				{
					// 연계가 아닌 고유 확률은 먼저 셋팅해 준다.
					retSkillRate = (float)skillInfosR.Probe / 100.0f;
				}
				break;
			// Elemental cards take AddSkillRate from the elemental skill table instead of Probe,
			// so AddSkillRate 5 gives 0.05. Support cards get no link part.
			case Table.Enumerations.ItemType.Elemental:
				// 찾는 방식이 다르다
				CT_ElementalSkillInfos.Row elemSkillInfosR = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID).SkillID);
				if (null != elemSkillInfosR)
				{
					// 연계가 아닌 고유 확률은 먼저 셋팅해 준다.
					retSkillRate = (float)elemSkillInfosR.AddSkillRate / 100.0f;
				}
				break;
		}

		return retSkillRate;
	}

	/// <summary>
	/// Hides each control whose slot is missing from the edited deck, like the first pass of
	/// UpdateCardData.
	/// </summary>
	private void DeActivateExtractedCard()
	{
		for (DeckSlotNum loop = DeckSlotNum.ElementalSlot; loop <= DeckSlotNum.SupportSlot4; loop++)
		{
			// 편성된 곳은 무시한다.
			if (dicEditedDeck.ContainsKey(loop))
			{
				continue;
			}

			ctrlCards[loop].HideForDeck = true;
		}
	}

	/// <summary>
	/// The old dictionary is cleared before being replaced, so a reference taken earlier through
	/// DIC_EDITED_DECK becomes empty. Slots without inventory data are left out, and a missing deck
	/// yields an empty map.
	/// </summary>
	private void CopyDeckCards(int selectedDeckNum)
	{
		if (null != dicEditedDeck)
		{
			dicEditedDeck.Clear();
			dicEditedDeck = null;
		}
		dicEditedDeck = new Dictionary<DeckSlotNum, long>();

		if (null == RO_Deck.GetDeck(selectedDeckNum))
		{
			return;
		}

		Dictionary<DeckSlotNum, InventoryData> tempCards = RO_Deck.GetDeck(selectedDeckNum).GetInventorys();
		if (null != tempCards)
		{
			foreach (KeyValuePair<DeckSlotNum, InventoryData> currSlot in tempCards)
			{
				if (null == currSlot.Value)
				{
					continue;
				}
				dicEditedDeck.Add(currSlot.Key, currSlot.Value.Idx);
			}
		}
	}

	/// <summary>
	/// Overwrites the edited deck in place with the recommendation. An empty recommendation leaves
	/// it untouched.
	/// </summary>
	private void CopyAutoDeckCards()
	{
		if (null != autoDeck && 0 < autoDeck.Count)
		{
			if (null == dicEditedDeck)
			{
				dicEditedDeck = new Dictionary<DeckSlotNum, long>();
			}
			dicEditedDeck.Clear();

			foreach (KeyValuePair<DeckSlotNum, InventoryData> currSlot in autoDeck)
			{
				dicEditedDeck.Add(currSlot.Key, currSlot.Value.Idx);
			}
		}
	}

	/// <summary>
	/// Snapshots the edited deck into a new dictionary. An empty edited deck leaves dicOriginalDeck
	/// null, which MsgClickSelectLeader and MsgClickDeckSkillInfo treat as having no deck.
	/// </summary>
	private void MakeBackupDeck()
	{
		if (null != dicOriginalDeck)
		{
			dicOriginalDeck.Clear();
			dicOriginalDeck = null;
		}

		if (null == dicEditedDeck || 0 >= dicEditedDeck.Count)
		{
			return;
		}
		dicOriginalDeck = new Dictionary<DeckSlotNum, long>(dicEditedDeck);
	}

	private void Update()
	{
		// 클릭 미입력에 대한 이벤트 처리
		UpdateInputProc();
		// 스킬 연장권 남아 있는 시간관련 정보를 갱신한다.
		UpdateTimeLimits();
	}

	/// <summary>
	/// Waits until more than doubleClickTerm seconds have passed since prevClickTime and no picker
	/// is open, then acts on clickCount: one is a click, two a double click, and three or more are
	/// discarded. ProcClick and ProcDoubleClick reset the buffer through ClearClickInfo.
	/// </summary>
	private void UpdateInputProc()
	{
		if (0 >= clickCount)
		{
			return;
		}

		// 입력후 doubleClickTerm 이후에도 다음 클릭이 발생하지 않았을 때 이벤트 처리
		if (doubleClickTerm < Time.time - prevClickTime && false == isCardSelect)
		{
			if (2 == clickCount)
			{
				ProcDoubleClick();
			}
			else if (1 == clickCount)
			{
				ProcClick();
			}
			else
			{
				clickCount = 0;
				return;
			}
		}
	}

	/// <summary>
	/// Throttled to once per TimeLimitUpdateTerm seconds, 0.5 by default.
	/// </summary>
	private void UpdateTimeLimits()
	{
		if (Time.time < nextUpdateTimeLimit)
		{
			return;
		}

		if (null == ctrlCards)
		{
			return;
		}

		// 각각의 ctrlCard 들에게 TimeLimit 섹션을 갱신해달라고 시킨다.
		foreach (ctrlCard currCtrlCard in ctrlCards.Values)
		{
			currCtrlCard.UpdateTimeLimitLayer();
		}

		// 다음 갱신 시간을 최신화한다.
		nextUpdateTimeLimit = Time.time + TimeLimitUpdateTerm;
	}

	/// <summary>
	/// Returns the inventory index held by the last clicked slot. It returns 0 when that slot lies
	/// outside ElementalSlot to SupportSlot4 or is empty.
	/// </summary>
	private long GetSelectedCardID()
	{
		if ((int)DeckSlotNum.ElementalSlot > (int)lastClickedSlotNum || (int)DeckSlotNum.SupportSlot4 < (int)lastClickedSlotNum)
		{
			return 0;
		}
		if (false == dicEditedDeck.ContainsKey(lastClickedSlotNum))
		{
			return 0;
		}

		return dicEditedDeck[lastClickedSlotNum];
	}

	/// <summary>
	/// Keeps lastClickedSlotNum, which ProcClick and ProcDoubleClick still read after calling this.
	/// </summary>
	private void ClearClickInfo()
	{
		prevClickTime = 0.0f;
		clickCount = 0;
		isEmptySlotLock = false;
	}

	// 클릭시 처리 내용
	private void ProcClick()
	{
		// Outside leader mode, a click opens the card picker for the clicked slot and sets
		// isCardSelect, which pauses click resolution until the picker closes. In leader mode,
		// only an occupied slot in 2..9 that is not already leader and is not time-limited becomes
		// the leader; any other click leaves leader mode.
		sslProcess.I.Sound.Play_Sound(100);
		ClearClickInfo();

		if (DeckSlotNum.None == lastClickedSlotNum)
		{
			return;
		}

		if (false == IsSelectLeaderMode)
		{
			isCardSelect = true;
			if (sslProcess.I.enableTutorial
				&& sslProcess.I.Tutorial.IsPlaying
				&& sslProcess.I.Tutorial.IsWaiting())
			{
				StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
			}
			ClickAllow_KeyEvent();
			StartCoroutine(ShowCardSelectPopup());
			return;
		}

		if (2 > (int)lastClickedSlotNum || 9 < (int)lastClickedSlotNum
			|| currLeaderDeckNum == lastClickedSlotNum
			|| false == dicEditedDeck.ContainsKey(lastClickedSlotNum))
		{
			// 리더를 지정할 수 없는 부분 혹은 이미 리더인 부분을 클릭했을 시 리더변경 모드를 해제한다.
			IsSelectLeaderMode = false;
			return;
		}

		// 유한시간 카드인지 체크해서, 유한시간 카드면 리더로 설정할 수 없음.
		InventoryData invenData = RO_Card.GetInventory(dicEditedDeck[lastClickedSlotNum], DB_Account.I.MID);

		// Time-limited cards cannot lead; leader mode ends after the notice.
		if (null != invenData && SSLUtil.IsTimeLimitCard(invenData))
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				Localization.Get("layoutDeck01"),   // 유한시간 카드 리더 못함.
				Localization.Get("common0"),    // "확인"
				null,
				Localization.Get("common8"), // "알림"
				eNpcPopupT.NpcPopup_Kami));

			IsSelectLeaderMode = false;
			return;
		}

		newLeaderSlotNum = lastClickedSlotNum;
		ReassignLeaderDeck();
	}

	private IEnumerator ShowCardSelectPopup()
	{
		yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Data, true)));
		// 카드 선택 다이얼로그 표시
		if (System.Guid.Empty == dlgCardSelect_ID)
		{
			// On first use the dialog is created and its id arrives through
			// SetDialog_CardSelect(Guid); later calls configure the existing dialog directly.
			yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CardSelect, SetDialog_CardSelect)));
		}
		else
		{
			yield return (StartCoroutine(SetDialog_CardSelect()));
		}
	}

	// call by after new instantiate
	public void SetDialog_CardSelect(System.Guid id)
	{
		// Keeping the id lets later clicks reuse this dialog.
		dlgCardSelect_ID = id;
		StartCoroutine(SetDialog_CardSelect());
	}

	/// <summary>
	/// Configures the picker for lastClickedSlotNum and its current card, or 0 if the slot is
	/// empty; the chosen index returns through MsgInsertCardToDeck. The deck slides away only when
	/// the dialog is found. The loading lock from ShowCardSelectPopup is released either way.
	/// </summary>
	private IEnumerator SetDialog_CardSelect()
	{
		unitDCardSelect dialogCardSelect = sslProcess.I.Layer.GetDialogAgent().Find(dlgCardSelect_ID) as unitDCardSelect;
		if (null != dialogCardSelect)
		{
			long currentInvenIdx = 0;
			if (true == dicEditedDeck.ContainsKey(lastClickedSlotNum))
			{
				currentInvenIdx = dicEditedDeck[lastClickedSlotNum];
			}

			dialogCardSelect.SetDialog_CardSelect(lastClickedSlotNum,
									currentInvenIdx,
									null,
									unitDCardSelect.SelectType.Deck,
									eLayOutInst.Deck,
									this.gameObject,
									"MsgInsertCardToDeck");
			SlideDeck(true);
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Data);

		yield return null;
	}

	/// <summary>
	/// Maps the common8 title key to PE0580, then after 0.25 seconds re-enables all input.
	/// </summary>
	private IEnumerator NoticeDialog(string text, string okText, System.Action method, string titleText, eNpcPopupT npcType = eNpcPopupT.NpcPopup_Kami)
	{
		if (titleText == Localization.Get("common8"))
		{
			titleText = Localization.Get("PE0580");
		}
		yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(text, okText, method, titleText, npcType)));
		yield return (new WaitForSeconds(0.25f));
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// A double click on an occupied slot removes its card. The leader card cannot be removed; a
	/// notice appears instead. With no slot, in leader mode, or on an empty slot, the double click
	/// is handled as a single click.
	/// </summary>
	private void ProcDoubleClick()
	{
		sslProcess.I.Sound.Play_Sound(103);
		ClearClickInfo();

		if (DeckSlotNum.None == lastClickedSlotNum || true == IsSelectLeaderMode)
		{
			ProcClick();
			lastClickedSlotNum = DeckSlotNum.None;
			// 리더설정모드이면 클릭과 동일하게 적용
			return;
		}

		
		if (true == dicEditedDeck.ContainsKey(lastClickedSlotNum))
		{
			if (currLeaderDeckNum == lastClickedSlotNum)
			{
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
					Localization.Get("layoutDeck0"), // 리더카드는 내보낼 수 없습니다.
					Localization.Get("common0"), // 확인
					null,
					Localization.Get("PE0580"), // NOTICE
					eNpcPopupT.NpcPopup_Kami));

				lastClickedSlotNum = DeckSlotNum.None;
				return;
			}

			// Removal only deletes the key; UpdateCardData then hides the control.
			dicEditedDeck.Remove(lastClickedSlotNum);
		}
		else
		{
			ProcClick();
			return;
		}

		UpdateCardData();

		UpdateCardsDetailInfo();
	}

	// 현재 편성팀에 등록된 카드이면 true를 리턴, 아니면 false를 리턴
	private bool CheckInDeck(long idx)
	{
		// Linear scan of the edited deck's values, which stops one inventory card from filling two
		// slots.
		foreach (long loop in dicEditedDeck.Values)
		{
			if (loop == idx)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Applies newLeaderSlotNum, redraws so the leader flag moves, and leaves leader mode.
	/// </summary>
	private void ReassignLeaderDeck()
	{
		currLeaderDeckNum = newLeaderSlotNum;

		UpdateCardData();

		UpdateCardsDetailInfo();

		sslProcess.I.Sound.Play_Sound(108);

		IsSelectLeaderMode = false;
	}

	/// <summary>
	/// Started by the recommendation buttons while the loading lock is held. An empty
	/// recommendation shows a notice. Otherwise the edited deck is replaced and the recommended
	/// leader is adopted, also as oldLeaderSlotNum, so a leader difference alone is not reported by
	/// CheckDeckListChange. Both paths release the lock and re-allow input. The backup is not
	/// touched, so the labels compare against the saved deck.
	/// </summary>
	private IEnumerator AutoDeckSettingCheck()
	{
		if (null == autoDeck || 0 >= autoDeck.Count)
		{
			yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				Localization.Get("layoutDeck02"), // 편성 가능한 카드가 없습니다.
				Localization.Get("common0"), // 확인,
				null,
				Localization.Get("PE0580"), // NOTICE
				eNpcPopupT.NpcPopup_Kami)));


			sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Data);
			ClickAllow_KeyEvent();
			yield break;
		}

		// 추천 덱으로 임시 적용
		CopyAutoDeckCards();
		currLeaderDeckNum = newLeaderSlotNum;
		oldLeaderSlotNum = CurrLeaderDeckNum;

		UpdateCardData();

		UpdateCardsDetailInfo();

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Data);
		ClickAllow_KeyEvent();
		yield return null;
	}

	/// <summary>
	/// Runs after a successful save. The edited deck becomes the backup and _originDeckStat is
	/// recomputed from it before redrawing, so current and baseline stats match.
	/// </summary>
	private void DeckSaveCheck()
	{
		MakeBackupDeck();

		UpdateCardData();

		DeckUtil.GetDeckStatsByIDeck(ref _originDeckStat, dicOriginalDeck);

		UpdateCardsDetailInfo();

		if (sslProcess.I.enableTutorial
					&& sslProcess.I.Tutorial.IsPlaying
					&& sslProcess.I.Tutorial.IsWaiting())
		{
			StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
		}

		ClickAllow_KeyEvent();
	}
	#endregion

	#region Inspector Methods
	/// <summary>
	/// Re-enables clicks on the KEY_EVENT channel. Handlers call it when their action ends,
	/// including on early exits.
	/// </summary>
	public void ClickAllow_KeyEvent()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	// 자동 덱 편성
	public void SetRecommededDeck()
	{
		// Presses within 1 second of the last accepted one are dropped, with input re-allowed.
		// Example: accepted at 10.0, a press at 10.6 is dropped and one at 11.1 runs.
		if (Time.time < ClickDelayTerm)
		{
			ClickAllow_KeyEvent();
			return;
		}
		ClickDelayTerm = Time.time + 1f;

		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Data, true));

		autoDeck.Clear();
		newLeaderSlotNum = DeckSlotNum.None;
		// DeckUtil fills autoDeck and the leader slot by ref. AutoDeckSettingCheck applies them
		// and releases the lock taken above.
		DeckUtil.SetRecommendedDeck(ref autoDeck, ref newLeaderSlotNum);
		StartCoroutine(AutoDeckSettingCheck());
	}

	// 성흔 추천 편성
	public void SetHolyRecommededDeck()
	{
		// Same throttle as SetRecommededDeck. The recommendation is built around the inventory
		// index in the elemental slot, so nothing happens without one.
		if (Time.time < ClickDelayTerm)
		{
			ClickAllow_KeyEvent();
			return;
		}
		ClickDelayTerm = Time.time + 1f;

		// 엘레멘탈이 없으면 이 추천은 무시합니다.
		if (false == dicEditedDeck.ContainsKey(DeckSlotNum.ElementalSlot))
		{
			return;
		}

		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Data, true));

		autoDeck.Clear();
		newLeaderSlotNum = DeckSlotNum.None;
		DeckUtil.SetHolyRecommendedDeck(ref autoDeck, ref newLeaderSlotNum, dicEditedDeck[DeckSlotNum.ElementalSlot]);
		StartCoroutine(AutoDeckSettingCheck());
	}

	/// <summary>
	/// A save needs an elemental card and at least one main card, the same rule as IsDeckSaveVaild.
	/// A valid deck asks for confirmation and saves through NetSend_DeckSave; otherwise a notice
	/// explains the rule.
	/// </summary>
	public void MsgClickDeckSave()
	{
		// 유효한 덱인가 체크
		// 1. 엘리먼탈이 들어가 있어야 한다.
		// 2. 메인 네카드 중 1개는 들어가 있어야 한다.
		if (true == dicEditedDeck.ContainsKey(DeckSlotNum.ElementalSlot))
		{
			if (true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot1) ||
				true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot2) ||
				true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot3) ||
				true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot4))
			{
				sslProcess.I.Sound.Play_Sound(100);

				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
					Localization.Get("layoutDeck1"),    // 카드 편성을 이대로 저장합니까?
					Localization.Get("common0"),    // 확인
					Localization.Get("common1"),    // 취소
					NetSend_DeckSave,
					ClickAllow_KeyEvent,
					Localization.Get("PE0580"),     // NOTICE
					eNpcPopupT.NpcPopup_Kami,
					false));

				return;
			}
		}

		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
			Localization.Get("layoutDeck2"),    // 엘레멘탈 카드와 메인 카드 하나 이상은 편성이 되어야 하며, 적어도 2칸 이상의 카드가 편성되어야 합니다.
			Localization.Get("common0"),    // 확인
			ClickAllow_KeyEvent,
			Localization.Get("PE0580"),     // NOTICE
			eNpcPopupT.NpcPopup_Kami));
	}

	// 추천 편성
	public void MsgClickSaveRecommend()
	{
		// While a tutorial step is waiting, this button only reports a cancel.
		// MsgClickSaveHolyRecommend, MsgClickSelectLeader, MsgClickDeckSkillInfo and MsgSwapSlot
		// share this guard.
		if (sslProcess.I.enableTutorial
			&& sslProcess.I.Tutorial.IsPlaying
			&& sslProcess.I.Tutorial.IsWaiting())
		{
			StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitCancel));
			ClickAllow_KeyEvent();
			return;
		}

		sslProcess.I.Sound.Play_Sound(100);
		SetRecommededDeck();
	}

	// 성흔 추천 편성
	public void MsgClickSaveHolyRecommend()
	{
		if (sslProcess.I.enableTutorial
			&& sslProcess.I.Tutorial.IsPlaying
			&& sslProcess.I.Tutorial.IsWaiting())
		{
			StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitCancel));
			ClickAllow_KeyEvent();
			return;
		}

		sslProcess.I.Sound.Play_Sound(100);
		SetHolyRecommededDeck();
	}

	// 리더 카드 변경
	public void MsgClickSelectLeader()
	{
		if (sslProcess.I.enableTutorial
			&& sslProcess.I.Tutorial.IsPlaying
			&& sslProcess.I.Tutorial.IsWaiting())
		{
			StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitCancel));
			ClickAllow_KeyEvent();
			return;
		}

		sslProcess.I.Sound.Play_Sound(100);

		// Leader mode needs both a non-empty edited deck and a backup.
		if (null == dicEditedDeck || 0 >= dicEditedDeck.Count ||
			null == dicOriginalDeck || 0 >= dicOriginalDeck.Count)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				Localization.Get("layoutDeck3"),
				Localization.Get("common0"), // 확인
				ClickAllow_KeyEvent,
				Localization.Get("PE0580"), // NOTICE
				eNpcPopupT.NpcPopup_Kami));
			return;
		}

		IsSelectLeaderMode = true;
	}

	// 리더 카드 변경 취소
	public void MsgClickCancelSelectLeader()
	{
		// The IsSelectLeaderMode setter also restores the main menu and coin dialogs.
		IsSelectLeaderMode = false;
	}

	// 덱 스킬 정보
	public void MsgClickDeckSkillInfo()
	{
		if (sslProcess.I.enableTutorial
			&& sslProcess.I.Tutorial.IsPlaying
			&& sslProcess.I.Tutorial.IsWaiting())
		{
			StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitCancel));
			ClickAllow_KeyEvent();
			return;
		}

		sslProcess.I.Sound.Play_Sound(100);

		if (null == dicEditedDeck || 0 >= dicEditedDeck.Count ||
			null == dicOriginalDeck || 0 >= dicOriginalDeck.Count)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				Localization.Get("layoutDeck4"), // 텍 정보가 존재하지 않습니다.
				Localization.Get("common0"), // 확인
				ClickAllow_KeyEvent,
				Localization.Get("PE0580"), // NOTICE
				eNpcPopupT.NpcPopup_Kami));
			return;
		}

		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.BuffLinkInfoPopup, SetDialog_BuffLinkPopup));
	}

	public void SetDialog_BuffLinkPopup(System.Guid id)
	{
		StartCoroutine(SetDialog_BuffLinkPopup_Co(id));
	}

	/// <summary>
	/// Hands both the edited and original decks to the popup, then waits before re-allowing input.
	/// </summary>
	private IEnumerator SetDialog_BuffLinkPopup_Co(System.Guid id)
	{
		sslDialogUnit dialogInst = sslProcess.I.Layer.GetDialogAgent().Find(id);

		if (null != dialogInst)
		{
			unitDBuffLinkInfoPopup dialogBuffLinkInfo = dialogInst.GetComponent<unitDBuffLinkInfoPopup>();
			if (null != dialogBuffLinkInfo)
			{
				yield return (StartCoroutine(dialogBuffLinkInfo.Setting(id, dicEditedDeck, dicOriginalDeck)));
			}
		}
		
		// 레이아웃에 처리 중일 때 터치를 막는 문제 대응을 위해 일정 시간(0.5초) 지연 처리
		yield return (new WaitForSeconds(0.5f));
		ClickAllow_KeyEvent();
	}

	/// <summary>
	/// Entry point from each slot's drag component. Outside leader mode, the first click lets the
	/// card react, sets the lock and starts the timer. Further clicks on the same slot raise the
	/// count; a different slot restarts the count at 1 for that slot. In leader mode each click
	/// also restarts the timer. Example: MainSlot1 at 1.00, then MainSlot2 at 1.10, resolves after
	/// 1.25 as one click on MainSlot2.
	/// </summary>
	public void MsgCardSlotClicked(DeckSlotNum slotNum)
	{
		// 편성 카드에 대한 클릭시 해당 편성 카드에 대한 사운드를 발생시킨다.
		if (false == IsSelectLeaderMode && false == isEmptySlotLock)
		{
			if (ctrlCards.ContainsKey(slotNum))
			{
				ctrlCards[slotNum].OnClickButton();

				// If the card reports ClickLock after handling its own click, nothing is buffered.
				if (true == ctrlCards[slotNum].ClickLock)
				{
					return;
				}
			}
			
			// 비어있는 카드 클릭에 대해서는 딜레이를 둔다. > 0.25초 동안 해제되지 않음.
			isEmptySlotLock = true;

			lastClickedSlotNum = slotNum;
			clickCount++;

			prevClickTime = Time.time;
		}
		// 이미 선택된 클릭이면 클릭 횟수를 늘린다.
		else if (lastClickedSlotNum == slotNum)
		{
			lastClickedSlotNum = slotNum;

			if (true == IsSelectLeaderMode)
			{
				prevClickTime = Time.time;
			}

			clickCount++;
		}
		// 리더 설정이나 빈슬롯이면 1회 클릭임.
		else
		{
			lastClickedSlotNum = slotNum;

			if (true == IsSelectLeaderMode)
			{
				prevClickTime = Time.time;
			}

			clickCount = 1;
		}

		// 튜토리얼 중이고 메인 카드가 1장 이하이면 비어있는 서포트 슬롯으로 지정
		if (sslProcess.I.Tutorial.IsPlaying
		&& RO_Card.GetCards(Table.Enumerations.CardItemType.Main).Count <= 1)
		{
			// With at most one main card owned during a tutorial, the target becomes the first
			// support slot that is empty in the leader deck, checked from Sub1 to Sub4.
			if (0 == RO_Deck.GetLeader().Attribute.Sub1)
			{
				lastClickedSlotNum = DeckSlotNum.SupportSlot1;
			}
			else if (0 == RO_Deck.GetLeader().Attribute.Sub2)
			{
				lastClickedSlotNum = DeckSlotNum.SupportSlot2;
			}
			else if (0 == RO_Deck.GetLeader().Attribute.Sub3)
			{
				lastClickedSlotNum = DeckSlotNum.SupportSlot3;
			}
			else if (0 == RO_Deck.GetLeader().Attribute.Sub4)
			{
				lastClickedSlotNum = DeckSlotNum.SupportSlot4;
			}
		}
	}

	// 카드에 대한 슬롯 교체
	public void MsgSwapSlot(unitDragSwapItem.SwapSlotInfo swapInfo)
	{
		// Called when one slot is dropped onto another. Swaps are refused in leader mode and
		// ignored unless both slots lie in 2..9, so values 0 and 1 cannot move. The leader marker
		// follows its card. An empty target receives the source card by a move, and the source
		// slot is expected to hold a card.
		if (sslProcess.I.enableTutorial
			&& sslProcess.I.Tutorial.IsPlaying
			&& sslProcess.I.Tutorial.IsWaiting())
		{
			StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitCancel));
			ClickAllow_KeyEvent();
			return;
		}

		if (true == IsSelectLeaderMode)
		{
			// 리더변경 모드에서는 슬롯 변경이 불가합니다.
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
				Localization.Get("layoutDeck5"), // 리더변경 모드에서는 슬롯 변경이 불가합니다.
				Localization.Get("common0"), // 확인
				null,
				Localization.Get("PE0580"), // NOTICE
				eNpcPopupT.NpcPopup_Kami));
			return;
		}

		if (2 > (int)swapInfo.sourceSlotNum || 9 < (int)swapInfo.sourceSlotNum
			|| 2 > (int)swapInfo.targetSlotNum || 9 < (int)swapInfo.targetSlotNum)
		{
			return;
		}

		// source와 target중 리더가 있다면 리더 이동
		if (currLeaderDeckNum == swapInfo.targetSlotNum)
		{
			// Example: the leader at MainSlot2 dropped on an empty SupportSlot1 moves both the
			// entry and the leader there. Dropped on an occupied MainSlot3, the entries swap and
			// the leader becomes MainSlot3.
			currLeaderDeckNum = swapInfo.sourceSlotNum;
		}
		else if (currLeaderDeckNum == swapInfo.sourceSlotNum)
		{
			currLeaderDeckNum = swapInfo.targetSlotNum;
		}

		// 의도한 정보가 아니지만 어쨌든 예외처리 해준다.
		if (true == dicEditedDeck.ContainsKey(swapInfo.targetSlotNum))
		{
			// dic값 교체
			long tmpIdx = dicEditedDeck[swapInfo.targetSlotNum];
			dicEditedDeck[swapInfo.targetSlotNum] = dicEditedDeck[swapInfo.sourceSlotNum];
			dicEditedDeck[swapInfo.sourceSlotNum] = tmpIdx;
		}
		else
		{
			// dic값 이동
			dicEditedDeck.Add(swapInfo.targetSlotNum, dicEditedDeck[swapInfo.sourceSlotNum]);
			dicEditedDeck.Remove(swapInfo.sourceSlotNum);
		}

		UpdateCardData();

		UpdateCardsDetailInfo();
	}

	// 덱 슬라이딩
	public void SlideDeck(bool on)
	{
		// on=true slides the deck panel from x 0 to -1280 to make room for the picker. on=false
		// slides it back from 1280 to 0 and clears the click buffer and selection flags, so clicks
		// resolve again. SetSlideMainMenu toggles the main menu the opposite way.
		if (null != TPos)
		{
			if (false == on)
			{
				isEmptySlotLock = false;
				isCardSelect = false;
				clickCount = 0;
			}

			float animDuration = 0.5f;

			TPos.from = new Vector3(false == on ? 1280 : 0, 0f, 0f);
			TPos.to = new Vector3(false == on ? 0 : -1280, 0f, 0f);
			TPos.duration = animDuration;
			TPos.style = UITweener.Style.Once;
			TPos.enabled = true;
			TPos.ResetToBeginning();

			StartCoroutine(SetSlideMainMenu(false == on, animDuration));
		}
	}

	/// <summary>
	/// Enabling waits the slide duration, so the menu appears after the deck is back; disabling is
	/// immediate. The dialog is found by type, not through the cached dialogMainMenu.
	/// </summary>
	public IEnumerator SetSlideMainMenu(bool on, float duration)
	{
		if (true == on)
		{
			yield return (new WaitForSeconds(duration));
		}

		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MainMenu) as unitDMainMenu;
		if (null != dialog)
		{
			if (true == on)
			{
				dialog.DialogEnable();
			}
			else
			{
				dialog.DialogDisable();
			}
		}
	}

	// 카드 인벤에서 덱 슬롯에 카드 장착
	public void MsgInsertCardToDeck(long Idx)
	{
		// Callback from the card picker with the chosen inventory index. The deck slides back
		// first, so the click state is cleared even when the pick is cancelled (a value equal to
		// int.MinValue) or rejected. A card already in any slot is ignored. Otherwise it replaces
		// whatever the last clicked slot held.
		SlideDeck(false);

		// null값은 무시
		if (Idx == int.MinValue)
		{
			return;
		}

		if (DeckSlotNum.None == lastClickedSlotNum)
		{
			Debug.LogError("Insert card to deck - invalid lastClickedSlotNum");
			return;
		}

		// 이미 덱에 추가된 카드면 무시
		if (CheckInDeck(Idx))
		{
			return;
		}

		// 마지막으로 클릭된 슬롯에 넣기
		dicEditedDeck[lastClickedSlotNum] = Idx;

		// 편성 달라진게 있으니 덱 갱신
		UpdateCardData();

		UpdateCardsDetailInfo();
	}

	/// <summary>
	/// Opens the item use popup while slot extension items remain, and the slot extension popup
	/// otherwise.
	/// </summary>
	public void CardInventoryAdd()
	{
		sslProcess.I.Sound.Play_Sound(100);

		if (0 < SSLUtil.GetRestSlotExtendItemCount())
		{
			sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
		}
		else
		{
			sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();
		}
	}

	/// <summary>
	/// The guide opens only while the base class's isInputSignal is set.
	/// </summary>
	public void MsgClickGuidePopup()
	{
		if (true == isInputSignal)
		{
			sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
		}
	}

	public void MsgClickDeckTab(string btnName)
	{
		sslProcess.I.Sound.Play_Sound(100);

		StartCoroutine(ClickDeckTab(btnName));
	}

	// debug 편의성을 위해 추가함.
	public void MsgClickRecharge(ctrlCard scriptCard)
	{
		Debug.LogWarning(null == scriptCard ? "layoutDeck : MsgClickRecharge()" : string.Format("layoutDeck : MsgClickRecharge() - [ Name : {0} ]", scriptCard.gameObject.name));

		sslProcess.I.Sound.Play_Sound(100);

		// A null card or an index of 0 only re-enables KEY_EVENTDIALOG input.
		if (null != scriptCard && 0 != scriptCard.InvenIdx)
		{
			StartCoroutine(OpenCardRechargePopup(scriptCard.InvenIdx));
		}
		else
		{
			// 클릭 처리 종료
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
		}
	}

	private IEnumerator OpenCardRechargePopup(long invenIdx)
	{
		yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CardRechargePopup, null)));

		// Show was given no callback, so the new popup is found through the agent's last id. Input
		// is re-enabled whether or not it was found.
		System.Guid chargePopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

		if (System.Guid.Empty != chargePopupID)
		{
			unitDCardRechargePopup script = sslProcess.I.Layer.GetDialogAgent().Find(chargePopupID) as unitDCardRechargePopup;
			if (null != script)
			{
				script.SetRechargePopup(invenIdx);
			}
		}

		// 클릭 처리 종료
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}

	/// <summary>
	/// Buys only the first row of the deck shop table, storing it for NetSend_ShopBuy; an empty
	/// table sends nothing.
	/// </summary>
	public void AddPaidDeck()
	{
		foreach (KeyValuePair<long, object> rowShopPair in (xUnityObjectTable)DB_DeckShop.I)
		{
			_paidDeckShopInfosR = (DB_Shop.Row)rowShopPair.Value;
			NetSend_ShopBuy();
			break;
		}
	}

	/// <summary>
	/// Acts only when there are at most five deck buttons, using button 4 with lock 3. DeckEx equal
	/// to 1 unlocks the extra deck; any other value shows the lock with the layoutDeck03 text.
	/// </summary>
	public void RefreshLastDeckButton()
	{
		// 해당 카드가 있으면 표시, 없으면 미표시
		if (5 >= deckButtons.Length)
		{
			if (1 == DB_Character.O.DeckEx.Value)
			{
				if (null != deckButtons[4])
				{
					deckButtons[4].SetActive(true);
				}
				if (null != deckButtonLocks[3])
				{
					deckButtonLocks[3].SetActive(false);
				}
				if (null != deckBtnLockLabels[3])
				{
					deckBtnLockLabels[3].enabled = false;
				}
			}
			else
			{
				if (null != deckButtons[4])
				{
					deckButtons[4].SetActive(false);
				}
				if (null != deckButtonLocks[3])
				{
					deckButtonLocks[3].SetActive(true);
				}
				if (null != deckBtnLockLabels[3])
				{
					deckBtnLockLabels[3].enabled = true;
					deckBtnLockLabels[3].text = Localization.Get("layoutDeck03");  // 상급 덱 구입 필요
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Maps the tab name to its index. A locked deck gets an explanation, with a purchase offer for
	/// index 4; the current tab is skipped; any other tab switches decks. The network lock is
	/// released and input re-allowed on every path, and an unknown name changes nothing.
	/// </summary>
	private IEnumerator ClickDeckTab(string btnName)
	{
		yield return (StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true)));

		// 해당 텝에 대한 슬롯이 활성화 되어 있는지 체크한다. (슬롯 활성화 레벨)
		for (int loop = 0; loop < deckTabManager.TabObjectName.Length; loop++)
		{
			if (true == deckTabManager.TabObjectName[loop].Equals(btnName))
			{
				if (false == CheckDeckSlotActivation(loop))
				{
					// The price shown comes from the first payment entry of the first deck shop
					// row; confirming runs AddPaidDeck, which buys that same row.
					if (4 == loop) // Last Deck
					{
						DB_Shop.Row deckshopData = null;
						foreach (KeyValuePair<long, object> rowShopPair in (xUnityObjectTable)DB_DeckShop.I)
						{
							deckshopData = (DB_Shop.Row)rowShopPair.Value;
							break;
						}

						if (null != deckshopData)
						{
							StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
								string.Format(Localization.Get("layoutDeck09"),
										deckshopData.Attribute.Pays[0].Price, // ~ 유료 머라와로 구입가능합니다.
										Localization.Get("layoutDeck04")),    // 마지막 덱 슬롯 개방
								Localization.Get("common0"), // 확인
								Localization.Get("common1"), // 취소,
								AddPaidDeck,
								null,
								Localization.Get("layoutDeck10"), // 덱 슬롯개방
								eNpcPopupT.NpcPopup_Mei));

						}
						else
						{
							StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
								Localization.Get("layoutDeck11"),   // NoData
								Localization.Get("common0"),    // "확인"
								null,
								Localization.Get("PE0580"),     // "알림"
								eNpcPopupT.NpcPopup_Mei));
						}
					}
					else
					{
						StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
						string.Format(Localization.Get("layoutDeck6"), DeckUtil.GetDeckSlotActivationLevel(loop)), // LV에서 개방됩니다.
						Localization.Get("common0"), // 확인
						null,
						Localization.Get("PE0580"), // NOTICE
						eNpcPopupT.NpcPopup_Kami));
					}
					break;
				}

				// 동일한 편성팀을 클릭하였을 시 갱신하지 않고 return
				if (currEditingDeckTabNum == loop)
				{
					if (0 != (int)sslMode.modeDebug)
					{
						Debug.Log(string.Format("layoutDeck : ClickDeckTab(btnName) - Same deck slot..!!  SKIP..!!   [ {0} ]", loop + 1));
					}
					break;
				}

				// Switching reloads the stored deck, dropping unsaved edits without a prompt.
				yield return (StartCoroutine(SetDeckTabNum(loop, true)));
				
				break;
			}
		}
		
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
		ClickAllow_KeyEvent();
	}

	/// <summary>
	/// Deck 0 is always open, and deck 4 needs DeckEx equal to 1. Any other deck needs the player
	/// level to reach its activation level: level 14 against 15 gives false.
	/// </summary>
	private bool CheckDeckSlotActivation(int deckNum)
	{
		// 첫번째(0)덱이면 바로 사용가능.
		if (0 == deckNum)
		{
			return true;
		}

		if (4 == deckNum)
		{
			// 구매해야 하는 덱
			if (1 != DB_Character.O.DeckEx.Value)
			{
				return false;
			}
			return true;
		}

		// 각각에 설정된 덱 오픈 레벨을 체크해서 가능한 덱이면 true 아니면 false
		if (DeckUtil.GetDeckSlotActivationLevel(deckNum) > DB_Character.O.Level.Value)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Points the editor at another stored deck. The leader slot comes from that deck; it defaults
	/// to MainSlot1 when the deck is missing or the slot lies outside 2..9. oldLeaderSlotNum is
	/// synced so no leader change is reported. With refreshImmediately, the deck is reloaded,
	/// re-snapshotted and redrawn in the same order as InitializeAsync.
	/// </summary>
	private IEnumerator SetDeckTabNum(int targetDeckNum, bool refreshImmediately = false)
	{
		currEditingDeckTabNum = targetDeckNum;

		// 탭을 우측 하단의 덱 넘버 정보 섹션에 배치시킬 수 있도록 정보를 전달한다.
		deckTabManager.SetTabType(deckTabManager.TabObjectName[currEditingDeckTabNum]);

		// 현재 설정된 리더도 가져온다
		RO_Deck LeaderDeck = RO_Deck.GetDeck(targetDeckNum);
		if (null != LeaderDeck)
		{
			currLeaderDeckNum = LeaderDeck.Attribute.GetLeaderSlotNum();
		}
		else
		{
			currLeaderDeckNum = DeckSlotNum.MainSlot1;
		}
		// 리더가 사용 가능한 슬롯이 아니면 기본값(첫번째 메인 슬롯)
		if (2 > (int)currLeaderDeckNum || 9 < (int)currLeaderDeckNum)
		{
			currLeaderDeckNum = DeckSlotNum.MainSlot1;
		}
		oldLeaderSlotNum = currLeaderDeckNum;

		if (true == refreshImmediately)
		{
			CopyDeckCards(currEditingDeckTabNum);
			MakeBackupDeck();
			UpdateCardData();
			// 요약 정보 갱신
			DeckUtil.GetDeckStatsByIDeck(ref _originDeckStat, dicOriginalDeck);
			UpdateCardsDetailInfo();
		}

		yield return null;
	}

	/// <summary>
	/// Same rule as MsgClickDeckSave: an elemental card plus at least one of the four main slots.
	/// </summary>
	private bool IsDeckSaveVaild()
	{
		// 유효한 덱인가 체크
		// 1. 엘리먼탈이 들어가 있어야 한다.
		// 2. 메인 4카드 중 1개는 들어가 있어야 한다.
		if (true == dicEditedDeck.ContainsKey(DeckSlotNum.ElementalSlot))
		{
			if (true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot1) ||
				true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot2) ||
				true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot3) ||
				true == dicEditedDeck.ContainsKey(DeckSlotNum.MainSlot4))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reports unsaved edits. `true == IsDeckSaveVaild() == false` evaluates left to right as "not
	/// valid", so an invalid deck counts as unchanged. A null backup counts as changed once
	/// anything is placed. Differing counts, any slot with a missing or different index, or a moved
	/// leader also count as changed. Example: backup {Main1: 7, Main2: 9} against edited {Main1: 9,
	/// Main2: 7} has equal counts but different values, so the result is true.
	/// </summary>
	public bool CheckDeckListChange()
	{
		// valid 한 deck 이 아니면 false
		if (true == IsDeckSaveVaild() == false)
		{
			return false;
		}

		// edit 된 deck 이 없으면
		if (null == DIC_ORIGINAL_DECK)
		{
			if (DIC_EDITED_DECK.Count == 0)
			{
				return false;
			}
			return true;
		}

		// 크기가 다르면 변경됨
		if (DIC_EDITED_DECK.Count != DIC_ORIGINAL_DECK.Count)
		{
			return true;
		}

		// 일단 갯수가 일치한다면 값이 다른 것이 하나라도 들어있는지 체크
		foreach (KeyValuePair<DeckSlotNum, long> pair in DIC_EDITED_DECK)
		{
			long value;
			if (!DIC_ORIGINAL_DECK.TryGetValue(pair.Key, out value) || !EqualityComparer<long>.Default.Equals(pair.Value, value))
			{
				return true;
			}
		}

		// 리더 위치 변경도 체크
		if (currLeaderDeckNum != oldLeaderSlotNum)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds the stored deck record from the edited map, slot by slot. The leader is the card in
	/// currLeaderDeckNum, falling back to the first non-zero of Main1 to Main4. SetDeck, then
	/// SetLeaderDeck for this tab, then SetUser are chained so each starts on the previous one's
	/// success. Only the final success runs NetRecv_DeckSave.
	/// </summary>
	public void NetSend_DeckSave()
	{
		RO_Deck.Attributes newDeck = new RO_Deck.Attributes(string.Empty);

		// 카드 슬롯 위치 별로 값 셋팅
		foreach (KeyValuePair<DeckSlotNum, long> currCardSlot in dicEditedDeck)
		{
			switch (currCardSlot.Key)
			{
				case DeckSlotNum.ElementalSlot:
					newDeck.Elemental = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.ArtefactSlot:
					newDeck.Artifact = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.MainSlot1:
					newDeck.Main1 = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.MainSlot2:
					newDeck.Main2 = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.MainSlot3:
					newDeck.Main3 = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.MainSlot4:
					newDeck.Main4 = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.SupportSlot1:
					newDeck.Sub1 = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.SupportSlot2:
					newDeck.Sub2 = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.SupportSlot3:
					newDeck.Sub3 = dicEditedDeck[currCardSlot.Key];
					break;
				case DeckSlotNum.SupportSlot4:
					newDeck.Sub4 = dicEditedDeck[currCardSlot.Key];
					break;
			}

			// 리더 위치 설정(리더슬롯과 변하는 카드슬롯이 같다면)
			if (currCardSlot.Key == currLeaderDeckNum)
			{
				newDeck.Leader = dicEditedDeck[currCardSlot.Key];
				// oldLeaderSlotNum is updated here, before any server reply.
				oldLeaderSlotNum = currLeaderDeckNum;
			}
		}

		if (0 == newDeck.Leader)
		{
			if (0 != newDeck.Main1)
			{
				newDeck.Leader = newDeck.Main1;
			}
			else if (0 != newDeck.Main2)
			{
				newDeck.Leader = newDeck.Main2;
			}
			else if (0 != newDeck.Main3)
			{
				newDeck.Leader = newDeck.Main3;
			}
			else if (0 != newDeck.Main4)
			{
				newDeck.Leader = newDeck.Main4;
			}
		}

		RO_Deck.SetCost(newDeck);

		// 텝 번호의 무료 텝(Free = 1, Pay = 2) 으로 값을 셋팅함
		RM.SetDeck(currEditingDeckTabNum, 1, newDeck)
			.RequestSuccess(
				(RM_Base rm_deck) =>
				{
					RM.SetLeaderDeck(currEditingDeckTabNum)
						.RequestSuccess(
						(RM_Base rm) =>
						{
							RM.SetUser(null)
							.RequestSuccess(
								(RM_Base rm_Base) =>
							{
								NetRecv_DeckSave(rm_Base);
							}, true);
						}, true);
				}, true);
	}
	
	/// <summary>
	/// Final step of the save chain; it re-baselines through DeckSaveCheck.
	/// </summary>
	public void NetRecv_DeckSave(Dorvaria.Japan.RM_Base rb)
	{
		DeckSaveCheck();
	}

	// 상한 덱 구매 신청 전송
	public void NetSend_ShopBuy()
	{
		// 결제액에 따른 타입을 결정한다.
		int paidType = RM_BuyShop.I.GetShops(_paidDeckShopInfosR);

		// Sends the purchase for the row chosen by AddPaidDeck, with the payment type from
		// RM_BuyShop. On success the last deck button is unlocked and a notice shows the current
		// card count and capacity.
		RM.BuyPointItem(paidType, _paidDeckShopInfosR.Idx)
			.RequestSuccess(
				(RM_Base rm) =>
				{
					// 성공 효과음
					sslProcess.I.Sound.Play_Sound(108);

					// 개방처리.
					RefreshLastDeckButton();

					// 안내 메시지 오픈 
					StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
						string.Format(Localization.Get("layoutDeck12"),// "카드의 보관 가능 수가 {0}장에서 {1}장으로 늘었습니다."
										DB_Character.O.Cards.Count, // int,
										DB_Character.O.MaxCard.Value), // long
						Localization.Get("PE0451"), // 축하  
						null,
						Localization.Get("PE0239"), // 알림  
						eNpcPopupT.NpcPopup_Mei));
				}, true);
	}
}
