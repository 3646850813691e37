/*
 * Maps a pattern rule ID and a social raid rule type to three pattern IDs from CT_PatternInfos.
 * Besides the usual key lookup on the shared instance I, GetPatternRuleInfo finds a row by the
 * pair of rule ID and rule type.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_PatternRuleInfos.Row))]
    public class CT_PatternRuleInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt IDX;
            /// <summary>
            /// Tagged with xTableLink naming CT_RaidBossInfos and its BossPatternID column.
            /// GetPatternRuleInfo matches on this field together with SocialRaidRuleType.
            /// </summary>
            [xTableLink(typeof(CT_RaidBossInfos), "BossPatternID")]
            public xXorInt PatternRuleID;
            public Table.Enumerations.SocialRaidRuleType SocialRaidRuleType;
            [xTableLink(typeof(CT_PatternInfos), "PatternID")]
            public xXorInt FirstPatternID;
            [xTableLink(typeof(CT_PatternInfos), "PatternID")]
            public xXorInt SecondPatternID;
            [xTableLink(typeof(CT_PatternInfos), "PatternID")]
            public xXorInt ThirdPatternID;
        }

        public static CT_PatternRuleInfos I;
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        public new Row this[long Key]
        {
            get
            {
                return (Row)base[Key];
            }
        }

        public static CT_PatternRuleInfos.Row GetPatternRuleInfo(long ruleId, Table.Enumerations.SocialRaidRuleType cond)
        {

            foreach (CT_PatternRuleInfos.Row row in CT_PatternRuleInfos.I.Values)
            {
                // Both parts of the pair must match. The first such row is returned and later
                // duplicates are never reached; if none matches, the method returns null.
                if (row.PatternRuleID == ruleId && row.SocialRaidRuleType == cond)
                {
                    return row;
                }
            }
            return null;

        }
    }
}
