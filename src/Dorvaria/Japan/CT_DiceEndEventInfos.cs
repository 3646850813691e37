namespace Dorvaria.Japan
{
	using System;
	using Mosframe;
	using static Table.Enumerations;

    [xUnityObjectTableRow(typeof(CT_DiceEndEventInfos.Row))]
	public class CT_DiceEndEventInfos : CT_Base
	{
        public static CT_DiceEndEventInfos I;

        //-------------------------------------------------------------
        public CT_DiceEndEventInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                // The first instance to wake stays as I.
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
            /// Dungeon rows link to this column, not to IDX.
            /// </summary>
            public xXorInt DiceEndEventID;
            public xXorInt No;
            public DiceEndType DiceEndType;
            public xXorInt ProbWeight;
            public xXorInt RefID;
            public xXorInt MinCount;
            public xXorInt MaxCount;
        }
	}
}
