/*
 * Row for a card craft result, holding inspector references for the card illustration, name and
 * description, material slots, craft timing and progress bar, button and family icons.
 * SetResultCardUI fills the name and description from a card table row. SetResultCardIcon puts a
 * loaded material on the thumbnail texture. The two helpers are independent, so text and
 * illustration can be set in either order.
 */
using UnityEngine;
using Dorvaria.Japan;
using Table;
using static Table.Enumerations;
/// <summary>
/// 제작 리스트 - 카드
/// </summary>
public class ctrlCraftList_Item_Card : sslControlUnit
{
	[SerializeField] private UITexture	thumbnail;
	[SerializeField] private UILabel	lblName;
	[SerializeField] private UILabel	lblDesc;
	
	[SerializeField] private GameObject[] craftMaterials;
	
	[SerializeField] private UILabel	lblCraftTime;
	[SerializeField] private UIProgressBar  progressCraft;
	[SerializeField] private UILabel	lblRestTime;
	
	[SerializeField] private UILabel	lblButtonName;
	[SerializeField] private UILabel    lblDinaCost;

	[SerializeField] private UISprite	sprBtn;
	[SerializeField] private UISprite	sprBtnIcon;
	
	[SerializeField] private UISprite[] familyIcons;
	
	private CT_CardInfos.Row resultCardR;
	
	private UIAtlas				iconAtlas       = null;
	
	private float PERCENT_PER_SECOND;
	
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 리스트 - 결과 카드 - 전체 UI 설정
	//	param	:	card - 카드 정보
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	private void SetResultCardUI( CT_CardInfos.Row card )
	{
		// The card row must be non-null, since both fields are read from it directly.
		lblName.text = card.Name;
		lblDesc.text = card.Description;
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 리스트 - 결과 카드 - 일러스트 UI 설정
	//	param	:	mat - 재질
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	private void SetResultCardIcon( Material mat )
	{
		// A null material still clears the thumbnail's material, but mainTexture is then left as
		// it was.
		thumbnail.material = mat;
		
		if( mat != null )
			thumbnail.mainTexture = mat.mainTexture;
	}
	
	private void NetSend_Craft( int craftID, string selectedCardIds = "", bool instantly = false )
	{
	}
	
	private void NetSend_CraftReceive( int craftID )
	{
	}
}
