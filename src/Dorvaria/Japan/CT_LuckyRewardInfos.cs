/*
 * Defines lucky reward rows with a world ID, an amount, a localized name and description, a Price,
 * and a BuyType of RewardType. Rows are exposed by key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_LuckyRewardInfos.Row))]
    public class CT_LuckyRewardInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt IDX;
            public xXorInt WorldID;
            public xXorInt Amount;
            /// <summary>
            /// BuyType reuses the RewardType enum rather than a type of its own.
            /// </summary>
            public Table.Enumerations.RewardType BuyType;
            [xLocalization]
            public string Name;
            [xLocalization]
            public string Description;
            public xXorInt Price;
        }

        public static CT_LuckyRewardInfos I;
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// A typed view of the base indexer. A null base entry is returned as null.
        /// </summary>
        public new Row this[long Key]
        {
            get
            {
                return (Row)base[Key];
            }
        }
    }
}
