/*
 * Card-based active attack skills. Each variant checks caster and target, computes damage from the
 * selected card's N_CAtk, the caster's AddAtkRate and a coefficient, and returns that damage. Many
 * then attach a debuff: unless target.IsAvoid is set or CheckResist succeeds against the matching
 * resistance, they derive a value, build a continuous effect for SkillInfo.Duration turns, apply
 * it once with Excute and register it with RegDebuff. Other variants change the damage inputs
 * instead: they force a critical, scale the coefficient by an HP ratio, add sacrificed HP or
 * same-holy counts, or raise target.PassCount around the damage call.
 */
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    public class BattleSkill_Active_CA : BattleSkill_Active
    {
        public BattleSkill_Active_CA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Plain hit with SkillValue as the coefficient and no follow-up effect.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    public class BattleSkill_Active_CABlind : BattleSkill_Active
    {
        public BattleSkill_Active_CABlind(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            // The debuff steps come only after damage is computed; when IsAvoid is set the damage
            // is still returned, just without the debuff.
            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResBlind, target))
            {
                return dmg;
            }

            // Reached only when the target neither avoided nor resisted blind. The blind rate is
            // BuffValue against a base of 1, not a stat.
            float rate = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);

            //状態異常設定.
            BattleSkill_Continuous_Blind continuous = new BattleSkill_Continuous_Blind(target, SkillInfo, turnCount, (int)SkillInfo.Duration, rate);
            // Applied once immediately, then registered on the target's debuff list so it carries
            // on for the remaining turns.
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CABlood : BattleSkill_Active
    {
        public BattleSkill_Active_CABlood(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // No resist check here, so only IsAvoid stops the bleed. The damage-over-time value is
            // based on CardAtk and AddAtkRateForDot, not the N_CAtk and AddAtkRate used for the
            // hit.
            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Blood continuous = new BattleSkill_Continuous_Blood(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CABurns : BattleSkill_Active
    {
        public BattleSkill_Active_CABurns(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // Same as the bleed variant: no resist check, and the value comes from CardAtk with
            // the dot attack rate.
            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Burns continuous = new BattleSkill_Continuous_Burns(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CAChaos : BattleSkill_Active
    {
        public BattleSkill_Active_CAChaos(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResChaos, target))
            {
                return dmg;
            }

            // Base 1 and added rate 0, so the chaos value rests on BuffValue alone.
            float baseATK = GetBuffValue_CardType(1, 0, SkillInfo.BuffValue, target);

            //状態異常設定.
            BattleSkill_Continuous_Chaos continuous = new BattleSkill_Continuous_Chaos(target, SkillInfo, turnCount, (int)SkillInfo.Duration, baseATK);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CACharm : BattleSkill_Active
    {
        public BattleSkill_Active_CACharm(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResCharm, target))
            {
                return dmg;
            }

            // The charm value is derived from the target's own MaxHp through the deck-type lookup,
            // not from the caster's attack.
            float value = GetBuffValue_DeckType(target.MaxHp, SkillInfo.BuffValue, target, true, false);

            //状態異常設定.
            BattleSkill_Continuous_Charm continuous = new BattleSkill_Continuous_Charm(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
            // The caster is handed to the charm effect both at construction and on its first
            // Excute.
            continuous.Excute(turnCount, target, caster);
            target.RegDebuff(continuous);

            return dmg;
        }

    }

    public class BattleSkill_Active_CACriBlood : BattleSkill_Active
    {
        public BattleSkill_Active_CACriBlood(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // IsCritical is set before the damage call, so it is already true when damage is
            // computed; this code only sets it and never clears it.
            if (target.IsBlood)
                caster.IsCritical = true;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    public class BattleSkill_Active_CACriBurn : BattleSkill_Active
    {
        public BattleSkill_Active_CACriBurn(CT_SkillInfos.Row data) : base(data) { }
        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Same pattern as the bleed critical, keyed on the target's burn state.
            if (target.IsBurn)
                caster.IsCritical = true;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            return dmg;

        }
    }

    public class BattleSkill_Active_CACriDot : BattleSkill_Active
    {
        public BattleSkill_Active_CACriDot(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Any one of the five damage-over-time or freeze states is enough to force the
            // critical.
            if (target.IsBlood || target.IsBurn || target.IsPoison || target.IsSucked || target.IsFrozen)
                caster.IsCritical = true;           //クリティカル成功.

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    public class BattleSkill_Active_CACriPoison : BattleSkill_Active
    {
        public BattleSkill_Active_CACriPoison(CT_SkillInfos.Row data) : base(data) { }
        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Same pattern, keyed on the target's poison state.
            if (target.IsPoison)
                caster.IsCritical = true;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    public class BattleSkill_Active_CADot : BattleSkill_Active
    {
        public BattleSkill_Active_CADot(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // No damage call and no avoid or resist check, so the debuff is registered whenever
            // both actors exist.
            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_DotDamage continuous = new BattleSkill_Continuous_DotDamage(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            // Returns 0 rather than damage, since this skill only applies the effect.
            return 0;
        }
    }

    public class BattleSkill_Active_CAEHHA : BattleSkill_Active
    {
        public BattleSkill_Active_CAEHHA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //敵の現在HP割合を取得.
            float hpRate = (float)target.CurHp / target.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            // The coefficient interpolates linearly from SkillValue at 0 HP to BuffValue at full
            // HP. For example, with SkillValue 1.0, BuffValue 2.0 and a target at 600 of 800 HP,
            // hpRate is 0.75 and the coefficient is 1.75. Casting CurHp to float keeps the ratio
            // from truncating to 0.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    value, caster, target);

            return dmg;
        }
    }

    public class BattleSkill_Active_CAEHLA : BattleSkill_Active
    {
        public BattleSkill_Active_CAEHLA(CT_SkillInfos.Row data) : base(data) { }
        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //敵の減少HP割合を取得.
            float hpRate = 1 - (float)target.CurHp / target.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            // Uses the target's missing-HP ratio, so the ends are reversed: SkillValue applies at
            // full HP and BuffValue at 0 HP. A target at 600 of 800 HP gives 0.25 and, with 1.0
            // and 2.0, a coefficient of 1.25.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    value, caster, target);

            return dmg;
        }
    }

    public class BattleSkill_Active_CAFrozen : BattleSkill_Active
    {
        public BattleSkill_Active_CAFrozen(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResFrozen, target))
            {
                return dmg;
            }

            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Frozen continuous = new BattleSkill_Continuous_Frozen(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }
    public class BattleSkill_Active_CAHPATK : BattleSkill_Active
    {
        public BattleSkill_Active_CAHPATK(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //カードHPの一定割合を対価に捧げる（死なない)
            int healValue = (int)(caster.SelectedCard.N_CHp * SkillInfo.BuffValue);
            // The cost is the card HP share truncated to int. For example, N_CHp 1000 with
            // BuffValue 0.3 gives 300, which is kept as is while it is below CurHp.
            if (healValue < caster.CurHp)   //通常:対価を受け取ってダメージを計算.
			{
                
            }
            else
            {
                // When the cost reaches or exceeds CurHp it is cut to CurHp - 1. At CurHp 200 it
                // becomes 199, leaving the caster at 1 after the deduction.
                healValue = caster.CurHp - 1;     //死なない↓
            }

            //対価.
            caster.Heal(-healValue);

            //無効化.
            target.PassCount += 1;

            //対価込みの攻撃.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk + healValue, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            //無効化解除.
            target.PassCount -= 1;

            // Before this return, the cost was passed to Heal as a negative value and also added
            // to N_CAtk as the damage base (300 more in the example). target.PassCount was raised
            // by one only around the damage call, leaving its net value unchanged.
            return dmg;
        }
    }
    public class BattleSkill_Active_CAMMT : BattleSkill_Active
    {
        public BattleSkill_Active_CAMMT(CT_SkillInfos.Row data) : base(data) { }
        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // Base 1 and rate 0, so the value comes from BuffValue alone. There is no resist
            // check, and the effect keeps a reference to the caster.
            float value = GetBuffValue_CardType(1, 0, SkillInfo.BuffValue, target);

            //状態異常設定.
            BattleSkill_Continuous_SuckedMMT continuous = new BattleSkill_Continuous_SuckedMMT(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
            continuous.Excute(turnCount, target, caster);
            target.RegDebuff(continuous);

            return dmg;
        }
    }
    public class BattleSkill_Active_CAPHHA : BattleSkill_Active
    {
        public BattleSkill_Active_CAPHHA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //自分の現在HP割合を取得.
            float hpRate = (float)caster.CurHp / caster.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            // Same interpolation, using the caster's own HP. A caster at 300 of 1000 HP with
            // SkillValue 1.0 and BuffValue 2.0 gets 1.3.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    value, caster, target);

            return dmg;
        }
    }
    public class BattleSkill_Active_CAPHLA : BattleSkill_Active
    {
        public BattleSkill_Active_CAPHLA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //自分の減少HP割合を取得.
            float hpRate = 1 - (float)caster.CurHp / caster.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            // Uses the caster's missing-HP ratio. The same caster at 300 of 1000 HP gets 0.7, so
            // the coefficient is 1.7.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    value, caster, target);

            return dmg;
        }
    }
    public class BattleSkill_Active_CAPass : BattleSkill_Active
    {
        public BattleSkill_Active_CAPass(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //無効化.
            target.PassCount += 1;
            // PassCount was raised just before this call and is lowered right after, so the
            // increment is visible only inside the damage computation.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            // This decrement must stay paired with the increment above, or the target's count
            // drifts by one per use.
            target.PassCount -= 1;

            return dmg;
        }
    }



    public class BattleSkill_Active_CAPoison : BattleSkill_Active
    {
        public BattleSkill_Active_CAPoison(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // No resist check; the poison value uses CardAtk with the dot attack rate, like bleed
            // and burn.
            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Poison continuous = new BattleSkill_Continuous_Poison(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CARandom : BattleSkill_Active
    {
        public BattleSkill_Active_CARandom(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // The int overload of Random.Range excludes the maximum, so rndType is 0 to 3 with
            // equal odds. 0 is chaos, 1 is charm, 2 is frozen, and 3 falls to default as silence.
            int rndType = Random.Range(0, 4);
            float LotteryPares = Random.value;

            bool IsResist = false;

            //抽選タイプによってレジスト確率を参照.
            switch (rndType)
            {
                // Each branch checks the resistance matching the state it will apply; this switch
                // and the one below must keep the same mapping of rndType.
                case 0: IsResist = CheckResist(target.CurResChaos, target); break;
                case 1: IsResist = CheckResist(target.CurResCharm, target); break;
                case 2: IsResist = CheckResist(target.CurResFrozen, target); break;
                default: IsResist = CheckResist(target.CurResSilence, target); break;
            }

            if (IsResist)
            {
                return dmg;
            }

            // Every case below, default included, assigns it, so it is set before Excute.
            BattleSkill_Continuous continuous = null;

            // Stays 0 for silence, whose constructor takes no value.
            float value = 0;
            //抽選タイプによって状態異常をインスタンス生成.
            switch (rndType)
            {
                case 0:     //混乱.
                    value = GetBuffValue_CardType(1, 0, SkillInfo.BuffValue, target);
                    continuous = new BattleSkill_Continuous_Chaos(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
                    break;

                case 1:     //魅了.
                    // Charm is sized from the target's MaxHp, as in the dedicated charm skill.
                    value = GetBuffValue_DeckType(target.MaxHp, SkillInfo.BuffValue, target, true, false);
                    continuous = new BattleSkill_Continuous_Charm(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
                    break;

                case 2:     //氷固.
                    // Frozen is sized from CardAtk with the dot attack rate, as in the dedicated
                    // frozen skill.
                    value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot, SkillInfo.BuffValue, target, true, true);
                    continuous = new BattleSkill_Continuous_Frozen(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
                    break;

                default:    //沈黙.
                    continuous = new BattleSkill_Continuous_Silence(target, SkillInfo, turnCount, (int)SkillInfo.Duration);
                    break;
            }

            //状態異常設定.
            continuous.Excute(turnCount, target);
            // Applied once, then registered. For charm, this path calls Excute without the caster
            // argument that the dedicated charm skill passes; the caster is still given to the
            // constructor.
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CASilence : BattleSkill_Active
    {
        public BattleSkill_Active_CASilence(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResSilence, target))
            {
                return dmg;
            }

            //状態異常設定.
            BattleSkill_Continuous_Silence continuous = new BattleSkill_Continuous_Silence(target, SkillInfo, turnCount, (int)SkillInfo.Duration);
            // Silence takes no value, so no buff lookup is made.
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CASucking : BattleSkill_Active
    {
        public BattleSkill_Active_CASucking(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // No resist check; the drain value uses CardAtk with the dot attack rate.
            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_SuckedHP continuous = new BattleSkill_Continuous_SuckedHP(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
            // The caster is passed both to the constructor and to the first Excute of the drain
            // effect.
            continuous.Excute(turnCount, target, caster);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CAUpBlood : BattleSkill_Active
    {
        public BattleSkill_Active_CAUpBlood(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //対価を計算.
            int sameCount = CountSameHoly(caster, caster.SelectedCard.CardHolyID);
            // Each card with the same holy ID adds 1 to the coefficient. For example, SkillValue
            // 1.5 with sameCount 2 gives 3.5 for the hit.
            float sacrificeAtk = SkillInfo.SkillValue + 1f * sameCount;

            //ダメージ計算.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    sacrificeAtk, caster, target);

            if (target.IsAvoid)
                return dmg;

            //状態異常用係数を計算.
            float sacrificeValue = SkillInfo.BuffValue + 1f * sameCount;

            // The dot coefficient gets the same bonus: BuffValue 0.4 with sameCount 2 gives 2.4.
            // There is no resist check, only IsAvoid.
            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                sacrificeValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous continuous = new BattleSkill_Continuous_Blood(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    public class BattleSkill_Active_CAUpBurns : BattleSkill_Active
    {
        public BattleSkill_Active_CAUpBurns(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //対価を計算.
            int sameCount = CountSameHoly(caster, caster.SelectedCard.CardHolyID);
            // Same holy-count bonus as the bleed version, applied to both the hit and the burn.
            float sacrificeAtk = SkillInfo.SkillValue + 1f * sameCount;

            //ダメージ計算.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    sacrificeAtk, caster, target);

            //回避
            if (target.IsAvoid)
                return dmg;

            //状態異常用係数を計算.
            float sacrificeValue = SkillInfo.BuffValue + 1f * sameCount;

            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                sacrificeValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous continuous = new BattleSkill_Continuous_Burns(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }
    public class BattleSkill_Active_CAUpPoison : BattleSkill_Active
    {
        public BattleSkill_Active_CAUpPoison(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //対価を計算.
            int sameCount = CountSameHoly(caster, caster.SelectedCard.CardHolyID);
            // Same holy-count bonus as the bleed version, applied to both the hit and the poison.
            float sacrificeAtk = SkillInfo.SkillValue + 1f * sameCount;

            //ダメージ計算.
            int dmg = GetSkillAttackDamage_CardType(caster.SelectedCard.N_CAtk, caster.AddAtkRate,
                                                    sacrificeAtk, caster, target);

            if (target.IsAvoid)
                return dmg;

            //状態異常用係数を計算.
            float sacrificeValue = SkillInfo.BuffValue + 1f * sameCount;

            float value = GetBuffValue_CardType(caster.SelectedCard.CardAtk, caster.AddAtkRateForDot,
                                                sacrificeValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous continuous = new BattleSkill_Continuous_Poison(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }
}
