/*
 * Runs the automatic dungeon exploration loop. Update waits out remainTime and then clears quest
 * and achievement popups and checks card slots and Ki. From there it does one of three things:
 * runs the action on top of _autoAction, uses a potion, or stops and opens the shop. After each
 * tick, _eAutoState is set to Dice, which keeps Update idle until WalkEndEvent or another
 * AutoResume call sets it back to Exploration. _turnOnAuto is the on/off switch controlled by
 * AutoStart and AutoStop, while _isAuto only pauses and resumes inside an active session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;
using Dorvaria.Japan;

public class AutoExplorationManager : xMonoBehaviour
{
	/// <summary>
	/// Set by the first Awake only; later instances leave it unchanged.
	/// </summary>
	public static AutoExplorationManager I;
	private bool _isAuto;
	private bool _turnOnAuto;

    /// <summary>
    /// Actions that perform one exploration step. Only the top one runs, by Peek, so the same step
    /// repeats each tick until PopAutoAction removes it.
    /// </summary>
    private Stack<Action> _autoAction = new Stack<Action>();

	private float delayTime = 4f;
	
	/// <summary>
	/// Id of the notification dialog shown by AutoResume, remembered so the next exploration step
	/// can hide it.
	/// </summary>
	private Guid _guid = Guid.Empty;
	
	private eDungeonEvent dEvent;
	
	public enum eAutoExploration
	{
		None = 0,
		Dice,
		Exploration,
		Potion,
		Shop,
		
		Max
	}

	private enum eDungeonEvent
	{
		None = 0,
		Friend,
		LevelUp,
		Quest,
		StoryEnd,
		Encounter,
		
		Max
	}
	
	private eAutoExploration _eAutoState = eAutoExploration.None;
	public float remainTime;
	
	protected override void Awake( )
	{
		base.Awake( );
		if( I == null )
		{
			I = this;
		}				
	}
	
	public bool IsAuto 
	{
		get 
		{ 
			return _isAuto; 
		}
		set
		{
			_isAuto = value;
		}
	}
	
	public bool TurnOnAuto
	{
		get 
		{ 
			return _turnOnAuto;
		}
	}

	
	public eAutoExploration AutoState
	{
		set 
		{
			_eAutoState = value;
		}
	}
	

	/// <summary>
	/// The tick runs only while running, switched on and not in Dice. Countdown stops once
	/// remainTime reaches 1, so with delayTime 4 about 3 seconds pass between ticks, while
	/// AutoResume(false) sets 0 and fires on the next frame.
	/// </summary>
	private void Update( )
	{
		if(!_isAuto || _autoAction == null || !_turnOnAuto || _eAutoState == eAutoExploration.Dice ) 
		{
			return;
		}

		if( remainTime > 1f )
		{
			remainTime -= Time.deltaTime;
			return;
		}

		CheckDialog( );
		remainTime = delayTime;
				
		// Ends every tick in Dice, even if CheckDialog already ran a step, so no second step
		// starts before the walk ends.
		AutoExploration( eAutoExploration.Dice );
	}
	
	/// <summary>
	/// Quest and achievement popups are closed so exploration can go on, but an open story popup
	/// pauses the loop and skips the status check.
	/// </summary>
	private void CheckDialog( )
	{
		unitDQuestPopup questPopup = sslProcess.I.Layer.GetDialogAgent( ).FindType( SSL.eDialogInst.QuestPopup ) as unitDQuestPopup;
		
		if( questPopup != null )
		{
			questPopup.MsgClickCloseAllPopup( );
		}
	
		unitDAchievementComplete achievement = sslProcess.I.Layer.GetDialogAgent( ).FindType( SSL.eDialogInst.AchievementComplete ) as unitDAchievementComplete;
		
		if( achievement != null )
		{
			achievement.MsgClickCloseAllPopup( );
		}
		
		unitDStoryPopup storyPopup = sslProcess.I.Layer.GetDialogAgent( ).FindType( SSL.eDialogInst.StoryPopup ) as unitDStoryPopup;
		
		if( storyPopup != null )
		{
			AutoPause( );
			return;
		}
		
		CheckPlayerKiStatus( );
	}

	
	/// <summary>
	/// When cards are full, an item-use popup opens if slot-extend items remain; otherwise the
	/// extend popup opens and auto stops. Neither path explores. Low Ki leads to a potion.
	/// </summary>
	private void CheckPlayerKiStatus( )
	{
		CT_DungeonInfos.Row dInfo = CT_DungeonInfos.I [ DB_Dungeon.I.InDungeon.DungeonID ];
		
		// For example, 30 cards with a maximum of 30 counts as full.
		bool isMaxCard = ( DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value ) ? true  : false;
		
		if( isMaxCard )
		{
			if( SSLUtil.GetRestSlotExtendItemCount( ) > 0 )
			{
				sslProcess.I.Layer.GetDialogAgent( ).OpenItemUsePopup( );
			}
			else
			{
				sslProcess.I.Layer.GetDialogAgent( ).OpenCardSlotExtendPopup( null, string.Empty, string.Empty );
				AutoStop( );
			}
			
			return;
		}

		if( DB_Character.O.Ki.Value < dInfo.SpendKi )
		{
			AutoExploration( eAutoExploration.Potion );
			return;
		}
		
		AutoExploration( eAutoExploration.Exploration );
	}
	
	
	/// <summary>
	/// Records the chosen state before acting; Dice does nothing beyond that.
	/// </summary>
	private void AutoExploration( eAutoExploration state )
	{
		_eAutoState = state;
		
		switch( state )
		{
			case eAutoExploration.Exploration:
				// A step runs only if an action is stacked and QuestManager.CheckQuests returns
				// false.
				if(( _autoAction.Count > 0 ) && ( !QuestManager.I.CheckQuests( ) ))
				{
					sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent( );
					sslDialogUnit dialogUnit = agent.Find( _guid );
					
					if( dialogUnit != null )
					{
						dialogUnit.Hide( );
						_guid = Guid.Empty;
					}

					Action action = _autoAction.Peek( );
				
					if (action != null)
					{
						action();
					}
					
					// Blocks click input under KEY_EVENT while the step plays out.
					sslProcess.I.GetInput.SetClickAllow( false, sslInputManager.KEY_EVENT );
				}
				break;
			
			case eAutoExploration.Dice:
				break;
			case eAutoExploration.Potion:
				// Pausing first keeps Update from ticking during the asynchronous item request.
				AutoPause( );
				UsePotion( );
				break;
			case eAutoExploration.Shop:
				AutoStop( );
				StartCoroutine( OpenShopPopup( ) );
				break;
		}
	}
	
	/// <summary>
	/// Orders by IntValueType ascending. It returns 1 for equal values, so equal entries are never
	/// reported as the same.
	/// </summary>
	static int Compare( CT_ItemInfos.Row r1, CT_ItemInfos.Row r2 )
	{
		return r1.IntValueType >= r2.IntValueType ? 1 : -1;
	}

	/// <summary>
	/// Collects every potion row, sorts it with Compare, and uses the first one the player owns,
	/// falling back to the second. If none is found, it switches to Shop. The server request runs
	/// asynchronously, and its success handler plays a sound and shows an item-use notice.
	/// </summary>
	private void UsePotion( )
	{
		var list = new List<CT_ItemInfos.Row> ( );
		
		var points = CT_ItemInfos.I.GetEnumerator();
		
		while( points.MoveNext() )
		{
			var point = ( CT_ItemInfos.Row )points.Current.Value;
		
			if( point.MaterialType == Table.Enumerations.MaterialType.Potion )
			{
				list.Add( point );
			}
		}
		
		if( list.Count <= 0 )
		{
			list = null;
		}
	
		if( list == null ) 
		{
			AutoExploration( eAutoExploration.Shop );
			return;
		}

		list.Sort( Compare );
		
		RO_Item ro_item = null;
		
		ro_item = RO_Item.GetItemFromID( ( int )list[ 0 ].ItemlID );
					
		if( ro_item == null || ro_item.Count <= 0 )
		{
			ro_item = RO_Item.GetItemFromID( ( int )list[ 1 ].ItemlID );
			
			if( ro_item == null || ro_item.Count <= 0 )
			{
				AutoExploration( eAutoExploration.Shop );
				return;
			}
		}

		RM.UseItem( ro_item.Idx, 1 ).RequestSuccess ( ( RM_Base rm ) => 
		{
			sslProcess.I.Sound.Play_Sound( 218, null, null );
			
			CT_ItemInfos.Row itemInfo = CT_ItemInfos.I [ ro_item.ID ];
			
			if( itemInfo != null && itemInfo.MaterialType == Table.Enumerations.MaterialType.Potion )
			{
				int temp = 0;
				
				if( itemInfo.IntValueType == Table.Enumerations.SkillValueType.Per )
				{
					// For a percentage potion, the value is total Ki times IntValue times 0.01.
					// For example, 200 total Ki and IntValue 50 gives 100.
					temp = DB_Character.O.GetTotalKi() * ( itemInfo.IntValue * ( xXorInt )0.01 );
				}
				else if( itemInfo.IntValueType == Table.Enumerations.SkillValueType.Ab )
				{
					temp = ( int ) itemInfo.IntValue;
				}
				
				sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent( );
				agent.StartCoroutine( agent.Show( SSL.eDialogInst.AutoExploreNoti, (guid) =>
				{
					unitDAutoExploreNoti dialog = agent.Find(guid) as unitDAutoExploreNoti;
					dialog.StartCoroutine( dialog.SetAutoExploreNoti( unitDAutoExploreNoti.eNotiType.itemUse, itemInfo ) );
					
					// Called by name, so the method must keep the name CheckAchieve and stay on
					// this component.
					Invoke( "CheckAchieve", 2f );
		        }, true ) );
			}
		}, true );
	}		
	
	public void CheckAchieve( )
	{
		AchievementManager.I.CheckNotice( );
	}
	
	/// <summary>
	/// Locks dialogs with the data indicator and shows the shop. It then takes the last shown
	/// dialog as the shop and moves potion items to the top. Afterwards it unlocks and allows
	/// dialog clicks again.
	/// </summary>
	private IEnumerator OpenShopPopup( )
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent( ).LockDialog( SSL.eLoadingVis.Data, true ) );
			
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent( ).Show( SSL.eDialogInst.ShopPopup, null ) );
		
		Guid dialogID = sslProcess.I.Layer.GetDialogAgent( ).GetLastID( );
	
		unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent( ).Find( dialogID ) as unitDShopPopup;
	
		if( shopPopup != null )
		{
			yield return StartCoroutine( shopPopup.SetItemToTop( Table.Enumerations.ShopType.Potion ) );
		}	
			
		sslProcess.I.Layer.GetDialogAgent( ).UnLockDialog( SSL.eLoadingVis.Data );
		sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENTDIALOG );
		
		yield break;
	}
	
	/// <summary>
	/// Called when a dice walk ends. Plain, item and coin endings resume at once with no notice;
	/// the friend list ending waits the full delay and shows the notice. Any other ending leaves
	/// the loop idle in Dice.
	/// </summary>
	public void WalkEndEvent( Table.Enumerations.DiceEndType endEvent ) 
	{
		switch( endEvent )
		{
			case Table.Enumerations.DiceEndType.Default:
			case Table.Enumerations.DiceEndType.ItemAdd:
			case Table.Enumerations.DiceEndType.CollectCoin:
				AutoResume( false );
				break;
			case Table.Enumerations.DiceEndType.FriendList:
				AutoResume( true );
				break;
		}
	}
	
	private IEnumerator testcode( )
	{
		QuestManager.I.OpenQuestIngDialog( );
		yield return new WaitForSeconds( 5f );
		yield return null;
	}

	#region 오토 조작

	public void AutoPause( )
	{
		_isAuto = false;
		
		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		
		sslDialogUnit unit = agent.FindType( SSL.eDialogInst.AutoExploreNoti );
		if( unit != null )
		{
			unit.Hide( );
		}
	}			
	
	/// <summary>
	/// isVisible chooses between a full delay with a notice and an immediate tick. Either way, any
	/// existing notice is hidden first, so only one is shown.
	/// </summary>
	public void AutoResume( bool isVisible = true )
	{
		_isAuto = true;
		
		if( isVisible )
		{
			remainTime = delayTime;
		}
		else
		{
			remainTime = 0;
		}
		
		_eAutoState = eAutoExploration.Exploration;
		
		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		
		sslDialogUnit unit = agent.FindType( SSL.eDialogInst.AutoExploreNoti );

		if( unit != null )
		{
			unit.Hide( );
		}
		
		if( _turnOnAuto )
		{
			if( isVisible )
			{
				// The notice is shown only while auto is switched on; its id is kept in _guid.
				agent.StartCoroutine( agent.Show( SSL.eDialogInst.AutoExploreNoti, ( guid ) =>
				{	
					unitDAutoExploreNoti dialog = agent.Find(guid) as unitDAutoExploreNoti;
					_guid = guid;
					if( dialog != null)
					{
						dialog.StartCoroutine( dialog.SetAutoExploreNoti( unitDAutoExploreNoti.eNotiType.autoExplore, null ) );
					}
		        }, true ) );
			}
		}
	}
	
	public void AutoStop( )
	{
		_isAuto = false;
		_turnOnAuto = false;
		
		_autoAction.Clear( );
		
		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		
		sslDialogUnit unit = agent.FindType( SSL.eDialogInst.AutoExploreNoti );
		if( unit != null )
		{
			unit.Hide( );
		}
	}
	
	/// <summary>
	/// Toggles the mode. Switching on pushes the action unless it is already stacked and resumes at
	/// once; switching off clears the stack and re-allows all clicks.
	/// </summary>
	public void AutoStart( Action action )
	{
		if( !_turnOnAuto )
		{
			_turnOnAuto = true;
			
			if( !_autoAction.Contains( action ) )
			{
				_autoAction.Push( action );
			}
			
			AutoResume( false );
		}
		else
		{
			_turnOnAuto = false;
			AutoStop( );
			sslProcess.I.GetInput.SetClickAllowAll();
		}
	}

    public void SetAutoAction(Action action)
    {
		_autoAction.Push( action );
    }
    
    public void PopAutoAction( )
    {
		_autoAction.Pop( );
    }
    
    /// <summary>
    /// Auto keeps running only on the listed dungeon and battle related layouts; any other layout
    /// stops it and clears the action stack.
    /// </summary>
    public void CheckLayoutAutoExplore( SSL.eLayOutInst layoutInst )
    {
        switch( layoutInst )
        {
	        case SSL.eLayOutInst.Dungeon:
	        case SSL.eLayOutInst.BattleEncounter:
	        case SSL.eLayOutInst.BattleResult:
	        case SSL.eLayOutInst.Battle:
	        case SSL.eLayOutInst.Sale:
	        case SSL.eLayOutInst.BattleList:
	        case SSL.eLayOutInst.Deck:
	        case SSL.eLayOutInst.DailyDungeonEncounter:
	        case SSL.eLayOutInst.NewBattle:
	        	break;
	        default:
	       		 AutoStop( );	
	        	break;
        }
    }
	#endregion
}
