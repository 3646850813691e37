/*
 * Holds the raid pattern message table. Each Row links to a pattern in CT_PatternInfos and carries
 * ten localized per-turn messages, plus EndTurn and Loop values. Awake keeps the first instance in
 * I, and the indexer returns Row-typed entries.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_RaidPatternMessageInfos.Row))]
    public class CT_RaidPatternMessageInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt index;
            /// <summary>
            /// Despite its name, BattleMessageID holds a PatternID from CT_PatternInfos.
            /// </summary>
            [xTableLink(typeof(CT_PatternInfos),  "PatternID")]        
            public xXorInt               BattleMessageID;
            public xXorInt EndTurn;
            public xXorInt               Loop;
            /// <summary>
            /// There are exactly ten turn slots, Turn01 through Turn10, and nothing in this class
            /// limits EndTurn to that count.
            /// </summary>
            [xLocalization]        
            public string       Turn01;
            [xLocalization]        
            public string       Turn02;
            [xLocalization]        
            public string       Turn03;
            [xLocalization]        
            public string       Turn04;
            [xLocalization]        
            public string       Turn05;
            [xLocalization]        
            public string       Turn06;
            [xLocalization]        
            public string       Turn07;
            [xLocalization]        
            public string       Turn08;
            [xLocalization]        
            public string       Turn09;
            [xLocalization]        
            public string       Turn10;        
                 
        }

        public static CT_RaidPatternMessageInfos I;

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
