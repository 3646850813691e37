/*
 * Shows one battle-result reward as either a card thumbnail or an item sprite with a frame. Awake
 * hides all five widgets. SetRewardCard or SetRewardItem then shows the name and its background,
 * plus either the card texture or the item sprite and frame. Both coroutines leave the widgets
 * untouched when the data or its table row is null. The bundle is loaded before its material or
 * atlas is fetched.
 */
using UnityEngine;
using System.Collections;

public class ctrlBattleResultRewardItem : sslControlUnit
{
	#region フィールド

	[SerializeField]
	private UITexture			rewardCard;
	[SerializeField]
	private UILabel				rewardItemName;
	[SerializeField]
	private UISprite			rewardItemNameBG;

	[SerializeField]
	private UISprite			itemFrame;
	[SerializeField]
	private UISprite			rewardItem;

	#endregion

	/// <summary>
	/// Hiding everything at startup keeps a row that never gets valid data blank.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		InitControls();
	}

	// Initialize Controls
	void InitControls()
	{
		rewardCard.gameObject.SetActive( false );
		rewardItemName.gameObject.SetActive( false );
		rewardItemNameBG.gameObject.SetActive( false );
		itemFrame.gameObject.SetActive( false );
		rewardItem.gameObject.SetActive( false );
	}

	public IEnumerator SetRewardCard( InventoryData data )
	{
		if( data == null )
		{
			yield break;
		}

		Dorvaria.Japan.CT_CardInfos.Row cardInfoR = data.GetCardInfo();
		if( cardInfoR == null )
		{
			yield break;
		}
		rewardItemNameBG.gameObject.SetActive( true );
		rewardItemName.gameObject.SetActive( true );
		rewardCard.gameObject.SetActive( true );
		// Hiding the item sprite here and its frame at the end lets a row switch cleanly from item
		// to card.
		rewardItem.gameObject.SetActive( false );

		// Set RewardItemName
		rewardItemName.text = data.GetName;

		string name = cardInfoR.IconThumbnail;
		yield return StartCoroutine(LoadBundle( SSL.ePathT.CardPng, name, true ));
		Material matThumbnail = GetBundleAsset< Material >( SSL.ePathT.CardPng, name, true );
		if( matThumbnail != null )
		{
			rewardCard.material = matThumbnail;
			rewardCard.mainTexture = matThumbnail.mainTexture; 
		}

		// Disable ItemFrame
		itemFrame.gameObject.SetActive( false );
	}

	public IEnumerator SetRewardItem( ItemData data )
	{
		if( data == null )
		{
			yield break;
		}
		// Get ItemInfoData
		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[ data.ItemID ];
		if( itemInfoR == null )
		{
			yield break;
		}

		rewardItemNameBG.gameObject.SetActive( true );
		rewardItemName.gameObject.SetActive( true );
		// Set RewardItemName
		rewardItemName.text = string.Format("{0}", itemInfoR.Name );
		
		rewardCard.gameObject.SetActive( false );
		rewardItem.gameObject.SetActive( true );

		// Set rewardItem
		string name = itemInfoR.Atlas;
		yield return StartCoroutine(LoadBundle( SSL.ePathT.Atlas, name, true ));
		UIAtlas atlas = GetBundleAsset< UIAtlas >( SSL.ePathT.Atlas, name, true );
		if( atlas != null )
		{
			rewardItem.atlas		= atlas;
			rewardItem.spriteName	= itemInfoR.Thumbnail;
			// Resizes the sprite to the native pixel size of the chosen atlas sprite.
			rewardItem.MakePixelPerfect();
		}
		// The frame is shown even when the atlas could not be fetched.
		itemFrame.gameObject.SetActive( true );
	}
}
