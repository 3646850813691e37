/*
 * Stores counters of recorded activity, one row per record type, and adds them up. Each row
 * carries a type string, a count, and creation and change times; GetTotalCount sums the counts of
 * every row.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    //! @class DB_Archive
    public class DB_Archive : DB_Data
    {
        public class ARCHIVE_TYPE
        {
            public const string GET_CARD = "cardrecord";
            public const string CLEAR_DUNGEON = "dungeonrecord";
            public const string KILL_MONSTER = "monsterrecord";
            public const string OPEN_STORY = "storyrecord";
            public const string BUY_GACHA = "randboxrecord";
            public const string BUY_GOODS = "shoprecord";
            public const string BUY_CRAFT = "craftrecord";
        }

        [Serializable]
        public class Row : DB_Base.Row
        {
            public string Type = string.Empty;            
            public xXorLong Count = 0;

            public DateTime Created = DateTime.MinValue;
            public DateTime Modified = DateTime.MinValue;
        }

        public DB_Archive()
        {
        }

        /// <summary>
        /// Adds up Count across all rows, whatever their Type; an empty table gives 0, and rows
        /// with counts 3 and 4 give 7.
        /// </summary>
        public long GetTotalCount()
        {
            long count = 0;
            foreach(var iter in this)
            {
                var row = (Row)iter.Value;

                count += row.Count;
            }

            return count;
        }
    }
}
