/*
 * Holds lucky event rows. Each row has a rule and a type, Startday and Endday kept as strings, and
 * probability and value pairs for three tiers plus NonProb. It also has a target type and ID, a
 * prefab name and a localized comment per tier. Rows are reached by key through the typed indexer
 * of the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_LuckyEventInfos.Row))]
    public class CT_LuckyEventInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt LuckyEventID;
            public Table.Enumerations.LuckyEventRule LuckyEventRule;
            public string Startday;
            public string Endday;
            public Table.Enumerations.LuckyEventType LuckyEventType;
            /// <summary>
            /// NonProb and the Lucky, Big and Huge Prob fields are stored side by side. Nothing in
            /// this class sums them or checks their total.
            /// </summary>
            public xXorInt NonProb;
            public xXorInt LuckyProb;
            public xXorInt LuckyValue;
            public xXorInt BigProb;
            public xXorInt BigValue;
            public xXorInt HugeProb;
            public xXorInt HugeValue;
            public Table.Enumerations.LuckyEventTargetType LuckyEventTargetType;
            public xXorInt LuckyEventTargetID;
            public string Prefeb;
            /// <summary>
            /// Each tier has its own localized comment, matching the Lucky, Big and Huge value
            /// fields above.
            /// </summary>
            [xLocalization] 
            public string LuckyComment;
            [xLocalization]
            public string BigLuckyComment;
            [xLocalization]
            public string HugeLuckyComment;
        }

        public static CT_LuckyEventInfos I;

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
