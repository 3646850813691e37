/*
 * Keeps a queue of pending popups for the main lobby and dungeon layouts and shows them one at a
 * time. Entries come from CheckMainLobbyDialogs (reward, notice and banner state), from LateUpdate
 * on a level gain, and from other code through AddDialog. ExecuteDialog waits while the login
 * reward requests run, then hands off to the list method for the current layout. That method
 * removes one entry and shows its dialog, passing MsgCheckAndExecute or OnCloseLoginReward as the
 * close hook so the next pass runs when the dialog closes. ClearAll empties the queue and closes
 * open popups, and its beingPrevent flag blocks the Msg entry points meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL;
using Dorvaria.Japan;
using Table;
using static Table.Enumerations;
using Mosframe.Linq;
/**
* @sslSuddenDialogManager.cs
* @brief sslDialogManager 객체를 관리하고 Type별로 이벤트가 발생 되었을때 체크 및 처리하는 매니저 클래스
* @version [1.0.0.0]
* @date [2014-12-09]
*/


public class sslSuddenDialogManager : sslManager
{
	/// <summary>
	/// Quest row held only between NetSend_DungeonIn sending its request and the success callback,
	/// which reads its MoveAreaType and then sets it back to null.
	/// </summary>
	private CT_QuestInfos.Row							moveDungeonQuestInfosR;

	/// <summary>
	/// Pending popups in arrival order; lookups return the first match, but the execute methods
	/// choose the next popup by a fixed order of types, not by position in this list.
	/// </summary>
	private List<SuddenPopupData>						listSuddenPopupData						= new List<SuddenPopupData>();
	
	/// <summary>
	/// Raised while ClearAll runs, and settable by others through BeingPrevent; while true,
	/// MsgCheckAndExecute and both status entry points return at once, so no new popup pass starts
	/// during teardown.
	/// </summary>
	private bool										beingPrevent							= false;

	/// <summary>
	/// Cleared here only by ChangeLayout when the target is not Main; every other read and write
	/// goes through CheckedRefreshData.
	/// </summary>
	private bool										checkedRefreshData						= false;
	/// <summary>
	/// Gate for the expired-card notice: CheckExpiredCards shows it only while this is true and
	/// clears it when it does, so it appears once each time another caller sets it true.
	/// </summary>
	private bool										checkExpiredCard						= false;
	
	/// <summary>
	/// Static, so these flags are shared by every instance and survive DataDrop. TodayNoticBanner
	/// and TodayPopup keep the web banner and the popup notice from being queued more than once
	/// while the process runs; UserRewardRequesting is raised around the user reward calls the same
	/// way LoginRewardRequesting is around the daily reward calls.
	/// </summary>
	public static bool									LoginRewardRequesting					= false;
	public static bool									TodayNoticBanner						= false;
	public static bool									TodayPopup								= false;
	public static bool									UserRewardRequesting					= false;

	public bool											BeingPrevent
	{
		get
		{
			return beingPrevent;
		}
		set
		{
			beingPrevent = value;
		}
	}
	public bool											CheckedRefreshData
	{
		get
		{
			return checkedRefreshData;
		}
		set
		{
			checkedRefreshData = value;
		}
	}
	public bool											CheckExpiredCard
	{
		get
		{
			return checkExpiredCard;
		}
		set
		{
			checkExpiredCard = value;
		}
	}
	
	/// <summary>
	/// Only names the manager and marks it initialized; the queue and flags keep their field
	/// initial values.
	/// </summary>
	public override void	Init()
	{
		managerName										= "SuddenDialogManager";
		
		isInitialize									= true;
	}
	
	/// <summary>
	/// Only clears isInitializeData; the queue and the static flags are not reset here.
	/// </summary>
	public override void	DataDrop()
	{				
		isInitializeData								= false;
	}
	
	public override void	Shutdown()
	{		
		isInitialize									= false;
	}
	
	/// <summary>
	/// Runs every frame once both process ready flags are set, but acts only in Main or Dungeon
	/// while the current layout unit is an enabled layoutMain.
	/// </summary>
	private void LateUpdate()
	{
		if( !sslProcess.I.isInitReadyEnable || !sslProcess.I.isDataReadyEnable) return;
		eLayOutInst l = sslProcess.I.Layer.GetLayoutType();
		switch( l)
		{
		case eLayOutInst.Main:
		case eLayOutInst.Dungeon:
			layoutMain layoutMain = sslProcess.I.Layer.CurrentLayoutUnit as layoutMain;
			if( null == layoutMain || false == layoutMain.IsEnable) return;

			// Example: a stored level of 4 and a current level of 6 store 6 and queue a single
			// LevelUp entry, because the entry is added only when none is already queued.
			if( sslProcess.I.dataLocal.LvBeforeBattle < (int)DB_Character.O.Level.Value)
			{
				sslProcess.I.dataLocal.LvBeforeBattle = (int)DB_Character.O.Level.Value;
				//레벨업
				if( !ContainsSuddenDialog( eSuddenPopup.LevelUp))
					listSuddenPopupData.Add( new SuddenPopupData( eSuddenPopup.LevelUp));
			}
			break;
		}
	}

	/// <summary>
	/// Coroutine that empties the queue, then closes whichever of the web view, movie, level-up,
	/// achievement, quest and random reward dialogs exist. beingPrevent is raised first, so close
	/// callbacks fired by those dialogs cannot queue or start a pass, and it is lowered only after
	/// the last awaited Shutdown has finished.
	/// </summary>
	private IEnumerator ClearAll()
	{
		beingPrevent 									= true;
		listSuddenPopupData.Clear();
		
		unitDWebView dlgWebView							= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.WebView) as unitDWebView;
		unitDMovieAndroidPopup dlgMovie					= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.MovieAndroidPopup) as unitDMovieAndroidPopup;
		unitDLevelUp dlgLevelUp							= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.LevelUp) as unitDLevelUp;
		unitDAchievementComplete dlgAchieve				= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.AchievementComplete) as unitDAchievementComplete;
		unitDQuestPopup dlgQuest						= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.QuestPopup) as unitDQuestPopup;
		unitDRandReward dlgRandReward					= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.RandReward) as unitDRandReward;
		if( null != dlgWebView) dlgWebView.DisAppear();
		// The movie, level-up and random reward dialogs are shut down one after another, each
		// awaited before Hide; the achievement and quest popups are only hidden.
		if( null != dlgMovie)
		{
			yield return StartCoroutine( dlgMovie.Shutdown());
			dlgMovie.Hide();
			dlgMovie = null;
		}
		if( null != dlgLevelUp)
		{
			yield return StartCoroutine( dlgLevelUp.Shutdown());
			dlgLevelUp.Hide();
			dlgLevelUp = null;
		}
		if( null != dlgAchieve)
		{
			dlgAchieve.Hide();
			dlgAchieve = null;
		}
		if( null != dlgQuest)
		{
			dlgQuest.Hide();
			dlgQuest = null;
		}
		if( null != dlgRandReward)
		{
			yield return StartCoroutine( dlgRandReward.Shutdown());
			dlgRandReward.Hide();
			dlgRandReward = null;
		}

		beingPrevent									= false;
	}
	
	/// <summary>
	/// Adds lobby entries without showing anything. Each type is skipped if already queued; the two
	/// reward entries are added later from server callbacks, so they can arrive after this method
	/// has returned.
	/// </summary>
	private void CheckMainLobbyDialogs()
	{
		unitDQuestPopup dlgQuest						= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.QuestPopup) as unitDQuestPopup;

		// TodayPopup is set as soon as the entry is queued, so every later pass skips the notice
		// check.
		if( false == ContainsSuddenDialog( eSuddenPopup.PopupNotice) && false == TodayPopup && unitDNoticeDispaly.CheckPopupOpen())
		{
			listSuddenPopupData.Add( new SuddenPopupData( eSuddenPopup.PopupNotice)); 
			TodayPopup = true;
		}

		if( false == ContainsSuddenDialog( eSuddenPopup.DailyReward))
		{
			// When no row is returned, nothing is requested and no DailyReward entry is added.
			DB_LoginReward.Row login = DB_LoginReward.GetLoginReward();
            if (login != null)
            {
                if (login.IsResult)
                {
                    // The DailyReward entry is queued only after both server calls succeed;
                    // ExecuteDialog waits on this flag so the reward is not skipped, and a failed
                    // call clears it so the other popups still show.
                    LoginRewardRequesting = true;
                    // GetEventState is sent only from SetEvent's callback, so the state is read
                    // after the event has been set.
                    RM.SetEvent(login.Idx, 1).Request(delegate(RM_Base rm1)
					{
						// A non-zero result code stops the chain here and clears the flag without
						// queueing anything.
						if (rm1.Method.ResultCode != 0) { LoginRewardRequesting = false; return; }
						RM.GetEventState(login.Idx).Request(delegate(RM_Base rm2)
						{
							if (rm2.Method.ResultCode == 0)
								listSuddenPopupData.Add(new SuddenPopupData(eSuddenPopup.DailyReward));
							LoginRewardRequesting = false;
						});
					});
                }
                else if( ProjectManager.I.Test_LoginReward &&  login.IsResult == false)
                {
					RM.GetResultEventLog().RequestSuccess( delegate( RM_Base result) 
					{
						// Rows are filtered by EventIdx equal to the reward's Idx and their own
						// Idx values collected; with no match an empty array is still sent.
						long[] ids = DB_JoinEventLog.I.Values.Where( x => ((DB_JoinEventLog.Row)x).EventIdx == login.Idx).Select( idx => ((DB_JoinEventLog.Row)idx).Idx).ToArray();
						RM.DelEventLog( ids).RequestSuccess();
					});

					RM.GetRewardEventLog().RequestSuccess( delegate( RM_Base reward) 
					{
						long[] ids = DB_RewardEventLog.I.Values.Where( x => ((DB_RewardEventLog.Row)x).EventIdx == login.Idx).Select( idx => ((DB_RewardEventLog.Row)idx).Idx).ToArray();
						RM.DelEventLog( ids).RequestSuccess();
					});
                }
            }
		}
		if( false == ContainsSuddenDialog( eSuddenPopup.UserReward))
		{
			DB_UserReward.Row user_reward = DB_UserReward.GetUserReward();
            if (user_reward != null)
            {
                if (user_reward.IsResult)
                {
                    // Same two-step chain as the login reward but through RequestSuccess and with
                    // no result-code check; the entry is queued and the flag cleared in the
                    // innermost callback.
                    UserRewardRequesting = true;
                    RM.SetEvent(user_reward.Idx, 1).RequestSuccess(delegate(RM_Base rm1)
					{
						RM.GetEventState(user_reward.Idx).RequestSuccess(delegate(RM_Base rm2)
						{
							listSuddenPopupData.Add(new SuddenPopupData(eSuddenPopup.UserReward));
							UserRewardRequesting = false;
						});
					});
                }
                else if( ProjectManager.I.Test_LoginReward &&  user_reward.IsResult == false)
                {
					// Same test-only cleanup as for the login reward, keyed by this reward's Idx.
					RM.GetResultEventLog().RequestSuccess( delegate( RM_Base result) 
					{
						long[] ids = DB_JoinEventLog.I.Values.Where( x => ((DB_JoinEventLog.Row)x).EventIdx == user_reward.Idx).Select( idx => ((DB_JoinEventLog.Row)idx).Idx).ToArray();
						RM.DelEventLog( ids).RequestSuccess();
					});
					
					RM.GetRewardEventLog().RequestSuccess( delegate( RM_Base reward) 
					{
						long[] ids = DB_RewardEventLog.I.Values.Where( x => ((DB_RewardEventLog.Row)x).EventIdx == user_reward.Idx).Select( idx => ((DB_RewardEventLog.Row)idx).Idx).ToArray();
						RM.DelEventLog( ids).RequestSuccess();
					});
                }
            }
		}
		{
            // Queued at most once per session and once per day on this device, and only while a
            // web notice is there to show.
            if (false == TodayNoticBanner && false == LocalDataManager.I.IsOpenedTodayNoticeBanner() && null != DB_WebNotification.O)
			    listSuddenPopupData.Add( new SuddenPopupData( eSuddenPopup.WebBanner));
		}
	}
	
	private void CheckDungeonDialogs()
	{
	}
	
	/// <summary>
	/// Shows at most one lobby popup per call, in this order: popup notice, web banner, daily
	/// reward, user reward, level-up. Each branch removes its entry before showing, and the close
	/// hook of the shown popup starts the next pass. While the inventory popup is active, the pass
	/// returns and the queue is kept.
	/// </summary>
	private IEnumerator ExecuteMainLobbyDialogList()
	{
        // Unless the tutorial value is exactly 10, the whole queue is dropped, so entries gathered
        // before then are never shown.
        if (DB_Character.O.Tutorial.Value != 10)
		{
			listSuddenPopupData.Clear();
			yield break;
		}


		unitDInventoryPopup invenPopup					= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.InventoryPopup) as unitDInventoryPopup;
		if( null != invenPopup && invenPopup.IsActivation)
			yield break;

		if( ContainsSuddenDialog( eSuddenPopup.PopupNotice))
		{
			RemoveFromSuddenDialogList( eSuddenPopup.PopupNotice);
			sslProcess.I.Layer.GetDialogAgent().Noti.InitPopup( MsgCheckAndExecute);
		}
		else if( ContainsSuddenDialog( eSuddenPopup.WebBanner))
		{
			// Each branch locks the dialog agent with the data loading visual and unlocks it 0.25
			// s after starting its popup.
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Data, true));
			RemoveFromSuddenDialogList( eSuddenPopup.WebBanner);
            if (DB_WebNotification.O != null)
			{
				unitDWebView webView					= sslProcess.I.Layer.GetDialogAgent().GetWeb();
				if( webView != null)
					webView.Appear( DB_WebNotification.O.Content, true, delegate() 
                    {
						MsgCheckAndExecute();
					} , eWebviewType.Notice);
				// Set whenever a notice exists, even if no web view was found, so the banner is
				// not queued again.
				TodayNoticBanner = true;
			}
			yield return new WaitForSeconds( 0.25f);
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Data);
		}
		else if( ContainsSuddenDialog( eSuddenPopup.DailyReward))
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Data, true));
			RemoveFromSuddenDialogList( eSuddenPopup.DailyReward);
			
			// 이벤트 보상창 오픈
			StartCoroutine( LoginReward());
			yield return new WaitForSeconds( 0.25f);
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Data);
		}
		else if( ContainsSuddenDialog( eSuddenPopup.UserReward))
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Data, true));
			RemoveFromSuddenDialogList( eSuddenPopup.UserReward);
			
			// 유저 보상 창 오픈
			StartCoroutine( UserReward());
			yield return new WaitForSeconds( 0.25f);
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Data);
		}
		else if( ContainsSuddenDialog( eSuddenPopup.LevelUp))
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Data, true));
			RemoveFromSuddenDialogList( eSuddenPopup.LevelUp);
			
			// Awaited; the layout receives this object and the method name MsgCheckAndExecute as a
			// string to call when the popup closes.
			yield return StartCoroutine( ShowLevelUp( this.gameObject, "MsgCheckAndExecute"));
			yield return new WaitForSeconds( 0.25f);
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Data);
		}
		yield return null;
	}
	
	/// <summary>
	/// Handles a DungeonReward entry before a ChangeLayoutInst entry. The reward entry is removed
	/// and the random reward popup shown; a ChangeLayoutInst entry clears the whole queue and moves
	/// to the layout for the current landmark's dungeon type. A dungeon type not listed leaves the
	/// queue cleared with no layout change.
	/// </summary>
	private IEnumerator ExecuteDungeonDialogList()
	{
        if (null == listSuddenPopupData || 0 >= listSuddenPopupData.Count)
			yield break;

		unitDInventoryPopup invenPopup					= sslProcess.I.Layer.GetDialogAgent().FindType( eDialogInst.InventoryPopup) as unitDInventoryPopup;
		if( null != invenPopup && invenPopup.IsActivation)
			yield break;

		if( ContainsSuddenDialog( eSuddenPopup.DungeonReward))
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Data, true));
			RemoveFromSuddenDialogList( eSuddenPopup.DungeonReward);
			
			//던전 랜덤 보상 팝업
			yield return StartCoroutine( ShowRandomReward( this.gameObject, "MsgCheckAndExecute"));
			yield return new WaitForSeconds( 0.25f);
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Data);
			yield break;
		}
		else if( ContainsSuddenDialog( eSuddenPopup.ChangeLayoutInst))
		{
			listSuddenPopupData.Clear();

			switch( sslProcess.I.dataLocal.current_LandMark.DungeonType)
			{
			case DungeonType.Dungeon:
				switch( sslProcess.I.dataLocal.current_LandMark.LandMarkID.Value)
				{
				// Landmark IDs 6, 7 and 8 switch to HighDungeon at once; any other ordinary
				// dungeon refreshes the dungeon list first and changes to Adventure in its
				// callback.
				case 6:
				case 7:
				case 8:
					sslProcess.I.Layer.Change( eLayOutInst.HighDungeon);
					break;
				default:
					RM.GetDungeonList().RequestSuccess( delegate(RM_Base rm) {
						sslProcess.I.Layer.Change( eLayOutInst.Adventure);
					});
					break;
				}
				yield break;
			case DungeonType.DayDungeon:
				RM.GetDungeonList().RequestSuccess( delegate(RM_Base rm) {
					sslProcess.I.Layer.Change( eLayOutInst.DailyDungeon);
				});
				yield break;
			case DungeonType.Event:
				RM.GetDungeonList().RequestSuccess( delegate(RM_Base rm) {
					sslProcess.I.Layer.Change( eLayOutInst.EventDungeonList);
				});
				yield break;
			// Guerrilla and outpost dungeons chain event state, dungeon list and the named event
			// list requests, and change layout only in the innermost callback.
			case DungeonType.Guerrilla:
				DB_GuerillaDungeon.Row guerilla = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
                RM.GetEventState(guerilla.Idx).RequestSuccess(delegate(RM_Base rm2)
				{
                    RM.GetDungeonList().RequestSuccess(delegate(RM_Base rm3) {
						RM.GetEventList("GuerillaDungeon").RequestSuccess( delegate(RM_Base rm) {
							sslProcess.I.Layer.Change( eLayOutInst.GuerillaLobby);
						});
					});
				});
				yield break;
			case DungeonType.OutpostDungeon:
				DB_OutpostDungeon.Row outpostDungeon = DB_OutpostDungeon.I.GetOutpostDungeonData( (int)sslProcess.I.dataLocal.current_LandMark.LandMarkID);
                RM.GetEventState(outpostDungeon.Idx).RequestSuccess(delegate(RM_Base rm2)
				{
                    RM.GetDungeonList().RequestSuccess(delegate(RM_Base rm3) {
						RM.GetEventList("OutpostDungeon").RequestSuccess( delegate(RM_Base rm) {
							sslProcess.I.Layer.Change( eLayOutInst.OutpostDungeonLobby);
						});
					});
				});
				yield break;
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Main only: refreshes entries, drops any queued LevelUp entry so this pass never shows
	/// level-up, then starts an execute pass.
	/// </summary>
	private void CheckAndExecuteByMainStatus()
	{
		if( eLayOutInst.Main != sslProcess.I.Layer.GetLayoutType()) return;

		CheckDialog();
		if( ContainsSuddenDialog( eSuddenPopup.LevelUp))
		{
			RemoveFromSuddenDialogList( eSuddenPopup.LevelUp);
		}
		StartCoroutine( ExecuteDialog());
	}
	
	/// <summary>
	/// Starts a pass only if the dungeon layout is Idle, IntroEnd, DiceEndEventEnd or EncounterEnd;
	/// in any other state, or with no layoutDungeon, nothing happens and nothing here retries.
	/// </summary>
	private void CheckAndExecuteByDungeonStatus()
	{
		layoutDungeon l								= sslProcess.I.Layer.CurrentLayoutUnit as layoutDungeon;
		if( null == l) return;
		if( layoutDungeon.ExplorationState.Idle != l.GetState()
			&& layoutDungeon.ExplorationState.IntroEnd != l.GetState()
			&& layoutDungeon.ExplorationState.DiceEndEventEnd != l.GetState()
			&& layoutDungeon.ExplorationState.EncounterEnd != l.GetState())
			return;
		
		CheckDialog();
		StartCoroutine( ExecuteDialog());
	}
	
	/// <summary>
	/// In Main the movie plays through layoutMain and retAction is handed on; outside Main ClearAll
	/// runs instead, and retAction is not called here.
	/// </summary>
	private IEnumerator ShowMovie( System.Action retAction)
	{
		if( eLayOutInst.Main == sslProcess.I.Layer.GetLayoutType())
		{
			layoutMain layout						= sslProcess.I.Layer.CurrentLayoutUnit as layoutMain;
			if( null != layout)
			{
				yield return StartCoroutine( layout.ShowMovie( retAction));
			}
		}
		else
            yield return StartCoroutine(ClearAll());
	}
	
	/// <summary>
	/// Hands caller and the close method name to the level-up display of the current Main or
	/// Dungeon layout; any other layout clears all popups instead.
	/// </summary>
	private IEnumerator ShowLevelUp( GameObject caller, string closeTimeFunc)
	{
		eLayOutInst currLayOutInst = sslProcess.I.Layer.GetLayoutType();
		if( eLayOutInst.Main == currLayOutInst)
		{
			layoutMain layout						= sslProcess.I.Layer.CurrentLayoutUnit as layoutMain;
			if( null != layout)
			{
				yield return StartCoroutine( layout.ShowLevelUp( caller, closeTimeFunc));
			}
		}
		else if( eLayOutInst.Dungeon == currLayOutInst)
		{
			layoutDungeon layout					= sslProcess.I.Layer.CurrentLayoutUnit as layoutDungeon;
			if( null != layout)
			{
				yield return StartCoroutine( layout.ShowLevelUp( caller, closeTimeFunc));
			}
		}
		else
			yield return StartCoroutine( ClearAll());
	}
	
	/// <summary>
	/// Only the dungeon layout shows the random reward; in any other layout ClearAll runs.
	/// </summary>
	private IEnumerator ShowRandomReward( GameObject caller, string closeTimeFunc)
	{
		if( eLayOutInst.Dungeon == sslProcess.I.Layer.GetLayoutType())
		{
			layoutDungeon layout						= sslProcess.I.Layer.CurrentLayoutUnit as layoutDungeon;
			if( null != layout)
			{
				yield return StartCoroutine( layout.ShowRandomReward( caller, closeTimeFunc));
			}
		}
		else
			yield return StartCoroutine( ClearAll());
	}
	
	/// <summary>
	/// A miss is detected by a returned popupType of None; id 0 matches any entry of the type.
	/// </summary>
	private bool ContainsSuddenDialog( eSuddenPopup type, int id = 0)
	{
		if( eSuddenPopup.None == GetSuddenDialogData( type, id).popupType)
			return false;
		return true;
	}
	
	/// <summary>
	/// Removes the first entry matching both type and targetID, then calls itself while
	/// ContainsSuddenDialog still reports a match, so duplicates go one per call.
	/// </summary>
	private void RemoveFromSuddenDialogList( eSuddenPopup type, int targetID = 0)
	{
		int idx											= -1;

		for( int n = 0; n < listSuddenPopupData.Count; n++)
		{
			var data									= listSuddenPopupData[n];

			if( data.popupType == type && data.valueID == targetID)
			{
				idx										= n;
				break;
			}
		}
		if( -1 != idx)
		{
			listSuddenPopupData.RemoveAt( idx);
		}

		if( ContainsSuddenDialog( type, targetID))
		{
			RemoveFromSuddenDialogList( type, targetID);
		}
	}
	
	/// <summary>
	/// Linear scan in list order returning the first match; with id 0 only the type is compared,
	/// otherwise type and valueID must both match. A null or empty list and a miss both yield new
	/// SuddenPopupData().
	/// </summary>
	private SuddenPopupData GetSuddenDialogData( eSuddenPopup type, int id = 0)
	{
        if (null == listSuddenPopupData || 0 >= listSuddenPopupData.Count)
			return new SuddenPopupData();
		
		foreach( var data in listSuddenPopupData)
		{
			if( 0 == id)
			{
				if( data.popupType == type)
				{
					return data;
				}
			}
			else
			{
				if( data.popupType == type && data.valueID == id)
				{
					return data;
				}
			}
		}
		return new SuddenPopupData();
	}
	
	/// <summary>
	/// Waits 0.25 s of scaled time; MsgCheckAndExecuteByStatus then checks beingPrevent again, so a
	/// ClearAll started during the wait still blocks the pass.
	/// </summary>
	private IEnumerator CheckAndExecuteByStatus_Delay()
	{
		yield return new WaitForSeconds( 0.25f);
		MsgCheckAndExecuteByStatus();
	}
	
	
	/// <summary>
	/// Maps a quest's move-area type to the layout it leads to. Some areas share one: Dungeon and
	/// DailyDungeon give Dungeon, DungeonList and Worldmap give Adventure. All, Quest, Option,
	/// AllMenu, Inventory and unlisted values give None.
	/// </summary>
	private eLayOutInst ConverToLayoutType( MoveAreaType areaType)
	{
		switch( areaType)
		{
		case MoveAreaType.All: break;
		case MoveAreaType.Dungeon: return eLayOutInst.Dungeon;
		case MoveAreaType.DungeonList: return eLayOutInst.Adventure;
		case MoveAreaType.Worldmap: return eLayOutInst.Adventure;
		case MoveAreaType.Arena: return eLayOutInst.Arena;
		case MoveAreaType.Outpost: return eLayOutInst.OutPost;
		case MoveAreaType.DailyDungeon: return eLayOutInst.Dungeon;
		case MoveAreaType.Persona : return eLayOutInst.Information;
		case MoveAreaType.FriendList : return eLayOutInst.Friends;
		case MoveAreaType.BattleList : return eLayOutInst.BattleList;
		case MoveAreaType.DeckInfo : return eLayOutInst.Deck;
		case MoveAreaType.Enchant : return eLayOutInst.Enchant;
		case MoveAreaType.Evolution : return eLayOutInst.Evolution;
		case MoveAreaType.Quest : return eLayOutInst.None;
		case MoveAreaType.CardSell : return eLayOutInst.Sale;
		case MoveAreaType.Summon : return eLayOutInst.Gacha;
		case MoveAreaType.Achievement : return eLayOutInst.Achievement;
		case MoveAreaType.Collection : return eLayOutInst.Collection;
		case MoveAreaType.Post : return eLayOutInst.Messenger;
		case MoveAreaType.Shop : return eLayOutInst.Shop;
		case MoveAreaType.Option : return eLayOutInst.None;
		case MoveAreaType.AllMenu : return eLayOutInst.None;
		case MoveAreaType.Inventory : return eLayOutInst.None;
		default : break;
		}
		return eLayOutInst.None;
	}
	
	/// <summary>
	/// No duplicate check; a pass consumes one entry of a type, so a second copy stays for a later
	/// pass.
	/// </summary>
	public void AddDialog( SuddenPopupData data)
	{
		listSuddenPopupData.Add( data);
	}
	
	/// <summary>
	/// Removes only the first entry that List equality treats as equal to data.
	/// </summary>
	public void RemoveDialog( SuddenPopupData data)
	{
		if( listSuddenPopupData.Contains( data))
		{
			listSuddenPopupData.Remove( data);
		}
	}
	
	/// <summary>
	/// CheckDungeonDialogs adds nothing, so in a dungeon only entries added by other methods are
	/// shown.
	/// </summary>
	public void CheckDialog()
	{
		eLayOutInst currLayOutInst = sslProcess.I.Layer.GetLayoutType();
		if( eLayOutInst.Main == currLayOutInst)
		{
			CheckMainLobbyDialogs();
		}
		else if( eLayOutInst.Dungeon == currLayOutInst)
		{
			CheckDungeonDialogs();
		}
	}
	
	/// <summary>
	/// Waits one frame at a time until the login reward chain finishes, then reads the layout only
	/// after the wait, so a layout change during it is respected.
	/// </summary>
	public IEnumerator ExecuteDialog()
	{
		while( LoginRewardRequesting)
			yield return new WaitForEndOfFrame();

		eLayOutInst currLayOutInst = sslProcess.I.Layer.GetLayoutType();
		if( eLayOutInst.Main == currLayOutInst)
		{
			yield return StartCoroutine( ExecuteMainLobbyDialogList());
		}
		else if( eLayOutInst.Dungeon == currLayOutInst)
		{
			yield return StartCoroutine( ExecuteDungeonDialogList());
		}
	}
	
	/// <summary>
	/// targetLayout only decides whether checkedRefreshData is reset; every layout change starts
	/// ClearAll.
	/// </summary>
	public void ChangeLayout( eLayOutInst targetLayout)
	{
		if( checkedRefreshData && targetLayout != eLayOutInst.Main) checkedRefreshData = false;
        StartCoroutine(ClearAll());
	}
	
	/// <summary>
	/// Shows the expired-card notice only while the queue is empty and checkExpiredCard is set, so
	/// it never competes with a queued popup. With no expired cards the flag stays set and the
	/// check repeats on later calls.
	/// </summary>
	public void CheckExpiredCards() 
	{
		if( null != listSuddenPopupData && 0 >= listSuddenPopupData.Count && checkExpiredCard)
		{
			if( 0 < SSLUtil.GetExpiredCardsInventoryData().Count)
			{
				checkExpiredCard = false;
				StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog( Localization.Get( "sslSuddenDialogManager000"), Localization.Get( "common0"), null, Localization.Get( "sslSuddenDialogManager001"), eNpcPopupT.NpcPopup_Kami));
			}
		}
	}
	
	/// <summary>
	/// After SetEvent succeeds, DailyReward is queued but not shown; it shows on the next lobby
	/// execute pass, and AchievementManager is asked to refresh its notice.
	/// </summary>
	public void NetSend_LoginReward( DB_LoginReward.Row LoginReward)
	{
		StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Network, true));
		
		RM.SetEvent( LoginReward.Idx, 0).RequestSuccess( delegate(RM_Base rm) 
		{
			listSuddenPopupData.Add( new SuddenPopupData( eSuddenPopup.DailyReward));
			AchievementManager.I.CheckNotice();
		});
	}
	#region LoginReward
	/// <summary>
	/// Camera input and the data lock are both undone in OnLoginReward, so they last only until the
	/// popup has been created.
	/// </summary>
	public IEnumerator LoginReward()
	{
		sslProcess.I.SetCameraInputState( false);
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Data, true));
		//다이얼 로그
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( eDialogInst.LoginRewardPopup, OnLoginReward, true));
	}

	/// <summary>
	/// Show callback; the found dialog is used without a null check, so dialogId must name a
	/// unitDLoginRewardPopup. The popup is given this object and the name OnCloseLoginReward to
	/// call on close.
	/// </summary>
	public void OnLoginReward( System.Guid dialogId)
	{
		unitDLoginRewardPopup obj = sslProcess.I.Layer.GetDialogAgent().Find( dialogId) as unitDLoginRewardPopup;
		obj.IsTop = true;
		obj.GotoTop();
        obj.SetLoginReward(this.gameObject, "OnCloseLoginReward");

		sslProcess.I.SetCameraInputState( true);
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Data);
	}

	/// <summary>
	/// Close hook for both reward popups: gathers entries again and starts a pass, so the next
	/// queued popup shows. Unlike MsgCheckAndExecute it does not check beingPrevent.
	/// </summary>
	public void OnCloseLoginReward()
    {
        CheckDialog();
        StartCoroutine( ExecuteDialog());
	}
	#endregion
	#region UserReward
	/// <summary>
	/// Same camera and lock sequence as LoginReward, with the setup inline and OnCloseLoginReward
	/// passed as a delegate.
	/// </summary>
	public IEnumerator UserReward()
	{
		sslProcess.I.SetCameraInputState( false);
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( eLoadingVis.Data, true));
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( eDialogInst.UserReward, delegate(System.Guid guid)
		{
			unitDUserReward obj = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDUserReward;
			obj.IsTop = true;
			obj.GotoTop();
			obj.SetUserReward(this.OnCloseLoginReward);
			
			sslProcess.I.SetCameraInputState( true);
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Data);
		}, true));
	}
	#endregion

	/// <summary>
	/// Does nothing unless the quest row, the current landmark and the current dungeon all exist.
	/// </summary>
	public void NetSend_DungeonIn( CT_QuestInfos.Row targetDungeonQuestInfosR)
	{
		if( null != targetDungeonQuestInfosR && null != sslProcess.I.dataLocal.current_LandMark && null != sslProcess.I.dataLocal.current_Dungeon)
		{
			moveDungeonQuestInfosR						= targetDungeonQuestInfosR;
            RM.InGeneralDungeon(sslProcess.I.dataLocal.current_Dungeon.DungeonID).RequestSuccess(delegate(RM_Base rm) 
			{
				sslProcess.I.dataLocal.AdventureIntroSkip = false;
				
				sslProcess.I.dataLocal.IsClear				= false;
				sslProcess.I.dataLocal.IsOut				= false;
				sslProcess.I.dataLocal.IsWinLose			= false;
				sslProcess.I.dataLocal.IsReturnStage		= false;
				sslProcess.I.dataLocal.ReturnStage			= eLayOutInst.None;
				// Already in the layout the quest's move area maps to: re-initialize the current
				// dungeon, clear popups and allow all clicks. Otherwise the layout changes to
				// Dungeon.
				if( sslProcess.I.Layer.GetLayoutType() == ConverToLayoutType( (MoveAreaType)moveDungeonQuestInfosR.MoveAreaType))
				{
					layoutDungeon l							= sslProcess.I.Layer.CurrentLayoutUnit as layoutDungeon;
					if( null != l)
					{
						// Lowered before ClearAll starts, which raises it again until its teardown
						// finishes.
						sslProcess.I.SuddenDialog.BeingPrevent = false;
						StartCoroutine( l.ReInitialize());
						StartCoroutine( ClearAll());
						sslProcess.I.GetInput.SetClickAllowAll();
					}
				}
				else
				{
					sslProcess.I.SuddenDialog.BeingPrevent = false;
					sslProcess.I.Layer.Change( eLayOutInst.Dungeon);
				}
				moveDungeonQuestInfosR						= null;
			});
		}
	}
	
	/// <summary>
	/// In Main the layout is told the movie ended and a status pass is scheduled 0.25 s later;
	/// elsewhere all popups are cleared. The expired-card check runs in both cases but shows only
	/// if the queue is empty at that moment.
	/// </summary>
	public void MsgEndOfMainLobbyMovie()
	{
		if( eLayOutInst.Main == sslProcess.I.Layer.GetLayoutType())
		{
			layoutMain layout						= sslProcess.I.Layer.CurrentLayoutUnit as layoutMain;
			if( null != layout)
			{
				layout.MsgEndOfMainLobbyMovie();
			}
			MsgCheckAndExecuteByStatus_Delay();
		}
		else
            StartCoroutine(ClearAll());

		CheckExpiredCards();
	}
	
	/// <summary>
	/// Close hook passed to shown dialogs. In Main the expired-card check runs before entries are
	/// gathered, so with an empty queue the notice can show ahead of newly found popups.
	/// </summary>
	public void MsgCheckAndExecute()
	{
		if( beingPrevent) return;
		eLayOutInst currLayOutInst = sslProcess.I.Layer.GetLayoutType();
		if( eLayOutInst.Main == currLayOutInst || eLayOutInst.Dungeon == currLayOutInst)
		{
			if( eLayOutInst.Main == currLayOutInst)
				CheckExpiredCards();
			CheckDialog();
			StartCoroutine( ExecuteDialog());
		}
	}
	
	public void MsgCheckAndExecuteByStatus_Delay()
	{
		if( beingPrevent) return;
		StartCoroutine( CheckAndExecuteByStatus_Delay());
	}
	
	/// <summary>
	/// Routes to the Main or Dungeon status checks, which add their own conditions before starting
	/// a pass.
	/// </summary>
	public void MsgCheckAndExecuteByStatus()
	{
		if( beingPrevent) return;
		eLayOutInst currLayOutInst = sslProcess.I.Layer.GetLayoutType();
		if( eLayOutInst.Main == currLayOutInst)
		{
			CheckAndExecuteByMainStatus();
		}
		else if( eLayOutInst.Dungeon == currLayOutInst)
		{
			CheckAndExecuteByDungeonStatus();
		}
	}

	/// <summary>
	/// Only in Dungeon with a ChangeLayoutInst entry queued: ClearAll removes that entry, so no
	/// pass performs the layout change.
	/// </summary>
	public void MsgRunShortCutReported()
	{
		if( sslProcess.I.Layer.GetLayoutType() != eLayOutInst.Dungeon) return;
		if( !ContainsSuddenDialog( eSuddenPopup.ChangeLayoutInst)) return;
		StartCoroutine( ClearAll());
	}
}
