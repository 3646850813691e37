/*
 * Shows one item row with a name, a description, the held count and an icon loaded from an atlas
 * bundle. SetItem binds the table row and a caller, and UpdateItem refreshes the texts from the
 * same row. MsgClicked notifies the caller only while the player holds at least one of the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

public class ctrlChargeKiItem : sslControlUnit
{
	[SerializeField]UISprite		_sprBGImage;
	[SerializeField]UISprite		_selectedBG;
	[SerializeField]UISprite		_sprItemIcon;
	[SerializeField]UILabel			_lblName;
	[SerializeField]UILabel			_lblDesc;
	[SerializeField]UILabel			_lblAmount;

	private GameObject				_caller;
	private string					_func = string.Empty;

	private CT_ItemInfos.Row			_itemInfosR = null;
	public CT_ItemInfos.Row			itemInfosR
	{
		get { return _itemInfosR; }
	}
	
	private bool					_isSelected = false;
	public bool isSelected
	{
		get { return _isSelected; }
		// Setting this also shows or hides the selection background.
		set { _isSelected = value;
			  _selectedBG.gameObject.SetActive(_isSelected);
			}
	}

	public void SetItem(GameObject caller, string func, CT_ItemInfos.Row itemInfosR)
	{
		_caller = caller;
		_func = func;
		_itemInfosR = itemInfosR;

		_lblName.text = itemInfosR.Name;
		_lblDesc.text = itemInfosR.Description;
		// Shows 0 when the player has no such item; UpdateItem shows an empty label in that case.
		_lblAmount.text = "0";

		if (null != RO_Item.GetItemFromID((int)itemInfosR.ItemlID) &&
		    null != RO_Item.GetItemFromID((int)itemInfosR.ItemlID).GetItemData())
		{
			_lblAmount.text = RO_Item.GetItemFromID((int)itemInfosR.ItemlID).GetItemData().ItemCount.ToString();
		}

		// The icon loads in the background after the texts are set, because the atlas bundle must
		// load before its asset is read. An empty atlas or sprite name leaves the icon unchanged.
		StartCoroutine(SetItemThumbnail(itemInfosR.Atlas, itemInfosR.Thumbnail));
	}

	public void UpdateItem()
	{
		_lblName.text = _itemInfosR.Name;
		_lblDesc.text = _itemInfosR.Description;
		_lblAmount.text = string.Empty;
		
		if (null != RO_Item.GetItemFromID((int)_itemInfosR.ItemlID) &&
		    null != RO_Item.GetItemFromID((int)_itemInfosR.ItemlID).GetItemData())
		{
			_lblAmount.text = RO_Item.GetItemFromID((int)_itemInfosR.ItemlID).GetItemData().ItemCount.ToString();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		if (null == _sprBGImage || null == _sprItemIcon || null == _lblName || null == _lblDesc || null == _lblAmount)
		{
			Debug.LogError("ctrlChargeKiItem in not Valid");
			return;
		}
	}

	private IEnumerator SetItemThumbnail(string atlasName, string thumbName)
	{
		if (false == string.IsNullOrEmpty(atlasName) && false == string.IsNullOrEmpty(thumbName))
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, atlasName));
			_sprItemIcon.atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, atlasName);
			_sprItemIcon.spriteName = thumbName;
		}
	}

	public void MsgClicked()
	{
		// A click does nothing if the item is missing or its held count is zero or less.
		if (null == RO_Item.GetItemFromID((int)itemInfosR.ItemlID) ||
		    null == RO_Item.GetItemFromID((int)itemInfosR.ItemlID).GetItemData() ||
		    0 >= RO_Item.GetItemFromID((int)itemInfosR.ItemlID).GetItemData().ItemCount)
		{
			return;
		}

		if (null == _caller || string.IsNullOrEmpty(_func))
			return;

        sslProcess.I.Sound.Play_Sound(100);
		_caller.SendMessage(_func, gameObject);
	}
}
