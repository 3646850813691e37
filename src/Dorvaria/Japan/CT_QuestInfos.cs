using System.Collections.Generic;
using Mosframe;
using static Table.Enumerations;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_QuestInfos.Row))]
    public class CT_QuestInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt               QuestID;
            [xLocalization]        
            public string          Name;
            public QuestAddType         QuestAddType;
            /// <summary>
            /// The attribute lists three target tables for AddValue and does not itself choose
            /// among them.
            /// </summary>
            [xTableLink(typeof(CT_CharExpInfos), "Lv"), xTableLink(typeof(CT_DungeonInfos), "DungeonID"), xTableLink(typeof(CT_QuestInfos), "QuestID")]
            public xXorInt               AddValue;
            public QuestCategory        QuestCategory;
            [xLocalization]        
            public string          Explaination;
            [xLocalization]        
            public string          Description;
            /// <summary>
            /// The column string matches the spelling RewardlID used in CT_RewardInfos.Row, so
            /// renaming that field there means changing this string too.
            /// </summary>
            [xTableLink(typeof(CT_RewardInfos), "RewardlID")]
            public xXorInt                     RewardID;
            [xTableLink(typeof(CT_QuestStoryInfos), "QuestStoryID")]
            public xXorInt               StoryID;
            public MoveAreaType         MoveAreaType;
            [xTableLink(typeof(CT_WorldInfos), "WorldID")]
            public xXorInt               MoveWorldID;
            [xTableLink(typeof(CT_DungeonInfos), "DungeonID")]
            public xXorInt               MoveAreaID;
            public QuestFieldType               Purpose01;
            [xTableLink(typeof(CT_QuestStoryInfos), "QuestStoryID"),
            xTableLink(typeof(CT_WorldInfos), "WorldID"),
            xTableLink(typeof(CT_EnemyInfos), "EnemyID"),
            xTableLink(typeof(CT_AchievementInfos), "AchievementID"),
            xTableLink(typeof(CT_DungeonInfos), "DungeonID")]
            public xXorInt                     ID01;
            public xXorInt                     Counter01;
            public QuestFieldType               Purpose02;
            /// <summary>
            /// Unlike ID01, ID02 carries no table links.
            /// </summary>
            public xXorInt                     ID02;
            public xXorInt                     Counter02;
            public xXorInt                     NextQuestID;

            /// <summary>
            /// Accepts every row: it returns true without reading any field.
            /// </summary>
            public bool Validate()
            {
                return (true);
            }
        }

        public static CT_QuestInfos I;

        protected override void Awake()
        {
            base.Awake();

            // Only the first instance to run Awake becomes I, and later instances leave it
            // unchanged. Nothing here clears I, so it never moves to a newer instance.
            if (I == null)
                I = this;
        }

        /* User Extended */
        public new Row this[long Key]
        {
            // The `new` modifier only hides the base indexer, so a call made through a
            // CT_Base-typed reference still reaches the base indexer and gets the untyped row.
            get { return (Row)base[Key]; }
        }
        public List<CT_QuestInfos.Row> GetQuestInfoList()
        {
            List<CT_QuestInfos.Row> QuestInfo = new List<CT_QuestInfos.Row>();
            // Enumerates the static I, not this, so calling this before any instance has run Awake
            // throws a NullReferenceException.
            var EnumTable = I.GetEnumerator();

            for (; EnumTable.MoveNext();)
            {
                var RowData = EnumTable.Current;
                
                // Each entry's Value is cast to Row. The list is built fresh on every call, and
                // its order follows the enumerator's order.
                QuestInfo.Add((CT_QuestInfos.Row)RowData.Value);
            }
            return QuestInfo;
        }
                
    }
}
