/*
 * Holds the reward table, with each Row being one reward entry under a RewardlID. An entry has an
 * order number, a RewardType, a referenced lucky box, item or card, an amount and a duration. IDX
 * and RewardlID are xXorLong, which fits the long key the indexer takes, while
 * CT_QuestInfos.RewardID links here as xXorInt. Awake keeps the first instance in I.
 */
using Mosframe;
using static Table.Enumerations;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_RewardInfos.Row))]
    public class CT_RewardInfos : CT_Base
    {
        /// <summary>
        /// IDX_BASE and REWARD_ID_BASE hold the same two constants, FIXED and EVENT, and nothing in
        /// this file reads them.
        /// </summary>
        public class IDX_BASE
        {
            public const int FIXED = 0;
            public const int EVENT = 100000000;
        }
        public class REWARD_ID_BASE
        {
            public const int FIXED = 0;
            public const int EVENT = 100000000;
        }

        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorLong                   IDX;
            public xXorLong                   RewardlID;
            public xXorInt               OrderNum;
            public RewardType           RewardType;
            [xTableLink(typeof(CT_LuckyBoxInfos), "LuckyBoxID"),
            xTableLink(typeof(CT_ItemInfos), "ItemlID"),
            xTableLink(typeof(CT_CardInfos), "CardID")]        
            public xXorInt                   RefID;
            public xXorInt               Value;
            public xXorInt               DurationTime;
                 
        }

        public static CT_RewardInfos I;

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
