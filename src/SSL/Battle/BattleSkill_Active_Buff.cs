/*
 * Self-buffs that raise the caster's resistance, its silence resistance rate, or give it
 * reflection. Each checks only the caster, then derives a rate from the skill's BuffValue against
 * a base of 1. It builds a continuous effect on the caster lasting SkillInfo.Duration turns,
 * applies it once right away, and then registers it on the caster's buff list. target is passed
 * only into the rate lookup and may be null.
 */
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    public class BattleSkill_Active_BuffRES : BattleSkill_Active
    {
        public BattleSkill_Active_BuffRES(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null)
                return int.MinValue;

            // A base of 1 means the rate comes from BuffValue rather than from one of the caster's
            // stats.
            float rate = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);

            //持続効果設定.
            BattleSkill_Continuous_Attr continuous = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, rate, BuffType.ADD_RES);
            // Excute runs before RegBuff, so the effect is applied at cast time and not only once
            // registered.
            continuous.Excute(turnCount, caster);
            caster.RegBuff(continuous);

            // Returns int.MinValue rather than a damage figure, the same value as the null guard.
            return int.MinValue;
        }
    }

    public class BattleSkill_Active_BuffReflect : BattleSkill_Active
    {
        public BattleSkill_Active_BuffReflect(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null)
                return int.MinValue;

            float rate = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);

            //持続効果設定.
            BattleSkill_Continuous_Reflect continuous = new BattleSkill_Continuous_Reflect(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, rate);
            // Same flow as the resistance buff, but with a reflect effect that takes no BuffType.
            continuous.Excute(turnCount, caster);
            caster.RegBuff(continuous);

            return int.MinValue;
        }
    }

    public class BattleSkill_Active_BuffSilenceRes : BattleSkill_Active
    {
        public BattleSkill_Active_BuffSilenceRes(CT_SkillInfos.Row data) : base (data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null)
                return int.MinValue;

            float rate = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);

            //持続効果設定.
            BattleSkill_Continuous_Attr continuous = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, rate, BuffType.ADD_RES_SILENCE_RATE);
            continuous.Excute(turnCount, caster);
            caster.RegBuff(continuous);

            return int.MinValue;
        }
    }
}
