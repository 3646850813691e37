/*
 * Gives access to the coin-collection ranking tables. Coin-type strings select among the all,
 * first and second ranking tables, or among their player rows. The active season decides which
 * player row counts as the player's own. Row and Attributes only forward construction to the base
 * rank types.
 */
using UnityEngine;

using Mosframe;
using System;

namespace Dorvaria.Japan
{
    /// <summary>
    /// 수집 경쟁 랭킹 데이터를 관리한다.
    /// </summary>
    public class DB_CollectionCoinRank : DB_Rank
    {
        public new const string NAME = "COIN";
        /// <summary>
        /// KEYS maps the two per-season keys onto the same strings as COIN_TYPE and leaves out ALL.
        /// </summary>
        public new class KEYS { public const string FIRST = COIN_TYPE.COIN_FIRST; public const string SECOND = COIN_TYPE.COIN_SECOND; }
        public class COIN_TYPE
        {
            public const string COIN_ALL = "ALL";
            public const string COIN_FIRST = "FIRST";
            public const string COIN_SECOND = "SECOND";
        }

        [Serializable]
        public class Row : DB_Rank.Row
        {
            [Serializable]
            public class Attributes : DB_Rank.Row.Attributes
            {
                public Attributes(string JsonString) : base(JsonString)
                {
                }

                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }
            }

            public Attributes Attribute = new Attributes(string.Empty);
        }

        [xFieldName("Name")]
        public string CoinType = string.Empty;

        /// <summary>
        /// Returns the table for "ALL", "FIRST" or "SECOND". Matching is exact and case-sensitive,
        /// and any other string, including null, yields null.
        /// </summary>
        public static DB_CollectionCoinRank GetTypeTable(string CoinType)
        {
            switch (CoinType)
            {
                case COIN_TYPE.COIN_ALL: return DB_CollectionCoinAllRank.I;
                case COIN_TYPE.COIN_FIRST: return DB_CollectionCoinFirstRank.I;
                case COIN_TYPE.COIN_SECOND: return DB_CollectionCoinSecondRank.I;
            }

            return null;
        }

        /// <summary>
        /// Uses the same mapping as GetTypeTable, but returns each table's O row, with null for an
        /// unknown type.
        /// </summary>
        public static Row GetTypeMyTable(string CoinType)
        {
            switch (CoinType)
            {
                case COIN_TYPE.COIN_ALL: return DB_CollectionCoinAllRank.O;
                case COIN_TYPE.COIN_FIRST: return DB_CollectionCoinFirstRank.O;
                case COIN_TYPE.COIN_SECOND: return DB_CollectionCoinSecondRank.O;
            }

            return null;
        }

        /// <summary>
        /// Only seasons of type JAPAN_COINRANK_FIRST or JAPAN_COINRANK_SECOND produce a row. For
        /// those, DB_CollectionCoinMyRank.O is preferred when it is non-null; otherwise the
        /// matching first or second table's O row is used. Any other season type also gives null.
        /// </summary>
        public static DB_CollectionCoinRank.Row GetMyRankInfo()
        {
            DB_Season.Row Table = DB_Season.O;

            if (Table != null)
            {
                if (Table.Attribute.Type == DB_Season.Type.JAPAN_COINRANK_FIRST)
                {
                    return (DB_CollectionCoinMyRank.O != null) ? DB_CollectionCoinMyRank.O : DB_CollectionCoinFirstRank.O;
                }
                else if (Table.Attribute.Type == DB_Season.Type.JAPAN_COINRANK_SECOND)
                {
                    return (DB_CollectionCoinMyRank.O != null) ? DB_CollectionCoinMyRank.O : DB_CollectionCoinSecondRank.O;
                }
            }
            
            // 시즌 정보가 없으면 null을 돌려준다.
            return null;
        }
    }
}
