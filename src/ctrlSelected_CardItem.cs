/*
 * Shows one selected inventory card in a list. Setting stores the caller, two message names and
 * the card, then starts the SetControls coroutine. That coroutine fills the name, level, price or
 * karma label, grade stars, rank sprite and time-limit marker, then loads a thumbnail from an
 * asset bundle. The price label holds the sell cost when useForSale is true; otherwise it holds
 * the karma value from the card's grade/level experience row, which also sets addExp. Star sprites
 * are created as children of icon_Star and kept in StarInst so Release can destroy them, and the
 * close and click handlers report back to the caller through SendMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;
using SSL;
using UnityEngine;

public class ctrlSelected_CardItem : sslControlUnit
{
	public override IEnumerator Restore(Action SetFunction = null)
	{
		yield return base.StartCoroutine(base.Restore(null));
		yield break;
	}

	public override IEnumerator Release()
	{
		// Stars are created by SetControls, so destroying them before the base release removes the
		// clones it added under icon_Star.
		if (0 != this.StarInst.Count)
		{
			int i;
			for (i = 0; i < this.StarInst.Count; i++)
			{
				UnityEngine.Object.Destroy(this.StarInst[i]);
			}
		}
		yield return base.StartCoroutine(base.Release());
		yield break;
	}

	protected override void Awake()
	{
		base.Awake();
		// Checks that every inspector-assigned control is set; when any is missing it only logs an
		// error and carries on.
		if (this.input_Lv != null && this.input_Name != null && this.input_Price != null && this.spr_FlagNew != null && this.spr_Thumbnail != null && this.icon_Star != null && this.input_rank != null && this.sprTimeLimit != null)
		{
		}
		else
		{
			Debug.LogError("ctrlSelected_CardInfo in not Valid");
		}
	}

	private IEnumerator SetControls(bool useForSale)
	{
		// With null data nothing is filled in and no bundle is loaded.
		if (null == this._data)
		{
			yield break;
		}
		if (useForSale)
		{
			this.input_Price.text = string.Format("{0:n0}", this.GetCardSellCost(this._data));
		}
		else
		{
			// Looks up the experience row whose Grade and Level both match the card; when none
			// matches, the price label and addExp keep their previous values.
			CT_CardExpInfos.Row cardExpInfo = CT_CardExpInfos.I.Find<CT_CardExpInfos.Row>(new string[]
			{
				"Grade",
				"Level"
			}, new object[]
			{
				this._data.GetCardInfo().Grade,
				this._data.Lv
			});
			if (null != cardExpInfo)
			{
				this.addExp = (int)cardExpInfo.RawExp;
				this.input_Price.text = string.Format("{0:n0}", cardExpInfo.RawKarma.Value);
			}
		}
		this.input_Name.text = this._data.GetCardInfo().Name;
		this.input_Lv.text = string.Format(Localization.Get("ctrlSelected_CardItem000"), this._data.Lv, this._data.GetCardInfo().MaxLevel);
		// One star per grade point, so grade 5 gives five stars; any grade above 7 shows a single
		// star instead.
		int limitCount = (int)this._data.GetCardInfo().Grade;
		if (this._data.GetCardInfo().Grade > 7)
		{
			limitCount = 1;
		}
		for (int i = 0; i < limitCount; i++)
		{
			UISprite sprite = NGUITools.AddWidget<UISprite>(this.icon_Star.gameObject);
			sprite.atlas = this.icon_Star.atlas;
			sprite.spriteName = this.icon_Star.spriteName;
			sprite.pivot = UIWidget.Pivot.Center;
			sprite.width = 0x22;
			sprite.height = 0x22;
			sprite.depth = 5;
			Vector3 pos = sprite.gameObject.transform.localPosition;
			// Each star sits 26 units right of the previous one, so three stars get x offsets of
			// 0, 26 and 52.
			pos.x += (float)(i * 0x1A);
			pos.y = 0f;
			sprite.gameObject.transform.localPosition = pos;
			this.StarInst.Add(sprite.gameObject);
		}
		CT_CardRankInfos.Row cardRankInfoR = CT_CardRankInfos.I[this._data.Rank];
		if (null != cardRankInfoR)
		{
			// Rarity 3 or 4 uses the grade-3 image, 5 or 6 the grade-5 image, and any other value
			// the grade-1 image.
			switch (this._data.GetRare)
			{
			case 3:
			case 4:
				this.input_rank.spriteName = cardRankInfoR.Image_Grade_3;
				break;
			case 5:
			case 6:
				this.input_rank.spriteName = cardRankInfoR.Image_Grade_5;
				break;
			default:
				this.input_rank.spriteName = cardRankInfoR.Image_Grade_1;
				break;
			}
		}
		if (this._data != null && SSLUtil.IsTimeLimitCard(this._data))
		{
			// The marker is only switched on here; Setting switches it off first, so a reused item
			// does not keep an old marker.
			this.sprTimeLimit.SetActive(true);
		}
		CT_CardInfos.Row cardInfo = this._data.GetCardInfo();
		// GetBundleAsset can only return the material after the bundle has finished loading, so
		// the coroutine waits here.
		yield return base.StartCoroutine(base.LoadBundle(ePathT.CardPng, cardInfo.IconThumbnail, true));
		Material mat = this.GetBundleAsset<Material>(ePathT.CardPng, cardInfo.IconThumbnail, true);
		if (null != mat)
		{
			this.spr_Thumbnail.material = mat;
			this.spr_Thumbnail.mainTexture = mat.mainTexture;
		}
		yield break;
	}

	private void SetFlagNewCard()
	{
		DateTime serverTime = DB_Result.I.ServerTime;
		// Card age is server time minus registration time; a card registered 20 minutes ago shows
		// the new flag, and one registered 31 minutes ago does not.
		TimeSpan timeSpan = new TimeSpan(serverTime.Ticks - this._data.GetRegDate.Ticks);
		bool enabled = 30.0 >= timeSpan.TotalMinutes;
		this.spr_FlagNew.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// An expired card sells for its duration-table amount when its CardID has a record; otherwise
	/// the sell-amount row decides, and a missing card or sell row gives 0.
	/// </summary>
	private int GetCardSellCost(InventoryData inventoryData)
	{
		if (null == inventoryData)
		{
			return 0;
		}
		if (SSLUtil.IsExpiredCard(inventoryData))
		{
			Table.CardDurationInfos.Record record = sslProcess.I.Table.dicCardDurationInfos.Get(inventoryData.CardID);
			if (null != record)
			{
				return record.SellAmount;
			}
		}
		CT_CardInfos.Row cardInfo = inventoryData.GetCardInfo();
		if (null == cardInfo)
		{
			return 0;
		}
		CT_CardSellAmountInfos.Row cardSellAmountInfo = inventoryData.GetCardSellAmountInfo();
		if (null == cardSellAmountInfo)
		{
			return 0;
		}
		return (int)cardSellAmountInfo.SellAmount;
	}

	/// <summary>
	/// deleteFunc and selectFunc name methods on caller that are invoked by SendMessage, and an
	/// empty name disables that action. SetControls runs as a coroutine, so the thumbnail appears
	/// after Setting returns.
	/// </summary>
	public void Setting(GameObject caller, string deleteFunc, string selectFunc, InventoryData data, bool useForSale = false)
	{
		this.sprTimeLimit.SetActive(false);
		this._caller = caller;
		this._deleteFunc = deleteFunc;
		this._data = data;
		this._selectFunc = selectFunc;
		base.StartCoroutine(this.SetControls(useForSale));
	}

	public void MsgBtn_Close()
	{
		if (null != this._caller && !string.IsNullOrEmpty(this._deleteFunc))
		{
			sslProcess.I.Sound.Play_Sound(0x65, null, null);
			// The card data goes with the message so the caller knows which selection to remove.
			this._caller.SendMessage(this._deleteFunc, this._data);
		}
	}

	public void MsgClick_Item()
	{
		if (null != this._caller && !string.IsNullOrEmpty(this._selectFunc))
		{
			this._caller.SendMessage(this._selectFunc);
		}
	}

	[SerializeField]
	private UILabel input_Lv;

	[SerializeField]
	private UILabel input_Name;

	[SerializeField]
	private UISprite spr_FlagNew;

	[SerializeField]
	private UITexture spr_Thumbnail;

	[SerializeField]
	private UISprite icon_Star;

	[SerializeField]
	public UILabel input_Price;

	[SerializeField]
	private UISprite input_rank;

	[SerializeField]
	private GameObject sprTimeLimit;

	[HideInInspector]
	public int addExp;

	private GameObject _caller;

	private string _deleteFunc;

	private string _selectFunc;

	private InventoryData _data;

	private List<GameObject> StarInst = new List<GameObject>();
}
