/*
 * Holds the raid boss table. Each Row ties a boss, keyed by an enemy ID, to its card, pattern
 * rule, general attack, resist set, three skills, animation and effect names, and the localized
 * lines shown for each resist outcome. Awake keeps the first instance in the static I, and later
 * instances leave it unchanged. The typed indexer casts each base lookup to Row.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_RaidBossInfos.Row))]
    public class CT_RaidBossInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            /// <summary>
            /// The boss key is linked to CT_EnemyInfos, so boss IDs share their values with EnemyID
            /// there.
            /// </summary>
            [xTableLink(typeof(CT_EnemyInfos), "EnemyID")]        
            public xXorInt                       RaidBossID;
            [xTableLink(typeof(CT_CardInfos), "CardID")]        
            public xXorInt                       CardID;
            [xLocalization]
            public string          RaidBossTitle;
            [xLocalization]
            public string          BossName;
            [xTableLink(typeof(CT_PatternRuleInfos), "PatternRuleID")]
            public xXorInt           BossPatternID;
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]
            public xXorInt           GeneralAttack;
            /// <summary>
            /// Selects a CT_RaidResistInfos row, which holds one skill ID for each resist type
            /// except Default.
            /// </summary>
            [xTableLink(typeof(CT_RaidResistInfos), "ResistID")]
            public xXorInt           ResistID;
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]
            public xXorInt           Skill01;
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]
            public xXorInt           Skill02;
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]
            public xXorInt           Skill03;
            public string          IdleAnimation;
            public string          IdleEffect;
            public string          DamageAnimation;
            public string          DamageEffect;
            public Table.Enumerations.RaidBossMMT   RaidBossMMT;
            /// <summary>
            /// Effect names come in six parallel columns: Default, Blind, Chaos, Charm, Frozen and
            /// Silence. The Ment and MentFail groups below use the same six suffixes, so adding a
            /// resist type means adding a column to all three groups.
            /// </summary>
            public string          EffectResistDefault;
            public string          EffectResistBlind;
            public string          EffectResistChaos;
            public string          EffectResistCharm;
            public string          EffectResistFrozen;
            public string          EffectResistSilence;
            [xLocalization]
            public string          MentResistDefault;
            [xLocalization]
            public string          MentResistBlind;
            [xLocalization]
            public string          MentResistChaos;
            [xLocalization]
            public string          MentResistCharm;
            [xLocalization]
            public string          MentResistFrozen;
            [xLocalization]
            public string          MentResistSilence;
            [xLocalization]
            public string          MentFailResistDefault;
            [xLocalization]
            public string          MentFailResistBlind;
            [xLocalization]
            public string          MentFailResistChaos;
            [xLocalization]
            public string          MentFailResistCharm;
            [xLocalization]
            public string          MentFailResistFrozen;
            [xLocalization]
            public string          MentFailResistSilence;
            /// <summary>
            /// MentAvoid is a single line with no per-type variant.
            /// </summary>
            [xLocalization]
            public string          MentAvoid;
            public string          RaidBossPrefab;
            public xXorInt SkillGuardTargetType;

            /// <summary>
            /// Declares a public parameterless constructor that does no work.
            /// </summary>
            public Row()
            {
                
            }
        }

        public static CT_RaidBossInfos I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }

        /* User Extended */
        public new Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }
    }
}
