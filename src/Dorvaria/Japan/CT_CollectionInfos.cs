namespace Dorvaria.Japan
{
	using System;
    using Mosframe;

    [xUnityObjectTableRow(typeof(CT_CollectionInfos.Row))]
	public class CT_CollectionInfos : CT_Base
	{
        /// <summary>
        /// Claimed by the first instance that runs Awake. Later instances leave it unchanged, and
        /// it stays null until one has woken.
        /// </summary>
        public static CT_CollectionInfos I;

        //-------------------------------------------------------------
        public CT_CollectionInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                // Hides the base indexer and casts its result to this table's Row, so callers get
                // the typed fields without a cast of their own.
                return ((Row)(base[Key]));
            }
        }

        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt CollectionID;
            public xXorInt SeasonNumber;
            public xXorInt SeasonHalf;
            [xLocalization]
            public string Name;
            public string UpdateDate;
            [xLocalization]
            public string SubTitle;
            [xLocalization]
            public string Description;
            public string WebInfoLink;
            public xXorInt CollectionNum;
            public xXorInt ClearNum;
            /// <summary>
            /// Tagged as a link to the RewardlID column of CT_RewardInfos.
            /// </summary>
            [xTableLink(typeof(CT_RewardInfos), "RewardlID")]
            public xXorInt RewardlID;
        }
	}
}
