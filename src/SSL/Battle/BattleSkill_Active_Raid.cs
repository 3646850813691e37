using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    /// <summary>
    /// Raid boss strike: a deck attack of SkillValue times the boss's attack on the player.
    /// </summary>
    public class BattleSkill_Active_RaidDestroy : BattleSkill_Active
    {
        public BattleSkill_Active_RaidDestroy(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Raid boss recovery: the boss heals BuffValue of its max HP.
    /// </summary>
    public class BattleSkill_Active_RaidHeal : BattleSkill_Active
    {
        public BattleSkill_Active_RaidHeal(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null)
                return int.MinValue;

            int value = (int)GetBuffValue_DeckType(caster.MaxHp, SkillInfo.BuffValue, caster);

            int healValue = caster.Heal(value);
            caster.BuffMsgQueue.Enqueue(GetBuffMsg(healValue));
            return int.MinValue;
        }
    }
}
