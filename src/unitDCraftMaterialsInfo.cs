/*
 * Popup listing the materials needed for one craft list entry. SetListMaterials adds one grid item
 * per craft table row with that CraftID: item materials get their item row, and card materials
 * start empty with a dicCardSet entry of 0. Each card chosen through CallBack reruns
 * CheckCraftPossible, which rebuilds the ingredient arrays that MsgClick_StartCraft sends with the
 * slot number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Dorvaria.Japan;

// Luckybox, Cards에 필요한 재료 팝업
public class unitDCraftMaterialsInfo : sslDialogUnit 
{
	#region Variables

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject prefCraftMaterialsItem;

	[SerializeField]
	private UILabel lbl_cost;

	[SerializeField]
	private UISprite icon_cost;

	[SerializeField]
	private GameObject button_ok;

	private CT_CraftListInfos.Row _data;

	private int _slotNum;

	private System.Action _action;

	/// <summary>
	/// Maps a craft row Index to the card index chosen for it, starting at 0 for every card
	/// material.
	/// </summary>
	public Dictionary<long, long> dicCardSet = new Dictionary<long, long>();

	//간단한 변수들..복사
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
		AndroidManager.I.SetBackButtonAction(MsgClick_Close);
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	public void SetListMaterials(int slotNum, long craftListIndex, System.Action action)
	{
		_slotNum = slotNum;
		// Cleared here because dicCardSet.Add below throws on an Index that is already present.
		dicCardSet.Clear();
		_action = action;
		var cListData = CT_CraftListInfos.I[craftListIndex];
		_data = cListData;
		var crListData = CT_CraftInfos.I.Finds<CT_CraftInfos.Row>("CraftID", cListData.CraftID);
		for (int i = 0; i < crListData.Count; i++)
		{
			GameObject temp = NGUITools.AddChild(grid.gameObject, prefCraftMaterialsItem); //기본 데이터 출력시키고..
			ctrlCraftMaterials_Item jum = temp.GetComponent<ctrlCraftMaterials_Item>();
			jum.Init(CallBack);

			//아이템타입만 Bundle을 로드
			switch (crListData[i].MaterialType)
			{
				case SSL.eCraftMaterialType.Item:

					var itemData = CT_ItemInfos.I[crListData[i].MaterialID];
					StartCoroutine(jum.SetDataCraftItem(itemData, (int)crListData[i].Index));
					break;

				case SSL.eCraftMaterialType.Card:

					jum.SetDefault();
					StartCoroutine(jum.SetDataCraftItem(null, (int)crListData[i].Index));
					dicCardSet.Add(crListData[i].Index, 0);
					break;
			}
		}

		grid.Reposition();

		// Picks the cost icon by buy type; any other buy type keeps the sprite already set.
		switch (cListData.BuyType)
		{
			case SSL.eCraftBuyType.Karma:
				icon_cost.spriteName = "Icon_Karma";
				break;

			case SSL.eCraftBuyType.Cash:
				icon_cost.spriteName = "Icon_Cash";
				break;

            case SSL.eCraftBuyType.Fame:
                icon_cost.spriteName = "Icon_Fame";
                break;
		}

		lbl_cost.text = cListData.Amount.ToString();

		// The first check passes null because no cards have been chosen yet; CallBack repeats it
		// with dicCardSet.
		EnableButton(button_ok, CheckCraftPossible(_data, null));
	}

	/// <summary>
	/// Called by a material item with its craft row index and the picked card index, which replaces
	/// that row's entry before the recheck.
	/// </summary>
	public void CallBack(long craftIndex, long cardIdx)
	{
		dicCardSet[craftIndex] = cardIdx;
		EnableButton(button_ok, CheckCraftPossible(_data, dicCardSet));
	}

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
	/// Clears both lists first, so a failed check leaves them empty; a cost failure also turns the
	/// cost label red.
	/// </summary>
	private bool CheckCraftPossible(CT_CraftListInfos.Row data, Dictionary<long, long> setCard)
	{
		if (CraftIndex.Count > 0)
		{
			CraftIndex.Clear();
		}
		if (MaterialsIdx.Count > 0)
		{
			MaterialsIdx.Clear();
		}

		if (!CT_CraftListInfos.I.CheckCosts(data.Index))
		{
			lbl_cost.color = Color.red;
			return false;
		}

		var materials = CT_CraftInfos.I.CheckMaterials((int)data.CraftID, setCard);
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

	public void MsgClick_Close()
	{
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
	}

	public void MsgClick_StartCraft()
	{
		RM.SetCraftItem((int)_slotNum, _data.Index, CraftIndex.ToArray(), MaterialsIdx.ToArray()).RequestSuccess((rm) =>
		{
			Msg_CallBack();
		});
	}

	/// <summary>
	/// The action comes from the craft list dialog, whose own callback then runs and hides it as
	/// well.
	/// </summary>
	public void Msg_CallBack()
	{
		if (_action != null)
		{
			_action();
		}

		sslProcess.I.GetInput.SetClickAllowAll();

		Hide();
	}
	#endregion
}
