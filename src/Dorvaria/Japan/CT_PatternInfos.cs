/*
 * Holds turn patterns. Each row under a PatternID lists ten TurnType slots along with an EndTurn
 * and a Loop value. Rows are reached by key through the shared instance I, and CT_PatternRuleInfos
 * refers to PatternID from its First, Second and Third pattern fields.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_PatternInfos.Row))]
    public class CT_PatternInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt index;
            public xXorInt PatternID;
            /// <summary>
            /// EndTurn and Loop are plain integers. Nothing in this class ties EndTurn to how many
            /// turn slots are used.
            /// </summary>
            public xXorInt EndTurn;
            public xXorInt Loop;
            /// <summary>
            /// The slots are ten fixed fields rather than a list, so reading code has to pick a
            /// slot by name, from Turn01 to Turn10.
            /// </summary>
            public Table.Enumerations.TurnType Turn01;
            public Table.Enumerations.TurnType Turn02;
            public Table.Enumerations.TurnType Turn03;
            public Table.Enumerations.TurnType Turn04;
            public Table.Enumerations.TurnType Turn05;
            public Table.Enumerations.TurnType Turn06;
            public Table.Enumerations.TurnType Turn07;
            public Table.Enumerations.TurnType Turn08;
            public Table.Enumerations.TurnType Turn09;
            public Table.Enumerations.TurnType Turn10;
        }

        public static CT_PatternInfos I;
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
    }
}
