/*
 * Runs a two-actor turn-based battle as a state machine that outside code drives. Init builds the
 * player, the enemy and the turn order, then enters INIT. Each UpdateState call moves NONE, INIT,
 * READY and PLAY forward, and READY waits until Flag is set. Once in PLAY, each call either ends
 * the battle or shows the type and level advantage and tells the current actor to act. Turn picks
 * the acting actor by taking it modulo the actor count, so AddTurnCount makes the two actors
 * alternate. The Show methods pass actor events on to the layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL.Battle;
using Dorvaria.Japan;
using PRIRORA.Battle;

public class BattleManager : MonoBehaviour 
{	
	// // // // // // // // // // // // // // // // // // // // // // 
	// Enums
	// // // // // // // // // // // // // // // // // // // // // // 
	public enum BattleState
	{
		NONE = 0,
		INIT,
		READY,
		PLAY,
		FINISH,
		RAID_BOSS_DIE,
		RAID_PLAYER_DIE,
		EXIT,
		TIMEOUT,
	}
	
	
	// // // // // // // // // // // // // // // // // // // // // // 
	// Protected Attributes
	// // // // // // // // // // // // // // // // // // // // // // 
	protected List<BattleActor> listActor = new List<BattleActor>();
	/// <summary>
	/// Set to the number of actors whenever the actor list is rebuilt.
	/// </summary>
	protected int numOfActor;
	protected IBattleLayout battleLayout;

	protected BattleState state;

	//애니메이션 대기에 사용되는 시간.
	protected readonly float PLAYER_MMT_WAIT_TIME = 5f;
	/// <summary>
	/// Wait time passed to the layout's momentum display for enemy actors; every other actor gets
	/// the 5-second player value.
	/// </summary>
	protected readonly float ENEMY_MMT_WAIT_TIME = 2f;
	/// <summary>
	/// IsDraw turns true once Turn passes this value, so turn 41 is the first drawn turn.
	/// </summary>
	protected readonly int LAST_TURN = 40;


	// // // // // // // // // // // // // // // // // // // // // // 
	// Public Member Properties
	// // // // // // // // // // // // // // // // // // // // // // 
	public BattleActor Player { get; protected set; }
	public BattleActor Enemy { get; protected set; }
	
	public BattleActor CurActor 
	{
		get
		{
			if (null == this.listActor || this.listActor.Count == 0)
				return null;
			
			// With two actors, Turn 0 gives listActor[0] and Turn 3 gives listActor[1], so actors
			// alternate every turn.
			return this.listActor[this.Turn % this.listActor.Count];		
		}
	}
	
	
	
	// // // // // // // // // // // // // // // // // // // // // // 
	// Attributes
	// // // // // // // // // // // // // // // // // // // // // // 
	public bool	Flag {get;set;}
	public int	SelectedSkillIndex {get;set;}
	public int	Turn {get;protected set;}
	public bool IsPvP { get; protected set; }
	
	public BattleState State {get{return this.state;}}
	public bool IsDraw { get { return Turn > LAST_TURN; } }
	
	// // // // // // // // // // // // 
	// Methods
	// // // // // // // // // // // // 
	public virtual void Init(IBattleLayout layout)
	{
		// A null layout returns before anything is built, so the state stays NONE.
		if (null == layout)
			return;

		this.battleLayout = layout;
		
		// Player and Enemy must exist before SetActorList, which adds both references to the turn
		// order.
		this.SetPlayer();
		this.SetEnemy();
		this.SetActorList();
		
		this.SetState(BattleState.INIT);
	}

	public virtual void AddTurnCount()
	{
		// Turn moves on first so that UpdateState's PLAY step picks the next actor through
		// CurActor.
		this.Turn++;
		this.UpdateState();
	}

	public virtual void UpdateState()
	{
		switch(this.State)
		{
			case BattleState.NONE:
				// Init has not run yet, so UpdateState is tried again after 0.1 seconds until the
				// state leaves NONE.
				StartCoroutine(WaitInitiatedManager());
				break;
			case BattleState.INIT:
				this.SetState(BattleState.READY);
				break;
			case BattleState.READY:
				// READY holds until something outside sets Flag. Clearing it first means each set
				// of the flag allows only one move to PLAY.
				if(this.Flag)
				{
					this.Flag = false;
					this.SetState(BattleState.PLAY);
				}
				break;
			case BattleState.PLAY:
				// The battle ends when either side dies or once the draw turn is passed.
				if (!this.Enemy.isAlive || !this.Player.isAlive || IsDraw)
					this.SetState(BattleState.FINISH);
				else
				{
					this.ShowAdventige();
					this.UpdateBattleActor();
				}
				break;
			case BattleState.FINISH:
				break; 
		}
	}
	
	protected virtual void SetState(BattleState value)
	{
		// Setting the same state again does nothing. This stops PLAY from calling UpdateState
		// again when it is re-entered.
		if(this.state == value)
		{
			return;
		}
		this.state = value;
		
		switch(this.state)
		{
		case BattleState.INIT:
			break;
		case BattleState.READY:
			this.battleLayout.ShowBattleIntro(gameObject);
			break;
		case BattleState.PLAY:
			// Entering PLAY runs a first update at once, so the first actor acts without waiting
			// for another call.
			this.UpdateState();
			break;
		case BattleState.FINISH:
			
			// The stored result is a win only when the enemy is dead, so a draw or a dead player
			// counts as a loss.
			if (Enemy.isAlive)
				sslProcess.I.dataLocal.IsWinLose = false;
			else 
				sslProcess.I.dataLocal.IsWinLose = true;
			
			this.battleLayout.ShowBattleEnd(!Enemy.isAlive, string.Empty);
			break;
		}
	}

	protected virtual void SetPlayer()
	{
		// Builds the player from battle deck slot 0. With no deck, Player stays unset.
		var deck = RO_Deck.GetBattle(0);
		if (null == deck)
			return;

		var inventorys = deck.GetInventorys(0);

		FriendCommonData friendCommonData = null;
		InventoryData friendData = null;
		// When a mercenary friend is selected, its leader card becomes an extra InventoryData for
		// the player. Otherwise friendData is passed as null.
		if(null != RO_Mercenary.currMercenary)
		{
			friendCommonData = RO_Mercenary.currMercenary.GetFriendCommonData();
			if(null != friendCommonData)
			{
				friendData = new InventoryData(friendCommonData.FriendLeaderCardID , friendCommonData.FriendLeaderCardLv, friendCommonData.FriendLeaderCardRank, true, default(System.DateTime));
			}
		}
			
		this.Player = new BattleActor_Player(this, inventorys, friendData);
	}

	protected virtual void SetEnemy()
	{
		var data = this.battleLayout.GetBattleData();
		if (null == data)
			return;

		// The battle counts as PvP only when the battle data has a non-empty enemy player deck.
		// Otherwise a monster enemy is built.
		var isPvP = null != data.Deck_EnemyPlayer && data.Deck_EnemyPlayer.Count > 0;
		if (isPvP)
		{
			this.Enemy = new BattleActor_Enemy_User(this, data);
			this.IsPvP = true;
		}
		else
		{
			this.Enemy = new BattleActor_Enemy_Monster(this, data);
			this.IsPvP = false;
		}
	}

	protected virtual void SetActorList()
	{
		this.listActor.Clear();
		this.listActor.Add(this.Player);
		this.listActor.Add(this.Enemy);
		this.numOfActor = this.listActor.Count;
	}
	
	protected IEnumerator WaitInitiatedManager()
	{
		yield return new WaitForSeconds(0.1f);
		this.UpdateState();
	}

	/// <summary>
	/// Hands the turn to the actor chosen by Turn. An empty actor list ends the battle instead.
	/// </summary>
	protected void UpdateBattleActor()
	{
		var act = this.CurActor;
		if (null == act)
		{
			this.SetState(BattleState.FINISH);
			return;
		}
		act.UpdateState();
	}
	
	
	public void ShowMomentum(BattleActor actor)
	{
		// Any BattleActor_Enemy subclass gets the shorter enemy wait time.
		if (actor is BattleActor_Enemy)
		{
			battleLayout.ShowMomentum(actor, ENEMY_MMT_WAIT_TIME);
		}
		else
		{
			battleLayout.ShowMomentum(actor, PLAYER_MMT_WAIT_TIME);
		}
	}
	
	public void ShowAttack(BattleActor actor, int damage = 0)
	{
		this.battleLayout.ShowBattleView(actor, damage);
	}
		
	public void ShowBuffAndDebuff(BattleActor actor)
	{
		this.battleLayout.ShowBuff(actor);
	}

	public void UpdateSkillIcon(BattleActor actor)
	{
		// Uses the same layout call as ShowBuffAndDebuff.
		this.battleLayout.ShowBuff(actor);
	}

	protected void ShowAdventige()
	{
		// The target is the actor after the current one. With two actors, that is always the
		// opponent.
		var target = this.listActor[(this.Turn + 1) % this.listActor.Count];
		// The multipliers become signed percentages. For example, 1.25 becomes 125 minus 100,
		// which is 25, and 0.9 becomes -10.
		var typeAdv = Mathf.RoundToInt(BattleCalculator.GetAAA(CurActor.ActorHolyID, target.ActorHolyID) * 100f) - 100;
		var lvAdv = Mathf.RoundToInt(BattleCalculator.GetLvA(CurActor.Lv, target.Lv)* 100f) - 100;
		this.battleLayout.ShowAdventage(typeAdv, lvAdv);
	}
}
