/*
 * Holds the client's ranking tables: arena lists, suggested friends, collection coin lists and
 * outpost lists, each family with rank-info tables beside it, as subclasses that differ mostly in
 * which static slot they fill. Every class stores its first awakened instance in I. Most add a
 * static O that either searches the MID column for DB_Account.I.MID, which stays 0 until a login
 * reply sets it, or reads the first stored entry for the info tables. The typed indexers hide the
 * base indexer so callers get the row type without casting. Only the arena other/my tables and the
 * suggested-friend table turn rows into screen data.
 */
using Mosframe;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Arena rank list for another player. The lookup below returns the first row whose MID matches
    /// the signed-in account.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_ArenaRank.Row))]
    public class DB_ArenaOtherRank : DB_ArenaRank
    {
        /* Static Instance **************************************************/
        public static DB_ArenaOtherRank I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        /// <summary>
        /// Row here is the inherited DB_ArenaRank.Row. The as cast gives null instead of throwing
        /// when the stored value is another type; what happens for an absent key is up to the base
        /// indexer.
        /// </summary>
        public new Row this[long Key] { get { return base[Key] as Row; } }

        /// <summary>
        /// Same selection as GetMyArenaRankData on the my-rank table, but run over this table's
        /// rows. Only a row whose MID equals the signed-in account's is converted, so a list
        /// holding only other players' rows yields null.
        /// </summary>
        public ArenaRankData GetOtherRankData()
        {
            // Linear scan; null when the account has no row.
            foreach (var data in this)
            {
                Row rank = (Row)data.Value;
                // The (Row) cast above throws if any stored value is not an arena rank row; the
                // match returns on the first hit, so duplicate rows for the account are never
                // read.
                if (rank.MID == DB_Account.I.MID) return rank.GetArenaRankData();
            }
            return null;
        }
    }

    [xUnityObjectTableRow(typeof(DB_ArenaRank.Row))]
    public class DB_ArenaTopRank : DB_ArenaRank
    {
        /* Static Instance **************************************************/
        public static DB_ArenaTopRank I;
        /// <summary>
        /// O is recomputed on every read: nothing is cached, so a row added after a refresh is
        /// found on the next access. Each read also calls I, which must have been set by Awake
        /// first.
        /// </summary>
        public static DB_ArenaRank.Row O { get { return I.Find<DB_ArenaRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_ArenaRank.Row))]
    public class DB_ArenaMyRank : DB_ArenaRank
    {
        /// <summary>
        /// These new members hide the inherited NAME and KEYS only when accessed through
        /// DB_ArenaMyRank; code reading the names through DB_ArenaRank still gets the base values,
        /// because static members are not dispatched by instance type.
        /// </summary>
        public new const string NAME = "RANK";
        public new class KEYS { public const string ARENA = "ARENA"; }
        /* Static Instance **************************************************/
        public static DB_ArenaMyRank I;
        public static DB_ArenaRank.Row O { get { return I.Find<DB_ArenaRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }

        /// <summary>
        /// Scans in table order and converts the first row owned by the account. Example: rows with
        /// MID 10, 42, 42 and an account MID of 42 return the second row's data; the third is never
        /// touched.
        /// </summary>
        public ArenaRankData GetMyArenaRankData()
        {
            foreach (var data in this)
            {
                Row rank = (Row)data.Value;
                if (rank.MID == DB_Account.I.MID) return rank.GetArenaRankData();
            }
            return null;
        }
    }

    [xUnityObjectTableRow(typeof(DB_ArenaRank.Row))]
    public class DB_ArenaMatchingRank : DB_ArenaRank
    {
        /* Static Instance **************************************************/
        public static DB_ArenaMatchingRank I;
        /// <summary>
        /// Same account lookup as the other arena lists, applied to the matching candidates.
        /// </summary>
        public static DB_ArenaRank.Row O { get { return I.Find<DB_ArenaRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    /// <summary>
    /// Arena rank-info table; its rows are the DB_RankInfo.Row type named in the attribute.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_RankInfo.Row))]
    public class DB_ArenaRankInfo : DB_RankInfo
    {
        /* Static Instance **************************************************/
        public static DB_ArenaRankInfo I;
        /// <summary>
        /// O is the first row in the table; the table must not be empty.
        /// </summary>
        public static DB_RankInfo.Row O { get { return (DB_RankInfo.Row)I.GetValueByIndex(0); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        /// <summary>
        /// Null when the stored value is not a DB_RankInfo.Row.
        /// </summary>
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    /// <summary>
    /// Suggested-friend ranking. Its Row adds a conversion to friend data.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_RecommandFriendRank.Row))]
    public class DB_RecommandFriendRank : DB_Rank
    {
        /* Static Instance **************************************************/
        public static DB_RecommandFriendRank I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }

        /// <summary>
        /// Unlike DB_BaseFriend.GetFriendCommonData, which skips rows without a summary, this keeps
        /// every MID as a key, so values may be null and callers must check each entry.
        /// </summary>
        public Dictionary<long, FriendCommonData> GetFriendCommonData()
        {
            Dictionary<long, FriendCommonData> data = new Dictionary<long, FriendCommonData>();
            foreach (var pair in this)
            {
                // The hard cast throws if a stored value is not this table's Row type, which the
                // table attribute is what guarantees.
                Row row = (Row)pair.Value;
                // Rows keyed by the same MID overwrite each other, so the last one wins.
                data[(long)row.MID] = row.GetFriendCommonData();
            }
            return data;
        }

        [Serializable]
        new public class Row : DB_Rank.Row
        {
            /// <summary>
            /// Checks the user table before indexing so the DB_User indexer is only called for a
            /// known key. A null result also comes from DB_User.Row.GetFriendData itself when that
            /// user has no leader card.
            /// </summary>
            public FriendCommonData GetFriendCommonData()
            {
                // Null when the user table holds no entry for this MID.
                if (((xUnityObjectTable)DB_User.I).ContainsKey((long)MID)) return DB_User.I[(long)MID].GetFriendData();
                return null; 
            }
        }
    }

    /// <summary>
    /// The coin tables follow the arena pattern: one all-players list, two partial lists, the
    /// account's own list, and matching info tables.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_CollectionCoinRank.Row))]
    public class DB_CollectionCoinAllRank : DB_CollectionCoinRank
    {
        /* Static Instance **************************************************/
        public static DB_CollectionCoinAllRank I;
        /// <summary>
        /// O is the signed-in account's row in the all-players coin ranking.
        /// </summary>
        public static DB_CollectionCoinRank.Row O { get { return I.Find<DB_CollectionCoinRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_CollectionCoinRank.Row))]
    public class DB_CollectionCoinFirstRank : DB_CollectionCoinRank
    {
        /* Static Instance **************************************************/
        public static DB_CollectionCoinFirstRank I;
        /// <summary>
        /// Account row lookup by MID, searched again on every read.
        /// </summary>
        public static DB_CollectionCoinRank.Row O { get { return I.Find<DB_CollectionCoinRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_CollectionCoinRank.Row))]
    public class DB_CollectionCoinSecondRank : DB_CollectionCoinRank
    {
        /* Static Instance **************************************************/
        public static DB_CollectionCoinSecondRank I;
        public static DB_CollectionCoinRank.Row O { get { return I.Find<DB_CollectionCoinRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_CollectionCoinRank.Row))]
    public class DB_CollectionCoinMyRank : DB_CollectionCoinRank
    {
        /* Static Instance **************************************************/
        public static DB_CollectionCoinMyRank I;
        /// <summary>
        /// For this list O is the account's own row, found the same way as in the all-players list.
        /// </summary>
        public static DB_CollectionCoinRank.Row O { get { return I.Find<DB_CollectionCoinRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    /// <summary>
    /// Info tables read position 0 rather than a key, so their O depends on insertion order and not
    /// on any row's values.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_RankInfo.Row))]
    public class DB_CollectionCoinAllRankInfo : DB_RankInfo
    {
        /* Static Instance **************************************************/
        public static DB_CollectionCoinAllRankInfo I;
        /// <summary>
        /// O reads the first entry of the info table, which is assumed to be present.
        /// </summary>
        public static DB_RankInfo.Row O { get { return (DB_RankInfo.Row)I.GetValueByIndex(0); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_RankInfo.Row))]
    public class DB_CollectionCoinFirstRankInfo : DB_RankInfo
    {
        /* Static Instance **************************************************/
        public static DB_CollectionCoinFirstRankInfo I;
        /// <summary>
        /// Throws rather than returning null when the table is empty or its first value is not a
        /// DB_RankInfo.Row.
        /// </summary>
        public static DB_RankInfo.Row O { get { return (DB_RankInfo.Row)I.GetValueByIndex(0); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_RankInfo.Row))]
    public class DB_CollectionCoinSecondRankInfo : DB_RankInfo
    {
        /* Static Instance **************************************************/
        public static DB_CollectionCoinSecondRankInfo I;
        public static DB_RankInfo.Row O { get { return (DB_RankInfo.Row)I.GetValueByIndex(0); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    /// <summary>
    /// Outpost ranking 1 of 3; the three tables differ only by name.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_OutpostRank.Row))]
    public class DB_OutpostRank1 : DB_OutpostRank
    {
        /* Static Instance **************************************************/
        public static DB_OutpostRank1 I;
        /// <summary>
        /// Finds the account's row in the first outpost list; each outpost class keeps its own I,
        /// so the three lists never share instances.
        /// </summary>
        public static DB_OutpostRank.Row O { get { return I.Find<DB_OutpostRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        /// <summary>
        /// base[Key] already returns the outpost row type, so no cast is done here.
        /// </summary>
        public new Row this[long Key] { get { return base[Key]; } }
    }

    /// <summary>
    /// Second outpost ranking, identical to the first apart from its static slot.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_OutpostRank.Row))]
    public class DB_OutpostRank2 : DB_OutpostRank
    {
        /* Static Instance **************************************************/
        public static DB_OutpostRank2 I;
        public static DB_OutpostRank.Row O { get { return I.Find<DB_OutpostRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        /// <summary>
        /// Returns the base indexer's result unchanged, so an absent key behaves exactly as the
        /// base indexer does.
        /// </summary>
        public new Row this[long Key] { get { return base[Key]; } }
    }

    [xUnityObjectTableRow(typeof(DB_OutpostRank.Row))]
    public class DB_OutpostRank3 : DB_OutpostRank
    {
        /* Static Instance **************************************************/
        public static DB_OutpostRank3 I;
        public static DB_OutpostRank.Row O { get { return I.Find<DB_OutpostRank.Row>("MID", DB_Account.I.MID); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key]; } }
    }

    /// <summary>
    /// Declares its own Row type so the table attribute and the O property can use the outpost
    /// type.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_OutpostRankInfo.Row))]
    public class DB_OutpostRankInfo : DB_RankInfo
    {
        /// <summary>
        /// The nested Row adds no fields; registering it in the attribute makes the loaded rows
        /// this type, which the hard cast in O and the as cast in the indexer both need.
        /// </summary>
        [Serializable]
        new public class Row : DB_RankInfo.Row
        {
        }

        /* Static Instance **************************************************/
        public static DB_OutpostRankInfo I;
        /// <summary>
        /// O casts the first entry; an empty table or a row of the wrong type would fail.
        /// </summary>
        public static DB_OutpostRankInfo.Row O { get { return (DB_OutpostRankInfo.Row)I.GetValueByIndex(0); } }

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        /// <summary>
        /// Row resolves to the nested DB_OutpostRankInfo.Row, so a plain DB_RankInfo.Row stored
        /// under the key comes back as null.
        /// </summary>
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }
}
