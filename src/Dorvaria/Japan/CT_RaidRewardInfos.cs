/*
 * Holds raid reward settings per dungeon. Each Row links one DungeonID to six CT_ProbMatchingInfos
 * entries, FirstRewardID through ClearRewardID. Awake keeps the first instance in the static I,
 * and the typed indexer casts each lookup to Row.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_RaidRewardInfos.Row))]
    public class CT_RaidRewardInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            /// <summary>
            /// Dungeonid is spelled with a lower-case d, unlike DungeonID in the linked table, so
            /// code reading this field must use this spelling.
            /// </summary>
            [xTableLink(typeof(CT_DungeonInfos), "DungeonID")]       
            public xXorInt      Dungeonid;
            [xTableLink(typeof(CT_ProbMatchingInfos), "ProbMatchingID")]       
            public xXorInt      FirstRewardID;
            [xTableLink(typeof(CT_ProbMatchingInfos), "ProbMatchingID")]       
            public xXorInt      ScendRewardID;
            [xTableLink(typeof(CT_ProbMatchingInfos), "ProbMatchingID")]       
            public xXorInt      ThirdRewardID;
            [xTableLink(typeof(CT_ProbMatchingInfos), "ProbMatchingID")]       
            public xXorInt      FinishRewardID;
            [xTableLink(typeof(CT_ProbMatchingInfos), "ProbMatchingID")]       
            public xXorInt      OpenRewardID;
            [xTableLink(typeof(CT_ProbMatchingInfos), "ProbMatchingID")]       
            public xXorInt      ClearRewardID;
        }

        public static CT_RaidRewardInfos I;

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
