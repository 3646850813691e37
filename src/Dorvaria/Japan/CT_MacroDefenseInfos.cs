/*
 * Holds rows keyed by a long Idx that tie a RepalyCount to a card lucky box and an item reward.
 * Rows are looked up through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_MacroDefenseInfos.Row))]
    public class CT_MacroDefenseInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorLong Idx;
            /// <summary>
            /// Tagged with xTableLink naming CT_LuckyBoxInfos and its LuckyBoxID column.
            /// </summary>
            [xTableLink(typeof(CT_LuckyBoxInfos), "LuckyBoxID")]
            public xXorInt CardLuckyBoxID;
            /// <summary>
            /// Points at CT_RewardInfos's RewardlID column but is an xXorLong, while CT_HolyInfos
            /// keeps its RewardID as an xXorInt.
            /// </summary>
            [xTableLink(typeof(CT_RewardInfos), "RewardlID")]
            public xXorLong ItemRewardID;
            public xXorInt RepalyCount;
        }

        public static CT_MacroDefenseInfos I;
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
