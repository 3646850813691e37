/*
 * Active skills that hit with deck-based damage; some of them also add a status effect. Each
 * Excute returns int.MinValue when the caster or target is null. Otherwise it computes damage
 * through GetSkillAttackDamage_DeckType and returns it, except the damage-over-time-only skill,
 * which returns 0. Most status skills read target.IsAvoid after the damage call and stop there,
 * and some roll CheckResist next. They then build a BattleSkill_Continuous subclass with the
 * current turn and the table Duration, run its Excute once and register it with RegDebuff.
 * Critical and defence-ignoring skills instead set caster.IsCritical or raise target.PassCount
 * before the damage call.
 */
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    /// <summary>
    /// Deck attack that may put the chaos effect on the target, after an avoid check and a resist
    /// roll on CurResChaos.
    /// </summary>
    public class BattleSkill_Active_DAChaos : BattleSkill_Active
    {
        public BattleSkill_Active_DAChaos(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            // int.MinValue marks a skipped cast. It differs from the 0 that a successful
            // damage-over-time-only cast returns.
            if (caster == null || target == null)
                return int.MinValue;

            // Damage is computed before any status check, so an avoided or resisted effect still
            // returns the full hit.
            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            // Read only after the damage call. When it is set, the status is skipped but the
            // damage is still returned.
            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResChaos, target))
            {
                return dmg;
            }

            // A base of 1 makes the result a rate taken from BuffValue rather than a share of some
            // stat.
            float rate = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);

            //状態異常設定.
            BattleSkill_Continuous_Chaos continuous = new BattleSkill_Continuous_Chaos(target, SkillInfo, turnCount, (int)SkillInfo.Duration, rate);
            // The first application happens on the cast turn, before the effect joins the target's
            // debuff list.
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    /// <summary>
    /// Charm strength is a share of the target's own max HP.
    /// </summary>
    public class BattleSkill_Active_DACharm : BattleSkill_Active
    {
        public BattleSkill_Active_DACharm(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Same order as chaos: first the hit, then the avoid check, then the resist roll on
            // CurResCharm.
            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResCharm, target))
            {
                return dmg;
            }

            float value = GetBuffValue_DeckType(target.MaxHp, SkillInfo.BuffValue, target, true, false);

            //状態異常設定.
            BattleSkill_Continuous_Charm continuous = new BattleSkill_Continuous_Charm(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
            // The caster goes to both the constructor and Excute, which ties the charm to whoever
            // cast it.
            continuous.Excute(turnCount, target, caster);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    /// <summary>
    /// Forces a critical deck attack on a bleeding target.
    /// </summary>
    public class BattleSkill_Active_DACriBlood : BattleSkill_Active
    {
        public BattleSkill_Active_DACriBlood(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Set before the damage call so that call can see the flag. On a target that is not
            // bleeding, the flag is left as it was.
            if (target.IsBlood)
                caster.IsCritical = true;           //クリティカル成功.

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Forces a critical deck attack on a burning target.
    /// </summary>
    public class BattleSkill_Active_DACriBurn : BattleSkill_Active
    {
        public BattleSkill_Active_DACriBurn(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Same rule as the bleed variant, keyed on burning.
            if (target.IsBurn)
                caster.IsCritical = true;           //クリティカル成功.

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Forces a critical deck attack on a poisoned target.
    /// </summary>
    public class BattleSkill_Active_DACriPoison : BattleSkill_Active
    {
        public BattleSkill_Active_DACriPoison(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Same rule as the bleed variant, keyed on poison.
            if (target.IsPoison)
                caster.IsCritical = true;           //クリティカル成功.

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Forces a critical deck attack on a target under any damage-over-time effect.
    /// </summary>
    public class BattleSkill_Active_DACriDot : BattleSkill_Active
    {
        public BattleSkill_Active_DACriDot(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Any one of five states is enough: IsBlood, IsBurn, IsPoison, IsSucked or IsFrozen.
            if (target.IsBlood || target.IsBurn || target.IsPoison || target.IsSucked || target.IsFrozen)
                caster.IsCritical = true;           //クリティカル成功.

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Puts deck-based damage over time on the target with no direct hit; returns 0.
    /// </summary>
    public class BattleSkill_Active_DADot : BattleSkill_Active
    {
        public BattleSkill_Active_DADot(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Deck-wide attack with the damage-over-time rate and flat bonus, as deck bleed uses.
            int totalATK = BattleCalculator.GetBattleTotalATK(caster);
            // Takes the total deck attack first, then applies the actor's damage-over-time rate
            // and flat bonus through GetActorAttr. The result is cast down to int.
            int rateATK = (int)BattleCalculator.GetActorAttr(totalATK, caster.AddAtkRateForDot, caster.AddAtkForDot);
            float value = GetBuffValue_DeckType(rateATK, SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_DotDamage continuous = new BattleSkill_Continuous_DotDamage(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            // There is no IsAvoid or CheckResist test, so the effect goes on whenever both caster
            // and target exist.
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            // Returns 0 because there is no direct hit. All damage comes from the registered
            // effect.
            return 0;
        }
    }

    /// <summary>
    /// Deck attack whose multiplier runs from SkillValue at 0% target HP to BuffValue at full HP.
    /// </summary>
    public class BattleSkill_Active_DAEHHA : BattleSkill_Active
    {
        public BattleSkill_Active_DAEHHA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Fraction of the target's HP left: 300 of 1200 gives 0.25.
            float hpRate = (float)target.CurHp / target.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            // Passes a linear blend. With SkillValue 1.0, BuffValue 2.0 and a rate of 0.25, the
            // multiplier is 1.0 + 0.25 × 1.0 = 1.25.
            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, value, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack whose multiplier runs from SkillValue at full target HP to BuffValue when empty.
    /// </summary>
    public class BattleSkill_Active_DAEHLA : BattleSkill_Active
    {
        public BattleSkill_Active_DAEHLA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Fraction of HP lost. With 300 of 1200 left it is 0.75, so SkillValue 1.0 and
            // BuffValue 2.0 give a multiplier of 1.75.
            float hpRate = 1 - (float)target.CurHp / target.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, value, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack whose multiplier runs from SkillValue at 0% of the caster's HP to BuffValue at full HP.
    /// </summary>
    public class BattleSkill_Active_DAPHHA : BattleSkill_Active
    {
        public BattleSkill_Active_DAPHHA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // The same blend, driven by the caster's HP. At 800 of 1000 the rate is 0.8, so
            // SkillValue 1.0 and BuffValue 3.0 give 2.6.
            float hpRate = (float)caster.CurHp / caster.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, value, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack whose multiplier grows as the caster loses HP.
    /// </summary>
    public class BattleSkill_Active_DAPHLA : BattleSkill_Active
    {
        public BattleSkill_Active_DAPHLA(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Lost share of the caster's HP. At 800 of 1000 it is 0.2, so SkillValue 1.0 and
            // BuffValue 3.0 give 1.4.
            float hpRate = 1 - (float)caster.CurHp / caster.MaxHp;

            //係数算出.
            float value = SkillInfo.SkillValue + hpRate * (SkillInfo.BuffValue - SkillInfo.SkillValue);

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, value, caster, target);

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack that may freeze the target. It rolls resist on CurResFrozen and builds the
    /// strength the same way the damage-over-time skills do.
    /// </summary>
    public class BattleSkill_Active_DAFrozen : BattleSkill_Active
    {
        public BattleSkill_Active_DAFrozen(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            // Same order as the other status skills: hit, then avoid check, then resist roll.
            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResFrozen, target))
            {
                return dmg;
            }

            // Deck-wide attack with the damage-over-time rate and flat bonus, as deck bleed uses.
            int totalATK = BattleCalculator.GetBattleTotalATK(caster);
            int rateATK = (int)BattleCalculator.GetActorAttr(totalATK, caster.AddAtkRateForDot, caster.AddAtkForDot);
            // Flags true, true match the damage-over-time skills, unlike chaos (no flags) and
            // charm (true, false).
            float value = GetBuffValue_DeckType(rateATK, SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Frozen continuous = new BattleSkill_Continuous_Frozen(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    /// <summary>
    /// Trades a share of the caster's max HP (BuffValue, keeping at least 1 HP) for extra deck
    /// attack that ignores the target's defence.
    /// </summary>
    public class BattleSkill_Active_DAHPATK : BattleSkill_Active
    {
        public BattleSkill_Active_DAHPATK(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //デッキHPの一定割合を対価に捧げる（死なない)
            int healValue = (int)(caster.MaxHp * SkillInfo.BuffValue);
            // Clamp example: with MaxHp 1000 and BuffValue 0.2 the cost is 200. At CurHp 150 it
            // drops to 149, which leaves the caster at 1 HP.
            if (healValue >= caster.CurHp)
            {
                healValue = caster.CurHp - 1;     //死なない↓
            }

            //対価.
            caster.Heal(-healValue);

            //無効化.
            target.PassCount += 1;

            //対価込みの攻撃.
            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk + healValue, SkillInfo.SkillValue, caster, target);

            //無効化解除.
            target.PassCount -= 1;

            // The paid HP is added to CurAtk for the damage call. PassCount is raised only around
            // that call, so the target's count ends where it started.
            return dmg;
        }
    }

    /// <summary>
    /// Deck attack that also drains the target's momentum to the caster.
    /// </summary>
    public class BattleSkill_Active_DAMMT : BattleSkill_Active
    {
        public BattleSkill_Active_DAMMT(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // Base of 1, as with chaos. There is no CheckResist before the drain goes on.
            float value = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);

            //状態異常設定.
            BattleSkill_Continuous_SuckedMMT continuous = new BattleSkill_Continuous_SuckedMMT(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
            // The caster goes to both the constructor and Excute, which ties the drain to whoever
            // cast it.
            continuous.Excute(turnCount, target, caster);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack that ignores the target's defence, reflect and absorb for this hit.
    /// </summary>
    public class BattleSkill_Active_DAPass : BattleSkill_Active
    {
        public BattleSkill_Active_DAPass(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            //無効化.
            target.PassCount += 1;
            // PassCount is a counter, not a flag, so overlapping sources keep working as long as
            // each raise has a matching lower.
            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            target.PassCount -= 1;

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack that poisons the target unless it avoided. There is no resist roll.
    /// </summary>
    public class BattleSkill_Active_DAPoison : BattleSkill_Active
    {
        public BattleSkill_Active_DAPoison(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // Deck-wide attack with the damage-over-time rate and flat bonus, as deck bleed uses.
            int totalATK = BattleCalculator.GetBattleTotalATK(caster);
            int rateATK = (int)BattleCalculator.GetActorAttr(totalATK, caster.AddAtkRateForDot, caster.AddAtkForDot);
            // Same strength formula as the other damage-over-time effects: deck attack adjusted by
            // the caster's rate and flat bonus, then flags true, true.
            float value = GetBuffValue_DeckType(rateATK, SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_Poison continuous = new BattleSkill_Continuous_Poison(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack that may silence the target, after an avoid check and a resist roll on
    /// CurResSilence.
    /// </summary>
    public class BattleSkill_Active_DASilence : BattleSkill_Active
    {
        public BattleSkill_Active_DASilence(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            //レジスト判定.
            if (CheckResist(target.CurResSilence, target))
            {
                return dmg;
            }

            //状態異常設定.
            BattleSkill_Continuous_Silence continuous = new BattleSkill_Continuous_Silence(target, SkillInfo, turnCount, (int)SkillInfo.Duration);
            // Silence takes no strength value, only the turn and Duration.
            continuous.Excute(turnCount, target);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    /// <summary>
    /// Drain ties the effect to the caster, who gains the HP the target loses.
    /// </summary>
    public class BattleSkill_Active_DASucking : BattleSkill_Active
    {
        public BattleSkill_Active_DASucking(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // Deck-wide attack with the damage-over-time rate and flat bonus, as deck bleed uses.
            int totalATK = BattleCalculator.GetBattleTotalATK(caster);
            int rateATK = (int)BattleCalculator.GetActorAttr(totalATK, caster.AddAtkRateForDot, caster.AddAtkForDot);
            float value = GetBuffValue_DeckType(rateATK, SkillInfo.BuffValue, target, true, true);

            //状態異常設定.
            BattleSkill_Continuous_SuckedHP continuous = new BattleSkill_Continuous_SuckedHP(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
            // The caster is passed to the effect, which links the HP taken from the target to the
            // caster.
            continuous.Excute(turnCount, target, caster);
            target.RegDebuff(continuous);

            return dmg;
        }
    }

    /// <summary>
    /// Deck attack that adds one of chaos, charm, freeze or silence, picked at random.
    /// </summary>
    public class BattleSkill_Active_DARandom : BattleSkill_Active
    {
        public BattleSkill_Active_DARandom(CT_SkillInfos.Row data) : base(data) { }

        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            if (caster == null || target == null)
                return int.MinValue;

            int dmg = GetSkillAttackDamage_DeckType(caster.CurAtk, SkillInfo.SkillValue, caster, target);

            if (target.IsAvoid)
                return dmg;

            // The int overload of Random.Range excludes the upper bound, so rndType runs from 0 to
            // 3 and the default case handles 3.
            int rndType = Random.Range(0, 4);

            bool IsResist = false;

            //抽選タイプによってレジスト確率を参照.
            switch (rndType)
            {
                // Each case reads the resist for the status that the second switch builds for the
                // same rndType. The two switches must stay in step.
                case 0: IsResist = CheckResist(target.CurResChaos, target); break;
                case 1: IsResist = CheckResist(target.CurResCharm, target); break;
                case 2: IsResist = CheckResist(target.CurResFrozen, target); break;
                default: IsResist = CheckResist(target.CurResSilence, target); break;
            }

            if (IsResist)
            {
                return dmg;
            }

            BattleSkill_Continuous continuous = null;

            // Stays 0 for silence, whose constructor takes no value.
            float value = 0;
            //抽選タイプによって状態異常をインスタンス生成.
            switch (rndType)
            {
                case 0:     //混乱.
                    value = GetBuffValue_DeckType(1, SkillInfo.BuffValue, target);
                    continuous = new BattleSkill_Continuous_Chaos(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
                    break;

                case 1:     //魅了.
                    // Same bases and flags as the single-status skills: target MaxHp for charm,
                    // deck damage-over-time attack for frozen.
                    value = GetBuffValue_DeckType(target.MaxHp, SkillInfo.BuffValue, target, true, false);
                    continuous = new BattleSkill_Continuous_Charm(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value, caster);
                    break;

                case 2:     //氷固.
                    int totalATK = BattleCalculator.GetBattleTotalATK(caster);
                    int rateATK = (int)BattleCalculator.GetActorAttr(totalATK, caster.AddAtkRateForDot, caster.AddAtkForDot);
                    value = GetBuffValue_DeckType(rateATK, SkillInfo.BuffValue, target, true, true);
                    continuous = new BattleSkill_Continuous_Frozen(target, SkillInfo, turnCount, (int)SkillInfo.Duration, value);
                    break;

                default:    //沈黙.
                    continuous = new BattleSkill_Continuous_Silence(target, SkillInfo, turnCount, (int)SkillInfo.Duration);
                    break;
            }

            //状態異常設定.
            continuous.Excute(turnCount, target, caster);
            // Every status here gets the caster in Excute, including chaos, frozen and silence,
            // whose own skills call it without one.
            target.RegDebuff(continuous);

            return dmg;
        }
    }
}
