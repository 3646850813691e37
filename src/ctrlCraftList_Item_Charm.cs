/*
 * Row for an item craft result. It holds inspector references for the thumbnail sprite, name and
 * description, material slots, craft timing and progress bar, button and family icons, together
 * with a cached item table row and icon atlas.
 */
using UnityEngine;
using Dorvaria.Japan;
using Table;
using static Table.Enumerations;
/// <summary>
/// 제작 리스트 - 아이템
/// </summary>
public class ctrlCraftList_Item_Charm : sslControlUnit
{
	[SerializeField] private UISprite sprThumbnail;
	[SerializeField] private UILabel  lblName;
	[SerializeField] private UILabel  lblDesc;
	
	[SerializeField] private GameObject[] craftMaterials;
	
	[SerializeField] private UILabel	lblCraftTime;
	[SerializeField] private UIProgressBar  progressCraft;
	[SerializeField] private UILabel	lblRestTime;
	
	[SerializeField] private UILabel	lblButtonName;
	[SerializeField] private UILabel    lblDinaCost;

	[SerializeField] private UISprite	sprBtn;
	[SerializeField] private UISprite	sprBtnIcon;
	
	[SerializeField] private UISprite[] familyIcons;
	
	private CT_ItemInfos.Row resultItemR;
	
	private UIAtlas				iconAtlas       = null;
	private float PERCENT_PER_SECOND;

	private void NetSend_Craft( int craftID, string selectedCardIds = "", bool instantly = false )
	{
	}
	
	private void NetSend_CraftReceive( int craftID )
	{
	}
}
