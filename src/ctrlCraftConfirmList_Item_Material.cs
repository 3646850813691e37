using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using static Table.Enumerations;
using SSL;
/// <summary>
/// 제작 리스트 - 제작 확인 팝업 - 재료 정보
/// </summary>
public class ctrlCraftConfirmList_Item_Material : ctrlCraftConfirmList_Item
{
	[SerializeField] private UISprite sprThumbnail;
	[SerializeField] private UILabel  lblName;
	[SerializeField] private UILabel  lblMaterialCount;
	[SerializeField] private UILabel  lblUserMaterialCount;
	
	private UIAtlas				iconAtlas       = null;
	
	//##########################################################################################################
	public override IEnumerator Restore( Action SetFunction = null )
	{
		// The base class runs its restore step and this override waits for it to finish before
		// returning.
		yield return StartCoroutine( base.Restore( SetFunction ));
	}
	//##########################################################################################################
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release());
	}
	//##################################################################################################
	#region Monobehavior Function
	
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	Component 초기화
	//----------------------------------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		// All four widgets must be wired in the inspector, because SetUI dereferences them without
		// further checks; if any is missing, _isValid stays false and SetUI does nothing.
		if( sprThumbnail != null && lblName != null && lblMaterialCount != null && lblUserMaterialCount != null )
		{
			_isValid = true;
			
			lblName.text = string.Empty;
			lblMaterialCount.text = string.Empty;
			lblUserMaterialCount.text = string.Empty;
			// The thumbnail holds the "none" sprite until SetThumbnail has loaded the item atlas.
			sprThumbnail.spriteName = "none";
		}
		else
			Debug.LogError( "ctrlCraftConfirmList_Item_Charm in not Valid" );
		
	}
	#endregion
	
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 확인 팝업 - 재료 정보 전달
	//	param	:	caller - 호출한 오브젝트
	//				func - 오브젝트 함수명
	//				data - 제작 리스트 데이터
	//				inventoryID - 인벤토리 ID
	//				isScroll - 전체 다시 생성하지 않고 UI만 변경
	//				isSync - 동기식, 비동기식
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	public override IEnumerator SetConfirmListItem( GameObject caller, string func, ctrlCraftList_Item.MaterialInfo data, int inventoryID = 0, bool isScroll = false, bool isSync = false )
	{
		_caller = caller;
		_func = func;
		// The data is stored before the type check, so _data and _caller are set even for non-item
		// materials that this entry never draws.
		_data = new ctrlCraftConfirmList_Item.MaterialInfo(data);
		
		// Only item materials are shown by this entry; for cards or Karma it stops here and _isSet
		// stays false.
		if (data.MaterialType != NeedCraftType.Item) yield break;
		
		SetUI();
		
		_isSet = true;
		
		yield break;
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 리스트 정보 UI 설정
	//	param	:	없음
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	protected override void SetUI()
	{
		if (!_isValid || _data.ItemInfo == null) return;
		
		lblName.text = _data.ItemInfo.Name;
		lblMaterialCount.text = _data.Amount.ToString();
		// Shows how many of this item the player owns next to the required amount, for example "3"
		// needed against "5" owned.
		lblUserMaterialCount.text = GetHavingMaterialCount( _data ).ToString();
		
		// The thumbnail loads asynchronously, so the name and counts appear before the icon.
		StartCoroutine( SetThumbnail() );
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	재료 썸네일 설정
	//	param	:	없음
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	private IEnumerator SetThumbnail()
	{
		// The thumbnail is drawn from the atlas that the item row names.
		yield return StartCoroutine( LoadBundle( ePathT.Atlas, _data.ItemInfo.Atlas, true ));
		UIAtlas iconAtlas = GetBundleAsset<UIAtlas>( ePathT.Atlas, _data.ItemInfo.Atlas, true );
		
		// If the bundle fails to load, the sprite keeps the "none" placeholder set in Awake.
		if( iconAtlas == null )
			yield break;
		
		sprThumbnail.atlas = iconAtlas;
		sprThumbnail.spriteName = _data.ItemInfo.Thumbnail;
	}
}
