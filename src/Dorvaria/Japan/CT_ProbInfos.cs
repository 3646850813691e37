/*
 * Holds probability rows, each a Num and a Value under a ProbID. Rows are reached by key through
 * the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_ProbInfos.Row))]
    public class CT_ProbInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt IDX;
            /// <summary>
            /// CT_ProbMatchingInfos points at this column from its startlevelProb and endlevelProb
            /// fields.
            /// </summary>
            public xXorInt ProbID;
            public xXorInt Num;
            public xXorInt Value;
        }

        public static CT_ProbInfos I;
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
