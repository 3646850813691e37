namespace Dorvaria.Japan
{
	using System;
    using Mosframe;

    [xUnityObjectTableRow(typeof(CT_EnemyGroupInfos.Row))]
	public class CT_EnemyGroupInfos : CT_Base
	{
        public static CT_EnemyGroupInfos I;

        //-------------------------------------------------------------
        public CT_EnemyGroupInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                // Only the first instance to wake becomes I.
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                return ((Row)(base[Key]));
            }
        }
        
        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt EnemyGroupID;
            /// <summary>
            /// Both list fields point at EnemyListID in CT_EnemyListInfos, so both lists come from
            /// the same table.
            /// </summary>
            [xTableLink(typeof(CT_EnemyListInfos), "EnemyListID")]
            public xXorInt GeneralListID;
            [xTableLink(typeof(CT_EnemyListInfos), "EnemyListID")]
            public xXorInt FollowListID;
            public xXorInt FollowCnt;
            public xXorInt LevelType;
            public xXorInt StartLevel;
            public xXorInt MaxLevel;
            public xXorInt ProbID;
            public xXorInt GetCnt;
            /// <summary>
            /// Links to the RewardlID column of CT_RewardInfos.
            /// </summary>
            [xTableLink(typeof(CT_RewardInfos), "RewardlID")]
            public xXorInt RewardID;
        }
	}
}
