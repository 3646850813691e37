/*
 * Deck-based attacks. Damage comes from caster.CurAtk and SkillValue through
 * GetSkillAttackDamage_DeckType rather than from the selected card. The debuff variants then
 * follow the same order as the card skills: skip on IsAvoid, check resistance where used, apply
 * once, then register.
 */
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    public class BattleSkill_Active_DA : BattleSkill_Active
    {
        public BattleSkill_Active_DA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Plain hit with SkillValue as the coefficient.
            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    public class BattleSkill_Active_DABlind : BattleSkill_Active
    {
        public BattleSkill_Active_DABlind(CT_SkillInfos.Row data) : base (data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResBlind, target))
            {
                return dmg;
            }

            // Reached only when neither avoided nor resisted; the blind rate uses a base of 1, as
            // in the card version.
            float rate = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);

            //状態異常設定.
            BattleSkill_Continuous_Blind continuous = new BattleSkill_Continuous_Blind(target, SkillInfo, turnCount, (int)SkillInfo.Duration, rate);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_DABlood : BattleSkill_Active
    {
        public BattleSkill_Active_DABlood(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // The dot base is the caster's total battle attack passed through GetActorAttr with
            // the dot rate and flat dot bonus, then truncated to int. The card versions use
            // SelectedCard.CardAtk instead.
            int totalATK = BattleCalculator.GetBattleTotalATK(caster);
            int rateATK = (int)BattleCalculator.GetActorAttr(totalATK, caster.AddAtkRateForDot, caster.AddAtkForDot);
            
            float value = GetBuffValue_DeckType(rateATK, SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Blood continuous = new BattleSkill_Continuous_Blood(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_DABurns : BattleSkill_Active
    {
        public BattleSkill_Active_DABurns(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // Same attack base as the deck bleed, and also without a resist check.
            int totalATK = BattleCalculator.GetBattleTotalATK(caster);
            int rateATK = (int)BattleCalculator.GetActorAttr(totalATK, caster.AddAtkRateForDot, caster.AddAtkForDot);

            float value = GetBuffValue_DeckType(rateATK, SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Burns continuous = new BattleSkill_Continuous_Burns(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }
}
