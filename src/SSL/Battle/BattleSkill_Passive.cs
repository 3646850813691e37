/*
 * Passive skills that pass their table SkillValue to a deck's attributes through
 * IDeck.AddAttrValue. The turn-based Excute hands the casting actor on as the deck, so both entry
 * points go through the same null check and then the subclass's Apply. BattleSkill_Passive_Attr
 * fixes one AttrType at construction, and each small subclass only chooses that type; PSAllRes
 * instead passes the same value for five resistance attributes. Nothing here records that a skill
 * was applied, so a second Excute call adds the value again.
 */
using Dorvaria.Japan;

namespace SSL.Battle
{
    /// <summary>
    /// A skill that works once, when the deck is built: it raises the deck's base attributes
    /// through IDeck.AddAttrValue. DeckActor/EncounterActor call Excute(this); BattleActor runs it
    /// through the common Excute(turn, caster, target).
    /// </summary>
    public abstract class BattleSkill_Passive : BattleSkill
    {
        public BattleSkill_Passive(CT_SkillInfos.Row data) : base(data) { }

        /// <summary>
        /// Returns int.MinValue, the IBattleSkill result for no damage dealt; target is not used.
        /// </summary>
        public override int Excute(int turnCount, BattleActor caster, BattleActor target = null)
        {
            // caster goes to the IDeck overload, so a null caster ends in that overload's null
            // check and changes nothing.
            Excute(caster);
            return int.MinValue;
        }

        public virtual void Excute(IDeck deck)
        {
            // With a null deck, no attribute is touched and Apply is not called.
            if (deck == null)
                return;

            Apply(deck);
        }

        /// <summary>
        /// Subclasses do the work here, and deck is never null when it is called.
        /// </summary>
        protected abstract void Apply(IDeck deck);
    }

    /// <summary>
    /// Adds SkillValue to one attribute.
    /// </summary>
    public abstract class BattleSkill_Passive_Attr : BattleSkill_Passive
    {
        /// <summary>
        /// Readonly and set only by the constructor, so each instance adds to exactly one
        /// attribute.
        /// </summary>
        protected readonly AttrType attr;

        public BattleSkill_Passive_Attr(CT_SkillInfos.Row data, AttrType attr) : base(data)
        {
            this.attr = attr;
        }

        protected override void Apply(IDeck deck)
        {
            // Example: a PSEVA skill with SkillValue 5 calls AddAttrValue(AttrType.EVA, 5).
            deck.AddAttrValue(attr, SkillInfo.SkillValue);
        }
    }

    public class BattleSkill_Passive_PSFrozenRes : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSFrozenRes(CT_SkillInfos.Row data) : base(data, AttrType.ResFrozen) { }
    }

    public class BattleSkill_Passive_PSBlindRes : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSBlindRes(CT_SkillInfos.Row data) : base(data, AttrType.ResBlind) { }
    }

    public class BattleSkill_Passive_PSSilenceRes : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSSilenceRes(CT_SkillInfos.Row data) : base(data, AttrType.ResSlience) { }
    }

    public class BattleSkill_Passive_PSChaosRes : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSChaosRes(CT_SkillInfos.Row data) : base(data, AttrType.ResChaos) { }
    }

    public class BattleSkill_Passive_PSCharmRes : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSCharmRes(CT_SkillInfos.Row data) : base(data, AttrType.ResCharm) { }
    }

    /// <summary>
    /// Flat damage reduction: SkillValue is taken off every hit the deck receives.
    /// </summary>
    public class BattleSkill_Passive_PSDefResAb : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSDefResAb(CT_SkillInfos.Row data) : base(data, AttrType.DR) { }
    }

    public class BattleSkill_Passive_PSATK : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSATK(CT_SkillInfos.Row data) : base(data, AttrType.ATK_RATE) { }
    }

    public class BattleSkill_Passive_PSMaxHP : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSMaxHP(CT_SkillInfos.Row data) : base(data, AttrType.HP_RATE) { }
    }

    public class BattleSkill_Passive_PSCP : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSCP(CT_SkillInfos.Row data) : base(data, AttrType.CP) { }
    }

    public class BattleSkill_Passive_PSEVA : BattleSkill_Passive_Attr
    {
        public BattleSkill_Passive_PSEVA(CT_SkillInfos.Row data) : base(data, AttrType.EVA) { }
    }

    /// <summary>
    /// Adds SkillValue to all five status resistances.
    /// </summary>
    public class BattleSkill_Passive_PSAllRes : BattleSkill_Passive
    {
        public BattleSkill_Passive_PSAllRes(CT_SkillInfos.Row data) : base(data) { }

        protected override void Apply(IDeck deck)
        {
            // SkillValue is read once and passed unchanged to each call, so SkillValue 10 gives 10
            // to each resistance, not 2 split across five.
            float v = SkillInfo.SkillValue;
            deck.AddAttrValue(AttrType.ResBlind, v);
            deck.AddAttrValue(AttrType.ResChaos, v);
            deck.AddAttrValue(AttrType.ResCharm, v);
            deck.AddAttrValue(AttrType.ResFrozen, v);
            deck.AddAttrValue(AttrType.ResSlience, v);
        }
    }
}
