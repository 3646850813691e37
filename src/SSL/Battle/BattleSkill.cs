/*
 * Defines the abstract base that every battle skill derives from. It holds a skill's table row and
 * effect row, plus shared helpers that subclasses call from their Excute overrides. The damage
 * helpers turn a base amount into applied damage through BattleCalculator's CIA/critical and PvP
 * rates, blind and chaos penalties and a per-skill cap, then call target.Attacked and credit the
 * caster's MMT. The buff helpers apply optional PvP and defence rates under a separate cap.
 * GetBuffMsg builds colour-tagged display text with the effect icon, and the static GetSkillInst
 * factory maps a skill id to the concrete subclass for its SkillType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Dorvaria.Japan;
using static Table.Enumerations;

//------------------------------------------------------------------------------
// BattleSkillBase.
//------------------------------------------------------------------------------
namespace SSL.Battle
{
    //------------------------------------------------------------------------------
    // スキルの基底クラス.
    //------------------------------------------------------------------------------
    public abstract class BattleSkill : IBattleSkill
    {
        /// <summary>
        /// Hex colour codes placed inside the bracket colour tags of the message formats; the
        /// default is used when no colour is given or SkillInfo.EffectColor is empty.
        /// </summary>
        public const string TEXT_COLOR_DEFAULT = "FFFFFF";
        public const string TEXT_COLOR_HEAL = "FFFF00";

        /// <summary>
        /// Each format wraps text as [colour]text[-]. FORMAT_MSG_PERCENT prints at most one
        /// decimal, so 12.5 shows as 12.5% and 40 as 40%.
        /// </summary>
        public const string FORMAT_MSG_STRING = "[{0}]{1}[-]";
        public const string FORMAT_MSG_VALUE = "[{0}]{1}[-]";
        public const string FORMAT_MSG_PERCENT = "[{0}]{1:####.#}%[-]";

        /// <summary>
        /// Cap used by the damage and buff helpers when the row's own limit (DDMaxDmg or DotMaxDmg)
        /// is zero or negative.
        /// </summary>
        protected readonly float DEFAULT_MAX_VALUE = 10000000.0f;

        public Dorvaria.Japan.CT_SkillInfos.Row SkillInfo { get; protected set; }       // スキル情報.
        public Dorvaria.Japan.CT_SkillEffectInfos.Row SkillEffectInfo { get; protected set; }   // スキルエフェクト情報.

        public int SkillID { get; protected set; }      // スキルID.
        public string Name { get; protected set; }      // 名前.
        public float SkillRate { get; protected set; }  // スキル確率.

        public Table.Enumerations.SkillType Type { get; protected set; }     // タイプ.

        /// <summary>
        /// The default does nothing and returns int.MinValue; the active skills in
        /// BattleActionActive_AA.cs return the same value.
        /// </summary>
        public virtual int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            return int.MinValue;
        }

        public BattleSkill(Dorvaria.Japan.CT_SkillInfos.Row data)  // Constructor.
        {
            SkillInfo = data;
            if (data != null)
            {
                // The effect row is fetched from the CT_SkillEffectInfos table, keyed by the
                // skill's SkillEffectID.
                SkillEffectInfo = CT_SkillEffectInfos.I[(long)data.SkillEffectID];
            }
            else
            {
                SkillEffectInfo = null;
            }

            SkillID = data.SkillID.Value;
            Name = data.Name;
            Type = data.UseType;
            // Probe is a percentage, so Probe 35 gives a SkillRate of 0.35.
            SkillRate = data.Probe.Value * 0.01f;
        }

        // バフ表記取得.
        protected virtual BuffMsg GetBuffMsg(string msg, string color = TEXT_COLOR_DEFAULT)
        {
            // Uses the colour argument as given, not SkillInfo.EffectColor; the icon falls back to
            // an empty string when there is no effect row.
            string text = string.Format(FORMAT_MSG_STRING, color, msg);
            string icon = SkillEffectInfo != null ?  SkillEffectInfo.BuffIcon : string.Empty;

            return new BuffMsg(text, icon);
        }
        protected virtual BuffMsg GetBuffMsg(int value)
        {
            string color = !string.IsNullOrEmpty(SkillInfo.EffectColor) ? SkillInfo.EffectColor : TEXT_COLOR_DEFAULT;
            // The sign is dropped for display, so -120 and 120 both show as 120; the colour comes
            // from EffectColor unless that is empty.
            string msg = string.Format(FORMAT_MSG_VALUE, color, (value >= 0 ? value : -value));
            string icon = SkillEffectInfo != null ? SkillEffectInfo.BuffIcon : string.Empty;

            return new BuffMsg(msg, icon);
        }
        protected virtual BuffMsg GetBuffMsg(float percent)
        {
            string color = !string.IsNullOrEmpty(SkillInfo.EffectColor) ? SkillInfo.EffectColor : TEXT_COLOR_DEFAULT;
            // percent is a fraction, so 0.125 shows as 12.5% and -0.3 as 30%.
            string msg = string.Format(FORMAT_MSG_PERCENT, color, UnityEngine.Mathf.Abs(percent * 100f));
            string icon = SkillEffectInfo != null ? SkillEffectInfo.BuffIcon : string.Empty;

            return new BuffMsg(msg, icon);
        }

        // スキル攻撃ダメージ取得.
        protected int GetSkillAttackDamage_DeckType(int v1, float v2, BattleActor caster, BattleActor target)
        {
            // Deck-type base damage is v1 × v2; for example, 2000 × 0.5 = 1000.
            float baseDmg = v1 * v2;

            return GetSkillAttackDamage(baseDmg, caster, target);
        }
        protected int GetSkillAttackDamage_CardType(int v1, float v2, float v3, BattleActor caster, BattleActor target)
        {
            // Card-type base damage is v1 × (1 + v2) × v3; for example, 1000 × 1.2 × 1.5 = 1800.
            float baseDmg = v1 * (1f + v2) * v3;

            return GetSkillAttackDamage(baseDmg, caster, target);
        }
        private int GetSkillAttackDamage(float baseDmg, BattleActor caster, BattleActor target)
        {
            // The steps run in a fixed order: CIA/critical adjustment, PvP rate, blind and chaos
            // penalties, cap, then the hit itself. Reordering them changes where the floor of 1
            // and the cap take effect.
            float dmg = BattleCalculator.GetActorAtkByCia(baseDmg, caster.CurCia, caster.IsCritical);
            float rate = BattleCalculator.GetPvpRate(SkillInfo, caster.CurPvr, caster.IsPvP);
            float val = dmg * rate;

            if (caster.IsBlind)
            {
                // Blind and chaos each multiply the value but never let it fall below 1; for
                // example, 250 × 0.002 gives 1, not 0.5.
                val = Mathf.Max(1f, val * caster.BlindRate);
            }
            if (caster.IsChaos)
            {
                val = Mathf.Max(1f, val * caster.ChaosRate);
            }

            // Clamps to [0, DDMaxDmg], or to DEFAULT_MAX_VALUE when DDMaxDmg is not positive; this
            // runs after the blind and chaos floor.
            float max = SkillInfo.DDMaxDmg > 0 ? SkillInfo.DDMaxDmg : DEFAULT_MAX_VALUE;
            val = Mathf.Clamp(val, 0f, max);

            // When the ProjectManager test flag is on, a fixed test amount replaces the computed
            // damage after the cap has been applied.
            if (ProjectManager.I.Test_RaidBattle)
            {
                val = ProjectManager.I.Test_RaidDamage;
            }

            // BattleTarget is cast through int to HolyID and passed with the damage. Attacked
            // returns the amount actually applied, and that is what this method returns.
            int applyDmg = target.Attacked(val, (HolyID)(int)SkillInfo.BattleTarget);

            // MMT is credited only for positive applied damage, with the target's MaxHp passed
            // alongside it.
            if (applyDmg > 0)
            {
                caster.AddMMT(applyDmg, target.MaxHp);
            }

            return applyDmg;
        }

        // スキルバフ値取得.
        protected float GetBuffValue_DeckType(int v1, float v2, BattleActor target, bool pvp = false, bool defence = false)
        {
            // Uses the same base formulas as the damage helpers: v1 × v2 here and v1 × (1 + v2) ×
            // v3 in the card-type overload below.
            float baseValue = v1 * v2;

            return GetBuffValue(baseValue, target, pvp, defence);
        }
        protected float GetBuffValue_CardType(int v1, float v2, float v3, BattleActor target, bool pvp = false, bool defence = false)
        {
            float baseValue = v1 * (1f + v2) * v3;

            return GetBuffValue(baseValue, target, pvp, defence);
        }
        private float GetBuffValue(float baseValue, BattleActor target, bool pvp, bool defence)
        {
            // Each rate is 1 unless its flag is set. pvp reads target.CurPvr and target.IsPvP, and
            // defence calls BattleCalculator.GetDefenceRate(target), so target must be non-null
            // when either flag is true.
            float rateByPvp = !pvp ? 1 : BattleCalculator.GetPvpRate(SkillInfo, target.CurPvr, target.IsPvP);
            float rateByDefence = !defence ? 1 : BattleCalculator.GetDefenceRate(target);
            // Buffs are capped by DotMaxDmg, separate from the DDMaxDmg used for damage.
            float max = SkillInfo.DotMaxDmg > 0 ? SkillInfo.DotMaxDmg : DEFAULT_MAX_VALUE;

            float val = baseValue * rateByPvp * rateByDefence;
            // Negative results become 0; for example, base 0.2 with both rates at 1 and no cap set
            // returns 0.2.
            return Mathf.Clamp(val, 0, max);
        }

        // 状態異常レジスト.
        protected bool CheckResist(float res, BattleActor target)
        {
            // Random.value lies in [0, 1], so res 0.3 resists about 30% of the time and res 0 or
            // less never resists.
            float random = UnityEngine.Random.value;

            if (random < res)
            {
                // Only a successful resist writes IsResist; a failed roll leaves whatever value
                // the target already had.
                target.IsResist = true;
                return true;
            }

            return false;
        }

        //--------------------------------------------------------------------------------
        // 指定聖印持ちカード枚数取得.
        //--------------------------------------------------------------------------------
        protected int CountSameHoly(IDeck deck, HolyID holy)
        {
            if (deck == null)
            {
                return 0;
            }

            int count = 0;

            // Only the main and support decks are counted; the assist card, which some buffs
            // include, is left out here.
            var list = new List<BattleCard>();
            list.AddRange(deck.GetMainDeck());
            list.AddRange(deck.GetSupportDeck());

            for (int i = 0; i < list.Count; i++)
            {
                // HolyID.None matches every card, so it counts the whole of both decks.
                if (holy == HolyID.None || list[i].CardHolyID == holy)
                {
                    count++;
                }
            }

            return count;
        }

        //--------------------------------------------------------------------------------
        // スキルインスタンスの取得.
        //--------------------------------------------------------------------------------
        public static BattleSkill GetSkillInst(int skill_id, bool isRaidBoss = false)
        {
            // Id 0 means no skill and returns null without a table lookup.
            if (skill_id == 0) return null;

            CT_SkillInfos.Row skillInfo = null;
            // Both branches read CT_SkillInfos.I with the same id, so isRaidBoss does not change
            // which row is found.
            if (!isRaidBoss)
            {
                skillInfo = CT_SkillInfos.I[skill_id];
            }
            else
            {
                skillInfo = CT_SkillInfos.I[skill_id];
            }

            // A missing row returns null.
            if (skillInfo == null) return null;

            // Each listed SkillType constructs one concrete class from the row, and that class's
            // Excute decides what the skill does.
            switch (skillInfo.SkillType)
            {
                // Passive.
                case Table.Enumerations.SkillAffectType.PSFrozenRes: return new BattleSkill_Passive_PSFrozenRes(skillInfo);
                case Table.Enumerations.SkillAffectType.PSBlindRes: return new BattleSkill_Passive_PSBlindRes(skillInfo);
                case Table.Enumerations.SkillAffectType.PSSilenceRes: return new BattleSkill_Passive_PSSilenceRes(skillInfo);
                case Table.Enumerations.SkillAffectType.PSChaosRes: return new BattleSkill_Passive_PSChaosRes(skillInfo);
                case Table.Enumerations.SkillAffectType.PSCharmRes: return new BattleSkill_Passive_PSCharmRes(skillInfo);
                case Table.Enumerations.SkillAffectType.PSDefResAb: return new BattleSkill_Passive_PSDefResAb(skillInfo);
                case Table.Enumerations.SkillAffectType.PSAllRes: return new BattleSkill_Passive_PSAllRes(skillInfo);
                case Table.Enumerations.SkillAffectType.PSATK: return new BattleSkill_Passive_PSATK(skillInfo);
                case Table.Enumerations.SkillAffectType.PSMaxHP: return new BattleSkill_Passive_PSMaxHP(skillInfo);
                case Table.Enumerations.SkillAffectType.PSCP: return new BattleSkill_Passive_PSCP(skillInfo);
                case Table.Enumerations.SkillAffectType.PSEVA: return new BattleSkill_Passive_PSEVA(skillInfo);

                // ActiveDD.
                case Table.Enumerations.SkillAffectType.CA: return new BattleSkill_Active_CA(skillInfo);
                case Table.Enumerations.SkillAffectType.CABlind: return new BattleSkill_Active_CABlind(skillInfo);
                case Table.Enumerations.SkillAffectType.CABlood: return new BattleSkill_Active_CABlood(skillInfo);
                case Table.Enumerations.SkillAffectType.CAChaos: return new BattleSkill_Active_CAChaos(skillInfo);
                case Table.Enumerations.SkillAffectType.CACharm: return new BattleSkill_Active_CACharm(skillInfo);
                case Table.Enumerations.SkillAffectType.CADot: return new BattleSkill_Active_CADot(skillInfo);
                case Table.Enumerations.SkillAffectType.CAFrozen: return new BattleSkill_Active_CAFrozen(skillInfo);
                case Table.Enumerations.SkillAffectType.CAPass: return new BattleSkill_Active_CAPass(skillInfo);
                case Table.Enumerations.SkillAffectType.CAPoison: return new BattleSkill_Active_CAPoison(skillInfo);
                case Table.Enumerations.SkillAffectType.CASilence: return new BattleSkill_Active_CASilence(skillInfo);
                case Table.Enumerations.SkillAffectType.CASucking: return new BattleSkill_Active_CASucking(skillInfo);
                case Table.Enumerations.SkillAffectType.CABurns: return new BattleSkill_Active_CABurns(skillInfo);
                case Table.Enumerations.SkillAffectType.CAHPATK: return new BattleSkill_Active_CAHPATK(skillInfo);
                case Table.Enumerations.SkillAffectType.CAMMT: return new BattleSkill_Active_CAMMT(skillInfo);
                case Table.Enumerations.SkillAffectType.CARandom: return new BattleSkill_Active_CARandom(skillInfo);
                case Table.Enumerations.SkillAffectType.CACriBlood: return new BattleSkill_Active_CACriBlood(skillInfo);
                case Table.Enumerations.SkillAffectType.CACriBurn: return new BattleSkill_Active_CACriBurn(skillInfo);
                case Table.Enumerations.SkillAffectType.CACriPoison: return new BattleSkill_Active_CACriPoison(skillInfo);
                case Table.Enumerations.SkillAffectType.CACriDot: return new BattleSkill_Active_CACriDot(skillInfo);
                case Table.Enumerations.SkillAffectType.CAUpBlood: return new BattleSkill_Active_CAUpBlood(skillInfo);
                case Table.Enumerations.SkillAffectType.CAUpPoison: return new BattleSkill_Active_CAUpPoison(skillInfo);
                case Table.Enumerations.SkillAffectType.CAUpBurns: return new BattleSkill_Active_CAUpBurns(skillInfo);
                case Table.Enumerations.SkillAffectType.CAPHHA: return new BattleSkill_Active_CAPHHA(skillInfo);
                case Table.Enumerations.SkillAffectType.CAEHHA: return new BattleSkill_Active_CAEHHA(skillInfo);
                case Table.Enumerations.SkillAffectType.CAPHLA: return new BattleSkill_Active_CAPHLA(skillInfo);
                case Table.Enumerations.SkillAffectType.CAEHLA: return new BattleSkill_Active_CAEHLA(skillInfo);

                case Table.Enumerations.SkillAffectType.DA: return new BattleSkill_Active_DA(skillInfo);
                case Table.Enumerations.SkillAffectType.DABlind: return new BattleSkill_Active_DABlind(skillInfo);
                case Table.Enumerations.SkillAffectType.DABlood: return new BattleSkill_Active_DABlood(skillInfo);
                case Table.Enumerations.SkillAffectType.DAChaos: return new BattleSkill_Active_DAChaos(skillInfo);
                case Table.Enumerations.SkillAffectType.DACharm: return new BattleSkill_Active_DACharm(skillInfo);
                case Table.Enumerations.SkillAffectType.DADot: return new BattleSkill_Active_DADot(skillInfo);
                case Table.Enumerations.SkillAffectType.DAFrozen: return new BattleSkill_Active_DAFrozen(skillInfo);
                case Table.Enumerations.SkillAffectType.DAPass: return new BattleSkill_Active_DAPass(skillInfo);
                case Table.Enumerations.SkillAffectType.DAPoison: return new BattleSkill_Active_DAPoison(skillInfo);
                case Table.Enumerations.SkillAffectType.DASilence: return new BattleSkill_Active_DASilence(skillInfo);
                case Table.Enumerations.SkillAffectType.DASucking: return new BattleSkill_Active_DASucking(skillInfo);
                case Table.Enumerations.SkillAffectType.DABurns: return new BattleSkill_Active_DABurns(skillInfo);
                case Table.Enumerations.SkillAffectType.DAHPATK: return new BattleSkill_Active_DAHPATK(skillInfo);
                case Table.Enumerations.SkillAffectType.DAMMT: return new BattleSkill_Active_DAMMT(skillInfo);
                case Table.Enumerations.SkillAffectType.DARandom: return new BattleSkill_Active_DARandom(skillInfo);
                case Table.Enumerations.SkillAffectType.DACriBlood: return new BattleSkill_Active_DACriBlood(skillInfo);
                case Table.Enumerations.SkillAffectType.DACriBurn: return new BattleSkill_Active_DACriBurn(skillInfo);
                case Table.Enumerations.SkillAffectType.DACriPoison: return new BattleSkill_Active_DACriPoison(skillInfo);
                case Table.Enumerations.SkillAffectType.DACriDot: return new BattleSkill_Active_DACriDot(skillInfo);
                case Table.Enumerations.SkillAffectType.DAPHHA: return new BattleSkill_Active_DAPHHA(skillInfo);
                case Table.Enumerations.SkillAffectType.DAEHHA: return new BattleSkill_Active_DAEHHA(skillInfo);
                case Table.Enumerations.SkillAffectType.DAPHLA: return new BattleSkill_Active_DAPHLA(skillInfo);
                case Table.Enumerations.SkillAffectType.DAEHLA: return new BattleSkill_Active_DAEHLA(skillInfo);

                // ActiveBuff.

                case Table.Enumerations.SkillAffectType.AffectClear: return new BattleSkill_Active_AffectClear(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffEVA: return new BattleSkill_Active_BuffEVA(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffRES: return new BattleSkill_Active_BuffRES(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffCardShield: return new BattleSkill_Active_BuffCardShield(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffCP: return new BattleSkill_Active_BuffCP(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffDeckShield: return new BattleSkill_Active_BuffDeckShield(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffDEF: return new BattleSkill_Active_BuffDEF(skillInfo);
                case Table.Enumerations.SkillAffectType.CardHeal: return new BattleSkill_Active_CardHeal(skillInfo);
                case Table.Enumerations.SkillAffectType.Cleansing: return new BattleSkill_Active_Cleansing(skillInfo);
                case Table.Enumerations.SkillAffectType.DeckHeal: return new BattleSkill_Active_DeckHeal(skillInfo);
                case Table.Enumerations.SkillAffectType.DotCardHeal: return new BattleSkill_Active_DotCardHeal(skillInfo);
                case Table.Enumerations.SkillAffectType.DotDeckHeal: return new BattleSkill_Active_DotDeckHeal(skillInfo);
                // BuffATK is created without a holy argument, so its filter stays HolyID.None.
                case Table.Enumerations.SkillAffectType.BuffATK: return new BattleSkill_Active_BuffATK(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffBlindRes: return new BattleSkill_Active_BuffBlindRes(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffChaosRes: return new BattleSkill_Active_BuffChaosRes(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffCharmRes: return new BattleSkill_Active_BuffCharmRes(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffFrozenRes: return new BattleSkill_Active_BuffFrozenRes(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffSilenceRes: return new BattleSkill_Active_BuffSilenceRes(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffCardATK: return new BattleSkill_Active_BuffCardATK(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffAbsorb: return new BattleSkill_Active_BuffAbsorb(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffReflect: return new BattleSkill_Active_BuffReflect(skillInfo);
                case Table.Enumerations.SkillAffectType.BuffAllRes: return new BattleSkill_Active_BuffAllRes(skillInfo);

                // ActiveDeBuff.
                case Table.Enumerations.SkillAffectType.DeBuffATK: return new BattleSkill_Active_DeBuffATK(skillInfo);
                case Table.Enumerations.SkillAffectType.DeBuffCP: return new BattleSkill_Active_DeBuffCP(skillInfo);
                case Table.Enumerations.SkillAffectType.DeBuffDEF: return new BattleSkill_Active_DeBuffDEF(skillInfo);
                case Table.Enumerations.SkillAffectType.DeBuffSP: return new BattleSkill_Active_DeBuffSR(skillInfo);

                case Table.Enumerations.SkillAffectType.DeBuffSpell: return new BattleSkill_Active_DeBuffSpell(skillInfo);

                // Raid.
                case Table.Enumerations.SkillAffectType.RaidDestroy: return new BattleSkill_Active_RaidDestroy(skillInfo);
                case Table.Enumerations.SkillAffectType.RaidHeal: return new BattleSkill_Active_RaidHeal(skillInfo);
            }

            // Any SkillType without a case returns null, so callers must handle a null skill.
            return null;
        }
    }
}
