/*
 * Defines rows that tie a target, given as an integer TargetType and TargetID, to two ProbID
 * references in CT_ProbInfos. Rows are exposed by key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_ProbMatchingInfos.Row))]
    public class CT_ProbMatchingInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt ProbMatchingID;
            /// <summary>
            /// Both startlevelProb and endlevelProb are tagged with xTableLink naming CT_ProbInfos
            /// and its ProbID column.
            /// </summary>
            [xTableLink(typeof(CT_ProbInfos), "ProbID")]
            public xXorInt startlevelProb;
            [xTableLink(typeof(CT_ProbInfos), "ProbID")]
            public xXorInt endlevelProb;
            /// <summary>
            /// TargetType is a plain integer rather than an enum, so its allowed values are not
            /// listed here.
            /// </summary>
            public xXorInt TargetType;
            public xXorInt TargetID;
        }

        public static CT_ProbMatchingInfos I;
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
