/*
 * Defines momentum rows that pair a damage percent with a hit point value, both integers. Rows are
 * exposed by key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_MomentumInfos.Row))]
    public class CT_MomentumInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            /// <summary>
            /// This Row declares no ID field of its own, so rows are found only by the key passed
            /// to the indexer.
            /// </summary>
            public xXorInt DamagePercent;
            public xXorInt HitPoint;
        }

        public static CT_MomentumInfos I;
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
