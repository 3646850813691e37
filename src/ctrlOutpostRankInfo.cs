/*
 * Drives an occupation-info popup with three views: rankings for one house at a time (Verus is 1,
 * Chester is 2, Konrad is 3), a reward list, and a buff list. Awake creates three top-rank rows,
 * and SetData stores the landmark and opens the house-1 ranking. SetRankingList copies that
 * house's rows, moves the first three into the top rows, and hands the rest to the draggable
 * panel. It then scrolls toward the player's own row when one is found far enough down. The tab
 * handlers keep the last clicked button name in _selectTab to ignore repeat clicks. The reward and
 * buff views destroy and rebuild their grid children each time they open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>  
/// 점령정보 팝업  
/// </summary>
public class ctrlOutpostRankInfo : sslControlUnit
{
	#region Variables
	/// <summary>  
	/// 탭 루트
	/// </summary>
	public GameObject[]					_goRoots;

	/// <summary>  
	/// 군소세력 랭킹 루트
	/// </summary>
	public GameObject					_goRankingRoot;

	/// <summary>  
	/// 군소세력 랭킹 아이템
	/// </summary>
	public GameObject					_prefRanking;

	/// <summary>  
	/// 군소세력 랭킹 타이틀
	/// </summary>
	public UILabel						_lblRankingTitle;
	
	/// <summary>
	/// Shown when the selected house has no ranking rows, hidden otherwise.
	/// </summary>
	public GameObject					_goRankingEmpty;
		
	/// <summary>  
	/// 상위 3개
	/// </summary>
	public GameObject					_goTopRanking;

	/// <summary>  
	/// 드레그리스트(스크롤)
	/// </summary>
	public UIDraggablePanel2			_dpRanking;

	/// <summary>  
	/// 보상 루트
	/// </summary>
	public GameObject					_goRewardRoot;

	/// <summary>  
	/// 보상 아이템
	/// </summary>
	public GameObject					_prefReward;

	/// <summary>  
	/// 보상 타이틀
	/// </summary>
	public UILabel						_lblRewardTitle;

	/// <summary>  
	/// 스크롤뷰
	/// </summary>
	public UIScrollView					_svReward;

	/// <summary>  
	/// 그리드
	/// </summary>
	public UIGrid						_gridReward;

	/// <summary>  
	///  버프 루트
	/// </summary>
	public GameObject					_goBuffRoot;

	/// <summary>  
	/// 버프 아이템
	/// </summary>
	public GameObject					_prefBuff;

	/// <summary>  
	/// 버프 타이틀
	/// </summary>
	public UILabel						_lblBuffTitle;

	/// <summary>  
	/// 버프 스크롤뷰
	/// </summary>
	public UIScrollView					_svBuff;

	/// <summary>  
	/// 버프 그리드
	/// </summary>
	public UIGrid						_gridBuff;

	/// <summary>
	/// Set by SetData; every view reads LandmarkID from it, so SetData must run before any tab
	/// click.
	/// </summary>
	private layoutOccupation.LandmarkData	_data;
	private System.Action<bool, float>		_callBack;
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
		GameObject go		= null;
		// Three rows stacked 85 units apart under _goTopRanking, at y = 0, -85 and -170.
		TopRank				= new ctrlCollectionCoinRanking[ 3 ];

		for ( int i = 0; i < 3; i++ )
		{
			go				= NGUITools.AddChild( _goTopRanking, _prefRanking );
			TopRank[ i ]	= go.GetComponent<ctrlCollectionCoinRanking>();
			TopRank[ i ].transform.localPosition = new Vector3( 0, i * -85, 0 );
		}
	}
	#endregion 

	#region Functions
	/// <summary>  
	/// 데이터를 셋팅한다.  
	/// </summary>
	public IEnumerator SetData( layoutOccupation.LandmarkData data )
	{
		_data						= data;

		_goRankingRoot.SetActive( true );
		_goRewardRoot.SetActive( false );
		_goBuffRoot.SetActive( false );
		// Matches the name of the first house tab button, so clicking that tab right away does
		// nothing.
		_selectTab					= "Verus";

		yield return StartCoroutine( SetRankingList( 1 ) );
	}
	
	/// <summary>
	/// 콜백설정
	/// </summary>
	public void SetCallBack( System.Action<bool, float> callBack )
	{
		_callBack	= callBack;
	}

	IEnumerator SetRankingList( int houseID )
	{
		// The landmark row is used without a null check; its Name is appended to the localized
		// title.
		var landmarkInfo			= Dorvaria.Japan.CT_LandmarkInfos.I[ _data.LandmarkID ];
		_lblRankingTitle.text		= string.Format( "{0} {1}", Localization.Get( "PE0945" ), landmarkInfo.Name );
		// A new list is built from the house's rows, so the RemoveAt calls below do not shrink
		// _data.UserRankings.
		RankingList					= new List<Dorvaria.Japan.DB_OutpostRank.Row>( _data.UserRankings[ houseID ] );

		if ( RankingList.Count > 0 )
		{
			_goRankingEmpty.SetActive( false );
		}
		else
		{
			_goRankingEmpty.SetActive( true );
		}

		// Each pass takes the current head of the list. With 5 rows, the top rows show entries 1
		// to 3 and 2 rows remain for the panel; with 1 row, top rows 2 and 3 are hidden and the
		// panel gets 0 items.
		for ( int i = 0; i < 3; i++ )
		{
			if ( RankingList.Count > 0 )
			{
				TopRank[ i ].gameObject.SetActive( true );
				StartCoroutine( TopRank[ i ].Init( RankingList[ 0 ], dicRankingThumb, false ) );
				RankingList.RemoveAt( 0 );
			}
			else
			{
				TopRank[ i ].gameObject.SetActive( false );
			}
		}

		// The item callback indexes RankingList as it is when the panel asks, which is the list
		// left after the top three were removed.
		_dpRanking.Init( RankingList.Count, ( item, index ) =>
			{
				var ctrl	= item.Target.GetComponent<ctrlCollectionCoinRanking>();
				StartCoroutine( ctrl.Init( RankingList[ index ], dicRankingThumb, false ) );
			}
		);
		
		// Waits until the end of the frame before resetting the panel position and searching for
		// the player's row.
		yield return new WaitForEndOfFrame();

		_dpRanking.ResetPosition();

		// Remaining index i is overall 0-based position i + 3, so the search starts at the
		// seventh-ranked player. For a match at i = 5 with a cell height of 80, the panel moves by
		// (5 - 2) * 80 + 5 = 245. A match earlier in the list causes no scroll.
		for ( int i = 3; RankingList.Count > i; i++ )
		{
			if ( RankingList[ i ].MID == Dorvaria.Japan.DB_Account.I.MID )
			{
				var pos	= new Vector3( 0, ( i - 2 ) * _dpRanking.CellHeight + 5, 0 );
				_dpRanking.MoveRelative( pos );
				break;
			}
		}
	}

	IEnumerator SetRankingReward()
	{
		var landmarkInfo		= Dorvaria.Japan.CT_LandmarkInfos.I[ _data.LandmarkID ];
		_lblRewardTitle.text	= string.Format( "{0} {1}", Localization.Get( "PE0945" ), landmarkInfo.Name );

		// Old reward rows are removed first, so reopening the tab does not stack duplicates.
		ReleaseRankingReward();

		// With no reward data, the grid stays empty apart from the title.
		if ( _data.Reward == null )
		{
			yield break;
		}

		// RewardCount sets the number of rows, so Rewards must hold at least that many entries.
		for ( int i = 0; _data.Reward.Attribute.Attr.RewardCount > i; i++ )
		{
			GameObject			go	= NGUITools.AddChild( _gridReward.gameObject, _prefReward );
			var	reward				= go.GetComponent<ctrlCollectionCoinRankingReward>();

			StartCoroutine( reward.Init( _data.Reward.Attribute.Rewards[ i ] ) );
			// i % 2 alternates 0 and 1, which gives striped row backgrounds.
			reward.SetBackgroundColor( i % 2 );
			var	drag				= go.GetComponent<UIDragScrollView>();
			// Links each row to the scroll view, so dragging on a row scrolls the list.
			drag.scrollView			= _svReward;
		}

		// Waits a frame so the new children exist before the grid repositions and the scroll
		// resets.
		yield return new WaitForEndOfFrame();
		_gridReward.Reposition();
		_svReward.ResetPosition();
	}

	void ReleaseRankingReward()
	{
		var list	= _gridReward.GetChildList();

		for ( int i = 0; list.Count > i; i++ )
		{
			// DestroyImmediate removes the children now, so the Reposition call below lays out an
			// empty grid.
			DestroyImmediate( list[ i ].gameObject );
		}

		list.Clear();
		_gridReward.Reposition();
	}

	IEnumerator SetOutpostBuff()
	{
		var landmarkInfo		= Dorvaria.Japan.CT_LandmarkInfos.I[ _data.LandmarkID ];
		_lblBuffTitle.text		= string.Format( "{0} {1}", Localization.Get( "PE0945" ), landmarkInfo.Name );
		
		ReleaseOutpostBuff();

		// Adds one row per buff entry, casting each dictionary value to a buff row.
		foreach ( var pair in Dorvaria.Japan.DB_OutpostBuffInfo.I )
		{
			var	r					= pair.Value as Dorvaria.Japan.DB_OutpostBuffInfo.Row;
			GameObject			go	= NGUITools.AddChild( _gridBuff.gameObject, _prefBuff );
			var	buff				= go.GetComponent<ctrlOccupationBuffItem>();
			StartCoroutine( buff.SetData( r ) );
			var	drag				= go.GetComponent<UIDragScrollView>();
			drag.scrollView			= _svBuff;
		}

		yield return new WaitForEndOfFrame();
		_gridBuff.Reposition();
		_svBuff.ResetPosition();
	}

	void ReleaseOutpostBuff()
	{
		var list	= _gridBuff.GetChildList();

		for ( int i = 0; list.Count > i; i++ )
		{
			DestroyImmediate( list[ i ].gameObject );
		}

		list.Clear();
		_gridBuff.Reposition();
	}
	#endregion

	#region CallBack
	/// <summary>
	/// 랭킹 버튼 클릭
	/// </summary>
	public void MsgClickHouse( GameObject go )
	{
		// Tabs are identified by button name; clicking the current tab again is ignored.
		if ( go.name.Equals( _selectTab ) )
		{
			return;
		}

		_selectTab					= go.name;
		_goRankingRoot.SetActive( true );
		_goRewardRoot.SetActive( false );
		_goBuffRoot.SetActive( false );

		// Any name other than the three houses shows the ranking root but reloads nothing.
		switch ( go.name )
		{
			case "Verus" : StartCoroutine( SetRankingList( 1 ) ); break;
			case "Chester" : StartCoroutine( SetRankingList( 2 ) ); break;
			case "Konrad" : StartCoroutine( SetRankingList( 3 ) ); break;
		}
	}

	/// <summary>  
	/// 보상 버튼 클릭
	/// </summary>
	public void MsgClickReward( GameObject go )
	{
		if ( go.name.Equals( _selectTab ) )
		{
			return;
		}

		_selectTab					= go.name;
		_goRankingRoot.SetActive( false );
		_goRewardRoot.SetActive( true );
		_goBuffRoot.SetActive( false );

		StartCoroutine( SetRankingReward() );
	}

	/// <summary>  
	/// 버프 버튼 클릭
	/// </summary>
	public void MsgClickBuff( GameObject go )
	{
		if ( go.name.Equals( _selectTab ) )
		{
			return;
		}

		_selectTab					= go.name;
		_goRankingRoot.SetActive( false );
		_goRewardRoot.SetActive( false );
		_goBuffRoot.SetActive( true );

		StartCoroutine( SetOutpostBuff() );
	}
	
	/// <summary>
	/// 닫기버튼 
	/// </summary>
	public void MsgClickClose()
	{
		gameObject.SetActive( false );

		if ( _callBack != null )
		{
			_callBack( true, 0f );
		}
	}
	#endregion

	/// <summary>
	/// Holds the rows left after the top three are removed; the panel callback reads it by index.
	/// </summary>
	private List<Dorvaria.Japan.DB_OutpostRank.Row>	RankingList;
	private ctrlCollectionCoinRanking[]				TopRank;

	private string									_selectTab = string.Empty;
	/// <summary>
	/// Thumbnail material cache passed to every rank row's Init; it is never cleared here.
	/// </summary>
	private Dictionary<int, Material>				dicRankingThumb = new Dictionary<int, Material>();
}
