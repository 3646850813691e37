/*
 * Fills a shop popup entry from a cash-shop row. SetShopPopupItem stores the caller and callback
 * name, then picks the row's current pay and product entries through the DB_Shop index helpers. It
 * writes the cost, amount and bonus icon from those entries. MsgClicked plays a sound and sends
 * this item's GameObject to the caller.
 */
using System;
using System.Collections;
using Dorvaria.Japan;
using Mosframe;
using UnityEngine;

public class ctrlShopPopup_DinaKarma : sslControlUnit
{
	public DB_Shop.Row _exchangeInfosR { get; set; }

	protected override void Awake()
	{
		base.Awake();
		if (null == this._sprItem || null == this._lblCost || null == this._sprCostType || null == this._lblAmount)
		{
			Debug.LogError("some of controls in [ ctrlShopPopup_DinaKarma ] are Not Valid");
		}
	}

	public IEnumerator SetShopPopupItem(GameObject caller, string func, long exchangeID)
	{
		this._caller = caller;
		this._func = func;
		this._exchangeInfosR = DB_CashShop.I[exchangeID];
		// Each index selects one entry from the row's pay and product arrays, so both must be in
		// range for the lookups that follow.
		this._payIndex = DB_Shop.GetPayIndex(this._exchangeInfosR);
		this._payInfo = this._exchangeInfosR.Attribute.Pays[this._payIndex];
		this._productIndex = DB_Shop.GetProductIndex(this._exchangeInfosR);
		this._productInfo = this._exchangeInfosR.Attribute.Product[this._productIndex];
		string paytype = DB_Shop.GetPayType(this._payInfo.ItemName);
		// A positive sale count shows the extra cost block with the price in it, and the main cost
		// label uses the sale count.
		if (this._payInfo.SaleCount > 0f)
		{
			this._goCost.SetActive(true);
			this._lblSaleCost.text = string.Format("{0:N}", this._payInfo.Price);
			// Matching the widths makes _sprCost span the price text.
			this._sprCost.width = this._lblSaleCost.width;
			this._lblCost.text = string.Format("{0}{1:N0}", paytype, this._payInfo.SaleCount);
		}
		else
		{
			this._lblCost.text = string.Format("{0}{1:N}", paytype, this._payInfo.Price);
		}
		// The amount is the chosen product's quantity.
		this._lblAmount.text = string.Format("x{0:N0}", this._productInfo.Count);
		if (null != this._exchangeInfosR)
		{
			// Any positive flag type shows the bonus icon; zero or less hides it.
			if (this._productInfo.FlagType > 0)
			{
				this.inputIconBonus.gameObject.SetActive(true);
			}
			else
			{
				this.inputIconBonus.gameObject.SetActive(false);
			}
		}
		yield break;
	}

	public override IEnumerator Release()
	{
		yield return base.StartCoroutine(base.Release());
		yield return null;
		yield break;
	}

	public void MsgClicked()
	{
		sslProcess.I.Sound.Play_Sound(0x64, null, null);
		if (null != this._caller && !string.IsNullOrEmpty(this._func))
		{
			// Sends this GameObject, through which the caller can reach the public
			// _exchangeInfosR.
			this._caller.SendMessage(this._func, base.gameObject);
		}
	}

	[SerializeField]
	private UISprite _sprItem;

	[SerializeField]
	private GameObject _goCost;

	[SerializeField]
	private UISprite _sprCost;

	[SerializeField]
	private UILabel _lblCost;

	[SerializeField]
	private UILabel _lblSaleCost;

	[SerializeField]
	private UISprite _sprCostType;

	[SerializeField]
	private UILabel _lblAmount;

	[SerializeField]
	private UISprite inputIconBonus;

	private GameObject _caller;

	private int _payIndex;

	private DB_Shop.Row.Attributes.PAYS_INFO _payInfo;

	private int _productIndex;

	private DB_Shop.Row.Attributes.PRODUCT_INFO _productInfo;

	private string _func = string.Empty;

	private DateTime startTime = DateTime.MaxValue;

	private DateTime endTime = DateTime.MinValue;
}
