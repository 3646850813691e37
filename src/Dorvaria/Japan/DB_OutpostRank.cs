/*
 * Ranking table for the outpost houses, with one table instance per house (DB_OutpostRank1 to 3)
 * and helpers that pick the table for a house ID. The first instance to run Awake becomes the
 * shared I. GetMyOutpostRankData reads the current character's house and routes to that house's
 * table. GetOutpostTalbe and GetOutpostMyRow map house IDs 1 to 3 in the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan
{
    public class DB_OutpostRank : DB_Rank
    {
        public static DB_OutpostRank I;

        public class HOUSE_ID
        {
			public const int HOUSE1 = 1;
			public const int HOUSE2 = 2;
			public const int HOUSE3 = 3;
        }

        [Serializable]
        public new class Row : DB_Rank.Row
        {
             /// <summary>
             /// Score binds to the source field named Count.
             /// </summary>
             [Mosframe.xFieldName("Count")]
            public Mosframe.xXorLong Score = 0;
        }


        [Mosframe.xFieldName("Name")]
		public Mosframe.xXorInt HouseID = (Mosframe.xXorInt)string.Empty;

        protected override void Awake()
        {
            base.Awake();

            // Only the first instance to wake is kept in I; later instances leave it unchanged.
            if (I == null)
                I = this;
        }
        /// <summary>
        /// Casts the base row to this Row so callers get Score; a stored row of another type would
        /// throw on the cast.
        /// </summary>
        public new Row this[long Key]
        {
            get
            {
                return (Row)base[Key];
            }
        }
        public OutpostRankData GetOutpostRankData()
        {
            OutpostRankData rm = new OutpostRankData();
            return rm;
        }
        public static OutpostRankData GetMyOutpostRankData()
        {
			long point_id = DB_Character.O.House.Value.Value;

            // House 2, for example, gives point_id - 1 = 1 and the DB_OutpostRank2 table. Any
            // house outside 1 to 3 yields null.
            if (point_id >= 1 && point_id <= 3)
            {
                switch (point_id - 1)
                {
                    case 0:
                        return DB_OutpostRank1.I.GetOutpostRankData();
                    case 1:
                        return DB_OutpostRank2.I.GetOutpostRankData();
                    case 2:
                        return DB_OutpostRank3.I.GetOutpostRankData();
                    
                    default:
                        break;
                }
            }

            return null;
        }

        public static Dictionary<int, OutpostRankData> GetTotalOutpostRankData()
        {
            Dictionary<int, OutpostRankData> rm = new Dictionary<int, OutpostRankData>();
            return rm;
        }

        public static Dictionary<int, OutpostRankData> GetTopOutpostRankData()
        {
            return null;
        }

        public DB_OutpostRank GetOutpostTalbe(int houseID)
        {
            switch (houseID)
            {
                case HOUSE_ID.HOUSE1: return DB_OutpostRank1.I;
                case HOUSE_ID.HOUSE2: return DB_OutpostRank2.I;
                case HOUSE_ID.HOUSE3: return DB_OutpostRank3.I;
                default:
                    break;
            }
            return null;
        }


        /// <summary>
        /// Returns the O of the house's table for IDs 1 to 3, and null otherwise.
        /// </summary>
        public DB_OutpostRank.Row GetOutpostMyRow(int houseID)
        {
            switch (houseID)
            {
                case HOUSE_ID.HOUSE1: return DB_OutpostRank1.O;
                case HOUSE_ID.HOUSE2: return DB_OutpostRank2.O;
                case HOUSE_ID.HOUSE3: return DB_OutpostRank3.O;
                default:
                    break;
            }

            return null;
        }

    }
}
