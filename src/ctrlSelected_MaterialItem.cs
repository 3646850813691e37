/*
 * Shows one required material: its name, thumbnail, required amount and how many the player holds.
 * Setting first treats itemId as an item-table key; when the item exists, it shows the atlas
 * sprite and the stored item count. Otherwise it collects card infos whose CardID text contains
 * itemId's digits and asks RO_Card for matching evolution material cards, passing data's Idx. It
 * then shows the chosen card's texture, uses the number of returned cards as the holding count and
 * keeps the first card's index in _selectedCardIDX.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;
using SSL;
using UnityEngine;

public class ctrlSelected_MaterialItem : sslControlUnit
{
	public override IEnumerator Restore(Action SetFunction = null)
	{
		yield return base.StartCoroutine(base.Restore(SetFunction));
		yield break;
	}

	public override IEnumerator Release()
	{
		yield return base.StartCoroutine(base.Release());
		yield break;
	}

	protected override void Awake()
	{
		base.Awake();
		if (this.input_RequireAmount != null && this.input_Name != null && this.input_HoldingAmount != null && this.spr_Thumbnail != null && this.sprTimeLimit != null)
		{
		}
		else
		{
			Debug.LogError("ctrlSelected_MaterialItem in not Valid");
		}
	}

	public IEnumerator Setting(GameObject caller, string callbackDelete, int itemId, int amount, InventoryData data)
	{
		this.sprTimeLimit.SetActive(false);
		this._amount = amount;
		this._itemId = itemId;
		CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[this._itemId];
		if (null != itemInfo)
		{
			// Item materials use the atlas sprite, so the card texture is hidden.
			this.texture_Thumbnail.gameObject.SetActive(false);
			this.itemHoldingAmount = RO_Item.GetItemCount(this._itemId);
			this.input_Name.text = itemInfo.Name;
			yield return base.StartCoroutine(base.LoadBundle(ePathT.Atlas, itemInfo.Atlas, true));
			UIAtlas atlas = this.GetBundleAsset<UIAtlas>(ePathT.Atlas, itemInfo.Atlas, true);
			if (null != atlas)
			{
				this.spr_Thumbnail.atlas = atlas;
				this.spr_Thumbnail.spriteName = itemInfo.Thumbnail;
			}
		}
		else
		{
			int selectedCardID = 0;
			List<int> cardList = new List<int>();
			foreach (KeyValuePair<long, object> keyValuePair in CT_CardInfos.I)
			{
				CT_CardInfos.Row cardInfoR = (CT_CardInfos.Row)keyValuePair.Value;
				// The match is by substring, so itemId 12 also matches CardIDs such as 112 or
				// 1205.
				if (cardInfoR.CardID.ToString().Contains(this._itemId.ToString()))
				{
					cardList.Add((int)cardInfoR.CardID);
					// When several matches are owned, selectedCardID ends as the last one found.
					RO_Card materialCard = RO_Card.GetCardFromCardID((int)cardInfoR.CardID, 0L);
					if (null != materialCard)
					{
						selectedCardID = (int)materialCard.CardID;
					}
				}
			}
			if (selectedCardID == 0)
			{
				selectedCardID = cardList[0];
			}
			this.spr_Thumbnail.gameObject.SetActive(false);
			this.sprFrame.gameObject.SetActive(false);
			List<RO_Card> cards = RO_Card.GetEvolutionMtrlCards(cardList, data.Idx, 0L);
			if (cards.Count > 0)
			{
				// The first returned material card overrides the earlier pick, and its Idx is
				// remembered for the caller.
				this._selectedCardIDX = cards[0].Idx;
				selectedCardID = (int)cards[0].CardID;
			}
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[selectedCardID];
			if (null == cardInfo)
			{
				yield break;
			}
			// The holding count is the number of returned material cards, not a stack amount.
			this.itemHoldingAmount = cards.Count;
			this.input_Name.text = cardInfo.Name;
			yield return base.StartCoroutine(base.LoadBundle(ePathT.CardPng, cardInfo.IconThumbnail, true));
			Material mat = this.GetBundleAsset<Material>(ePathT.CardPng, cardInfo.IconThumbnail, true);
			if (null != mat)
			{
				this.texture_Thumbnail.material = mat;
				this.texture_Thumbnail.mainTexture = mat.mainTexture;
			}
			if (null != data && SSLUtil.IsTimeLimitCard(data))
			{
				this.sprTimeLimit.SetActive(true);
			}
		}
		// An amount of 3 makes the required label read x3.
		this.input_RequireAmount.text = string.Format("x{0}", this._amount);
		this.input_HoldingAmount.text = string.Format("{0}", this.itemHoldingAmount);
		yield return null;
		yield break;
	}

	[SerializeField]
	private UILabel input_RequireAmount;

	[SerializeField]
	private UILabel input_Name;

	[SerializeField]
	private UILabel input_HoldingAmount;

	[SerializeField]
	private UISprite spr_Thumbnail;

	[SerializeField]
	private UITexture texture_Thumbnail;

	[SerializeField]
	private GameObject sprFrame;

	[SerializeField]
	private GameObject sprTimeLimit;

	[HideInInspector]
	public int itemHoldingAmount;

	[HideInInspector]
	public long _selectedCardIDX;

	private int _amount;

	private int _itemId;
}
