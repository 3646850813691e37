using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Raid.Row))]
    public class DB_OpenedSocialRaid : DB_Raid
    {
        /* Static Instance **************************************************/
        public static DB_OpenedSocialRaid I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }

            // base.Awake() has already run at this point, so anything it does sees RaidType and
            // RaidState as they were before these assignments; the pair social/1 separates this
            // table from the created (3) and closed (2) social tables.
            RaidType = "social";
            RaidState = 1;
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_Raid.Row))]
    public class DB_CreatedSocialRaid : DB_Raid
    {
        /* Static Instance **************************************************/
        public static DB_CreatedSocialRaid I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }

            // Same type string as the opened social table, but with state 3.
            RaidType = "social";
            RaidState = 3;
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    /// <summary>
    /// Inherits DB_ClosedRaid, so its indexer casts to DB_ClosedRaid.Row rather than DB_Raid.Row.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_ClosedRaid.Row))]
    public class DB_ClosedSocialRaid : DB_ClosedRaid
    {
        /* Static Instance **************************************************/
        public static DB_ClosedSocialRaid I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }

            // State 2 goes together with the DB_ClosedRaid base and its row type, unlike the
            // opened and created tables.
            RaidType = "social";
            RaidState = 2;
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_Raid.Row))]
    public class DB_OpenedOutpostRaid : DB_Raid
    {
        /* Static Instance **************************************************/
        public static DB_OpenedOutpostRaid I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }

            // Outpost tables use the type string outpost1 with the same state numbering: 1 here, 3
            // for created and 2 for closed.
            RaidType = "outpost1";
            RaidState = 1;
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_Raid.Row))]
    public class DB_CreatedOutpostRaid : DB_Raid
    {
        /* Static Instance **************************************************/
        public static DB_CreatedOutpostRaid I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }

            RaidType = "outpost1";
            RaidState = 3;
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    [xUnityObjectTableRow(typeof(DB_ClosedRaid.Row))]
    public class DB_ClosedOutpostRaid : DB_ClosedRaid
    {
        /* Static Instance **************************************************/
        public static DB_ClosedOutpostRaid I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }

            RaidType = "outpost1";
            RaidState = 2;
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }

    /// <summary>
    /// Serializable record of one member's participation in a raid, with that member's extra values
    /// held in Attribute.
    /// </summary>
    [Serializable]
    public class RO_RaidMember : DB_Base.Row
    {
        /* Structures ****************************************************/
        [Serializable]
        public class Attributes : xRemoteAttributes
        {
            public xXorInt AttackCount = 0;
            public DateTime _LastTime  = DateTime.MinValue;
            public string Name         = string.Empty;
            public xXorInt Portrait    = 0;
            public xXorInt HolyID      = 0;
            public xXorInt HouseID     = 0;
            public xXorInt DamageRate  = 0;
            public xXorInt GoalDmg	   = 0;

            /// <summary>
            /// Exposes _LastTime as milliseconds: the getter converts the stored DateTime with
            /// xTime.DateTimeToMSeconds, and the setter converts back with xTime.MSecondsToDateTime
            /// and stores the local-time form.
            /// </summary>
            public xXorLong LastTime
            {
                get { return (xXorLong)xTime.DateTimeToMSeconds(_LastTime); }
                set { _LastTime = xTime.MSecondsToDateTime((long)value).ToLocalTime(); }
            }

            public Attributes(string JsonString) : base(JsonString) { }
            public Attributes(xJsonData JsonData) : base(JsonData) { }
        }

        /* Public Member Fields ******************************************/
        public xXorLong MID	           = 0;
        /// <summary>
        /// This member is stored under the external field name InfoIdx; in the same way, DataIdx
        /// and Use below name the fields for RaidIdx and EnterCount.
        /// </summary>
        [xFieldName("InfoIdx")]
        public xXorLong EventIdx       = 0;
        [xFieldName("DataIdx")]
        public xXorLong RaidIdx        = 0;
        public xXorInt Rank            = 0;
        public xXorInt Damage          = 0;
        [xFieldName("Use")]
        public int EnterCount          = 0;
        public Attributes Attribute    = new Attributes(string.Empty);
        public DateTime Created        = DateTime.MinValue;
        public DateTime Modified       = DateTime.MinValue;

        /* Param *************************************************************************/

        public RaidMemberData GetRaidMemberData()
        {
            // Builds a new RaidMemberData on every call. MID is copied into GID, Damage into Dmg,
            // and the name, portrait and attack count come from Attribute; later changes to the
            // result do not flow back to this row.
            RaidMemberData data = new RaidMemberData();
            data.GID = (long)MID;
            data.Name = Attribute.Name;
            data.Portrait = (int)Attribute.Portrait;
            data.Dmg = (int)Damage;
            // HolyID's Value is cast straight to the enum, so a number the enum doesn't name still
            // produces a value instead of an error.
            data.HolyID = (Table.Enumerations.HolyID)Attribute.HolyID.Value;
            data.AttackCount = (int)Attribute.AttackCount;
            return data;
        }
    }

    /// <summary>
    /// Serializable reward record for a raid; its Attributes class adds only constructors over
    /// DB_Raid.Row.Attributes.
    /// </summary>
    [Serializable]
    public class RO_RaidReward : DB_Base.Row
    {
        /* Structures ****************************************************/
        [Serializable]
        public class Attributes : DB_Raid.Row.Attributes
        {
            public Attributes(string JsonString) : base(JsonString) { }
            public Attributes(xJsonData JsonData) : base(JsonData) { }
        }

        /// <summary>
        /// Rank rewards use 1 to 3, and the other kinds use multiples of 100 from 100 to 400.
        /// </summary>
        public class REWARD_TYPE
        {
            /// <summary>
            /// 順位報酬
            /// </summary>
            public const int No1 = 1;
            /// <summary>
            /// 順位報酬
            /// </summary>
            public const int No2 = 2;
            /// <summary>
            /// 順位報酬
            /// </summary>
            public const int No3 = 3;
            /// <summary>
            /// オープニング完了報酬
            /// </summary>
            public const int Opener = 100;
            /// <summary>
            /// クローザ完了報酬
            /// </summary>
            public const int Closer = 200;
            /// <summary>
            /// パートナー１
            /// </summary>
            public const int Partner = 300;
            /// <summary>
            /// パートナー２
            /// </summary>
            public const int Partner2 = 400;
        }

        /* Public Member Fields ******************************************/
        public xXorLong MID	               = 0;
        [xFieldName("InfoIdx")]
        public xXorLong EventIdx           = 0;
        [xFieldName("DataIdx")]
        public xXorLong RaidIdx            = 0;
        public xXorInt RewardType          = 0;
        public string Type                 = string.Empty;
        public string Name                 = string.Empty;
        public xXorLong Count              = 0;
        public Attributes Attribute        = new Attributes(string.Empty);
        public DateTime Created            = DateTime.MinValue;
        public DateTime Modified           = DateTime.MinValue;
    }
}
