/*
 * Defines each dungeon: its landmark, entry limits, image and light asset names, and the IDs that
 * tie it to event, dice-end, enemy group, reward, quest story and avoid-count tables. Each link is
 * stored as a plain ID, tagged with xTableLink to name the table and column it refers to.
 */
namespace Dorvaria.Japan
{
	using System;
    using Mosframe;
    using static Table.Enumerations;

    [xUnityObjectTableRow(typeof(CT_DungeonInfos.Row))]
	public class CT_DungeonInfos : CT_Base
	{
        public static CT_DungeonInfos I;

        //-------------------------------------------------------------
        public CT_DungeonInfos()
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
            public xXorInt DungeonID;
            [xTableLink(typeof(CT_LandmarkInfos), "LandMarkID")]
            public xXorInt LandMarkID;
            [xLocalization]
            public string Name;
            public string EngName;
            public xXorInt PreviousDC;
            public xXorInt LimitLevel;
            public xXorInt SpendKi;
            public xXorInt RoomNo;
            public string DungeonListImage;
            public string BackGroundImage;
            public string PanoramaImage;
            public xXorFloat PanoramaHeight;
            public string MainLight;
            public string SubLight;
            public string GroundImage;
            public string SkyImage;
            /// <summary>
            /// Matches DungeonEventID in CT_DungeonEventInfos, not its IDX column.
            /// </summary>
            [xTableLink(typeof(CT_DungeonEventInfos), "DungeonEventID")]
            public xXorInt DungeonEventID;
            [xTableLink(typeof(CT_DiceEndEventInfos), "DiceEndEventID")]
            public xXorInt DiceEndEventID;
            /// <summary>
            /// GMGroupID, BMGroupID and TMGroupID all link to the same EnemyGroupID column of
            /// CT_EnemyGroupInfos; only the field names differ.
            /// </summary>
            [xTableLink(typeof(CT_EnemyGroupInfos), "EnemyGroupID")]
            public xXorInt GMGroupID;
            [xTableLink(typeof(CT_EnemyGroupInfos), "EnemyGroupID")]
            public xXorInt BMGroupID;
            [xTableLink(typeof(CT_EnemyGroupInfos), "EnemyGroupID")]
            public xXorInt TMGroupID;
            public xXorInt PlayerMinLevel;
            public xXorInt PlayerMaxLevel;
            /// <summary>
            /// RewardID and PvPRewardID both point at the RewardlID column of CT_RewardInfos.
            /// </summary>
            [xTableLink(typeof(CT_RewardInfos), "RewardlID")]
            public xXorInt RewardID;
            [xLocalization]
            public string Description;
            [xTableLink(typeof(CT_RewardInfos), "RewardlID")]
            public xXorInt PvPRewardID;
            [xTableLink(typeof(CT_QuestStoryInfos), "QuestStoryID")]
            public xXorInt QuestStoryID;
            public DungeonSubType DungeonSubType;
            [xTableLink(typeof(CT_AvoidCountInfos), "AvoidCountID")]
            public xXorInt AvoidCountID;
            public string BuffName;
            public string BuffIcon;
            public xXorInt ClearCount;
            /// <summary>
            /// Unlike the other ID fields, it carries no xTableLink tag.
            /// </summary>
            public xXorInt NextDungeon;
        }
	}
}
