/*
 * Fills a boss-info popup for one landmark by following a chain of table lookups: outpost dungeon,
 * boss group, first entry of that group's general enemy list, then the raid boss row for that
 * enemy ID. From the raid boss row it loads the encounter image and sets the title, name,
 * description and up to four skill slots. Awake must run before SetData, because it builds the
 * SkillInfo wrappers that SetSkillInfo indexes. If any row in the chain is missing, filling stops
 * without an error and the widgets keep their previous contents. The close button hides the popup
 * and reports through the callback given to SetCallBack.
 */
using UnityEngine;
using System.Collections;

/// <summary>  
/// 보스정보팝업  
/// </summary>
public class ctrlOutpostBossInfo : sslControlUnit
{
	#region Variables
	/// <summary>  
	/// BossImage  
	/// </summary>
	public UITexture	_texBossImage;

	/// <summary>  
	/// 보스타이틀  
	/// </summary>
	public UILabel		_lblBossTitle;
	
	/// <summary>  
	/// 보스이름  
	/// </summary>
	public UILabel		_lblBossName;

	/// <summary>  
	/// 보스설명  
	/// </summary>
	public UILabel		_lblBossDesc;

	/// <summary>  
	/// 스킬타이틀  
	/// </summary>
	public UILabel		_lblSkillTitle;

	/// <summary>  
	/// 보스스킬리스트  
	/// </summary>
	public GameObject[]	_goSkills;

	/// <summary>
	/// Landmark passed to SetData; its outpost attribute supplies the dungeon ID that starts the
	/// lookup chain.
	/// </summary>
	private layoutOccupation.LandmarkData	_data;
	/// <summary>
	/// Invoked with (true, 0f) when the popup is closed; null means no one is notified.
	/// </summary>
	private System.Action<bool, float>		_callBack;
	/// <summary>
	/// One wrapper per _goSkills entry, in the same order; slot 0 holds the general attack and
	/// slots 1 to 3 hold the three skills.
	/// </summary>
	private SkillInfo[]						_skillInfos;
	
	public class SkillInfo
	{
		public GameObject	Root;

		/// <summary>  
		/// 스킬이름  
		/// </summary>
		public UILabel	Name;

		/// <summary>  
		/// 스킬설명  
		/// </summary>
		public UILabel	Desc;

		/// <summary>
		/// Each skill root needs children named lbl_Name and lbl_Desc with UILabel components; if
		/// either child is missing, GetComponent is called on null and throws.
		/// </summary>
		public SkillInfo( GameObject go )
		{
			Root	= go;

			var tr	= Root.transform;

			Name	= tr.FindChild( "lbl_Name" ).GetComponent<UILabel>();
			Desc	= tr.FindChild( "lbl_Desc" ).GetComponent<UILabel>();

			// Slots start hidden and are shown only when SetSkillInfo finds a matching skill row.
			Root.SetActive( false );
		}
	}
	#endregion


	#region Base
	/// <summary>  
	/// 리스토어  
	/// </summary>
	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore( SetFunction ) );
	}
	
	/// <summary>  
	/// 릴리즈  
	/// </summary>
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release() );
	}

	/// <summary>  
	/// 초기화  
	/// </summary>
	protected override void Awake()
	{
		// InitDataByBossID writes slots 0 to 3, so the inspector array needs at least four
		// entries.
		_skillInfos	= new SkillInfo[ _goSkills.Length ];

		if ( _goSkills != null )
		{
			for ( int i = 0; i < _goSkills.Length; i++ )
			{
				_skillInfos[ i ]	= new SkillInfo( _goSkills[ i ] );
			}
		}
	}
	#endregion 

	#region Functions
	/// <summary>
	/// Set Data
	/// </summary>
	public IEnumerator SetData( layoutOccupation.LandmarkData data )
	{
		_data			= data;
		// Looks up the landmark's dungeon by its DungeonID column; a null row ends the coroutine
		// with nothing changed.
		var dungeonR	= Dorvaria.Japan.CT_DungeonInfos.I.Find<Dorvaria.Japan.CT_DungeonInfos.Row>( "DungeonID", _data.OutpostInfo.Attribute.DungeonID );

		if ( dungeonR != null )
		{
			var enemyGroup	= Dorvaria.Japan.CT_EnemyGroupInfos.I[ dungeonR.BMGroupID ];

			if ( enemyGroup != null )
			{
				// Matches both columns, so it takes the entry numbered 1 in the group's general
				// list; that entry's EnemyID is then used as the raid boss ID.
				var enemyListInfo	= Dorvaria.Japan.CT_EnemyListInfos.I.Find<Dorvaria.Japan.CT_EnemyListInfos.Row>( new string[]	{ "EnemyListID", "Num" },
																												 new object[]		{ enemyGroup.GeneralListID, 1 } );

				if ( enemyListInfo != null )
				{
					// Yielding on the nested coroutine means SetData finishes only after the boss
					// image and labels are set.
					yield return StartCoroutine( InitDataByBossID( ( int )enemyListInfo.EnemyID ) );
				}
			}
		}
	}

	/// <summary>  
	/// 콜백설정
	/// </summary>
	public void SetCallBack( System.Action<bool, float> callBack )
	{
		_callBack	= callBack;
	}

	private IEnumerator InitDataByBossID( int bossID )
	{
		var raidBossR	= Dorvaria.Japan.CT_RaidBossInfos.I[ bossID ];
		
		if ( raidBossR == null )
		{
			yield break;
		}

		var cardR		= Dorvaria.Japan.CT_CardInfos.I[ raidBossR.CardID ];

		if ( cardR == null )
		{
			yield break;
		}

		// Waits for the bundle to load, because GetBundleAsset on the next line reads from it.
		yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, cardR.EncounterImage, true ) );
		
		var matEncounter	= GetBundleAsset<Material>( SSL.ePathT.CardPng, cardR.EncounterImage, true );
		
		// If no material is found, the texture keeps its previous image but is still activated
		// below.
		if ( matEncounter != null )
		{
			_texBossImage.material		= matEncounter;
			_texBossImage.mainTexture	= matEncounter.mainTexture;
		}

		_texBossImage.gameObject.SetActive( true );

		_lblBossTitle.text	= raidBossR.RaidBossTitle;
		_lblBossName.text	= raidBossR.BossName;

		// The description comes from the enemy table keyed by RaidBossID; a missing row leaves the
		// label empty.
		var monsterR		= Dorvaria.Japan.CT_EnemyInfos.I[ raidBossR.RaidBossID ];

		_lblBossDesc.text	= ( monsterR == null ) ? System.String.Empty : monsterR.InfoMessage;

		// Each boss field maps to a fixed slot, 0 to 3, in this order.
		SetSkillInfo( ( int )raidBossR.GeneralAttack, 0 );
		SetSkillInfo( ( int )raidBossR.Skill01, 1 );
		SetSkillInfo( ( int )raidBossR.Skill02, 2 );
		SetSkillInfo( ( int )raidBossR.Skill03, 3 );
	}

	/// <summary>
	/// Activates and fills a slot when the skill row exists; otherwise hides the slot.
	/// </summary>
	private void SetSkillInfo( int skillID, int index )
	{
		var skillR	= Dorvaria.Japan.CT_SkillInfos.I[ skillID ];

		// Shown or hidden before filling, so a slot without a skill row is hidden rather than left
		// with old text.
		_skillInfos[ index ].Root.SetActive( skillR != null );

		if ( skillR != null )
		{
			_skillInfos[ index ].Name.text	= skillR.Name;
			_skillInfos[ index ].Desc.text	= Dorvaria.Japan.CT_SkillDescription.I.GetSkillDescription( skillR );
		}
	}
	#endregion

	#region CallBack
	/// <summary>  
	/// 닫기버튼
	/// </summary>
	public void MsgClickClose()
	{
		// Hides the popup before the callback runs, so the callback sees it already inactive.
		gameObject.SetActive( false );

		if ( _callBack != null )
		{
			_callBack( true, 0f );
		}
	}
	#endregion 
}
