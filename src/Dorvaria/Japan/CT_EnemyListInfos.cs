/*
 * Each row places an EnemyID from CT_EnemyInfos at a Num within an EnemyListID. CT_EnemyGroupInfos
 * references that ID for its general and follower lists.
 */
namespace Dorvaria.Japan
{
	using System;
    using Mosframe;

    [xUnityObjectTableRow(typeof(CT_EnemyListInfos.Row))]
	public class CT_EnemyListInfos : CT_Base
	{
        public static CT_EnemyListInfos I;

        //-------------------------------------------------------------
        public CT_EnemyListInfos()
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
                return ((Row)(base[Key]));
            }
        }

        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt Idx;
            /// <summary>
            /// Target of both the GeneralListID and FollowListID links.
            /// </summary>
            public xXorInt EnemyListID;
            public xXorInt Num;
            [xTableLink(typeof(CT_EnemyInfos), "EnemyID")]
            public xXorInt EnemyID;
        }
	}
}
