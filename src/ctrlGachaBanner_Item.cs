/*
 * Fills one gacha banner with its title, image and the prices of its two summon boxes, and
 * forwards taps to the summon flow. SetGachaBannerItem decides which box key ("1" or "2") belongs
 * to the single (left) and ten (right) summon by each box's Position, and ItemCountRefresh prices
 * both from those keys. A tap opens the select popup with this banner; the popup's
 * MsgSummonOne/MsgSummonTen pass the stored key to the owning layoutGacha.
 */
using UnityEngine;
using System;
using System.Collections;
using Dorvaria.Japan;

/// <summary>
/// One gacha banner of the gacha screen: banner image, title, and the price of the single
/// ("left" box) and ten ("right" box) summons. A tap opens the summon choice popup, which calls
/// MsgSummonOne/MsgSummonTen back; these hand the banner and box key to layoutGacha.
/// </summary>
public class ctrlGachaBanner_Item : sslControlUnit
{
	#region SerializeField
	[SerializeField] private UITexture		texBanner;
	[SerializeField] private UILabel		lblTitle;
	[SerializeField] private UILabel		lblPriceOne;
	[SerializeField] private UILabel		lblPriceTen;
	[SerializeField] private UISprite		sprIconOne;
	[SerializeField] private UISprite		sprIconTen;
	#endregion

	#region Instance Field
	private layoutGacha		_owner			= null;
	private DB_Gacha.Row	_gachaData		= null;
	/// <summary>
	/// An empty key means no box has that position: GetBox then returns null, the price label is
	/// hidden and Summon refuses.
	/// </summary>
	private string			_boxKeyOne		= string.Empty;
	private string			_boxKeyTen		= string.Empty;
	#endregion

	public DB_Gacha.Row GachaData { get { return _gachaData; } }

	public IEnumerator SetGachaBannerItem(layoutGacha owner, DB_Gacha.Row gachaData)
	{
		_owner		= owner;
		_gachaData	= gachaData;

		if (null == _gachaData)
		{
			yield break;
		}

		if (null != lblTitle)
		{
			lblTitle.text = _gachaData.Attribute.Attr.Title;
		}

		// Box keys are the field names of BOX_INFO: Pos1 is "1", Pos2 is "2".
		_boxKeyOne = string.Empty;
		_boxKeyTen = string.Empty;
		SetBoxKey(_gachaData.Attribute.Boxs.Pos1, "1");
		// Pos2 is checked after Pos1, so if both boxes say "left", key "2" wins.
		SetBoxKey(_gachaData.Attribute.Boxs.Pos2, "2");

		ItemCountRefresh();

		string bannerName = _gachaData.Attribute.Banner.URL;
		if (null != texBanner && false == string.IsNullOrEmpty(bannerName))
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBanner, bannerName, true));
			Material mat = GetBundleAsset<Material>(SSL.ePathT.Tex2DBanner, bannerName);
			if (null != mat)
			{
				texBanner.material = mat;
				texBanner.mainTexture = mat.mainTexture;
			}
		}
	}

	private void SetBoxKey(DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO box, string key)
	{
		if (box.Position.CompareTo("left") == 0)
		{
			_boxKeyOne = key;
		}
		else if (box.Position.CompareTo("right") == 0)
		{
			_boxKeyTen = key;
		}
	}

	private DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO GetBox(string key)
	{
		if (null == _gachaData || string.IsNullOrEmpty(key))
		{
			return null;
		}
		// Looks the box up by key; the as-cast gives null if the entry is not an ITEM_INFO.
		return _gachaData.Attribute.Boxs[key] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
	}

	/// <summary>
	/// Prices again, with the tickets now owned for a ticket-priced box.
	/// </summary>
	public void ItemCountRefresh()
	{
		SetPrice(GetBox(_boxKeyOne), lblPriceOne, sprIconOne);
		SetPrice(GetBox(_boxKeyTen), lblPriceTen, sprIconTen);
	}

	private void SetPrice(DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO box, UILabel label, UISprite icon)
	{
		if (null != label)
		{
			// The label shows only when the slot has a box.
			label.gameObject.SetActive(null != box);
		}
		if (null == box)
		{
			return;
		}

		if (null != icon)
		{
			icon.spriteName = CT_ItemInfos.I.GetIconName(box.ItemType, box.ItemName);
		}

		if (null == label)
		{
			return;
		}

		// A ticket-priced box stores the item ID in ItemName; a name that does not parse leaves
		// the ID at 0.
		if (box.ItemType.CompareTo("item") == 0)
		{
			int itemID = 0;
			int.TryParse(box.ItemName, out itemID);
			label.text = string.Format(Localization.Get("PE0886"), box.Price.Value, RO_Item.GetItemCount(itemID));
		}
		else
		{
			// Other currencies show the price with thousands separators, e.g. 3000 becomes
			// "3,000".
			label.text = string.Format("{0:#,##0}", box.Price.Value);
		}
	}

	#region Message
	public void MsgClickBanner()
	{
		if (null == _gachaData)
		{
			return;
		}

		sslProcess.I.Sound.Play_Sound(100);

		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		// The popup gets this banner once it is shown, so it can call MsgSummonOne or MsgSummonTen
		// back.
		StartCoroutine(agent.Show(SSL.eDialogInst.GachaSelectPopup, delegate(Guid dialogID)
		{
			unitDGachaSelectPopup popup = agent.Find(dialogID) as unitDGachaSelectPopup;
			if (null != popup)
			{
				popup.SetSummonPopup(this, _gachaData);
			}
		}, true));
	}

	public void MsgSummonOne()
	{
		Summon(_boxKeyOne);
	}

	public void MsgSummonTen()
	{
		Summon(_boxKeyTen);
	}

	private void Summon(string boxKey)
	{
		if (null == _owner || null == _gachaData || string.IsNullOrEmpty(boxKey))
		{
			// Clicks are allowed again before returning, so a refused summon does not leave input
			// blocked.
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}
		_owner.MsgClickedBannerItem(_gachaData.Idx, boxKey);
	}
	#endregion
}
