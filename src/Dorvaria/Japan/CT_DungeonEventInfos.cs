/*
 * Holds dungeon event rows, each giving an EventType, a ProbWeight and a MinCount/MaxCount range
 * under a DungeonEventID and No. CT_DungeonInfos references them through its DungeonEventID link.
 */
namespace Dorvaria.Japan
{
	using System;
	using Mosframe;
	using static Table.Enumerations;

    [xUnityObjectTableRow(typeof(CT_DungeonEventInfos.Row))]
	public class CT_DungeonEventInfos : CT_Base
	{
        public static CT_DungeonEventInfos I;

        //-------------------------------------------------------------
        public CT_DungeonEventInfos()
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
            public xXorInt IDX;
            /// <summary>
            /// CT_DungeonInfos links to this column rather than to IDX.
            /// </summary>
            public xXorInt DungeonEventID;
            public xXorInt No;
            public EventType EventType;
            public xXorInt ProbWeight;
            public xXorInt MinCount;
            public xXorInt MaxCount;
        }
	}
}
