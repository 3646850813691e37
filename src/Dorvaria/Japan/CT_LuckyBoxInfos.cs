/*
 * Defines lucky box rows under a LuckyBoxID. Each row names a reward type, a reward item and a
 * value, together with a ProbWeight and an OderNum. Rows are looked up by key through the shared
 * instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_LuckyBoxInfos.Row))]
    public class CT_LuckyBoxInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt idx;
            public xXorInt LuckyBoxID;
            public xXorInt OderNum;
            public Table.Enumerations.RewardType RewardType;
            /// <summary>
            /// Only stored here. This class does not turn weights into choices.
            /// </summary>
            public xXorInt ProbWeight;
            public xXorInt RewardItemID;
            public xXorInt Value;
        }

        public static CT_LuckyBoxInfos I;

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
