using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    /// <summary>
    /// Lowers the target's attack by BuffValue of its current attack for the duration.
    /// </summary>
    public class BattleSkill_Active_DeBuffATK : BattleSkill_Active
    {
        public BattleSkill_Active_DeBuffATK(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            float val = GetBuffValue_DeckType(target.CurAtk, (float)SkillInfo.BuffValue, target, true, false);
            BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(target, SkillInfo, turnCount, (int)SkillInfo.Duration, -val, BuffType.ADD_ATK);
            skill.Excute(turnCount, target, caster);
            target.RegDebuff(skill);

            return int.MinValue;
        }
    }

    /// <summary>
    /// Lowers the target's critical rate by BuffValue for the duration.
    /// </summary>
    public class BattleSkill_Active_DeBuffCP : BattleSkill_Active
    {
        public BattleSkill_Active_DeBuffCP(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(target, SkillInfo, turnCount, (int)SkillInfo.Duration, -(float)SkillInfo.BuffValue, BuffType.ADD_CP_RATE);
            skill.Excute(turnCount, target, caster);
            target.RegDebuff(skill);

            return int.MinValue;
        }
    }

    /// <summary>
    /// Lowers the target's defence by the flat BuffValue (PvP-scaled) for the duration.
    /// </summary>
    public class BattleSkill_Active_DeBuffDEF : BattleSkill_Active
    {
        public BattleSkill_Active_DeBuffDEF(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, true, false);
            BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(target, SkillInfo, turnCount, (int)SkillInfo.Duration, -val, BuffType.ADD_DP);
            skill.Excute(turnCount, target, caster);
            target.RegDebuff(skill);

            return int.MinValue;
        }
    }

    /// <summary>
    /// Lowers the target's skill rate by BuffValue for the duration (table type DeBuffSP).
    /// </summary>
    public class BattleSkill_Active_DeBuffSR : BattleSkill_Active
    {
        public BattleSkill_Active_DeBuffSR(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(target, SkillInfo, turnCount, (int)SkillInfo.Duration, -(float)SkillInfo.BuffValue, BuffType.ADD_SR_RATE);
            skill.Excute(turnCount, target, caster);
            target.RegDebuff(skill);

            return int.MinValue;
        }
    }

    /// <summary>
    /// Dispels up to SkillValue randomly chosen live buffs from the target.
    /// </summary>
    public class BattleSkill_Active_DeBuffSpell : BattleSkill_Active
    {
        public BattleSkill_Active_DeBuffSpell(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // BuffList already leaves out deleted entries and is a copy of the target's list.
            List<BattleSkill_Continuous> buffList = target.BuffList;
            int cnt = Mathf.Min((int)SkillInfo.SkillValue, buffList.Count);

            for (int i = 0; i < cnt; i++)
            {
                int idx = Random.Range(0, buffList.Count);
                buffList[idx].Revert();
                buffList.RemoveAt(idx);
            }

            return int.MinValue;
        }
    }
}
