/*
 * Arena battle variant. The player comes from arena deck slot 0, and the enemy is built only from
 * a non-empty enemy player deck. Turn order follows a stored first-attack flag, and GetFirstActor
 * exposes whoever acts on even turns.
 */
using UnityEngine;
using SSL.Battle;
using Dorvaria.Japan;
using PRIRORA.Battle;


public class BattleManager_Arena : BattleManager, IChangeableAttackOrder
{
	protected override void SetPlayer()
	{
		var deck = RO_Deck.GetArena(0);
		if (null == deck)
			return;
		
		var inventorys = deck.GetInventorys(0);
		
		this.Player = new BattleActor_Player_Arena(this, inventorys);
	}
	
	protected override void SetEnemy()
	{
		var data = this.battleLayout.GetBattleData();
		if (null == data)
			return;
		
		// A missing or empty enemy deck leaves Enemy unset and IsPvP at its current value.
		if (null == data.Deck_EnemyPlayer)
			return;
		
		if (0 == data.Deck_EnemyPlayer.Count)
			return;

		this.Enemy = new BattleActor_Enemy_User_Arena(this, data);
		this.IsPvP = true;
	}

	protected override void SetActorList()
	{
		listActor.Clear();

		if (sslProcess.I.dataLocal.arenaFirstAttackFlag) // 아레나 선공 플래그
		{
			listActor.Add(this.Player);
			listActor.Add(this.Enemy);
		}
		else
		{
			listActor.Add(this.Enemy);
			listActor.Add(this.Player);
		}

		this.numOfActor = this.listActor.Count;
	}

	public BattleActor GetFirstActor()
	{
		// listActor[0] acts on Turn 0 and on every even turn after it.
		return listActor[0];
	}
}
