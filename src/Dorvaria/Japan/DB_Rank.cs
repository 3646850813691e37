/*
 * Base ranking table whose rows pair a rank and player MID with a Count, alongside table-wide
 * totals and sort times; DB_OutpostRank builds on it.
 */
using System;

namespace Dorvaria.Japan
{
    [Mosframe.xUnityObjectTableRow(typeof(DB_Rank.Row))]
    public class DB_Rank: DB_Base
    {
		public string Type = string.Empty;
        public Mosframe.xXorLong AllCount = 0;
        public DateTime SortTime = DateTime.MinValue;
        public Mosframe.xXorLong RemainTime = 0;

        [Serializable]
        public class Row : DB_Base.Row
        {
            public Mosframe.xXorLong Rank = 0;
            public Mosframe.xXorLong MID = 0;
            public DateTime Created = DateTime.MinValue;
            public DateTime Modified = DateTime.MinValue;
            public Mosframe.xXorLong Count = 0; 
        }

        /// <summary>
        /// Rank type names; the value of USER is RANK, not USER.
        /// </summary>
        public class TYPE
        {
            public const string LEVEL = "LEVEL";
            public const string USER = "RANK";
            public const string COLLECTION_COIN = "COIN";
        }
    }
}
