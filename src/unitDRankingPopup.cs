/*
 * Builds a ranking popup for either the outpost or the arena layout, filling a top-ranker layer
 * and a scrollable lower-ranker grid with instances of prefRankItem. Initialize picks the mode
 * from the active layout and runs the matching builder. Each builder disables items while their
 * data coroutines run, enables them once all are set, then repositions both grids. In arena mode
 * the page buttons ask the server for another page, fetch user data for its rows and rebuild only
 * the lower list; isFirst is cleared by then, so top rankers are not created twice.
 */
using UnityEngine;
using System;

using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDRankingPopup : sslDialogUnit
{
	[SerializeField]	GameObject	rootLayerHighRanker = null;
	[SerializeField]	GameObject	rootLayerLowRanker = null;

	[SerializeField]	GameObject	prefRankItem = null;

	[SerializeField]	UIGrid		lowRankerGrid = null;

	[SerializeField]	UIScrollBar	layerScrollBar = null;

	//================================================================
	// 랭커 정보
	protected List< DB_ArenaRank.Row>		RankingList = null;

	/// <summary>
	/// Filled only while isFirst is true, so the top section is built once per popup.
	/// </summary>
	private List<ctrlRanking_Item>		InstTopList			= new List<ctrlRanking_Item>();		// 상위랭커 인스턴스 리스트
	/// <summary>
	/// Destroyed and refilled each time an arena page is loaded.
	/// </summary>
	private List<ctrlRanking_Item>		InstLowList			= new List<ctrlRanking_Item>();		// 하위랭커 인스턴스 리스트
	/// <summary>
	/// Zero-based rank offset sent with page requests; the page buttons keep it between 0 and 9990.
	/// </summary>
	int	_SearchRankPos = 0;

	// 표시용 랭크
	private int	viewRanker = 1;

	/// <summary>
	/// Cleared by the first page-button click, after which both builders skip the top-ranker
	/// section and the re-enable of its items.
	/// </summary>
	private bool	isFirst		= true;

	#region Start & UnLoad
	//////////////////////////////////////////////////////////////////
	//	Setup
	//////////////////////////////////////////////////////////////////
	UIScrollView	lowerRankerScrollView = null;

	/// <summary>
	/// A builder runs only when its source has at least one row, so an empty ranking leaves both
	/// layers empty; the back button is registered in every case.
	/// </summary>
	public override IEnumerator Initialize()
	{

		yield return StartCoroutine(base.Initialize());

		if( sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.OutPost) == true )	{

			if( null != DB_OutpostRank.GetTotalOutpostRankData() && DB_OutpostRank.GetTotalOutpostRankData().Count > 0 )
			{
				yield return StartCoroutine(SetOutPostRanking());
			}
		}
		else if( sslProcess.I.Layer.IsLayoutContainType(SSL.eLayOutInst.Arena) == true )	{

			List< ArenaRankData> Ranks = DB_ArenaOtherRank.I.GetArenaMatchingList();	// 하위 랭커
			if( null != Ranks && Ranks.Count > 0 )
			{
				yield return StartCoroutine(SetArenaRanking());
				
			}
		}


		AndroidManager.I.SetBackButtonAction(MsgClickClose);

		
		yield return null;
	}

	
	/// <summary>
	/// Each item's Release coroutine finishes before its object is destroyed, and the back-button
	/// action is removed before the base shutdown runs.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		// 인스턴스된 데이타 삭제
		if( InstTopList.Count != 0 )
		{
			for( int i = 0;i < InstTopList.Count;i++)
			{
				ctrlRanking_Item	rankItem = InstTopList[i].GetComponent<ctrlRanking_Item>();
				if( rankItem != null )
					yield return StartCoroutine(rankItem.Release());
				DestroyImmediate( InstTopList[i].gameObject,true );
			}

			InstTopList.Clear();
			
		}

		if( InstLowList.Count != 0 )
		{
			for( int i = 0;i < InstLowList.Count;i++)
			{
				ctrlRanking_Item	rankItem = InstLowList[i].GetComponent<ctrlRanking_Item>();
				if( rankItem != null )
					yield return StartCoroutine(rankItem.Release());
				DestroyImmediate( InstLowList[i].gameObject,true );
			}

			InstLowList.Clear();
			
		}

		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	#endregion

	#region Ranker Sel

	//////////////////////////////////////////////////////////////////
	//	Ranker Sel
	//////////////////////////////////////////////////////////////////
	
	private IEnumerator SetOutPostRanking()
	{

		// 1등 랭커 소환스킬
		if( null != DB_OutpostRank.GetTopOutpostRankData() && isFirst == true )
		{
			// Top entries are numbered from viewRanker, which starts at 1, so the first row is
			// passed 1, the next 2, and so on.
			foreach( OutpostRankData data in DB_OutpostRank.GetTopOutpostRankData().Values )
			{
				GameObject	obj = NGUITools.AddChild(rootLayerHighRanker,prefRankItem);
				ctrlRanking_Item	rankItem = obj.GetComponent<ctrlRanking_Item>();
				InstTopList.Add(rankItem);
				rankItem.ControlDisable();
				
				yield return StartCoroutine(rankItem.SetOutPostRank(gameObject,"callBackfunc",data,viewRanker));
			
				viewRanker++;

			}
		}
		// Reset to 0 and never incremented below, so every lower entry is passed 0 rather than a
		// running position.
		viewRanker = 0;
		if( null != DB_OutpostRank.GetTotalOutpostRankData() )
		{
			foreach( OutpostRankData data in DB_OutpostRank.GetTotalOutpostRankData().Values )
			{
				GameObject	obj = NGUITools.AddChild(lowRankerGrid.gameObject,prefRankItem);
				if( null != obj )
				{
					ctrlRanking_Item	rankItem = obj.GetComponent<ctrlRanking_Item>();
					if( null != rankItem )
					{
						InstLowList.Add(rankItem);
						rankItem.ControlDisable();
				
						yield return StartCoroutine(rankItem.SetOutPostRank(gameObject,"callBackfunc",data,viewRanker));
						UIDragScrollView	dragItem = rankItem.gameObject.AddComponent<UIDragScrollView>();
						if( null != dragItem )
						{
							dragItem.scrollView = rootLayerLowRanker.GetComponent<UIScrollView>();	
						}
					}
				}
			}
		}

		// Items are enabled only after every entry's setup coroutine has finished.
		if( isFirst == true )
		{
			foreach( ctrlRanking_Item item in InstTopList )
			{
				item.ControlEnable();
			}
		}

		foreach( ctrlRanking_Item item in InstLowList )
		{
			item.ControlEnable();
		}

		UIGrid	highGrid = rootLayerHighRanker.GetComponent<UIGrid>();
		if( null != highGrid )
			highGrid.Reposition();
		
		UIGrid	lowGrid = lowRankerGrid.GetComponent<UIGrid>();
		if( null != lowGrid )
			lowGrid.Reposition();

		UIScrollBar		scrollBar = layerScrollBar;
		if( null != scrollBar )
			scrollBar.value = 1.0f;
	}
	
	private IEnumerator SetArenaRanking()
	{

		// Starts at the top; it may move to the player's row at the end of the method.
		layerScrollBar.value = 0f;

		List< ArenaRankData> TopRanks = DB_ArenaTopRank.I.GetArenaMatchingList();				// 상위 랭커
		if( null != TopRanks && isFirst == true )
		{
			foreach( ArenaRankData data in TopRanks )
			{
				GameObject	obj = NGUITools.AddChild(rootLayerHighRanker,prefRankItem);
				if( null != obj )
				{
					ctrlRanking_Item		rankItem = obj.GetComponent<ctrlRanking_Item>();
					if( null != rankItem )
					{
						InstTopList.Add(rankItem);
						rankItem.ControlDisable();
						
						yield return StartCoroutine(rankItem.SetArenaRank(gameObject,"callBackfunc",data,viewRanker));
					
						viewRanker++;
					}
				}
			}
			
		}
		
		viewRanker = 0;
		int		myRankingIndex = -1;
		int		setCount = 0;
		List< ArenaRankData>		RankList = DB_ArenaOtherRank.I.GetArenaMatchingList();
		if( null != RankList)
		{

			foreach( ArenaRankData data in RankList )
			{
				GameObject	obj = NGUITools.AddChild(lowRankerGrid.gameObject,prefRankItem);
				if( null != obj )
				{
					ctrlRanking_Item	rankItem = obj.GetComponent<ctrlRanking_Item>();
					if( null != rankItem )
					{
						InstLowList.Add(rankItem);
						rankItem.ControlDisable();
						
						yield return StartCoroutine(rankItem.SetArenaRank(gameObject,"callBackfunc",data,viewRanker));
						UIDragScrollView	dragItem = rankItem.gameObject.AddComponent<UIDragScrollView>();
						if( null != dragItem )
						{
							dragItem.scrollView = rootLayerLowRanker.GetComponent<UIScrollView>();	
						}

						// Counts lower rows set so far, making myRankingIndex a 1-based position.
						setCount++;

						// Highlights the row whose GID matches the account's MID.
						if( DB_Account.I.MID == data.GID )
						{
							rankItem.SetSelected(true);
							myRankingIndex = setCount;
						}
					}
				}
			}
		}

		if( isFirst == true )
		{
			foreach( ctrlRanking_Item item in InstTopList )
			{
				item.ControlEnable();
			}
		}

		foreach( ctrlRanking_Item item in InstLowList )
		{
			item.ControlEnable();
		}

		UIGrid	highGrid = rootLayerHighRanker.GetComponent<UIGrid>();
		if( null != highGrid )
			highGrid.Reposition();
		
		UIGrid	lowGrid = lowRankerGrid.GetComponent<UIGrid>();
		if( null != lowGrid )
			lowGrid.Reposition();


		// Moves the scrollbar only when the player's row was found and the my-rank list is not
		// empty, which also rules out division by zero. Example: player on the 3rd row with 7
		// my-rank entries gives 3 / 7 ≈ 0.43.
		if( false == (-1 == myRankingIndex || 0 >= DB_ArenaMyRank.I.GetArenaMatchingList().Count) )
		{
			if( null != layerScrollBar )
			{
				lowerRankerScrollView = rootLayerLowRanker.GetComponentInChildren<UIScrollView>();
				if( null != lowerRankerScrollView )
				{
					lowerRankerScrollView.ResetPosition();
					layerScrollBar.value = (float)myRankingIndex / DB_ArenaMyRank.I.GetArenaMatchingList().Count;
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Uses the first row of the current other-rank list as the page start: a first rank of 21 sets
	/// _SearchRankPos to 20. An empty list leaves the position unchanged.
	/// </summary>
	public void	SetLastRandkAndCurrentPage()
	{
		List< ArenaRankData>		RankList = DB_ArenaOtherRank.I.GetArenaMatchingList();
		if( RankList.Count > 0 )
		{
			_SearchRankPos = RankList[0].Rank - 1;
		}
	}
	#endregion

	#region Button_Event
	//////////////////////////////////////////////////////////////////
	//	Button_Event
	//////////////////////////////////////////////////////////////////
	
	public void	MsgClickMyRank()
	{
	}
	
	/// <summary>
	/// Time.time before which page clicks are ignored; each accepted click pushes it 1.5 seconds
	/// ahead.
	/// </summary>
	private	float	clickDelayTerm = 0.0f;
	//======================================================
	// 다음 페이지 요청
	public	void	MsgClickRightPage()
	{
		// The throttle, the sound and the isFirst change apply even when the position is already
		// at its limit and no request follows.
		if( Time.time < clickDelayTerm )		return;
		clickDelayTerm = Time.time + 1.5f;

		sslProcess.I.Sound.Play_Sound(100,null,null);
		isFirst = false;
		
		if( 10000 <= _SearchRankPos )			return;
		
		// Example: 9985 becomes 9995, while 9991 would reach 10001 and is clamped to 9990.
		if( 10000 <= _SearchRankPos+10 )		_SearchRankPos = 9990;
		else									_SearchRankPos += 10;
		
		NetSend_RankSearch();
		
	}
	
	//======================================================
	// 이전 페이지 요청
	public	void	MsgClickLeftPage()
	{
		if( Time.time < clickDelayTerm )		return;
		clickDelayTerm = Time.time + 1.5f;

		sslProcess.I.Sound.Play_Sound(100,null,null);
		isFirst = false;
		
		if( 0 >= _SearchRankPos )	return;
		// Example: 7 would drop to -3, so it is set to 0; 25 becomes 15.
		if( 0 >= _SearchRankPos - 10 )		_SearchRankPos = 0;
		else								_SearchRankPos -= 10;

		NetSend_RankSearch();
	}
	
	private	void	NetSend_RankSearch()
	{
		List<long>		RankUserMID = new List<long>();
		
		// Requests the page at _SearchRankPos with 7; on success the MIDs of the rows now held in
		// DB_ArenaOtherRank are collected and their user data fetched before the list is rebuilt.
		// If that store is empty, no refresh happens.
		RM.GetRankNextPage(_SearchRankPos,7).RequestSuccess( (RM_Base rm) =>
		{
			foreach( KeyValuePair<long, object>	pair in DB_ArenaOtherRank.I )
			{
				RankUserMID.Add(((DB_ArenaRank.Row)pair.Value).MID);
			}
			
			
			if( RankUserMID.Count > 0 )
			{
				RM.GetUsers(RankUserMID.ToArray()).RequestSuccess( (RM_Base rm2) =>
				{
					// 마지막 정보를 담아둔다
					SetLastRandkAndCurrentPage();
					
					StartCoroutine(IEnumRefreshRankingOK());
				});
			}
			
		});
	}
	
	//======================================================
	// 등수표에 리스트 뿌려주기
	IEnumerator	IEnumRefreshRankingOK()
	{
		// The network loading lock is held for the whole rebuild and released only after
		// SetArenaRanking completes.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network));
		
		// 이전 리스트 제거
		SetMyRankingOK();
		// After a page click the top section is skipped, and SetArenaRanking resets this to 0
		// before numbering lower rows.
		viewRanker = 1;
		yield return StartCoroutine(SetArenaRanking());

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
		
	}
	
	private	void		SetMyRankingOK()
	{
		foreach( ctrlRanking_Item each in InstLowList )
		{
			// Destroy takes effect at the end of the frame, but the list is cleared at once, so
			// the rebuild starts from an empty InstLowList.
			UnityEngine.Object.Destroy(each.gameObject);
		}
		
		InstLowList.Clear();
		
	}
	
	//================================================
	// 팝업창 닫기
	public	void	MsgClickClose()
	{
		// Clears the top and other arena rank stores before hiding, then allows clicks everywhere
		// again.
		sslProcess.I.Sound.Play_Sound(101,null,null);
		
		DB_ArenaTopRank.I.Clear();
		DB_ArenaOtherRank.I.Clear();
		
		Hide();
		sslProcess.I.GetInput.SetClickAllowAll();

		return;
	}
	
	#endregion
}
