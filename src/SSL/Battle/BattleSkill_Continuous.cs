using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;

namespace SSL.Battle
{
    /// <summary>
    /// An effect that stays on an actor for some turns (buff or debuff). The active skill that
    /// creates it runs Excute once at cast time and registers it with RegBuff/RegDebuff; from then
    /// on the owner runs Excute in its Buff/Debuff phase every turn (after ResetCountAndFlags has
    /// cleared the status counters), and CheckSkillCondition in its UpdateSkillEffect phase counts
    /// the remaining turns down. Revert undoes the effect and marks it deleted.
    /// </summary>
    public abstract class BattleSkill_Continuous : BattleSkill
    {
        protected BattleActor owner;        // 効果を受けているアクター.
        protected BattleActor caster;       // 効果をかけたアクター.
        protected int startTurn;            // 発動ターン.
        protected int duration;             // 持続ターン数.
        protected float value;              // 効果量.
        protected bool isApplied;           // 一度きりの効果を適用済みか.

        public bool IsDelete { get; protected set; }

        /// <summary>
        /// Remaining turns.
        /// </summary>
        public int Count { get; protected set; }

        /// <summary>
        /// Remaining turns of a crowd-control effect, as BattleActor.CCCount reports it.
        /// </summary>
        public int CCCount { get { return Count; } }

        public float Value { get { return value; } }

        public BattleSkill_Continuous(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value, BattleActor caster = null)
            : base(data)
        {
            this.owner = owner;
            this.caster = caster;
            this.startTurn = turnCount;
            this.duration = Mathf.Max(1, duration);
            this.value = value;
            Count = this.duration;
            IsDelete = false;
            isApplied = false;
        }

        /// <summary>
        /// Applies the effect for this turn. The first call (cast time) applies one-off changes and
        /// the status flags; later calls also deal the per-turn part (damage, drain).
        /// </summary>
        public override int Excute(int turnCount, BattleActor target, BattleActor caster = null)
        {
            if (IsDelete)
                return int.MinValue;

            if (owner == null)
                owner = target;
            if (owner == null)
                return int.MinValue;
            if (caster != null && this.caster == null)
                this.caster = caster;

            bool first = !isApplied;
            isApplied = true;

            if (first)
                OnApply();

            SetFlags();

            // The cast turn only sets the effect up; ticks start with the owner's next turn.
            if (turnCount == startTurn)
                return int.MinValue;

            return OnTick(turnCount);
        }

        /// <summary>
        /// Counts one turn down, except on the turn the effect was cast. Reverts it when it runs
        /// out or when its owner is dead.
        /// </summary>
        public virtual void CheckSkillCondition(int turnCount)
        {
            if (IsDelete)
                return;

            if (owner != null && !owner.isAlive)
            {
                Revert();
                return;
            }

            if (turnCount == startTurn)
                return;

            Count--;
            if (Count <= 0)
                Revert();
        }

        /// <summary>
        /// Undoes the effect once and marks it deleted; the actor's lists drop deleted entries.
        /// </summary>
        public virtual void Revert()
        {
            if (IsDelete)
                return;

            IsDelete = true;
            Count = 0;

            if (owner != null)
            {
                owner.RemoveCCSkill(this);
                if (isApplied)
                    OnRevert();
            }
        }

        // 一度きりの効果.
        protected virtual void OnApply() { }
        // 毎ターンの状態フラグ (ResetCountAndFlagsで毎ターン消される).
        protected virtual void SetFlags() { }
        // 毎ターンの効果. 与えたダメージを返す.
        protected virtual int OnTick(int turnCount) { return int.MinValue; }
        // 一度きりの効果の取り消し.
        protected virtual void OnRevert() { }

        /// <summary>
        /// Deals damage-over-time to the owner as a negative heal and queues its number.
        /// </summary>
        protected int DotDamage(float amount)
        {
            int dmg = Mathf.Max(0, (int)amount);
            if (dmg == 0 || !owner.isAlive)
                return int.MinValue;

            owner.Heal(-dmg);
            owner.BuffMsgQueue.Enqueue(GetBuffMsg(dmg));
            return dmg;
        }
    }

    #region Attr
    /// <summary>
    /// Adds value to one stat of the owner (BuffType) for the duration.
    /// </summary>
    public class BattleSkill_Continuous_Attr : BattleSkill_Continuous
    {
        public BuffType BuffType { get; protected set; }

        public BattleSkill_Continuous_Attr(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value, BuffType type)
            : base(owner, data, turnCount, duration, value)
        {
            BuffType = type;
        }

        protected override void OnApply()
        {
            owner.AddAttrValue(BuffType, value);
            owner.BuffMsgQueue.Enqueue(IsRate(BuffType) ? GetBuffMsg(value) : GetBuffMsg((int)value));
        }

        protected override void OnRevert()
        {
            owner.AddAttrValue(BuffType, -value);
        }

        private static bool IsRate(BuffType type)
        {
            switch (type)
            {
                case BuffType.ADD_HP: case BuffType.ADD_ATK: case BuffType.ADD_DP:
                case BuffType.ADD_DR: case BuffType.ADD_CIA:
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Raises the attack rate of the given cards for the duration.
    /// </summary>
    public class BattleSkill_Continuous_CardATK : BattleSkill_Continuous
    {
        protected List<BattleCard> cards;

        public BattleSkill_Continuous_CardATK(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value, List<BattleCard> cards)
            : base(owner, data, turnCount, duration, value)
        {
            this.cards = cards ?? new List<BattleCard>();
        }

        protected override void OnApply()
        {
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i] != null)
                    cards[i].AtkUp(0f, value);
            }
            owner.BuffMsgQueue.Enqueue(GetBuffMsg(value));
        }

        protected override void OnRevert()
        {
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i] != null)
                    cards[i].AtkUp(0f, -value);
            }
        }
    }

    /// <summary>
    /// Turns the given share of each hit taken into healing (BattleActor_*.Attacked reads it).
    /// </summary>
    public class BattleSkill_Continuous_Absorb : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Absorb(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float rate)
            : base(owner, data, turnCount, duration, rate) { }

        protected override void SetFlags()
        {
            owner.AbsorbCount++;
            owner.AbsorbRate = value;
            owner.AbsorbSkill = SkillInfo;
        }
    }

    /// <summary>
    /// Sends the given share of each hit taken back to the attacker.
    /// </summary>
    public class BattleSkill_Continuous_Reflect : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Reflect(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float rate)
            : base(owner, data, turnCount, duration, rate) { }

        protected override void SetFlags()
        {
            owner.ReflectionCount++;
            owner.ReflectionRate = value;
            owner.ReflectionSkill = SkillInfo;
        }
    }
    #endregion

    #region Crowd control
    /// <summary>
    /// Scales the owner's damage by the blind rate.
    /// </summary>
    public class BattleSkill_Continuous_Blind : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Blind(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float rate)
            : base(owner, data, turnCount, duration, rate) { }

        protected override void SetFlags()
        {
            owner.BlindCount++;
            owner.BlindRate = value;
            owner.RegCCSkill(this);
        }
    }

    /// <summary>
    /// The owner only makes plain attacks, scaled by the chaos rate, and may hit itself.
    /// </summary>
    public class BattleSkill_Continuous_Chaos : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Chaos(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float rate)
            : base(owner, data, turnCount, duration, rate) { }

        protected override void SetFlags()
        {
            owner.ChaosCount++;
            owner.ChaosRate = value;
            owner.RegCCSkill(this);
        }
    }

    /// <summary>
    /// The owner skips its skills and attack and hurts itself each turn for the caster.
    /// </summary>
    public class BattleSkill_Continuous_Charm : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Charm(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value, BattleActor caster)
            : base(owner, data, turnCount, duration, value, caster) { }

        protected override void SetFlags()
        {
            owner.CharmCount++;
            owner.RegCCSkill(this);
        }

        protected override int OnTick(int turnCount)
        {
            return DotDamage(value);
        }
    }

    /// <summary>
    /// The owner skips its skills and attack and takes cold damage each turn.
    /// </summary>
    public class BattleSkill_Continuous_Frozen : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Frozen(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value)
            : base(owner, data, turnCount, duration, value) { }

        protected override void SetFlags()
        {
            owner.FrozenCount++;
            owner.RegCCSkill(this);
        }

        protected override int OnTick(int turnCount)
        {
            return DotDamage(value);
        }
    }

    /// <summary>
    /// The owner can use no skills, only plain attacks.
    /// </summary>
    public class BattleSkill_Continuous_Silence : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Silence(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration)
            : base(owner, data, turnCount, duration, 0f) { }

        protected override void SetFlags()
        {
            owner.SilenceCount++;
            owner.RegCCSkill(this);
        }
    }
    #endregion

    #region Damage over time
    public class BattleSkill_Continuous_Blood : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Blood(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value)
            : base(owner, data, turnCount, duration, value) { }

        protected override void SetFlags() { owner.BloodCount++; }
        protected override int OnTick(int turnCount) { return DotDamage(value); }
    }

    public class BattleSkill_Continuous_Burns : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Burns(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value)
            : base(owner, data, turnCount, duration, value) { }

        protected override void SetFlags() { owner.BurnCount++; }
        protected override int OnTick(int turnCount) { return DotDamage(value); }
    }

    public class BattleSkill_Continuous_Poison : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_Poison(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value)
            : base(owner, data, turnCount, duration, value) { }

        protected override void SetFlags() { owner.PoisonCount++; }
        protected override int OnTick(int turnCount) { return DotDamage(value); }
    }

    /// <summary>
    /// Plain damage over time, with no status of its own.
    /// </summary>
    public class BattleSkill_Continuous_DotDamage : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_DotDamage(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value)
            : base(owner, data, turnCount, duration, value) { }

        protected override int OnTick(int turnCount) { return DotDamage(value); }
    }

    /// <summary>
    /// Drains HP from the owner to the caster each turn.
    /// </summary>
    public class BattleSkill_Continuous_SuckedHP : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_SuckedHP(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value, BattleActor caster)
            : base(owner, data, turnCount, duration, value, caster) { }

        protected override void SetFlags()
        {
            owner.SuckedCount++;
            if (caster != null)
                caster.SuckingCount++;
        }

        protected override int OnTick(int turnCount)
        {
            int dmg = DotDamage(value);
            if (dmg > 0 && caster != null)
                caster.Heal(dmg);
            return dmg;
        }
    }

    /// <summary>
    /// Drains momentum from the owner to the caster each turn.
    /// </summary>
    public class BattleSkill_Continuous_SuckedMMT : BattleSkill_Continuous
    {
        public BattleSkill_Continuous_SuckedMMT(BattleActor owner, CT_SkillInfos.Row data, int turnCount, int duration, float value, BattleActor caster)
            : base(owner, data, turnCount, duration, value, caster) { }

        protected override int OnTick(int turnCount)
        {
            int lost = owner.Drain(-(int)value);
            if (lost == int.MinValue || lost >= 0)
                return int.MinValue;

            if (caster != null)
                caster.Drain(-lost);
            owner.BuffMsgQueue.Enqueue(GetBuffMsg(-lost));
            return int.MinValue;
        }
    }
    #endregion
}
