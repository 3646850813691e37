/*
 * Displays one row in the outpost dungeon list and forwards clicks to its owner. Setting stores
 * the caller and method name, and locks the row unless the previous dungeon (PreviousDC) has a
 * clear record. It then loads the list image, fills the step and Ki labels, and picks the
 * occupation sprite for the house with strictly the highest fame. MsgClickItem always plays a
 * sound. Only an unlocked row sets the current dungeon and messages the caller.
 */
using UnityEngine;
using System.Collections;

/// <summary>  
/// Outpost_Item ctrl  
/// </summary>
public class ctrlOutpost_Item : sslControlUnit
{
	#region Variables
	/// <summary>  
	/// 배경 이미지
	/// </summary>
	[SerializeField]
	private UITexture	background;

	/// <summary>
	/// 던전 잠금 아이콘
	/// </summary>
	[SerializeField]
	private GameObject	icon_Lock;

	/// <summary>
	/// 던전 잠금 스프라이트
	/// </summary>
	[SerializeField]
	private UISprite spr_Lock;
	
	/// <summary>
	/// 에너지값 텍스쳐
	/// </summary>
	[SerializeField]
	private UILabel		input_Ki;

	/// <summary>  
	/// 스탭값 텍스쳐
	/// </summary>
	[SerializeField]
	private UILabel		input_Step;
	
	/// <summary>
	/// 점령 진영 텍스쳐
	/// </summary>
	[SerializeField]
	private UISprite		spr_Occupation;
	
	/// <summary>
	/// Object that receives the click message; if null, the click sets the current dungeon but
	/// notifies no one.
	/// </summary>
	private GameObject			_caller;
	/// <summary>
	/// Name of the method that SendMessage calls on _caller.
	/// </summary>
	private string						_func;
	private Dorvaria.Japan.CT_DungeonInfos.Row		_dungeonInfodata;
	/// <summary>
	/// True when the dungeon has no prerequisite or its previous dungeon has been cleared; it gates
	/// MsgClickItem.
	/// </summary>
	private bool						isDungeonEnter;
	#endregion


	#region Override
	/// <summary>  
	/// 리스토어  
	/// </summary>
	public override IEnumerator Restore( System.Action actionFunc = null )
	{
		// The actionFunc argument is ignored and null is passed to the base.
		yield return StartCoroutine( base.Restore( null ) );
	}
	
	/// <summary>  
	/// 릴리즈  
	/// </summary>
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release() );
	}
	#endregion

	#region Functions
	public IEnumerator Setting( GameObject caller, string func, Dorvaria.Japan.CT_DungeonInfos.Row dungeonInfodata, int step, OutpostDungeonData OpdungeonData )
	{
		_caller				= caller;
		_func				= func;
		_dungeonInfodata		= dungeonInfodata;

		// A PreviousDC of 0 means there is no prerequisite dungeon, so the row is unlocked.
		if ( dungeonInfodata.PreviousDC != 0 )
		{
			var clearedDungeon	= Dorvaria.Japan.DB_ClearDungeonArchive.I.Find<Dorvaria.Japan.DB_ClearDungeonArchive.Row>( "DungeonID", dungeonInfodata.PreviousDC );

			// The row locks when the clear archive has no match for the previous dungeon.
			if ( clearedDungeon == null || clearedDungeon.Count == 0 )
			{
				icon_Lock.gameObject.SetActive( true );
				spr_Lock.gameObject.SetActive( true );
				isDungeonEnter	= false;
			}
			else
			{
				icon_Lock.gameObject.SetActive( false );
				spr_Lock.gameObject.SetActive( false );
				isDungeonEnter	= true;
			}
		}
		else
		{
			icon_Lock.gameObject.SetActive( false );
			spr_Lock.gameObject.SetActive( false );
			isDungeonEnter	= true;
		}

		yield return StartCoroutine( LoadBundle( SSL.ePathT.Tex2DDungeon, dungeonInfodata.DungeonListImage, true ) );
		var matDungeon		= GetBundleAsset<Material>( SSL.ePathT.Tex2DDungeon, dungeonInfodata.DungeonListImage, true );

		if ( matDungeon != null )
		{
			background.material			= matDungeon;
			background.mainTexture		= matDungeon.mainTexture;
		}

		// The localized format strings receive the step number and the dungeon's Ki cost as {0}.
		input_Step.text			= string.Format( Localization.Get( "ctrlOutpost_Item0" ), step );	
		input_Ki.text			= string.Format( Localization.Get( "ctrlDailyDungeon_Item0" ), dungeonInfodata.SpendKi );

		// All comparisons are strict, so ties give no owner. For example, fames of 10, 10 and 5
		// fall through to Occupation_None.
		if ( ( OpdungeonData.HouseFame_1 > OpdungeonData.HouseFame_2 ) && ( OpdungeonData.HouseFame_1 > OpdungeonData.HouseFame_3 ) )
		{
			spr_Occupation.spriteName	= "Occupation_VRS";
		}
		else if ( ( OpdungeonData.HouseFame_2 > OpdungeonData.HouseFame_1 ) && ( OpdungeonData.HouseFame_2 > OpdungeonData.HouseFame_3 ) )
		{
			spr_Occupation.spriteName	= "Occupation_CST";
		}
		else if ( ( OpdungeonData.HouseFame_3 > OpdungeonData.HouseFame_1 ) && ( OpdungeonData.HouseFame_3 > OpdungeonData.HouseFame_2 ) )
		{
			spr_Occupation.spriteName	= "Occupation_KRD";
		}
		else
		{
			spr_Occupation.spriteName	= "Occupation_None";
		}
	}
	#endregion
	
	#region Events
	public void MsgClickItem()
	{
		// The sound plays even when the row is locked.
		sslProcess.I.Sound.Play_Sound( 100, null );

		if ( isDungeonEnter == true )
		{
			// The current dungeon is fetched again from the table by ID, not taken from the stored
			// row.
			sslProcess.I.dataLocal.current_Dungeon	= Dorvaria.Japan.CT_DungeonInfos.I[ _dungeonInfodata.DungeonID ];

			if ( ( _caller != null ) )
			{
				// The caller needs a method named _func that accepts the dungeon row.
				_caller.SendMessage( _func, _dungeonInfodata );
			}
		}
	}
	#endregion 
}
