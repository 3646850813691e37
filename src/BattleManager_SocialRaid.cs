/*
 * Runs a shared raid against a boss whose HP the server keeps. The boss acts first. AddTurnCount
 * reports the damage dealt since the last sync to the server instead of calling UpdateState. The
 * server's boss HP in the reply is applied back as other members' support attack, which can damage
 * the boss or revive it. Death and timeout go through the extra states RAID_BOSS_DIE,
 * RAID_PLAYER_DIE, EXIT and TIMEOUT. Once the state is FINISH, a coroutine checks the remaining
 * raid time each second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SSL.Battle;
using Dorvaria.Japan;
using System;
using Mosframe;


public class BattleManager_SocialRaid : BattleManager
{
	/// <summary>
	/// Raid members, including the local player, sorted by Damage from highest to lowest after each
	/// refresh.
	/// </summary>
	public List<RO_RaidMember> SupportMembers = new List<RO_RaidMember>();

	/// <summary>
	/// Boss HP at the last server sync. Current HP is subtracted from it to get the damage to
	/// report.
	/// </summary>
	private int preBossHp;
	/// <summary>
	/// Boss HP from the last server reply, clamped to the boss's MaxHp.
	/// </summary>
	private int serverBossHp;
	/// <summary>
	/// Used to give a bonus attack on every third attack count and raised by each Retry.
	/// </summary>
	private int attackCount;

	// 보너스어택 한번만 할거니까 true면 if문 들어가서 보너스어택 실행 후 false로 설정
	private bool bonusAttackFlag = true;

	/// <summary>
	/// When true, entering PLAY does not run UpdateState on its own.
	/// </summary>
	private bool isLockedUpdate;

	public readonly int BASE_HOLY_ATTACK_DAMAGE = 10000;
	public readonly float RAID_SKILL_ATTACK_RATE = 2f;

	// 홀리어택, 시즌스트라이크 발동 타이밍, 보너스어택 발동 타이밍
	private readonly int HOLY_ATTACK_TURN = 10;
	private readonly int HOLY_ATTACK_MEMBERS = 5;
	private readonly int SKILL_ATTACK_TURN = 6;
	private readonly int BONUS_ATTACK_COUNT = 3;
	
	/// <summary>
	/// Seconds that pass after the player's death before the boss HP is synced again.
	/// </summary>
	private readonly float SYNC_TIME = 20f;


	public TimeSpan RestTime
	{
		get 
		{
			// Casting to object makes this a reference null check that skips any overloaded
			// equality operator.
			if ((object)RaidStaticData.CurRaidData == null)
			{
				return new TimeSpan(0);
			}
			else
			{
				// This becomes negative once the raid's end time is past the server time.
				return RaidStaticData.CurRaidData._EndTime.ToLocalTime() - DB_Result.I.ServerTime.ToLocalTime();
			}
		}
	}

	public bool IsFirstContect
	{
		get { return sslProcess.I.dataSingle.RaidFirstContect; }
		set { sslProcess.I.dataSingle.RaidFirstContect = value; }
	}

	public override void Init(IBattleLayout layout)
	{
		base.Init(layout);

		if (Enemy != null)
		{
			// The boss's HP at start is the baseline for the first damage report.
			this.preBossHp = (int)Enemy.CurHp;
		}

		SetRaidMember(RaidStaticData.GetMemberList());

		StartCoroutine(CheckRestTime());

		// Overrides the EnterCount that SetRaidMember stored, adding one. A player with 2 entries
		// gets 3, and a player with no entry gets 1.
		if (RaidStaticData.GetMemberList().Find(x => x.MID == DB_Account.I.MID) != null)
		{
			this.attackCount = RaidStaticData.GetMemberList().Find(x => x.MID == DB_Account.I.MID).EnterCount + 1;
		}
		else
		{
			this.attackCount = 1;
		}
	}
	
	IEnumerator CheckRestTime()
	{
		// Runs until TIMEOUT and checks time only while in FINISH, so an ended battle still times
		// out when the raid closes.
		while (this.State != BattleState.TIMEOUT)
		{
			if (this.State == BattleState.FINISH)
			{
				if (RestTime.TotalSeconds <= 0)
					this.SetState(BattleState.TIMEOUT);
			}
			
			yield return new WaitForSeconds(1);
		}
	}


	public override void AddTurnCount()
	{
		this.Turn++;

		// Reports damage to the server. The reply path decides what happens next, and this call
		// does not advance the state.
		SyncBossHp();
	}

	public override void UpdateState()
	{
		switch(this.State) {
		case BattleState.NONE:
			StartCoroutine(WaitInitiatedManager());
			break;
		case BattleState.INIT:
			this.SetState(BattleState.READY);
			break;
		case BattleState.READY:
			if(this.Flag)
			{
				this.Flag = false;
				this.SetState(BattleState.PLAY);
			}
			break;
		case BattleState.PLAY:
			// Raid time is checked before deaths, so an expired raid times out even if the boss
			// just died.
			if (RestTime.TotalSeconds <= 0)
				this.SetState(BattleState.TIMEOUT);
			else if (!this.Enemy.isAlive)
				this.SetState(BattleState.RAID_BOSS_DIE);
			else if (!this.Player.isAlive)
				this.SetState(BattleState.RAID_PLAYER_DIE);
			else
			{
				this.ShowAdventige();
				this.UpdateBattleActor();
			}
			break;
		case BattleState.RAID_BOSS_DIE:
				// The sync started on entering RAID_BOSS_DIE can heal the boss back up, and then
				// play resumes.
				if (!Enemy.isAlive)
					this.SetState(BattleState.FINISH);
				else
					this.SetState(BattleState.PLAY);
			break;
		case BattleState.RAID_PLAYER_DIE:
			this.SetState(BattleState.FINISH);
			break; 
		case BattleState.FINISH:
				// The coroutine is started by name so that Retry can stop it by name.
				if (!Enemy.isAlive)
					SyncBossHp();
				else
					StartCoroutine("SupportAttackAfterPlayerDie");
			break;
		case BattleState.EXIT:
			// EXIT ends the raid only when the boss is dead. Otherwise the call does nothing.
			if (!Enemy.isAlive)
			{
				this.EndRaid();
			}
			break;
		}
	}

	IEnumerator SupportAttackAfterPlayerDie()
	{
		// While this wait runs, the lock is off. Afterwards it is set, so later PLAY entries do
		// not update on their own.
		this.isLockedUpdate = false;
		
		yield return new WaitForSeconds(SYNC_TIME);
		this.isLockedUpdate = true;
		this.SyncBossHp();
	}

	public void Retry()
	{
		// Retry only works after the battle is finished.
		if (State != BattleState.FINISH)
			return;

		var player = this.Player as BattleActor_Player_Raid;
		var enemy = this.Enemy as BattleActor_Enemy_RaidBoss;
		if (null != player && null != enemy)
		{
			this.StopCoroutine("SupportAttackAfterPlayerDie");
			this.attackCount++;
			// 턴 짝수면 홀 : 보스턴/ 홀수면 짝 : 플레이어 턴
			if (this.Turn % 2 == 0)
				this.Turn++;
			player.Retry();
			enemy.Retry();

			this.battleLayout.ResetPlayerState(this.Player);
			this.battleLayout.ResetPlayerState(this.Enemy);


			// Allows the bonus attack to fire once more in the new try.
			bonusAttackFlag = true;
			this.SetState(BattleState.PLAY);
		}
	}

	public void Exit()
	{
		DB_Raid.IsPlayRaid = false;
		this.SetState(BattleState.EXIT);
	}

	public bool IsHolyAttack()
	{
		// Needs more than one member, a turn that is a multiple of 10, and a member count that
		// leaves 1 when divided by 5. For example, 6 members on turn 20 gives true, and 5 members
		// gives false.
		if (SupportMembers.Count > 1 && Turn % HOLY_ATTACK_TURN == 0 && SupportMembers.Count % HOLY_ATTACK_MEMBERS == 1)
			return true;
        
		return false;
	}

	public bool IsSeasonStrike()
	{
		// Fires on turns 1, 7, 13 and so on, every 6 turns after the first.
		if (Turn > 0 && Turn % SKILL_ATTACK_TURN == 1)
			return true;

		return false;
	}



	protected override void SetPlayer()
	{
		var deck = RO_Deck.GetBattle(0);
		if (null == deck)
			return;

		var inventorys = deck.GetInventorys(0);

		this.Player = new BattleActor_Player_Raid(this, inventorys);
	}

	protected override void SetEnemy()
	{
		// Both the raid data and its room must exist. The boss is built from the raid data and
		// info, not from the room.
		if (null == RaidStaticData.CurRaidData)
			return;
		var raidRoom = RaidStaticData.CurRaidData.GetRaidRoomData();
		if (null == raidRoom)
			return;

		this.Enemy = new BattleActor_Enemy_RaidBoss(this, RaidStaticData.CurRaidData, RaidStaticData.CurRaidInfoData);
		this.IsPvP = false;
	}
	
	protected override void SetActorList()
	{
		this.listActor.Clear();
		// The boss acts on even turns, starting with Turn 0.
		this.listActor.Add(this.Enemy);
		this.listActor.Add(this.Player);
		this.numOfActor = this.listActor.Count;
	}
	
	protected override void SetState(BattleState value)
	{
		if(this.state == value)
		{
			return;
		}
		this.state = value;

		switch(this.state) {
		case BattleState.INIT:
			break;
		case BattleState.READY:
			this.battleLayout.ShowBattleIntro(gameObject);
			break;
		case BattleState.PLAY:
			// The first PLAY of a raid only shows the boss's opening line. The flag is kept in
			// dataSingle, so this happens only while that stored value stays true.
			if (IsFirstContect)
			{
				IsFirstContect = false;
				this.battleLayout.ShowGossip((Enemy as BattleActor_Enemy_RaidBoss).FstGossip);
			}
			else if (RestTime.TotalSeconds <= 0)
			{
				this.SetState (BattleState.FINISH);
			}
			else if (!this.isLockedUpdate)
			{
				this.UpdateState();
			}
			break;
		case BattleState.RAID_BOSS_DIE:
			this.SyncBossHp();
			break;
		case BattleState.RAID_PLAYER_DIE:
			// Fires at most once per try, when attackCount is a multiple of 3. The damage is
			// applied as a negative heal to the boss.
			if (bonusAttackFlag && attackCount % BONUS_ATTACK_COUNT == 0)
			{
				bonusAttackFlag = false;
				int dmg;
				dmg = BattleCalculator.GetDmgOfRaidBonusAttack(this);
				int bonusAttackGap = Enemy.Heal( -dmg);
				ShowSupportAttack(SupportAttackInfo.supportAttackType.BONUS_ATTACK, dmg);
			}
			else
			{
				this.UpdateState();
			}
			break;
		case BattleState.FINISH:
			// A living boss means the player died, which is reported to the server. A dead boss
			// goes on to RAID_BOSS_DIE, and entering that state syncs HP.
			if (Enemy != null && Enemy.isAlive)
			{
				NetSend_PlayerDie();
			}
			else
			{
				this.SetState (BattleState.RAID_BOSS_DIE);
			}
			break;

		case BattleState.TIMEOUT:
			this.TimeOutRaid();
			break;

		case BattleState.EXIT:
			break;
		}
	}

	/// <summary>
	/// Waits, then shows the advantage and lets the current actor act. This repeats the PLAY step
	/// without its death and time checks.
	/// </summary>
	IEnumerator WaitAndUpdateBattleActor(float delay)
	{
		yield return new WaitForSeconds(delay);

		ShowAdventige();
		UpdateBattleActor();
	}
	
	void SetRaidMember(List<RO_RaidMember> list)
	{
		// A null list keeps the current members. Null entries are skipped, and the local player's
		// entry sets attackCount to its EnterCount.
		if (null == list)
			return;

		this.SupportMembers.Clear();

		RO_RaidMember myData = null;

		long myId = DB_Account.I.MID;

		for (int i = 0; i < list.Count; i++)
		{
			var memData = list[i];
			if (null == memData)
				continue;

			if (memData.MID == myId)
			{
				myData = memData;
				attackCount = myData.EnterCount;
			}
			this.SupportMembers.Add(memData);
		}
		SortSupportMembers();
	}

	/// <summary>
	/// Swaps any later member with more Damage into place, sorting from highest to lowest. For
	/// example, 3,7,5 becomes 7,3,5 and then 7,5,3.
	/// </summary>
	void SortSupportMembers()
	{
		for (int i = 0; i < SupportMembers.Count; i++)
		{
			for (int j = i; j < SupportMembers.Count; j++)
			{
				if (SupportMembers[i].Damage < SupportMembers[j].Damage)
				{
					var temp = SupportMembers[i];
					SupportMembers[i] = SupportMembers[j];
					SupportMembers[j] = temp;
				}
			}
		}
	}

	/// <summary>
	/// Adds memberNum made-up members to the real ones. Each gets half the local player's damage
	/// plus a random value from 0 to that damage minus 1, so the local player's entry must be
	/// present.
	/// </summary>
	void TestSetRaidMember(int memberNum)
	{
		SupportMembers.Clear();

		RO_RaidMember myData = null;

		long myId = DB_Account.I.MID;

		for (int i = 0; i < RaidStaticData.CurRaidData.Members.Count; i++)
		{
			var memData = RaidStaticData.CurRaidData.Members[i];
			if (null == memData)
				continue;
			
			if (memData.MID == myId)
			{
				myData = memData;
				attackCount = myData.EnterCount;
			}
			this.SupportMembers.Add(memData);
		}
		for (int i = 0; i < memberNum; i++)
		{
			RO_RaidMember memData = new RO_RaidMember();
			memData.Attribute.Name = "friend_" + i;
			memData.MID = -1;
			memData.Damage = (int)(myData.Damage * 0.5f + UnityEngine.Random.Range(0, myData.Damage));
			SupportMembers.Add(memData);
		}
		SortSupportMembers();
		for (int i = 0; i < SupportMembers.Count; i++)
		{
			Debug.Log(SupportMembers[i].Attribute.Name+":"+SupportMembers[i].Damage);
		}
	}

	/// <summary>
	/// A positive gap heals the boss and a negative one damages it. The layout is shown the
	/// negation of what HealRaidBoss returns.
	/// </summary>
	void ApplySupportAttack(SupportAttackInfo.supportAttackType type,int gap)
	{
		int dmg = 0;
		if (Enemy as BattleActor_Enemy_RaidBoss != null)
		{
			var enemy = Enemy as BattleActor_Enemy_RaidBoss;

			dmg = enemy.HealRaidBoss(gap);
		}
		ShowSupportAttack(type, -dmg);
	}

	void SyncBossHp()
	{
		NetSend_RaidAttack();
	}

	void SyncBossHp(int bossHp)
	{
		// With the local boss at 500 HP and the server reporting 300, the gap is -200 and the
		// support attack deals 200. A higher server value revives or heals the boss.
		if (Enemy.CurHp > 0)
		{

			if (bossHp > 0)
			{
				int gap = bossHp - (int)Enemy.CurHp;
				this.preBossHp = bossHp;
				ApplySupportAttack(SupportAttackInfo.supportAttackType.SUPPORT_ATTACK, gap);
			}
			else
			{
				// The server reports the boss dead while it is alive here, so the gap equals its
				// whole current HP.
				int gap = -(int)Enemy.CurHp;
				this.preBossHp = bossHp;
				ApplySupportAttack(SupportAttackInfo.supportAttackType.SUPPORT_ATTACK, gap);
			}
		}
		else
		{
			if (bossHp > 0)
			{
				int gap = bossHp - (int)Enemy.CurHp;
				this.preBossHp = bossHp;
				ApplySupportAttack(SupportAttackInfo.supportAttackType.SUPPORT_ATTACK, gap);
			}
			else
			{
				// Both sides agree that the boss is dead. The state goes to EXIT, and a
				// zero-damage notice is shown.
				SetState(BattleState.EXIT);
				ApplySupportAttack(SupportAttackInfo.supportAttackType.BOSS_DIE_ALREADY, 0);
			}
		}
	}

	public void ShowSupportAttack(SupportAttackInfo.supportAttackType type, int dmg)
	{
		battleLayout.ShowSupportAttack(type, dmg);
	}

	void NetSend_RaidAttack() {
		// Damage since the last sync. For example, 10000 minus 9200 gives 800. preBossHp is only
		// updated once the reply is applied.
		int bossDmg = preBossHp - Enemy.CurHp;
		RM.SetRaidAttack(bossDmg).Request((rm) => {
			// A missing response or method is handled as a success.
			if (null == rm || null == rm.Method)
			{
				NetRecv_RaidAttack(GRCode.SUCCESS);
			}
			else
			{
				NetRecv_RaidAttack(rm.Method.ResultCode);
			}
		});
	}
	
	void NetRecv_RaidAttack(int code)
	{
		switch (code)
		{
		case GRCode.SUCCESS:
			// Reads the current raid row from DB_Raid and stores its data. An HP below 1 marks the
			// raid as ended.
			var currRaid = (DB_Raid.InRaid != null) ? (((xUnityObjectTable)DB_Raid.InRaid)[DB_Raid.InRaidIdx] as DB_Raid.Row) : null;
			if (currRaid != null)
			{
				var rAttr = currRaid.Attribute;
				if (rAttr != null)
				{
					// DB_Raid에 레이드 정보 저장
					RaidStaticData.SetRaidDate(currRaid, false);

					if (rAttr.EnemyCurHP < 1)
					{
						RaidStaticData.IsRaidEnd = true;
					}
					serverBossHp = rAttr.EnemyCurHP;
				}
				else
				{
					serverBossHp = 0;
				}
			}
			break;
		case 10211:
		case 10212:
		case 10213:
			// For these codes, local HP is kept only after the end time has passed. Otherwise the
			// boss is treated as dead.
			if (RestTime.TotalSeconds < 0)
				serverBossHp = Enemy.CurHp;
			else
				serverBossHp = 0;
			break;
		case 10222:
			// This code clears the raid data and leaves serverBossHp at its previous value.
			RaidStaticData.CurRaidData = null;
			break;
		default:
			serverBossHp = 0;
			break;
		}

		if (serverBossHp > Enemy.MaxHp)
		{
			serverBossHp = Enemy.MaxHp;
		}

		var list = RaidStaticData.GetMemberList();
		// An empty member list forces the boss HP to 0. Otherwise the members are refreshed and
		// re-sorted.
		if (list.Count > 0)
		{
			SetRaidMember(list);
		}
		else
		{
			serverBossHp = 0;
		}

		SyncBossHp(serverBossHp);
	}

	/// <summary>
	/// The player wins because the boss is dead, so the end screen shows the boss's lose line.
	/// </summary>
	void EndRaid()
	{
		DB_Raid.IsPlayRaid = false;
		RaidStaticData.IsRaidEnd = true;

		string gossip = (Enemy as BattleActor_Enemy_RaidBoss).LoseGossip;
		this.battleLayout.ShowBattleEnd(true, gossip);
	}

	void NetSend_PlayerDie()
	{
		RM.SetRaidDeath().Request((rm) =>
		                          {
			// Whatever the result code, the raid is marked as ended and a defeat is shown with the
			// boss's win line.
			switch (rm.Method.ResultCode)
			{
			case GRCode.SUCCESS:
				DB_Raid.IsPlayRaid = false;
				break;
			case 10211:
				serverBossHp = 0;
				break;
			}
			RaidStaticData.IsRaidEnd = true;
			string gossip = (Enemy as BattleActor_Enemy_RaidBoss).WinGossip;
			this.battleLayout.ShowBattleEnd(false, gossip);
		});
	}

	/// <summary>
	/// The timeout ending is shown as a win, with the boss's timeout line when an enemy exists.
	/// </summary>
	void TimeOutRaid()
	{
		DB_Raid.IsPlayRaid = false;
		RaidStaticData.IsRaidEnd = true;

		string gossip = (Enemy != null) ? (Enemy as BattleActor_Enemy_RaidBoss).TimeOutGossip : string.Empty;
		this.battleLayout.ShowBattleEnd(true, gossip);
	}
}
