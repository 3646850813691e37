/*
 * Builds a crafting dialog that fills five tab grids (materials, card, item, lucky box, special)
 * from every row of the craft list table, shows details for the selected entry and sends a craft
 * request for a slot. Awake creates one empty list per result type and maps each type to its grid.
 * Initialize schedules MakeItems, which adds one list item and one CraftData per table row in the
 * same loop, then calls Initialization to build the preview card and open the materials tab. Tab
 * clicks go through MsgClick_Tab to SetData, and item clicks come back through SelectItemInfo,
 * which starts the detail load and rebuilds the ingredient arrays that MsgClick_Craft sends.
 * SetCraftList supplies the slot number and completion callback used when crafting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

using Dorvaria.Japan;

public class unitDCraftList : sslDialogUnit
{
	#region Variables

	[SerializeField]
	private GameObject prefCraftItem;

	[SerializeField]
	private GameObject prefCard;

	[SerializeField]
	private GameObject cardRoot;

	[SerializeField]
	private GameObject materialList;

	[SerializeField]
	private GameObject cardList;

	[SerializeField]
	private GameObject consumeList;

	[SerializeField]
	private GameObject gambleList;

	[SerializeField]
	private GameObject specialList;

	[SerializeField]
	private GameObject tab_special;

	[SerializeField]
	private UITexture tex_detailItem;

	[SerializeField]
	private UILabel lbl_detailName;

	[SerializeField]
	private UILabel lbl_detailDes;

	[SerializeField]
	private GameObject button_ok;

	/// <summary>
	/// Preview card created in Initialization; SetDetailInfo shows it for card entries and hides it
	/// for item and lucky box entries.
	/// </summary>
	private ctrlCard _goCard;

	private int _slotNum;

	/// <summary>
	/// Completion callback from SetCraftList, run by Msg_CallBack after a successful craft here or
	/// in the materials info dialog.
	/// </summary>
	private System.Action _action;

	/// <summary>
	/// Last entry passed to CheckCraftPossible, even when that check failed; MsgClick_Craft and
	/// MsgClick_Infos read its listIndex, and it stays null until an entry has been selected.
	/// </summary>
	private CraftData _data;

	#endregion

	#region Data

	/// <summary>
	/// One craft list row prepared for display; InfoR holds an item row, a card row, or for lucky
	/// boxes the craft list row itself, and SetDetailInfo chooses its display branch by that
	/// runtime type.
	/// </summary>
	public class CraftData
	{
		public long listIndex;

		public int craftID;

		public string name;

		public string desc;

		public CT_Base.Row InfoR;
	}

	private Dictionary<SSL.eCraftResultType, GameObject> dicListCraft = new Dictionary<SSL.eCraftResultType, GameObject>();

	/// <summary>
	/// Last selected entry per tab, null until one is chosen; SetData uses it to restore the
	/// selection when a tab is shown again.
	/// </summary>
	private Dictionary<SSL.eCraftResultType, CraftData> dicSelectedData = new Dictionary<SSL.eCraftResultType, CraftData>();

	/// <summary>
	/// This dictionary and dicSetDataList stay index-aligned: MakeItems appends to both in the same
	/// iteration, and SetData pairs element i of one with element i of the other.
	/// </summary>
	private Dictionary<SSL.eCraftResultType, List<ctrlCraftListPop_Item>> dicObjList = new Dictionary<SSL.eCraftResultType, List<ctrlCraftListPop_Item>>();

	private Dictionary<SSL.eCraftResultType, List<CraftData>> dicSetDataList = new Dictionary<SSL.eCraftResultType, List<CraftData>>();

	/// <summary>
	/// SetDetailInfo compares this after each bundle load to drop results for a tab that is no
	/// longer shown.
	/// </summary>
	private SSL.eCraftResultType _currTab = SSL.eCraftResultType.Materials;

	/// <summary>
	/// Starts empty, so the first named tab click always proceeds; a repeat click on the same tab
	/// name is ignored.
	/// </summary>
	private string _currTabName = string.Empty;

	/// <summary>
	/// CraftIndex and MaterialsIdx hold the keys and values of the CheckMaterials result in
	/// matching order; they are rebuilt on every selection and sent with the craft request.
	/// </summary>
	private List<int> CraftIndex = new List<int>();

	private List<long> MaterialsIdx = new List<long>();

	#endregion

	#region Method

	public override void GotoTop() 
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		// MakeItems is scheduled by name, so renaming that method breaks this call without a
		// compile error.
		Invoke("MakeItems", 0);

		AndroidManager.I.SetBackButtonAction(MsgClick_Close);
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// Every result type used in the craft list table must have a key here, because MakeItems
	/// indexes these dictionaries by ResultType and a missing key throws KeyNotFoundException.
	/// </summary>
	protected override void Awake()
	{
		dicObjList.Add(SSL.eCraftResultType.Materials, new List<ctrlCraftListPop_Item>());
		dicObjList.Add(SSL.eCraftResultType.Card, new List<ctrlCraftListPop_Item>());
		dicObjList.Add(SSL.eCraftResultType.Item, new List<ctrlCraftListPop_Item>());
		dicObjList.Add(SSL.eCraftResultType.LuckyBox, new List<ctrlCraftListPop_Item>());
		dicObjList.Add(SSL.eCraftResultType.Special, new List<ctrlCraftListPop_Item>());

		dicSetDataList.Add(SSL.eCraftResultType.Materials, new List<CraftData>());
		dicSetDataList.Add(SSL.eCraftResultType.Card, new List<CraftData>());
		dicSetDataList.Add(SSL.eCraftResultType.Item, new List<CraftData>());
		dicSetDataList.Add(SSL.eCraftResultType.LuckyBox, new List<CraftData>());
		dicSetDataList.Add(SSL.eCraftResultType.Special, new List<CraftData>());

		dicListCraft.Add(SSL.eCraftResultType.Materials, materialList);
		dicListCraft.Add(SSL.eCraftResultType.Card, cardList);
		dicListCraft.Add(SSL.eCraftResultType.Item, consumeList);
		dicListCraft.Add(SSL.eCraftResultType.LuckyBox, gambleList);
		dicListCraft.Add(SSL.eCraftResultType.Special, specialList);

		dicSelectedData.Add(SSL.eCraftResultType.Materials, null);
		dicSelectedData.Add(SSL.eCraftResultType.Card, null);
		dicSelectedData.Add(SSL.eCraftResultType.Item, null);
		dicSelectedData.Add(SSL.eCraftResultType.LuckyBox, null);
		dicSelectedData.Add(SSL.eCraftResultType.Special, null);
	}

	public void SetCraftList(int slotNum, System.Action action)
	{
		_slotNum = slotNum;
		_action = action;

		// Any slot other than 5 hides the special tab, so its grid can only be reached from slot
		// 5.
		if (slotNum != 5)
		{
			tab_special.SetActive(false);
		}
	}

	public void MakeItems()
	{
		// Walks the whole table; each row becomes exactly one entry in the grid for its
		// ResultType.
		var cListIter = CT_CraftListInfos.I.GetEnumerator();

		while (cListIter.MoveNext())
		{
			var cListData = cListIter.Current.Value as CT_CraftListInfos.Row;

			ctrlCraftListPop_Item item = null;
			item = NGUITools.AddChild(dicListCraft[cListData.ResultType],prefCraftItem).GetComponent<ctrlCraftListPop_Item>();
			dicObjList[cListData.ResultType].Add(item);

			CT_Base.Row rResult = null;
			var cListItem = new CraftData();

			// For item and card rows, the craft list Name overrides the referenced row's name only
			// when it is non-empty; other object types leave name and InfoR null.
			switch (cListData.ObjectType)
			{
				case SSL.eCraftObjectType.ItemR:
					var itemRow = CT_ItemInfos.I[cListData.ObjectID];
					rResult = itemRow;
					if (string.IsNullOrEmpty(cListData.Name))
					{
						cListItem.name = itemRow.Name;
					}
					else
					{
						cListItem.name = cListData.Name;
					}
					break;

				case SSL.eCraftObjectType.CardR:
					var cardRow = CT_CardInfos.I[cListData.ObjectID];
					rResult = cardRow;
					if (string.IsNullOrEmpty(cListData.Name))
					{
						cListItem.name = cardRow.Name;
					}
					else
					{
						cListItem.name = cListData.Name;
					}
					break;

				case SSL.eCraftObjectType.LuckyboxR:
					cListItem.name = cListData.Name;
					rResult = cListData;
					break;
			}

			cListItem.listIndex = cListData.Index;
			cListItem.craftID = (int)cListData.CraftID;
			cListItem.InfoR = rResult;

			dicSetDataList[cListData.ResultType].Add(cListItem);
			// Registers SelectItemInfo as the callback the list item uses when clicked.
			item.Init(SelectItemInfo);

		}

		// Grids are repositioned once, after all children have been added.
		var gridIter = dicListCraft.Values.GetEnumerator();
		while (gridIter.MoveNext())
		{
			var grid = gridIter.Current;
			var gridMain = grid.GetComponent<UIGrid>();
			gridMain.Reposition();
		}

		// Must run after the lists are filled, because opening the first tab calls SetData on
		// them.
		Initialization();
	}

	private void Initialization()
	{
		_goCard = AddChild(cardRoot, prefCard, true).GetComponent<ctrlCard>();
		_goCard.gameObject.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
		StartCoroutine(_goCard.Restore(null));
		// A throwaway object named "material" sends the first tab through the same path as a real
		// tab click.
		_currTab = SSL.eCraftResultType.Materials;
		MsgClick_Tab(new GameObject("material"));
	}

	private void SetData(SSL.eCraftResultType tab)
	{
		// The dictionaries are filled in Awake, so this only stops the method if Awake has not
		// run.
		if (dicObjList.Count <= 0 || dicSetDataList.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < dicObjList[tab].Count; i++)
		{
			StartCoroutine(dicObjList[tab][i].SetDataCraftItem(tab, dicSetDataList[tab][i]));

			// Restores the earlier selection; with none yet, the first entry is clicked instead,
			// e.g. on a first visit to a tab with three entries, entry 0 is selected.
			if (dicSelectedData[tab] != null && dicSelectedData[tab] == dicSetDataList[tab][i])
			{
				dicObjList[tab][i].MsgClick_Item();
			}

			if (dicSelectedData[tab] == null && i == 0)
			{
				dicObjList[tab][i].MsgClick_Item();
			}
		}
	}

	/// <summary>
	/// Records the selection before anything else, then fills the detail panel by InfoR's type.
	/// After each bundle load it checks that the tab and selection are unchanged: if entry A is
	/// clicked and then B before A's bundle finishes, dicSelectedData[tab] is B when A resumes, so
	/// A exits without overwriting B's details.
	/// </summary>
	private IEnumerator SetDetailInfo(SSL.eCraftResultType tab, CraftData infoData)
	{
		dicSelectedData[tab] = infoData;

		// The card branch loads no bundle, so it needs no staleness check.
		var cardData = infoData.InfoR as CT_CardInfos.Row;
		if (cardData != null)
		{
			_goCard.gameObject.SetActive(true);
			tex_detailItem.enabled = false;
			var card = _goCard.GetComponent<ctrlCard>();
			card.ResetIsComplete();
			StartCoroutine(card.CardSetting((int)cardData.CardID, 1));

			lbl_detailName.text = cardData.Name;
			lbl_detailDes.text = cardData.Description;
		}

		var itemData = infoData.InfoR as CT_ItemInfos.Row;
		if (itemData != null)
		{
			tex_detailItem.enabled = true;
			_goCard.gameObject.SetActive(false);

			yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemData.Normal, true));
			if (_currTab != tab || dicSelectedData[tab] != infoData)
			{
				yield break;
			}
			Material mat = GetBundleAsset<Material>(SSL.ePathT.Item, itemData.Normal, true);
			if (mat != null)
			{
				tex_detailItem.material = mat;
				tex_detailItem.mainTexture = mat.mainTexture;
			}

			lbl_detailName.text = itemData.Name;
			lbl_detailDes.text = itemData.Description;
		}

		var luckyData = infoData.InfoR as CT_CraftListInfos.Row;
		if (luckyData != null)
		{
			tex_detailItem.enabled = true;
			_goCard.gameObject.SetActive(false);

			// Lucky box thumbnails are loaded from the CardPng path rather than the Item path.
			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, luckyData.Thumbnail, true));
			if (_currTab != tab || dicSelectedData[tab] != infoData)
			{
				yield break;
			}
			Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, luckyData.Thumbnail, true);
			if (mat != null)
			{
				tex_detailItem.material = mat;
				tex_detailItem.mainTexture = mat.mainTexture;
			}

			lbl_detailName.text = luckyData.Name;
			lbl_detailDes.text = luckyData.Description;
		}
	}

	/// <summary>
	/// Resets every item in the tab to Unselected before loading the new details.
	/// CheckCraftPossible runs synchronously, so the OK button and ingredient arrays match this
	/// entry even while its detail load is still running.
	/// </summary>
	public void SelectItemInfo(SSL.eCraftResultType tab, CraftData data)
	{
		List<ctrlCraftListPop_Item> listObj = dicObjList[tab];

		for (int i = 0; i < listObj.Count; i++)
		{
			listObj[i].State = ctrlCraftListPop_Item.ItemState.Unselected;
		}

		StartCoroutine(SetDetailInfo(tab, data));

		EnableButton(button_ok, CheckCraftPossible(data));
	}

	/// <summary>
	/// Collider state decides whether the button can be clicked; the UIButton is turned off and on
	/// so its OnDisable and OnEnable handling runs again. The child must be named "Label".
	/// </summary>
	private void EnableButton(GameObject _button, bool enable)
	{
		var btn = _button.GetComponent<UIButton>();
		var col = _button.GetComponent<BoxCollider>();
		UILabel lbl = _button.transform.FindChild("Label").GetComponent<UILabel>();

		col.enabled = enable;
		btn.enabled = false;
		btn.enabled = true;

		if (enable)
		{
			lbl.effectColor = new Color(0f, 0.29f, 0.58f);
		}
		else
		{
			lbl.effectColor = Color.gray;
		}
	}

	/// <summary>
	/// Clears both lists first, so a failed check leaves them empty. Costs are checked before
	/// materials, and no card choices are passed here.
	/// </summary>
	private bool CheckCraftPossible(CraftData data)
	{
		if (CraftIndex.Count > 0)
		{
			CraftIndex.Clear();
		}
		if (MaterialsIdx.Count > 0)
		{
			MaterialsIdx.Clear();
		}

		_data = data;

		if (!CT_CraftListInfos.I.CheckCosts(data.listIndex))
		{
			return false;
		}

		var materials = CT_CraftInfos.I.CheckMaterials(data.craftID, null);
		if (materials == null)
		{
			return false;
		}
		
		var matIter = materials.GetEnumerator();

		int i = 0;
		while (matIter.MoveNext())
		{
			CraftIndex.Add(matIter.Current.Key);
			MaterialsIdx.Add(matIter.Current.Value);
			i++;
		}

		return true;
	}

	/// <summary>
	/// The tab is chosen by the sender object's name. An unrecognised name still hides every grid
	/// and then re-shows the grid of the previous _currTab.
	/// </summary>
	public void MsgClick_Tab(GameObject sender)
	{
		if (_currTabName.Equals(sender.gameObject.name))
		{
			return;
		}

		if (dicObjList.Count <= 0 || dicSetDataList.Count <= 0)
		{
			return;
		}

		_currTabName = sender.gameObject.name;
		var tabIter = dicListCraft.GetEnumerator();

		while (tabIter.MoveNext())
		{
			var iter = tabIter.Current;
			iter.Value.gameObject.SetActive(false);
		}

		switch (sender.gameObject.name)
		{
			case "material":
				_currTab = SSL.eCraftResultType.Materials;
				break;

			case "card":
				_currTab = SSL.eCraftResultType.Card;
				break;

			case "consumables":
				_currTab = SSL.eCraftResultType.Item;
				break;

			case "gameble":
				_currTab = SSL.eCraftResultType.LuckyBox;
				break;

            case "special":
                _currTab = SSL.eCraftResultType.Special;
                break;
		}

		dicListCraft[_currTab].SetActive(true);
		SetData(_currTab);
	}

	public void MsgClick_Close()
	{
		Hide();
	}

	public void MsgClick_Craft()
	{
		// Sends the slot, the selected list index and the ingredient arrays; Msg_CallBack runs
		// only when the request succeeds.
		RM.SetCraftItem((int)_slotNum, _data.listIndex, CraftIndex.ToArray(), MaterialsIdx.ToArray()).RequestSuccess((rm) =>
		{
			Msg_CallBack();
		});
	}

	/// <summary>
	/// Also handed to the materials info dialog, so a craft started there closes this dialog too.
	/// </summary>
	public void Msg_CallBack()
	{
		if (_action != null)
		{
			_action();
		}

		Hide();
	}

	/// <summary>
	/// Opens the materials info dialog and, once it exists, passes it the slot, the selected list
	/// index and Msg_CallBack.
	/// </summary>
	public void MsgClick_Infos()
	{
		var agent = sslProcess.I.Layer.GetDialogAgent();
		StartCoroutine(agent.Show(SSL.eDialogInst.CraftMaterialsInfo, (dialogID) =>
		{
			var UI = agent.Find(dialogID) as unitDCraftMaterialsInfo;
			UI.SetListMaterials((int)_slotNum, _data.listIndex, Msg_CallBack);
		}, true));
	}
	#endregion
}
