/*
 * Shows a popup where the player picks which deck becomes the leader deck, with that deck's leader
 * card and its totalled cost and stats. Initialize releases any earlier card, then InitializeSync
 * reads the current leader deck and starts SetByMainDeck to draw it. Tab clicks go through
 * ClickDeckTab, which either opens a lock or purchase dialog or records the new tab in
 * _currDeckTabNum and redraws. Saving sends a leader change only when the chosen tab differs from
 * the current leader; saving and closing both notify the caller given to SetQuickDeckSelectPopup
 * through SendMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;
using SSL;
using UnityEngine;

public class unitDQuickDeckSelect : sslDialogUnit
{
	[SerializeField]
	private GameObject	prefCard;
	[SerializeField]
	private GameObject	rootCard;
	
	[SerializeField]
	private UILabel		lblCost;
	[SerializeField]
	private UILabel		lblHP;
	[SerializeField]
	private UILabel		lblATK;
	[SerializeField]
	private UILabel		lblDEF;
	[SerializeField]
	private UILabel		lblCritical;
	[SerializeField]
	private UILabel		lblRisist;
	
	[SerializeField]
	private unitTabManager	deckTabManager;
	[SerializeField]
	private GameObject[]	deckButtons;
	/// <summary>
	/// Lock objects and lock labels sit one index below their deck: deck i uses entry i - 1, and
	/// deck 0 has no entry.
	/// </summary>
	[SerializeField]
	private GameObject[]	deckButtonLocks;
	[SerializeField]
	private UILabel[]				deckBtnLockLabels;
	
	/// <summary>
	/// Built once under rootCard by SetByMainDeck and reused on every redraw; Initialize releases
	/// it so that reopening the popup builds a new one.
	/// </summary>
	private ctrlCard _createdCard;
	
	/// <summary>
	/// Tab index the popup currently shows, which may differ from the server's leader deck until
	/// save; int.MinValue until InitializeSync runs.
	/// </summary>
	private int					_currDeckTabNum;
	
	private GameObject _caller;
	private string _function;
	
	/// <summary>
	/// Set by AddPaidDeck and read by NetSend_ShopBuy, so it must be assigned before any purchase
	/// request.
	/// </summary>
	private DB_Shop.Row _paidDeckShopInfosR;
	
	
	public unitDQuickDeckSelect()
		: base()
	{
		_currDeckTabNum	= int.MinValue;
		_function		= string.Empty;
	}
	
	public override void GotoTop()
	{
		base.GotoTop();
	}
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
	
		// Drop the card left from a previous opening before the deck is redrawn.
		if(null != _createdCard)
		{
			yield return StartCoroutine(_createdCard.Release());
			RemoveChild(_createdCard.gameObject);
			_createdCard = null;
		}
		
		yield return StartCoroutine(InitializeSync());
		
		// The Android back button acts as close while open; Shutdown removes the binding.
		AndroidManager.I.SetBackButtonAction(MsgClickClose);
		yield return null;
	}
	
	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		
		yield return StartCoroutine(base.Shutdown());
		yield break;
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Only logs when a reference is missing; later methods still use these fields.
		if(null == prefCard
		|| null == rootCard
		|| null == lblCost
		|| null == lblHP
		|| null == lblATK
		|| null == lblDEF
		|| null == lblCritical
		|| null == lblRisist
		|| null == deckTabManager
		|| null == deckButtons
		|| null == deckButtonLocks
		|| null == deckBtnLockLabels)
		{
			Debug.LogError("QuickDeckSelect is not Valid");
			return;
		}
	}
	
	private IEnumerator InitializeSync()
	{
		_currDeckTabNum = (int)RO_Deck.GetLeader(0).ID;
		// Started without waiting, so Initialize goes on before the card and labels are filled.
		StartCoroutine(SetByMainDeck());
		
		yield return null;
	}
	
	private IEnumerator SetByMainDeck(int selectDeckNum = int.MinValue)
	{
		// The int.MinValue default means "draw the current leader deck".
		if(int.MinValue == selectDeckNum)	selectDeckNum = (int)RO_Deck.GetLeader(0).ID;
		Dictionary<DeckSlotNum, InventoryData> selectedDeckCards = RO_Deck.GetDeck(selectDeckNum, 0).GetInventorys();
		
		//선택된 덱번호 체크
		deckTabManager.SetTabType(deckTabManager.TabObjectName[selectDeckNum]);
		
		
		int curLv = (int)DB_Character.O.Level.Value;
		
		// Decks 0 to 3 unlock by level: if a slot needs level 20 and the player is 15, button i is
		// hidden and, for i above 0, lock i - 1 is shown with 20 in its label.
		for(int i = 0 ; i < 4 ; ++i)
		{
			int openableLv = DeckUtil.GetDeckSlotActivationLevel(i);
			if( openableLv > curLv )
			{
				if(null != deckButtons[i])	deckButtons[i].SetActive(false);
				
				if(0 == i)	continue;
					
				if(null != deckButtonLocks[i - 1])	deckButtonLocks[i - 1].SetActive(true);
				
				if(null != deckBtnLockLabels[i - 1])
				{
					deckBtnLockLabels[i - 1].enabled = true;
					deckBtnLockLabels[i - 1].text = string.Format(Localization.Get("layoutDeck13"), openableLv);
				}
			}
			else
			{
				if(null != deckButtons[i])	deckButtons[i].SetActive(true);
				
				if(0 == i)	continue;
					
				if(null != deckButtonLocks[i - 1])	deckButtonLocks[i - 1].SetActive(false);
				if(null != deckBtnLockLabels[i - 1])	deckBtnLockLabels[i - 1].enabled = false;
			}
		}
		
		// Deck 4 is not in the loop; its button follows the purchase flag instead.
		RefreshLastDeckButton();
		
		RO_Deck LeaderDeck = RO_Deck.GetDeck(selectDeckNum, 0);
		DeckSlotNum currLeaderDeckNum;
		if(LeaderDeck != null){
			currLeaderDeckNum = LeaderDeck.Attribute.GetLeaderSlotNum();
		}else{
			currLeaderDeckNum = DeckSlotNum.MainSlot1;
		}
		
		// A leader slot outside MainSlot1 to SupportSlot4 falls back to MainSlot1.
		if(DeckSlotNum.MainSlot1>currLeaderDeckNum || DeckSlotNum.SupportSlot4<currLeaderDeckNum){
			currLeaderDeckNum = DeckSlotNum.MainSlot1;
		}
		
		InventoryData leaderInvenData = selectedDeckCards[currLeaderDeckNum];
		// With no leader card the coroutine stops here, so the card and labels keep their earlier
		// values.
		if(null == leaderInvenData)	yield break;
		
		///카드생성
		if(null == _createdCard && prefCard != null)
		{
			GameObject instCard = AddChild(rootCard, prefCard, true);
			_createdCard = instCard.GetComponent<ctrlCard>();
			
			if(null != _createdCard)
			{
				_createdCard.name = "Card_QuickDeckSelect";
				yield return StartCoroutine(_createdCard.Restore(null));
			}
		}
		
		// The card's Restore runs only when it is first created, before its first CardSetting.
		yield return StartCoroutine(_createdCard.CardSetting(leaderInvenData, null, string.Empty));
		
		///Stat및 Cost 연산
		Dictionary<DeckSlotNum, long> selectDeckList = new Dictionary<DeckSlotNum, long>();
		int totalCost = 0;
		
		// Every card goes into selectDeckList for the stat total, but only cards with a
		// CT_CardInfos row add cost; costs 5, 7 and 3 give "15".
		foreach(KeyValuePair<DeckSlotNum, InventoryData> pos in selectedDeckCards)
		{
			selectDeckList.Add(pos.Key, pos.Value.Idx);
			
			CT_CardInfos.Row cardR = CT_CardInfos.I[pos.Value.CardID];
			if(null == cardR)	continue;
			
			totalCost += cardR.Cost;
		}
		
		DeckUtil.DeckStat deckStat = new DeckUtil.DeckStat();
		DeckUtil.GetDeckStatsByIDeck(ref deckStat, selectDeckList);
		
		lblCost.text	= string.Format("{0:N0}", totalCost);
		lblHP.text 		= string.Format("{0:N0}", deckStat._HP);
		lblATK.text		= string.Format("{0:N0}", deckStat._ATK);
		lblDEF.text		= string.Format("{0:N0}", deckStat._DEF);
		// Rates are fractions: 0.125 is shown as "12.5%".
		lblCritical.text = string.Format("{0:F1}%", deckStat._CR * 100.0f);
		lblRisist.text	= string.Format("{0:F1}%", deckStat._RES * 100.0f);
		lblRisist.text	= string.Format("{0:F1}%", deckStat._EVA * 100.0f);
	}
	
	private IEnumerator ClickDeckTab(string btnName)
	{
		// Maps the clicked button name to its tab index; a name with no match does nothing.
		for(int i = 0 ; i < deckTabManager.TabObjectName.Length ; ++i)
		{
			if(deckTabManager.TabObjectName[i].Equals(btnName))
			{
				//해금 되지 않음.
				if(false == CheckDeckSlotActivation(i))
				{
					// Deck 4 is bought rather than unlocked by level.
					if(4 == i)//유료 해금
					{
						
						
						DB_Shop.Row deckshopData = null;
						
						// The price shown is the first payment entry of that row; with an empty
						// shop table a notice is shown instead.
						SortedDictionary<long, object>.Enumerator e = DB_DeckShop.I.GetEnumerator();
						while(e.MoveNext())
						{
							deckshopData = (DB_Shop.Row)e.Current.Value;
							break; //type은 1, 2 두가지인데 양쪽 다 같은 DB row를 참조하도록 되어있어서 무조건 1번째 row를 참조하도록 한다.
						}
						
						if(null != deckshopData)
						{
							StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(string.Format(Localization.Get("unitDQuickDeckSelect06"),deckshopData.Attribute.Pays[0].Price,Localization.Get("unitDQuickDeckSelect01")), Localization.Get("common0"), Localization.Get("common1"), AddPaidDeck, clickAllow, Localization.Get("layoutDeck10"), eNpcPopupT.NpcPopup_Mei, false));
						}
						else
						{
							StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDQuickDeckSelect08"), Localization.Get("common0"), clickAllow, Localization.Get("PE0580"), eNpcPopupT.NpcPopup_Mei));
						}
					}
					else
					{
						StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("unitDQuickDeckSelect0"), DeckUtil.GetDeckSlotActivationLevel(i)), Localization.Get("common0"), clickAllow, Localization.Get("PE0580"), eNpcPopupT.NpcPopup_Kami));
					}
					// Each dialog gets clickAllow as its cancel or close callback, which restores
					// input after this early exit.
					break;
				}
				
				//덱 해금 체크 요청 후
				if(i == _currDeckTabNum)
				{
					// Choosing the tab already shown only restores input.
					sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
					break;
				}
					
				int targetDeckTabNum = i;
				
				//선택된 덱이 없으면 안내문 출력
				RO_Deck charRefDeckData = RO_Deck.GetDeck(targetDeckTabNum, 0);
				// A tab with no deck data offers to open the deck layout instead of switching.
				if(null == RO_Deck.GetDeck(targetDeckTabNum, 0))
				{
					yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("unitDQuickDeckSelect11"), Localization.Get("common0"), Localization.Get("common1"), MsgGoToDeckLayout, clickAllow, Localization.Get("common8"), eNpcPopupT.NpcPopup_Kami, false));
					yield break;
				}
				//정상
				else
				{
					sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
					// Input is restored before the redraw, which this coroutine waits for.
					yield return StartCoroutine(SetDeckTabNum(i, true));
					break;
				}
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Passed to dialogs as a callback so event-dialog clicks are allowed again when they close.
	/// </summary>
	private void clickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}
	
	/// <summary>
	/// Deck 4 counts as open only when DeckEx equals 1; other decks compare the required level, so
	/// level 10 against a requirement of 15 gives false.
	/// </summary>
	private bool CheckDeckSlotActivation(int deckNum)
	{
		if(deckNum == 4)
		{
			if(DB_Character.O.DeckEx.Value != 1)return false;
		}
		else if(DeckUtil.GetDeckSlotActivationLevel(deckNum) > DB_Character.O.Level.Value){
			return false;
		}
		return true;
	}
	
	private IEnumerator SetDeckTabNum(int targetDeckNum, bool refreshImmediately = false)
	{
		// Changes only the local selection; the server's leader deck changes in
		// NetSend_DeckNumChange.
		_currDeckTabNum = targetDeckNum;
		deckTabManager.SetTabType(deckTabManager.TabObjectName[_currDeckTabNum]);
		if(true == refreshImmediately)	yield return StartCoroutine(SetByMainDeck(_currDeckTabNum));
		
		yield break;
	}
	
	/// <summary>
	/// With the default arguments nothing is notified on close or save.
	/// </summary>
	public IEnumerator SetQuickDeckSelectPopup(GameObject caller = null, string func = "")
	{
		_caller = caller;
		_function = func;
		
		DialogEnable();
		yield return null;
	}
	
	/// <summary>
	/// Confirm callback of the purchase dialog: takes the first shop row and sends the buy request.
	/// </summary>
	public void AddPaidDeck()
	{
		SortedDictionary<long, object>.Enumerator e = DB_DeckShop.I.GetEnumerator();
		while(e.MoveNext())
		{
			_paidDeckShopInfosR = (DB_Shop.Row)e.Current.Value;
			NetSend_ShopBuy();
			break; //type은 1, 2 두가지인데 양쪽 다 같은 DB row를 참조하도록 되어있어서 무조건 1번째 row를 참조하도록 한다.
		}
	}
	
	public void RefreshLastDeckButton()
	{
		// Button 4 and lock entry 3 follow the purchase flag: shown and unlocked when DeckEx is 1,
		// otherwise hidden with the purchase label.
		if(5 >= deckButtons.Length)
		{
			if(DB_Character.O.DeckEx.Value == 1)
			{
				if(null != deckButtons[4])	deckButtons[4].SetActive(true);
				if(null != deckButtonLocks[3])	deckButtonLocks[3].SetActive(false);
				if(null != deckBtnLockLabels[3])	deckBtnLockLabels[3].enabled = false;
			}
			else
			{
				//유료 덱도 막음...
				if(null != deckButtons[4])	deckButtons[4].SetActive(false);
				if(null != deckButtonLocks[3])	deckButtonLocks[3].SetActive(true);
				if(null != deckBtnLockLabels[3])
				{
					deckBtnLockLabels[3].enabled = true;
					deckBtnLockLabels[3].text = Localization.Get("unitDQuickDeckSelect09");
				}	
			}
		}
	}
	
	public void NetSend_DeckNumChange(int newDeckNum)
	{
		// On success all input is allowed again, the caller is notified, and the popup hides.
		RM.SetLeaderDeck(newDeckNum).RequestSuccess(
			delegate(Dorvaria.Japan.RM_Base rm)
			{
				sslProcess.I.GetInput.SetClickAllowAll();
				if((null != _caller) && (false == string.IsNullOrEmpty(_function)))
				{
					_caller.SendMessage(_function);
				}
				
				Hide();
				return;
			}
			, true
			);
	}
	
	public void NetSend_ShopBuy()
	{
		// The shop type sent with the request comes from the stored row.
		int shopType = RM_BuyShop.I.GetShops(_paidDeckShopInfosR);
		
		RM.BuyPointItem(shopType, _paidDeckShopInfosR.Idx).RequestSuccess(
			delegate(Dorvaria.Japan.RM_Base rm)
			{
				sslProcess.I.Sound.Play_Sound(108);
			
				// After purchase, deck 4's button is unlocked and a notice shows the card count
				// against the maximum before leading to the deck layout.
				RefreshLastDeckButton();
			
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("layoutDeck12"),DB_Character.O.Cards.Count,DB_Character.O.MaxCard.Value),Localization.Get("PE0451"),MsgGoToDeckLayout, Localization.Get("PE0239"), eNpcPopupT.NpcPopup_Mei));
			}
			, true
		);
	}
	
	///바인드 대상 함수
	public void MsgClickDeckTab(string btnName)
	{
		sslProcess.I.Sound.Play_Sound(100);
		StartCoroutine(ClickDeckTab(btnName));
	}
	
	public void MsgGoToDeckLayout()
	{
		// Records the current layout as the return point before switching to the deck layout.
		sslProcess.I.dataLocal.IsReturnStage = true;
		sslProcess.I.dataLocal.ReturnStage = sslProcess.I.Layer.GetLayoutType();
		sslProcess.I.Layer.Change(eLayOutInst.Deck, false);
		Hide();
	}

	public void MsgClickGoToDeckLayout()
	{
		sslProcess.I.Sound.Play_Sound(100);
		MsgGoToDeckLayout();
	}
	
	public void MsgClickSaveMainDeck()
	{
		sslProcess.I.Sound.Play_Sound(100);
		
		// Same deck as the current leader: close without a server request.
		if(RO_Deck.GetLeader(0).ID == _currDeckTabNum)
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			Hide();
			return;
		}
		else	NetSend_DeckNumChange(_currDeckTabNum);
	}

	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound(101);
		// Closing notifies the caller the same way a successful save does.
		if((null != _caller) && (false == string.IsNullOrEmpty(_function)))
		{
			_caller.SendMessage(_function);
		}
		
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
		return;
	}
}
