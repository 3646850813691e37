/*
 * Heals the caster by an amount built from the selected card's CardHp, AddHpRateForDot and
 * BuffValue, truncated to int. The amount Heal returns, rather than the one requested, becomes a
 * buff message queued on the caster.
 */
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    public class BattleSkill_Active_CardHeal : BattleSkill_Active
    {

        public BattleSkill_Active_CardHeal(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null)
                return int.MinValue;

            int value = (int)GetBuffValue_CardType(caster.SelectedCard.CardHp, caster.AddHpRateForDot,
                SkillInfo.BuffValue, target, true);

            int healValue = caster.Heal(value);
            caster.BuffMsgQueue.Enqueue(GetBuffMsg(healValue));
            return int.MinValue;
        }
    }
}
