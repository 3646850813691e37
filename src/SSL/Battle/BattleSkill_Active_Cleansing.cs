/*
 * Reverts up to SkillValue of the caster's live debuffs, picked at random without repeats. Returns
 * int.MinValue in every case, including when the caster has no debuffs.
 */
using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    public class BattleSkill_Active_Cleansing : BattleSkill_Active
    {
        public BattleSkill_Active_Cleansing(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {

            //デバフをひとつでも受けていなければ発動終了.
            if (caster == null || caster.DebuffList == null)
                return int.MinValue;
            if (caster.DebuffList.Count == 0)
                return int.MinValue;

            // The local copy skips null entries and entries flagged IsDelete, so only live debuffs
            // can be picked.
            List<BattleSkill_Continuous> DebuffList = new List<BattleSkill_Continuous>();

            for (int i = 0; i < caster.DebuffList.Count; i++)
            {
                if (caster.DebuffList[i] != null && !caster.DebuffList[i].IsDelete)
                {
                    DebuffList.Add(caster.DebuffList[i]);
                }
            }

            //発動保険.
            int cnt = Mathf.Min((int)SkillInfo.SkillValue, DebuffList.Count);

            // cnt caps the picks at the live count. SkillValue 2 with three debuffs reverts two,
            // SkillValue 5 reverts all three, and values below 1 revert none. Each pick is removed
            // from the local copy so it cannot be chosen twice; caster.DebuffList is not changed
            // here.
            for (int i = 0; i < cnt; i++)
            {
                int idx = Random.Range(0, DebuffList.Count);
                DebuffList[idx].Revert();
                DebuffList.Remove(DebuffList[idx]);
            }

            return int.MinValue;
        }
    }
}
