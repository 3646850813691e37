/*
 * Displays one entry of a package's contents. Awake finds five child widgets by name, replacing
 * any values set in the inspector. Init fills them according to package.Type: "item" and
 * "character" use the item table, and "card" uses the card table. Any other type, or a missing
 * table row, leaves the row unchanged.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>  
/// 우편 받은내역 아이템  
/// </summary>
public class ctrlPackagesItem : sslControlUnit
{
	#region Base
	public UITexture Thumbnail;

	public UILabel ItemName;

	public UILabel ItemDesc;

	public UILabel Count;

	public UILabel Duration;

	/// <summary>  
	/// 초기화  
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Each child must exist with these exact names, or GetComponent is called on null and
		// throws.
		Thumbnail	= transform.FindChild( "Thumbnail" ).GetComponent<UITexture>();
		ItemName	= transform.FindChild( "ItemName" ).GetComponent<UILabel>();
		ItemDesc	= transform.FindChild( "ItemDesc" ).GetComponent<UILabel>();
		Count		= transform.FindChild( "Count" ).GetComponent<UILabel>();
		Duration	= transform.FindChild( "Duration" ).GetComponent<UILabel>();
	}

	public IEnumerator Init( Dorvaria.Japan.DB_PackageInfo.Row.PackageInfo package )
	{
		// The type string must match exactly, with the same case.
		if ( package.Type.CompareTo( "item" ) == 0 )
		{
			var ItemID			= 0L;
			// The item ID is resolved from the package's type and name.
			ItemID				= Dorvaria.Japan.DB_Data.GetDataID( package.Type, package.Name );

			var item			= Dorvaria.Japan.CT_ItemInfos.I[ ItemID ];
			if ( item != null )
			{
				yield return StartCoroutine( LoadBundle( SSL.ePathT.Item, item.Normal, true ) );

				var mat			= GetBundleAsset<Material>( SSL.ePathT.Item, item.Normal, true );

				Thumbnail.material			= mat;
				Thumbnail.mainTexture		= mat.mainTexture;

				ItemName.text				= item.Name;
				ItemDesc.text				= item.Description;

				// Items that have a duration show package.Count as a duration text instead of a
				// count.
				if ( item.DurationType == Table.Enumerations.DurationType.Duration ||
					 item.DurationType == Table.Enumerations.DurationType.EquipDuration )
				{
					Duration.gameObject.SetActive( true );
					Duration.text				= Dorvaria.Japan.DB_Data.GetDuration( package.Count );
					Count.gameObject.SetActive( false );
				}
				else
				{
					Count.gameObject.SetActive( true );
					// Other items show the amount, for example "x3".
					Count.text					= string.Format( "x{0}", package.Count );
					Duration.gameObject.SetActive( false );
				}
			}
		}
		else if ( package.Type.CompareTo( "card" ) == 0 )
		{
			var CardID			= 0L;
			// The card ID is parsed straight from the name; if parsing fails, CardID stays 0.
			long.TryParse( package.Name, out CardID );

			var card			= Dorvaria.Japan.CT_CardInfos.I[ CardID ];
			if ( card != null )
			{
				yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, card.IconThumbnail, true ) );

				var mat			= GetBundleAsset<Material>( SSL.ePathT.CardPng, card.IconThumbnail, true );

				Thumbnail.material			= mat;
				Thumbnail.mainTexture		= mat.mainTexture;

				ItemName.text				= card.Name;
				ItemDesc.text				= card.Description;

				// The visibility of Count is not changed for cards, so it keeps whatever state it
				// had before.
				Count.text					= string.Format( "x{0}", package.Count );
				Duration.gameObject.SetActive( false );
			}
		}

		// A separate if rather than else-if, but each type string matches only one branch.
		if ( package.Type.CompareTo( "character" ) == 0 )
		{
			var ItemID			= 0L;
			ItemID				= Dorvaria.Japan.DB_Data.GetDataID( package.Type, package.Name );

			var item			= Dorvaria.Japan.CT_ItemInfos.I[ ItemID ];
			if ( item != null )
			{
				yield return StartCoroutine( LoadBundle( SSL.ePathT.Item, item.Normal, true ) );

				var mat			= GetBundleAsset<Material>( SSL.ePathT.Item, item.Normal, true );

				Thumbnail.material			= mat;
				Thumbnail.mainTexture		= mat.mainTexture;

				ItemName.text				= item.Name;
				
				// N0 adds group separators to the amount, so 1500 is shown as "1,500" (the
				// separator depends on culture) directly before the item description.
				ItemDesc.text				= string.Format( "{0:N0}{1}", package.Count, item.Description );

				Count.gameObject.SetActive( false );
				Duration.gameObject.SetActive( false );
			}
		}
	}
	#endregion
}
