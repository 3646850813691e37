/*
 * Boss battle variant. It builds a boss monster enemy and decides who attacks first from the enemy
 * info table entry for the boss's monster ID.
 */
using UnityEngine;
using SSL.Battle;
using Dorvaria.Japan;

public class BattleManager_Boss : BattleManager
{
	protected override void SetEnemy()
	{
		var data = this.battleLayout.GetBattleData();
		if (null == data)
			return;

		this.Enemy = new BattleActor_Enemy_Monster_Boss(this, data);
		this.IsPvP = false;
	}

	protected override void SetActorList()
	{
		this.listActor.Clear();
		// Boss 선제공격설정 몬스터 ID에 따라서 선제공격
		if ((Enemy.GetElementalCard() != null) && (Enemy.GetElementalCard().Data is MonsterData)) {
			CT_EnemyInfos.Row monsterInfo = CT_EnemyInfos.I[(Enemy.GetElementalCard().Data as MonsterData).ID];
			if ((monsterInfo == null) || (monsterInfo.PatternRuleID.Value == 0)) {
				this.listActor.Add(this.Player);
				this.listActor.Add(this.Enemy);
			} else {
				this.listActor.Add(this.Enemy);
				this.listActor.Add(this.Player);
			}
		} else {
			this.listActor.Add(this.Enemy);
			this.listActor.Add(this.Player);
		}
		this.numOfActor = this.listActor.Count;
	}
}
