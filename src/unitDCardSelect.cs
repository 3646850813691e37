using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using static Table.Enumerations;

/// <summary>
/// Card picker opened by the deck, enchant, evolution, sale and craft screens. It lists the
/// player's cards through the shared SortCards filter for the calling screen, and hands the
/// choice back by message: the inventory index (int.MinValue when closed without a pick) for the
/// single modes, the selected index list for MultiSelect. The dialog is only disabled on close,
/// so callers keep its id and call SetDialog_CardSelect again.
/// </summary>
public class unitDCardSelect : sslDialogUnit
{
	public enum UseType
	{
		None,
		Base,
		Material,
	}

	public enum SelectType
	{
		Deck,
		SingleSelect,
		MultiSelect,
		Craft,
	}

	/// <summary>
	/// Same cap as the screens that receive the list (enchant materials, cards to sell).
	/// </summary>
	public const int MaxMultiSelect = 30;

	public static sslSortCards SortCards = new sslSortCards();

	#region SerializeField
	[SerializeField] private GameObject		prefCardThumbnail;
	[SerializeField] private GameObject		rootGrid;
	[SerializeField] private UIScrollView	scrollView;
	[SerializeField] private UILabel		lblCount;
	[SerializeField] private UILabel		lblEmpty;
	[SerializeField] private GameObject		btnOK;
	#endregion

	#region Instance Field
	private DeckSlotNum				_slotNum		= DeckSlotNum.None;
	private long					_baseInvenIdx	= 0;
	private SelectType				_selectType		= SelectType.SingleSelect;
	private eLayOutInst				_callerLayout	= eLayOutInst.None;
	private GameObject				_caller			= null;
	private string					_callerFunc		= string.Empty;
	private UseType					_useType		= UseType.None;
	private int						_selectDeckTab	= 0;
	private int						_craftID		= 0;

	private ItemType				_cardType		= ItemType.Max;
	private HolyID					_holyType		= HolyID.None;
	private CardSort				_cardSort		= CardSort.Max;

	private List<long>				_selectedIdx	= new List<long>();
	private List<ctrlCardThumbnail>	_cells			= new List<ctrlCardThumbnail>();
	private Coroutine				_refresh		= null;
	#endregion

	#region Override Func
	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		if (SortCards.Items == null || SortCards.Items.Count == 0)
		{
			SortCards.CardSync();
		}
	}

	public override IEnumerator Shutdown()
	{
		ClearCells();
		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// Besides the move out of view, the widgets are switched off while the picker waits hidden,
	/// and on again when it is shown.
	/// </summary>
	public override void DialogEnable()
	{
		base.DialogEnable();
		SetChildrenActive(true);
	}

	public override void DialogDisable()
	{
		base.DialogDisable();
		SetChildrenActive(false);
	}

	private void SetChildrenActive(bool isActive)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(isActive);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if (null == prefCardThumbnail || null == rootGrid)
		{
			Debug.LogError("unitDCardSelect is not Valid");
		}
	}
	#endregion

	#region Extern Function
	/// <summary>
	/// Shows the cards that the caller's screen accepts. selected is copied, so the caller may
	/// clear its own list before reading GetSelectedIndex.
	/// </summary>
	public void SetDialog_CardSelect(DeckSlotNum slotNum, long baseInvenIdx, List<long> selected, SelectType selectType, eLayOutInst callerLayout, GameObject caller, string callerFunc, UseType useType = UseType.None, int selectDeckTab = 0, int craftID = 0)
	{
		_slotNum		= slotNum;
		_baseInvenIdx	= baseInvenIdx;
		_selectType		= selectType;
		_callerLayout	= callerLayout;
		_caller			= caller;
		_callerFunc		= callerFunc;
		_useType		= useType;
		_selectDeckTab	= selectDeckTab;
		_craftID		= craftID;

		_selectedIdx.Clear();
		if (null != selected)
		{
			_selectedIdx.AddRange(selected);
		}
		else if (SelectType.Deck == _selectType && 0 != _baseInvenIdx)
		{
			// The card already in the slot is shown as chosen.
			_selectedIdx.Add(_baseInvenIdx);
		}

		_cardType	= GetSlotItemType(slotNum);
		_holyType	= HolyID.None;
		_cardSort	= CardSort.Max;

		DialogEnable();
		StartRefresh();
	}

	public List<long> GetSelectedIndex()
	{
		return _selectedIdx;
	}
	#endregion

	#region List
	/// <summary>
	/// A deck slot takes only its own card type; every other caller starts with all types.
	/// </summary>
	private ItemType GetSlotItemType(DeckSlotNum slotNum)
	{
		if (DeckSlotNum.ElementalSlot == slotNum)	return ItemType.Elemental;
		if (DeckSlotNum.ArtefactSlot == slotNum)	return ItemType.Artifact;
		if (DeckSlotNum.MainSlot1 <= slotNum && slotNum <= DeckSlotNum.MainSlot4)			return ItemType.Main;
		if (DeckSlotNum.SupportSlot1 <= slotNum && slotNum <= DeckSlotNum.SupportSlot4)	return ItemType.Support;
		return ItemType.Max;
	}

	/// <summary>
	/// A new filter or caller replaces a list still being built.
	/// </summary>
	private void StartRefresh()
	{
		if (null != _refresh)
		{
			StopCoroutine(_refresh);
		}
		_refresh = StartCoroutine(RefreshList());
	}

	private void ClearCells()
	{
		foreach (ctrlCardThumbnail cell in _cells)
		{
			if (null != cell)
			{
				Destroy(cell.gameObject);
			}
		}
		_cells.Clear();
	}

	private IEnumerator RefreshList()
	{
		SortCards.SortByOption(_cardType, _holyType, _cardSort, _callerLayout, _useType, _baseInvenIdx, _selectDeckTab, null, _craftID);

		// The caller's base card is never offered as its own material.
		if (UseType.Material == _useType)
		{
			SortCards.SortItems.RemoveAll(p => p.Idx == _baseInvenIdx);
		}

		ClearCells();
		UpdateCount();

		for (int i = 0; i < SortCards.SortItems.Count; ++i)
		{
			InventoryData data = SortCards.SortItems[i];
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[data.CardID];
			if (null != cardInfo && false == string.IsNullOrEmpty(cardInfo.IconThumbnail))
			{
				yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.IconThumbnail));
			}

			GameObject obj = NGUITools.AddChild(rootGrid, prefCardThumbnail);
			if (null == obj)
			{
				continue;
			}
			obj.name = string.Format("Card{0:D3}", i);

			ctrlCardThumbnail cell = obj.GetComponent<ctrlCardThumbnail>();
			if (null == cell)
			{
				Destroy(obj);
				continue;
			}

			yield return StartCoroutine(cell.RestoreAction(ctrlCardThumbnail.Style.Dialog, gameObject, "MsgClickCard", i, data, cell.Make, cell.Setting));
			cell.ClickCheck(_selectedIdx.Contains(data.Idx));

			if (null != scrollView)
			{
				UIDragScrollView drag = obj.GetComponent<UIDragScrollView>();
				if (null == drag)
				{
					drag = obj.AddComponent<UIDragScrollView>();
				}
				drag.scrollView = scrollView;
			}

			_cells.Add(cell);
		}

		UIGrid grid = rootGrid.GetComponent<UIGrid>();
		if (null != grid)
		{
			grid.Reposition();
		}

		if (null != scrollView)
		{
			scrollView.ResetPosition();
		}

		if (null != lblEmpty)
		{
			lblEmpty.gameObject.SetActive(0 == _cells.Count);
		}

		UpdateCount();
		_refresh = null;
	}

	private void UpdateCount()
	{
		bool isMulti = (SelectType.MultiSelect == _selectType);

		if (null != lblCount)
		{
			lblCount.gameObject.SetActive(isMulti);
			lblCount.text = string.Format("{0}/{1}", _selectedIdx.Count, MaxMultiSelect);
		}

		if (null != btnOK)
		{
			btnOK.SetActive(isMulti);
		}
	}

	/// <summary>
	/// Sends the result to the caller and takes the dialog out of view.
	/// </summary>
	private void SendResult(object result)
	{
		DialogDisable();
		sslProcess.I.GetInput.SetClickAllowAll();

		if (null != _caller && false == string.IsNullOrEmpty(_callerFunc))
		{
			_caller.SendMessage(_callerFunc, result, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	#region Message
	/// <summary>
	/// From a thumbnail: the single modes return the card at once, MultiSelect toggles it.
	/// </summary>
	public void MsgClickCard(GameObject cellObject)
	{
		ctrlCardThumbnail cell = (null != cellObject) ? cellObject.GetComponent<ctrlCardThumbnail>() : null;
		if (null == cell || null == cell._data)
		{
			return;
		}

		sslProcess.I.Sound.Play_Sound(100);

		long invenIdx = cell._data.Idx;

		if (SelectType.MultiSelect != _selectType)
		{
			_selectedIdx.Clear();
			_selectedIdx.Add(invenIdx);
			SendResult(invenIdx);
			return;
		}

		if (_selectedIdx.Contains(invenIdx))
		{
			_selectedIdx.Remove(invenIdx);
			cell.ClickCheck(false);
		}
		else if (_selectedIdx.Count < MaxMultiSelect)
		{
			_selectedIdx.Add(invenIdx);
			cell.ClickCheck(true);
		}

		UpdateCount();
	}

	public void MsgClickOK()
	{
		sslProcess.I.Sound.Play_Sound(100);

		if (SelectType.MultiSelect == _selectType)
		{
			SendResult(new List<long>(_selectedIdx));
		}
		else
		{
			MsgClose();
		}
	}

	/// <summary>
	/// Closing without a pick: int.MinValue for the single modes, an empty list for MultiSelect,
	/// which the callers ignore.
	/// </summary>
	public void MsgClose()
	{
		sslProcess.I.Sound.Play_Sound(101);

		_selectedIdx.Clear();
		if (SelectType.MultiSelect == _selectType)
		{
			SendResult(new List<long>());
		}
		else
		{
			SendResult((long)int.MinValue);
		}
	}

	public void MsgClickSort()
	{
		sslProcess.I.Sound.Play_Sound(100);

		StartCoroutine(manager.Show(eDialogInst.CardSort, delegate(Guid dialogID)
		{
			unitDSortPopup sortPopup = manager.Find(dialogID) as unitDSortPopup;
			if (null != sortPopup)
			{
				sortPopup.SetDialog_CardSort(gameObject, "MsgSortSelect", string.Empty, _cardType, _holyType, _cardSort, _callerLayout, _useType);
			}
		}, true));
	}

	/// <summary>
	/// From the sort popup on every change; "no type" there means all types here.
	/// </summary>
	public void MsgSortSelect(GameObject popupObject)
	{
		unitDSortPopup sortPopup = (null != popupObject) ? popupObject.GetComponent<unitDSortPopup>() : null;
		if (null == sortPopup)
		{
			return;
		}

		_cardType	= (ItemType.None == sortPopup.cardType) ? ItemType.Max : sortPopup.cardType;
		_holyType	= sortPopup.holyType;
		_cardSort	= sortPopup.cardSort;

		StartRefresh();
	}
	#endregion
}
