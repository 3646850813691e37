/*
 * Holds arena ranking rows and turns them into ArenaRankData for display. Each row joins its own
 * rank, fame count and win and loss totals with the player's profile, which it fetches from
 * DB_User by MID. The table can return the results keyed by row Idx, or as a list ordered by rank.
 */
using Mosframe;
using System;
using System.Collections.Generic;

namespace Dorvaria.Japan
{
    //! @class DB_ArenaRank
    public class DB_ArenaRank : DB_Rank
    {
        #region class RANK_TYPE
        public class ARENA_TYPE
        {
            public const string ARENA = "ARENA";
        }

        public class RANK_TYPE
        {
            public const string TOP_RANK = "Top";
            public const string MY_RANK = "My";
        }
        #endregion


        [Serializable]
        public class Row : DB_Rank.Row
        {
            /// <summary>
            /// Bound to the "OldCount" field name.
            /// </summary>
            [xFieldName("OldCount")]
            public xXorLong OldScore = 0;
            public xXorInt State = 0;

            public Attributes Attribute = new Attributes(string.Empty);

            /// <summary>
            /// Rank, Count and the attribute counters are cast to Int32, and MID to Int64.
            /// Nickname, house, level and leader card come from DB_User.I under this row's MID, so
            /// that user entry is read four times.
            /// </summary>
            public ArenaRankData GetArenaRankData()
            {
                ArenaRankData data = new ArenaRankData();
                data.ArenaIdx = this.Idx;
                data.Rank = (Int32)this.Rank;
                data.GID = (Int64)this.MID;
                data.Win = (Int32)this.Attribute.WinCount;
                data.Lose = (Int32)this.Attribute.LoseCount;
                data.Fame = (Int32)this.Count;
                data.NickName = DB_User.I[this.MID].NickName;
                data.HouseID = (Int32)DB_User.I[this.MID].Attribute.HouseID;
                data.Lv = (Int32)DB_User.I[this.MID].Attribute.Level;
                data.LeaderCardID = (Int32)DB_User.I[this.MID].Attribute.CardID;
                return data;
            }

            //?Class Attributes
            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// The win, loss and win-combo counters are bound to the short field names wincnt,
                /// losecnt and cwincnt.
                /// </summary>
                [xFieldName("wincnt")]
                public xXorInt WinCount = 0;

                [xFieldName("losecnt")]
                public xXorInt LoseCount = 0;

                [xFieldName("cwincnt")]
                public xXorInt WinComboCount = 0;

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
            }   //End of class Attributes
        }   //End of class Row

        /// <summary>
        /// Bound to the "Name" field name.
        /// </summary>
        [xFieldName("Name")]
        public string ArenaType = string.Empty;

        public string RankType = string.Empty;
        
        public DB_ArenaRank()
        {
        }

        /// <summary> 내 등급정보가 포함된 서큘라 리스트 받아오기 </summary>
        public Dictionary<long,ArenaRankData> GetArenaRankData()
        {
            // Keyed by row Idx, so each row gives one entry; an empty table gives an empty
            // dictionary.
            Dictionary<long, ArenaRankData> list = new Dictionary<long, ArenaRankData>();

            foreach (var iter in this)
            {
                var row = (Row)iter.Value;

                list[row.Idx] = row.GetArenaRankData();
            }

            return list;
        }

        public List<ArenaRankData> GetArenaMatchingList()
        {
            List<ArenaRankData> list = new List<ArenaRankData>();

            foreach (var iter in this)
            {
                Row row = (Row)iter.Value;

                list.Add(row.GetArenaRankData());
            }

            // Sorts ascending by Rank, so ranks 3, 1, 2 come out as 1, 2, 3; List.Sort is not
            // stable, so rows with equal ranks may end up in any order.
            list.Sort((r1, r2) => { return r1.Rank.CompareTo(r2.Rank); });
            return list;
        }


    }
}
