using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    /// <summary>
    /// Heals the caster by BuffValue of its max HP and queues the amount restored.
    /// </summary>
    public class BattleSkill_Active_DeckHeal : BattleSkill_Active
    {
        public BattleSkill_Active_DeckHeal(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null)
                return int.MinValue;

            int value = (int)GetBuffValue_DeckType(caster.MaxHp, SkillInfo.BuffValue, target, target != null);

            int healValue = caster.Heal(value);
            caster.BuffMsgQueue.Enqueue(GetBuffMsg(healValue));
            return int.MinValue;
        }
    }

    /// <summary>
    /// Heals the caster every turn by an amount based on the selected card's HP.
    /// </summary>
    public class BattleSkill_Active_DotCardHeal : BattleSkill_Active
    {
        public BattleSkill_Active_DotCardHeal(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || caster.SelectedCard == null)
                return int.MinValue;

            float value = GetBuffValue_CardType(caster.SelectedCard.CardHp, caster.AddHpRateForDot,
                SkillInfo.BuffValue, target, target != null);

            BattleSkill_Continuous_DotHeal continuous = new BattleSkill_Continuous_DotHeal(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, caster);
            caster.RegBuff(continuous);

            return int.MinValue;
        }
    }

    /// <summary>
    /// Heals the caster every turn by BuffValue of its max HP.
    /// </summary>
    public class BattleSkill_Active_DotDeckHeal : BattleSkill_Active
    {
        public BattleSkill_Active_DotDeckHeal(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null)
                return int.MinValue;

            float value = GetBuffValue_DeckType(caster.MaxHp, SkillInfo.BuffValue, target, target != null);

            BattleSkill_Continuous_DotHeal continuous = new BattleSkill_Continuous_DotHeal(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, caster);
            caster.RegBuff(continuous);

            return int.MinValue;
        }
    }

    /// <summary>
    /// Heal over time: restores value HP to its owner on each of the owner's turns.
    /// </summary>
    public class BattleSkill_Continuous_DotHeal : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_DotHeal(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value)
            : base(owner, data, turnCount, duration, value) { }

        protected override int OnTick(int turnCount)
        {
            int healValue = owner.Heal((int)value);
            if (healValue == int.MinValue)
                return int.MinValue;

            owner.BuffMsgQueue.Enqueue(GetBuffMsg(healValue));
            return int.MinValue;
        }
    }
}
