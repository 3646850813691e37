/*
 * Implements the active self-buff skills and the effect-clearing skill that
 * BattleSkill.GetSkillInst builds from a skill table row. Each buff's Excute first computes a
 * value from SkillInfo.BuffValue. Some buffs scale it by the deck's attack, by max HP or by the
 * selected card's HP, going through the base class's GetBuffValue helpers. The value is wrapped in
 * a BattleSkill_Continuous object lasting SkillInfo.Duration, applied at once with Excute, and
 * then registered on the caster with RegBuff. AffectClear instead walks the caster's
 * BuffAndDebuffList and reverts a random subset of it. Every Excute here returns early on a null
 * caster and returns int.MinValue rather than a damage amount.
 */
using System;
using System.Collections.Generic;
using static Table.Enumerations;
using Dorvaria.Japan;

//------------------------------------------------------------------------------
// Active(Buff).
//------------------------------------------------------------------------------
#region Active.
namespace SSL.Battle
{
    /// <summary>
    /// Intermediate base that groups the skills fired on use; it adds nothing over BattleSkill, and
    /// each subclass supplies its own Excute.
    /// </summary>
    public abstract class BattleSkill_Active : BattleSkill
    {
        public BattleSkill_Active(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data) { }
    }

    #region AA
    /// <summary>
    /// Cancels up to SkillInfo.SkillValue of the caster's current buffs and debuffs, picked at
    /// random.
    /// </summary>
    public class BattleSkill_Active_AffectClear : BattleSkill_Active
    {
        public BattleSkill_Active_AffectClear(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || caster.BuffAndDebuffList == null)
                return int.MinValue;

            var list = caster.BuffAndDebuffList;
            if (list.Count == 0)
                return int.MinValue;

            // Only entries that are non-null and not already flagged IsDelete become candidates,
            // so effects already marked for deletion are not picked.
            var effectList = new List<BattleSkill_Continuous>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && !list[i].IsDelete)
                {
                    effectList.Add(list[i]);
                }
            }

            // SkillValue is truncated to int and capped by the candidate count. For example,
            // SkillValue 3 with 2 candidates reverts 2, and a SkillValue of 0 or below reverts
            // none.
            int execCount = UnityEngine.Mathf.Min((int)SkillInfo.SkillValue, effectList.Count);
            for (int i = 0; i < execCount; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so index is always a
                // valid position in the list as it shrinks.
                int index = UnityEngine.Random.Range(0, effectList.Count);

                effectList[index].Revert();

                // Removing the reverted effect from the local list keeps it from being drawn
                // again; this loop does not touch the caster's own list.
                effectList.Remove(effectList[index]);
            }

            return int.MinValue;
        }
    }
    #endregion
}
#endregion //BattleSkillActive.

#region Actove_Buff.
namespace SSL.Battle
{
	#region BattleSkill_Active_BuffATK
	public class BattleSkill_Active_BuffATK : BattleSkill_Active
    {
		/// <summary>
		/// Holy filter supplied at construction; it is HolyID.None when omitted, as in
		/// GetSkillInst.
		/// </summary>
		protected HolyID _holy;

		public BattleSkill_Active_BuffATK(Dorvaria.Japan.CT_SkillInfos.Row data, HolyID holy=HolyID.None) : base(data)
        {
			_holy = holy;
        }
		
		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			// v1 accumulates N_CAtk from the cards that pass the filter. The local holy stays
			// None, so every card of the main deck and the support deck passes, and so does the
			// assist card.
			int v1 = 0;
			HolyID holy = HolyID.None;

			var list = caster.GetMainDeck();
			for (int i = 0; i < list.Count; i++)
			{
				if (holy == HolyID.None || holy == list[i].CardHolyID)
				{
					v1 += list[i].N_CAtk;
				}
			}

			list = caster.GetSupportDeck();
			for (int i = 0; i < list.Count; i++)
			{
				if (holy == HolyID.None || holy == list[i].CardHolyID)
				{
					v1 += list[i].N_CAtk;
				}
			}

			// The assist card is optional; when it is null it simply adds nothing to v1.
			var support = caster.GetAssistCard();
			if (support != null)
			{
				if (holy == HolyID.None || holy == support.CardHolyID)
				{
					v1 += support.N_CAtk;
				}
			}

			// Worked example: main-deck attacks of 100 and 200, 50 in support and 30 on the assist
			// card give v1 = 380. With BuffValue 0.1 the buff is 38, clamped to [0, DotMaxDmg or
			// the 10,000,000 default]. pvp and defence are false here, so target is never read.
			float  val = GetBuffValue_DeckType(v1, (float)SkillInfo.BuffValue, target, false, false);
			// The buff is executed once at creation and then registered on the caster; every buff
			// in this file uses this create, Excute, RegBuff order.
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_ATK);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffAbsorb
	public class BattleSkill_Active_BuffAbsorb : BattleSkill_Active
	{
		public BattleSkill_Active_BuffAbsorb(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			// With v1 = 1 the value is simply BuffValue clamped to [0, cap]; for example,
			// BuffValue 0.25 gives 0.25.
			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			BattleSkill_Continuous_Absorb skill = new BattleSkill_Continuous_Absorb(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffAllRes
	public class BattleSkill_Active_BuffAllRes : BattleSkill_Active
	{
		public BattleSkill_Active_BuffAllRes(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			// Registers under BuffType.ADD_RES_BLIND with BuffValue clamped by the DotMaxDmg
			// limit.
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_RES_BLIND);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffBlindRes
	public class BattleSkill_Active_BuffBlindRes : BattleSkill_Active
	{
		public BattleSkill_Active_BuffBlindRes(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			// Same flow as the other resistance buffs; only the BuffType stored on the continuous
			// skill differs.
			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_RES_BLIND_RATE);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffCP
	public class BattleSkill_Active_BuffCP : BattleSkill_Active
	{
		public BattleSkill_Active_BuffCP(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			// Unlike the other buffs here, BuffValue is passed straight through without
			// GetBuffValue_DeckType, so no DotMaxDmg cap and no floor at zero apply.
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, (float)SkillInfo.BuffValue, BuffType.ADD_CP_RATE);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffCardATK
	public class BattleSkill_Active_BuffCardATK : BattleSkill_Active
	{
		/// <summary>
		/// Fixed to HolyID.None by the constructor, so every card is collected below.
		/// </summary>
		protected HolyID _holy;

		public BattleSkill_Active_BuffCardATK(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{
			_holy = HolyID.None;
		}

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;
			
			// Gathers the eligible cards themselves rather than an attack sum; the list is handed
			// to BattleSkill_Continuous_CardATK.
			var cardTargetList = new List<BattleCard>();

            var list = caster.GetMainDeck();
			for (int i = 0; i < list.Count; i++)
			{
				if (_holy == HolyID.None || _holy == list[i].CardHolyID)
				{
					cardTargetList.Add(list[i]);
				}
			}

			list = caster.GetSupportDeck();
			for (int i = 0; i < list.Count; i++)
			{
				if (_holy == HolyID.None || _holy == list[i].CardHolyID)
				{
					cardTargetList.Add(list[i]);
				}
			}

			var support = caster.GetAssistCard();
			if (support != null)
			{
				if (_holy == HolyID.None || _holy == support.CardHolyID)
				{
					cardTargetList.Add(support);
				}
			}

			// With no cards there is nothing to buff, so no continuous skill is created or
			// registered.
			if (cardTargetList.Count == 0)
			{
				return int.MinValue;
			}

			BattleSkill_Continuous_CardATK skill = new BattleSkill_Continuous_CardATK(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, (float)SkillInfo.BuffValue, cardTargetList);
			// This is the only buff in this file that passes the caller's target into the
			// continuous skill's Excute; the others pass null.
			skill.Excute(turnCount, caster, target);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffCardShield
	public class BattleSkill_Active_BuffCardShield : BattleSkill_Active
	{
		public BattleSkill_Active_BuffCardShield(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			// The value is SelectedCard.CardHp × (1 + AddHpRateForDot) × BuffValue × PvP rate. For
			// example, CardHp 1000, AddHpRateForDot 0.2, BuffValue 0.5 and a PvP rate of 1 give
			// 600. Because pvp is true, GetBuffValue reads target.CurPvr and target.IsPvP, so
			// target must be non-null. caster.SelectedCard must also be set.
			float val = GetBuffValue_CardType(caster.SelectedCard.CardHp, caster.AddHpRateForDot, (float)SkillInfo.BuffValue, target, true, false);

			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_DP);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffChaosRes
	public class BattleSkill_Active_BuffChaosRes : BattleSkill_Active
	{
		public BattleSkill_Active_BuffChaosRes(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_RES_CHAOS_RATE);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffCharmRes
	public class BattleSkill_Active_BuffCharmRes : BattleSkill_Active
	{
		public BattleSkill_Active_BuffCharmRes(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_RES_CHARM_RATE);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffDEF
	public class BattleSkill_Active_BuffDEF : BattleSkill_Active
	{
		public BattleSkill_Active_BuffDEF(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			// Among the GetBuffValue_DeckType calls in this file, only this one and BuffDeckShield
			// pass pvp = true, so BuffValue is scaled by the target's PvP rate before clamping.
			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, true, false);
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_DP);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffDR
	public class BattleSkill_Active_BuffDR : BattleSkill_Active
	{
		public BattleSkill_Active_BuffDR(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration,val, BuffType.ADD_DR);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffDeckShield
	public class BattleSkill_Active_BuffDeckShield : BattleSkill_Active
	{
		public BattleSkill_Active_BuffDeckShield(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			// The shield is MaxHp × BuffValue × PvP rate. For example, MaxHp 5000 and BuffValue
			// 0.1 at rate 1 give 500, stored as the same ADD_DP type used by BuffDEF and
			// BuffCardShield.
			float val = GetBuffValue_DeckType(caster.MaxHp, (float)SkillInfo.BuffValue, target, true, false);
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_DP);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffEVA
	public class BattleSkill_Active_BuffEVA : BattleSkill_Active
	{
		public BattleSkill_Active_BuffEVA(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			float val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			// BuffValue is clamped to [0, cap] and stored as ADD_EVA; the PvP and defence rates
			// are not applied.
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_EVA);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

	#region BattleSkill_Active_BuffFrozenRes
	public class BattleSkill_Active_BuffFrozenRes : BattleSkill_Active
	{
		public BattleSkill_Active_BuffFrozenRes(Dorvaria.Japan.CT_SkillInfos.Row data) : base(data)
		{ }

		public override int Excute(int turnCount,BattleActor caster, BattleActor target=null)
		{
			if (caster == null)
				return int.MinValue;

			float  val = GetBuffValue_DeckType(1, (float)SkillInfo.BuffValue, target, false, false);
			// As with the other resistance buffs, the stored rate is BuffValue clamped to [0, cap]
			// under ADD_RES_FROZEN_RATE.
			BattleSkill_Continuous_Attr skill = new BattleSkill_Continuous_Attr(caster, SkillInfo, turnCount, (int)SkillInfo.Duration, val, BuffType.ADD_RES_FROZEN_RATE);
			skill.Excute(turnCount, caster, null);
			caster.RegBuff(skill);

			return int.MinValue;
		}
	}
	#endregion

}
#endregion //BattleSkillActive_Buff.
