/*
 * A selectable popup entry for one craft result. Init stores the owner's callback.
 * SetDataCraftItem stores the tab and craft data, then loads a thumbnail whose kind depends on
 * which table row type InfoR holds. MsgClick_Item reports the stored tab and data to that callback
 * and then marks the entry selected. The State property keeps the selection flag and the frame
 * sprite in step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Table;
using SSL;

///////////////////////////////////////////////////////////////////////////////////
//	desc : 제작 - 팝업 - 아이템 정보
///////////////////////////////////////////////////////////////////////////////////
public class ctrlCraftListPop_Item : sslControlUnit
{
	public enum ItemState : int { selected = 0, Unselected = 1 }
	
	[SerializeField] private UISprite   frame;
	[SerializeField] private UISprite   itemThumbnail;
	[SerializeField] private UITexture	cardThumbnail;
	
	private Action<eCraftResultType, unitDCraftList.CraftData> _action;
	
	private unitDCraftList.CraftData _data;
	private ItemState _state = ItemState.Unselected;
	private eCraftResultType _tab = eCraftResultType.Materials;
	
	//##################################################################################################
	// 상속
	//##################################################################################################
	public override IEnumerator Restore( Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore( SetFunction ));
	}
	//##################################################################################################
	// 상속
	//##################################################################################################
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release());
	}
	
	public ItemState State
	{
		set
		{
			_state = value;
			// Only selected shows SelectOn; Unselected and any other value show SelectOFF.
			switch (value)
			{
			case ItemState.selected:
				frame.spriteName = "SelectOn";
				break;
			default:
				frame.spriteName = "SelectOFF";
				break;
			}
		}
		get { return _state; }
	}
	
	/// <summary>
	/// Call before the entry can be clicked; with no callback stored, MsgClick_Item only changes
	/// the selection.
	/// </summary>
	public void Init( Action<eCraftResultType, unitDCraftList.CraftData> action )
	{
		_action = action;
	}
	
	public IEnumerator SetDataCraftItem( eCraftResultType tab, unitDCraftList.CraftData data )
	{
		_data = data;
		_tab = tab;
		
		// InfoR is tested against three row types in turn, each with an `as` cast, so a card row,
		// an item row or a craft list row each takes its own branch.
		CT_CardInfos.Row cardData = data.InfoR as CT_CardInfos.Row;
		
		if( cardData != null )
		{
			// Each branch waits for its bundle before reading the asset; if the asset is missing,
			// the thumbnail keeps whatever it showed before.
			yield return StartCoroutine( LoadBundle( ePathT.CardPng, cardData.IconThumbnail, true ));
			Material mat = GetBundleAsset<Material>( ePathT.CardPng, cardData.IconThumbnail, true );
			
			if( mat != null )
			{
				cardThumbnail.material = mat;
				cardThumbnail.mainTexture = mat.mainTexture;
			}
		}
		
		CT_ItemInfos.Row itemData = data.InfoR as CT_ItemInfos.Row;
		
		if( itemData != null )
		{
			yield return StartCoroutine( LoadBundle( ePathT.Atlas, itemData.Atlas, true ));
			UIAtlas mat = GetBundleAsset<UIAtlas>( ePathT.Atlas, itemData.Atlas, true );
			
			if( mat != null )
			{
				itemThumbnail.atlas = mat;
				itemThumbnail.spriteName = itemData.Thumbnail;
			}
		}
		
		CT_CraftListInfos.Row luckyData = data.InfoR as CT_CraftListInfos.Row;
		
		if( luckyData != null )
		{
			// Card rows and craft list rows both draw into cardThumbnail, so these two share one
			// texture widget.
			yield return StartCoroutine( LoadBundle( ePathT.CardPng, luckyData.Thumbnail, true ));
			Material mat = GetBundleAsset<Material>( ePathT.CardPng, luckyData.Thumbnail, true );
			
			if( mat != null )
			{
				cardThumbnail.material = mat;
				cardThumbnail.mainTexture = mat.mainTexture;
			}
		}
	}
	
	public void MsgClick_Item()
	{
		// The callback runs before the selection changes, so it still sees this entry as it was
		// before the click.
		if( _action != null )
			_action(_tab, _data);
		
		// A click only ever turns selection on; it never clears it.
		if (State == ItemState.Unselected)
			State = ItemState.selected;
	}
}
