/*
 * Confirms a craft started from a ctrlCraftList_Item. It holds the caller, the material
 * requirements and the inventory IDs of the cards the player selected, and reports back through
 * _caller.CallbackFromConfirmPopup: true with the selected IDs on OK, false with null on close.
 * While it is open the main menu dialog is disabled, and Shutdown re-enables it. The back button
 * is routed to MsgClickClose. GetInventoryID matches selected cards to a card requirement and
 * records each ID it hands out in usedId, so the same card is not matched twice. SetMaterial
 * creates the list entries, and ChangeMaterial swaps an ID in listSelectedCardID when a card is
 * replaced.
 */
using Dorvaria.Japan;
using SSL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Table;
using UnityEngine;

public class unitDCraftConfirmPopup : sslDialogUnit
{
	[SerializeField]
	private GameObject root;

	[SerializeField]
	private UILabel lblName;

	[SerializeField]
	private UITexture texResultImg;

	[SerializeField]
	private UILabel lblDesc;

	[SerializeField]
	private UILabel lblShortTerm;

	[SerializeField]
	private UILabel lblCraftTime;

	[SerializeField]
	private UILabel lblCardName;

	[SerializeField]
	private UILabel lblCardTitle;

	[SerializeField]
	private ctrlNumber numberCardCost;

	[SerializeField]
	private ctrlNumber numberCardLevel;

	[SerializeField]
	private ctrlNumber numberCardHP;

	[SerializeField]
	private ctrlNumber numberCardATK;

	[SerializeField]
	private UISprite sprCardRank;

	[SerializeField]
	private UISprite sprSeasonFlag;

	[SerializeField]
	private UIPanel scrollVIew;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private ctrlCraftConfirmList_Item prefCraftConfirmItem_Material;

	[SerializeField]
	private ctrlCraftConfirmList_Item prefCraftConfirmItem_Card;

	[SerializeField]
	private UILabel text_empty;

	/// <summary>
	/// Craft list item that opened this popup; both close paths report their result to it.
	/// </summary>
	private ctrlCraftList_Item _caller;

	private List<ctrlCraftList_Item.MaterialInfo> _listMaterialInfo;

	/// <summary>
	/// Inventory IDs of the selected cards; ChangeMaterial edits this list, and it is passed
	/// unchanged to the caller on OK.
	/// </summary>
	private List<int> listSelectedCardID;

	/// <summary>
	/// Set in Awake only when every checked serialized reference is assigned.
	/// </summary>
	private bool isVaild;

	public bool m_bTickerJump;

	private List<ctrlCraftConfirmList_Item> listMaterial = new List<ctrlCraftConfirmList_Item>();

	/// <summary>
	/// IDs that GetInventoryID has already returned, so a card is assigned to at most one
	/// requirement.
	/// </summary>
	private List<int> usedId = new List<int>();

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return base.StartCoroutine(base.Initialize());

		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MainMenu) as unitDMainMenu;
		if (dialog != null)
		{
			dialog.DialogDisable();
		}

		// All four number controls use the same number atlas taken from the loaded bundles.
		this.numberCardLevel.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
		this.numberCardCost.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
		this.numberCardHP.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
		this.numberCardATK.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
		AndroidManager.I.SetBackButtonAction(new Action(this.MsgClickClose));
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MainMenu) as unitDMainMenu;
		if (dialog != null)
		{
			dialog.DialogEnable();
		}
		AndroidManager.I.RemoveBackButtonAction();
		yield return base.StartCoroutine(base.Shutdown());
		yield break;
	}

	protected override void Awake()
	{
		base.Awake();
		// Fields are cleared and isVaild is set only when every listed reference is present;
		// otherwise the labels keep their prefab values.
		if (!(this.lblName == null) && !(this.lblDesc == null) && !(this.lblShortTerm == null) && !(this.lblCraftTime == null) && !(this.texResultImg == null) && !(this.lblCardName == null) && !(this.lblCardTitle == null) && !(this.sprCardRank == null) && !(this.sprSeasonFlag == null) && !(this.numberCardCost == null) && !(this.numberCardLevel == null) && !(this.numberCardHP == null) && !(this.numberCardATK == null) && !(this.scrollVIew == null) && !(this.grid == null) && !(this.text_empty == null) && !(this.root == null))
		{
			this.lblName.text = string.Empty;
			this.lblDesc.text = string.Empty;
			this.lblShortTerm.text = string.Empty;
			this.lblCraftTime.text = string.Empty;
			this.text_empty.text = string.Empty;
			this.texResultImg.mainTexture = null;
			this.lblCardName.text = string.Empty;
			this.lblCardTitle.text = string.Empty;
			this.numberCardCost.gameObject.SetActive(false);
			this.numberCardLevel.gameObject.SetActive(false);
			this.numberCardHP.gameObject.SetActive(false);
			this.numberCardATK.gameObject.SetActive(false);
			this.sprCardRank.spriteName = "none";
			this.sprSeasonFlag.spriteName = "none";
			this.isVaild = true;
		}
	}

	/// <summary>
	/// idx is used both in the object name (3 gives "Material-003") and as the index into
	/// listMaterial right after the Add, so entries must be added in order starting from 0.
	/// </summary>
	private void SetMaterial(int idx, GameObject item, ctrlCraftList_Item.MaterialInfo info, int invenID = 0)
	{
		item.gameObject.name = string.Format("Material-{0:000}", idx);
		this.listMaterial.Add(item.GetComponent<ctrlCraftConfirmList_Item>());
		base.StartCoroutine(this.listMaterial[idx].SetConfirmListItem(base.gameObject, "ChangeMaterial", info, invenID, false, false));
	}

	private int GetInventoryID(ctrlCraftList_Item.MaterialInfo info)
	{
		int result;
		// A return of 0 means no inventory card: this happens when no cards are selected, when the
		// requirement is not a card, or when nothing matches.
		if (this.listSelectedCardID == null || info.MaterialType != Table.Enumerations.NeedCraftType.Card)
		{
			result = 0;
		}
		else
		{
			for (int i = 0; i < this.listSelectedCardID.Count; i++)
			{
				// IDs already handed to an earlier requirement are skipped.
				if (!this.usedId.Contains(this.listSelectedCardID[i]))
				{
					InventoryData inventory = RO_Card.GetInventory((long)this.listSelectedCardID[i], (long)DB_Account.I.MID);
					if (inventory != null)
					{
						// A requirement with a specific CardInfo needs the same CardID; without
						// one, only the card's grade has to match.
						if (info.CardInfo != null)
						{
							if (info.CardInfo.CardID != inventory.CardID)
							{
								continue;
							}
						}
						else
						{
							if (inventory.GetCardInfo() == null)
							{
								continue;
							}
							if (info.CardGrade != inventory.GetCardInfo().Grade)
							{
								continue;
							}
						}
						// Rank and level are minimums. For example, with selected cards [11, 12]
						// where both fit, the first call returns 11 and adds it to usedId, and the
						// next call with the same requirement skips 11 and returns 12.
						if (info.CardRank <= inventory.Rank)
						{
							if (info.CardLevel <= inventory.Lv)
							{
								this.usedId.Add(this.listSelectedCardID[i]);
								return this.listSelectedCardID[i];
							}
						}
					}
				}
			}
			result = 0;
		}
		return result;
	}

	private void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound(101, null, null);
		// The popup is hidden before the caller is notified, on both the close and the OK paths.
		this.manager.Hide(this.id, true);
		this._caller.CallbackFromConfirmPopup(false, null);
	}

	private void MsgClickOK()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		this.manager.Hide(this.id, true);
		this._caller.CallbackFromConfirmPopup(true, this.listSelectedCardID);
	}

	private void ChangeMaterial(int[] ids)
	{
		// ids holds the old ID and then the new one. Only the first occurrence of the old ID is
		// replaced, and nothing changes if it is not in the list.
		int oldId = ids[0];
		int newId = ids[1];
		int index = this.listSelectedCardID.IndexOf(oldId);
		if (index >= 0)
		{
			this.listSelectedCardID[index] = newId;
		}
	}
}
