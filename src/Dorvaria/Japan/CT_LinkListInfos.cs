/*
 * Defines link-list rows, each placing a card at an OrderNum position under a LinkListID. Rows are
 * exposed by key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_LinkListInfos.Row))]
    public class CT_LinkListInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt Idx;
            public xXorInt LinkListID;
            public xXorInt OrderNum;
            /// <summary>
            /// Tagged with xTableLink naming CT_CardInfos and its CardID column.
            /// </summary>
            [xTableLink(typeof(CT_CardInfos), "CardID")]
            public xXorInt CardID;
        }

        public static CT_LinkListInfos I;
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
