/*
 * Fills one shop popup entry from a shop table row, falling back to the plus-operation shop table
 * when the given table has no row for shopID. It picks the row's current pay and product entries
 * and loads the product item's atlas sprite. It then sets the sold-out state, a purchase-limit
 * counter, the name with an optional red flag message, the cost with sale styling, a description
 * and the player's current amount. Cash payments show combined charged and free dina, while
 * character payments show soul stones, AP or an item count. SuccessItemBuy refreshes the amount
 * label, and MsgClicked hands this GameObject to the caller.
 */
using System;
using System.Collections;
using Dorvaria.Japan;
using Mosframe;
using SSL;
using UnityEngine;

public class ctrlShopPopup_Item : sslControlUnit
{
	public DB_Shop.Row _shopInfosR { get; set; }

	protected override void Awake()
	{
		base.Awake();
		if (null == this._texItem || null == this._sprCostType || null == this._lblName || null == this._lblDesc || null == this._lblCost || null == this._lblAmount)
		{
			Debug.LogError("some of controls in [ ctrlShopPopup_Item ] are Not Valid");
		}
	}

	public IEnumerator SetShopPopupItem(GameObject caller, DB_Shop shop, string func, long shopID)
	{
		this._caller = caller;
		this._func = func;
		// The as-cast gives null instead of throwing when the row is missing or of another type,
		// and that null triggers the fallback lookup.
		this._shopInfosR = (((xUnityObjectTable)shop)[shopID] as DB_Shop.Row);
		if (null == this._shopInfosR)
		{
			this._shopInfosR = DB_PlusOperShop.I[shopID];
		}
		this._payIndex = DB_Shop.GetPayIndex(this._shopInfosR);
		this._payInfo = this._shopInfosR.Attribute.Pays[this._payIndex];
		this._productIndex = DB_Shop.GetProductIndex(this._shopInfosR);
		this._productInfo = this._shopInfosR.Attribute.Product[this._productIndex];
		// The product's type and name resolve to a data ID that keys the item table, whose atlas
		// and thumbnail give the icon.
		this._productID = DB_Data.GetDataID(this._productInfo.ItemType, this._productInfo.ItemName);
		CT_ItemInfos.Row giftInfoR = CT_ItemInfos.I[this._productID];
		yield return base.StartCoroutine(base.LoadBundle(ePathT.Atlas, giftInfoR.Atlas, true));
		UIAtlas atlas = this.GetBundleAsset<UIAtlas>(ePathT.Atlas, giftInfoR.Atlas, true);
		if (null != atlas)
		{
			this._texItem.atlas = atlas;
			this._texItem.spriteName = giftInfoR.Thumbnail;
		}
		// A PRIVATE row is sold out once Step reaches BuyCount, e.g. Step 3 with BuyCount 3; the
		// buy button is then disabled and its input lock set to None.
		if (this._shopInfosR.BuyType.Equals("PRIVATE") && this._shopInfosR.Step >= this._shopInfosR.BuyCount)
		{
			this._goSoldOut.SetActive(true);
			this._btnBuy.enabled = false;
			this._btnBuy.m_LockSupport = eInputLock.None;
		}
		if (this._productInfo.flagnum == 1)
		{
			this._goLimit.SetActive(true);
			this._lblCurr.text = this._shopInfosR.Step.ToString();
			// The counter reads Step over BuyEnd plus one, so Step 2 with BuyEnd 4 shows 2/5.
			this._lblLimit.text = string.Format("/{0}", this._productInfo.BuyEnd + 1);
		}
		else
		{
			this._goLimit.SetActive(false);
		}
		// A FlagMessage of "0" means no flag; any other text is prefixed in red using NGUI color
		// markup.
		if (this._productInfo.FlagMessage.CompareTo("0") == 0)
		{
			this._lblName.text = this._productInfo.Name;
		}
		else
		{
			this._lblName.text = string.Format("[ff0000]{0}[-] {1}", this._productInfo.FlagMessage, this._productInfo.Name);
		}
		// The cost icon sprite is named from the pay type with an Icon_ prefix.
		this._sprCostType.spriteName = string.Format("Icon_{0}", DB_Shop.GetPayType(this._payInfo.ItemName));
		if (this._payInfo.ItemType.CompareTo("cash") == 0)
		{
			this._sprCoinBox.width = 210;
			this._lblCost.color = new Color(0.68f, 0.58f, 0.19f);
			this._lblDmmPoint.SetActive(true);
			this._lblDesc.text = this._productInfo.Description;
			// Both dina balances are added, so 100 charged and 50 free show 150.
			long itemAmount = DB_Character.O.ChargedDina.Value.Value + DB_Character.O.FreeDina.Value.Value;
			this._lblAmount.text = string.Format("{0:N0}", itemAmount);
			string paytype = DB_Shop.GetPayType(this._payInfo.ItemName);
			if (this._payInfo.SaleCount > 0f)
			{
				this._lblSale.gameObject.SetActive(true);
				this._lblSale.text = string.Format("{0}%▼", this._payInfo.SaleCount);
				this._lblCost.text = string.Format("[FF0000]{0}{1:N}[-]", paytype, this._payInfo.SaleCount);
			}
			else
			{
				this._lblSale.gameObject.SetActive(false);
				// Only the "$" pay type keeps decimals with N formatting; other cash types show
				// whole numbers, so 1200 reads 1,200.
				if (paytype.Equals("$"))
				{
					this._lblCost.text = string.Format("{0}{1:N}", paytype, this._payInfo.Price);
				}
				else
				{
					this._lblCost.text = string.Format("{0}{1:N0}", paytype, this._payInfo.Price);
				}
			}
		}
		else if (this._payInfo.ItemType.CompareTo("character") == 0)
		{
			this._lblDesc.text = this._productInfo.Description;
			if (this._productInfo.ItemName.Equals("soulstone"))
			{
				// Soul stones and AP are read from the character record; any other product name
				// shows the stored count of the product item.
				this._lblAmount.text = (string)DB_Character.O.SoulStone.Value;
			}
			else if (this._productInfo.ItemName.Equals("ap"))
			{
				this._lblAmount.text = (string)DB_Character.O.AP.Value;
			}
			else
			{
				int itemAmount = RO_Item.GetItemCount((int)giftInfoR.ItemlID);
				this._lblAmount.text = string.Format("{0:N0}", itemAmount);
			}
			if (this._payInfo.SaleCount > 0f)
			{
				this._lblSale.gameObject.SetActive(true);
				this._lblSale.text = string.Format("{0}%▼", this._payInfo.SaleCount);
				this._lblCost.text = string.Format("[FF0000]{0:N0}[-]", this._payInfo.SaleCount);
			}
			else
			{
				this._lblSale.gameObject.SetActive(false);
				this._lblCost.text = string.Format("{0:N0}", this._payInfo.Price);
			}
		}
		// The flag type picks the ShopFlag sprite through GetFlagMark; zero leaves the flag sprite
		// as it was.
		if (this._productInfo.FlagType.Value > 0)
		{
			this._sprFlag.gameObject.SetActive(true);
			this._sprFlag.spriteName = string.Format("ShopFlag_{0}", DB_Shop.GetFlagMark((int)this._productInfo.FlagType));
		}
		yield break;
	}

	public override IEnumerator Release()
	{
		yield return base.StartCoroutine(base.Release());
		yield return null;
		yield break;
	}

	public void SuccessItemBuy()
	{
		// Re-reads the product item's count so the amount label reflects the purchase; this is the
		// item count, not the dina total the cash branch shows.
		CT_ItemInfos.Row giftInfoR = CT_ItemInfos.I[this._productID];
		int itemAmount = RO_Item.GetItemCount((int)giftInfoR.ItemlID);
		this._lblAmount.text = string.Format("{0:N0}", itemAmount);
	}

	public void MsgClicked()
	{
		sslProcess.I.Sound.Play_Sound(0x64, null, null);
		if (null != this._caller && !string.IsNullOrEmpty(this._func))
		{
			this._caller.SendMessage(this._func, base.gameObject);
		}
	}

	[SerializeField]
	private UISprite _texItem;

	[SerializeField]
	private UISprite _sprCostType;

	[SerializeField]
	private UILabel _lblName;

	[SerializeField]
	private UILabel _lblDesc;

	[SerializeField]
	private UILabel _lblCost;

	[SerializeField]
	private UILabel _lblAmount;

	[SerializeField]
	private UISprite _sprFlag;

	[SerializeField]
	private UILabel _lblSale;

	[SerializeField]
	private GameObject _goLimit;

	[SerializeField]
	private UILabel _lblCurr;

	[SerializeField]
	private UILabel _lblLimit;

	[SerializeField]
	private GameObject _goSoldOut;

	[SerializeField]
	private UIButtonManaged _btnBuy;

	[SerializeField]
	private UISprite _sprCoinBox;

	[SerializeField]
	private GameObject _lblDmmPoint;

	private GameObject _caller;

	private int _payIndex;

	private DB_Shop.Row.Attributes.PAYS_INFO _payInfo;

	private int _productIndex;

	private DB_Shop.Row.Attributes.PRODUCT_INFO _productInfo;

	private long _productID;

	private string _func = string.Empty;
}
