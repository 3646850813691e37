/*
 * Defines enemies: each row ties an EnemyID to a card, an enemy type, a level cap, skill links and
 * pattern links. CT_EnemyStatInfos reads EnemyType to choose how stats are built, and MaxLevel
 * when scaling them.
 */
namespace Dorvaria.Japan
{
	using System;
    using Mosframe;

    [xUnityObjectTableRow(typeof(CT_EnemyInfos.Row))]
	public class CT_EnemyInfos : CT_Base
	{
        public static CT_EnemyInfos I;

        //-------------------------------------------------------------
        public CT_EnemyInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                // The first instance to wake is kept in I.
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                return ((Row)(base[Key]));
            }
        }
        
        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt EnemyID;
            [xTableLink(typeof(CT_CardInfos), "CardID")]
            public xXorInt CardID;
            /// <summary>
            /// Read as an int by CT_EnemyStatInfos.GetData: 4 selects the raid stat table, and any
            /// other value selects the level-scaled path.
            /// </summary>
            public xXorInt EnemyType;
            [xLocalization]
            public string Description;
            [xLocalization]
            public string InfoMessage;
            /// <summary>
            /// Passed to GetStatus for every stat in CT_EnemyStatInfos.Row.GetData.
            /// </summary>
            public xXorInt MaxLevel;
            [xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
            public xXorInt SkillGroupID;
            [xTableLink(typeof(CT_PatternRuleInfos), "PatternRuleID")]
            public xXorInt PatternRuleID;
            public xXorInt SkillRate;
            /// <summary>
            /// The three skill slots and PassiveSkillID all link to the SkillGroupID column of
            /// CT_SkillListInfos, the same column as SkillGroupID itself.
            /// </summary>
            [xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
            public xXorInt Skill_01;
            [xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
            public xXorInt Skill_02;
            [xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
            public xXorInt Skill_03;
            [xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
            public xXorInt PassiveSkillID;
            [xTableLink(typeof(CT_PatternInfos), "PatternID")]
            public xXorInt PatternID;
        }
	}
}
