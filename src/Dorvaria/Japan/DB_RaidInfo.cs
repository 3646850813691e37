/*
 * Holds the raid table as a component whose rows combine flat columns with nested, JSON-derived
 * attribute groups. These groups cover each raid's info, entry and call costs, boss HP, skill
 * values, banner size, per-house values and bonus weights. The first instance to run Awake becomes
 * the static I. IsRunningTime reads through that static, and GetRaidInfo enumerates this table's
 * own rows, so the component must have woken before either is called. IsRunningTime reports
 * whether a matching row is active, and GetRaidInfo scans rows for the raid whose call cost names
 * a given item.
 */
using Mosframe;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Names Row as this table's row type; the casts in the indexer and in GetRaidInfo depend on
    /// every stored value being a Row.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_RaidInfo.Row))]
    public class DB_RaidInfo : DB_Event
    {
        [Serializable]
        new public class Row : DB_Event.Row
        {
            /// <summary>
            /// Filled from the "Name" column; IsRunningTime looks rows up by this field's name,
            /// "RaidType".
            /// </summary>
            [xFieldName("Name")]
            public string RaidType = string.Empty;
            /// <summary>
            /// URL is read from the "Content" column, and ClearCount and State below come likewise
            /// from "Use" and "State".
            /// </summary>
            [xFieldName("Content")]
            public string URL = string.Empty;
            [xFieldName("Use")]
            public xXorInt ClearCount = 0;
            [xFieldName("State")]
            public xXorInt State = 0;

            /// <summary>
            /// Created from an empty string so every row has an attribute tree even before data is
            /// applied; GetRaidInfo walks Attribute.Cost.Call.Name on each row it checks.
            /// </summary>
            public Attributes Attribute = new Attributes(string.Empty);
            [Serializable]
            new public class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// Every group is created up front from an empty string, so a row holds a full set
                /// of groups even when its source omits one.
                /// </summary>
                public ATTR_INFO Info = new ATTR_INFO(string.Empty);
                public ATTR_COST Cost = new ATTR_COST(string.Empty);
                public ATTR_MATCH Match = new ATTR_MATCH(string.Empty);
                public ATTR_SKILL Skill = new ATTR_SKILL(string.Empty);
                public ATTR_BANNER Banner = new ATTR_BANNER(string.Empty);
                public ATTR_HOUSE House = new ATTR_HOUSE(string.Empty);
                public ATTR_BONUS Bonus = new ATTR_BONUS(string.Empty);

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
                [Serializable]
                public class ATTR_INFO : xRemoteAttributes
                {
                    public xXorInt DungeonID = 0;
                    public xXorInt Duration = 0;
                    public xXorInt MaxLevel = 0;
                    public xXorInt MaxMember = 0;

                    public ATTR_INFO(string JsonString) : base(JsonString) { }
                    public ATTR_INFO(xJsonData JsonData) : base(JsonData) { }
                }

                [Serializable]
                public class ATTR_COST : xRemoteAttributes
                {
                    /// <summary>
                    /// Call and ENTER carry the same type, name and count triple, with counts held
                    /// as longs; GetRaidInfo matches an item id against Call.Name.
                    /// </summary>
                    public ATTR_COST_CALL Call = new ATTR_COST_CALL(string.Empty);
                    public ATTR_COST_ENTER ENTER = new ATTR_COST_ENTER(string.Empty);

                    public ATTR_COST(string JsonString) : base(JsonString) { }
                    public ATTR_COST(xJsonData JsonData) : base(JsonData) { }
                    [Serializable]
                    public class ATTR_COST_CALL : xRemoteAttributes
                    {
                        public string Type = string.Empty;
                        public string Name = string.Empty;
                        public xXorLong Count = 0;

                        public ATTR_COST_CALL(string JsonString) : base(JsonString) { }
                        public ATTR_COST_CALL(xJsonData JsonData) : base(JsonData) { }
                    }
                    [Serializable]
                    public class ATTR_COST_ENTER : xRemoteAttributes
                    {
                        public string Type = string.Empty;
                        public string Name = string.Empty;
                        public xXorLong Count = 0;

                        public ATTR_COST_ENTER(string JsonString) : base(JsonString) { }
                        public ATTR_COST_ENTER(xJsonData JsonData) : base(JsonData) { }
                    }
                }

                [Serializable]
                public class ATTR_MATCH : xRemoteAttributes
                {
                    public xXorInt BossHP = 0;

                    public ATTR_MATCH(string JsonString) : base(JsonString) { }
                    public ATTR_MATCH(xJsonData JsonData) : base(JsonData) { }
                }

                [Serializable]
                public class ATTR_SKILL : xRemoteAttributes
                {
                    public xXorInt GuardCount = 0;
                    public xXorInt ExceptCaid = 0;
                    public xXorInt RSkill = 0;

                    public ATTR_SKILL(string JsonString) : base(JsonString) { }
                    public ATTR_SKILL(xJsonData JsonData) : base(JsonData) { }
                }

                [Serializable]
                public class ATTR_BANNER : xRemoteAttributes
                {
                    public xXorInt Width = 0;
                    public xXorInt Height = 0;

                    public ATTR_BANNER(string JsonString) : base(JsonString) { }
                    public ATTR_BANNER(xJsonData JsonData) : base(JsonData) { }
                }

                [Serializable]
                public class ATTR_HOUSE : xRemoteAttributes
                {
                    /// <summary>
                    /// The house keys arrive as "1", "2" and "3" and are bound by xFieldName to
                    /// Verus, Chester and Konrad in that order.
                    /// </summary>
                    [xFieldName("1")]
                    public xXorInt Verus = 0;
                    [xFieldName("2")]
                    public xXorInt Chester = 0;
                    [xFieldName("3")]
                    public xXorInt Konrad = 0;

                    public ATTR_HOUSE(string JsonString) : base(JsonString) { }
                    public ATTR_HOUSE(xJsonData JsonData) : base(JsonData) { }
                }

                [Serializable]
                public class ATTR_BONUS : xRemoteAttributes
                {
                    /// <summary>
                    /// Member, Time and Damage have the same shape, each a Limit and Weight pair.
                    /// </summary>
                    public ATTR_BONUS_MEMBER Member = new ATTR_BONUS_MEMBER(string.Empty);
                    public ATTR_BONUS_TIME Time = new ATTR_BONUS_TIME(string.Empty);
                    public ATTR_BONUS_DAMAGE Damage = new ATTR_BONUS_DAMAGE(string.Empty);

                    public ATTR_BONUS(string JsonString) : base(JsonString) { }
                    public ATTR_BONUS(xJsonData JsonData) : base(JsonData) { }
                    [Serializable]
                    public class ATTR_BONUS_MEMBER : xRemoteAttributes
                    {
                        public xXorInt Limit = 0;
                        public xXorInt Weight = 0;

                        public ATTR_BONUS_MEMBER(string JsonString) : base(JsonString) { }
                        public ATTR_BONUS_MEMBER(xJsonData JsonData) : base(JsonData) { }
                    }

                    [Serializable]
                    public class ATTR_BONUS_TIME : xRemoteAttributes
                    {
                        public xXorInt Limit = 0;
                        public xXorInt Weight = 0;

                        public ATTR_BONUS_TIME(string JsonString) : base(JsonString) { }
                        public ATTR_BONUS_TIME(xJsonData JsonData) : base(JsonData) { }
                    }

                    [Serializable]
                    public class ATTR_BONUS_DAMAGE : xRemoteAttributes
                    {
                        public xXorInt Limit = 0;
                        public xXorInt Weight = 0;

                        public ATTR_BONUS_DAMAGE(string JsonString) : base(JsonString) { }
                        public ATTR_BONUS_DAMAGE(xJsonData JsonData) : base(JsonData) { }
                    }
                }
            }
        }

        public class RAID_TYPE
        {
            public const string SOCIAL = "social";
            public const string OUTPOST1 = "outpost1";
            public const string OUTPOST2 = "outpost2";
            public const string OUTPOST3 = "outpost3";

            /// <summary>
            /// OUTPOST is a compile-time alias, so it equals "outpost1" and compares equal to
            /// OUTPOST1 wherever raid types are matched as strings.
            /// </summary>
            public const string OUTPOST = OUTPOST1;
        }

        public class BOSS_HOLY
        {
            public const string WATER = "Water";
            public const string FIRE = "Fire";
            public const string DARK = "Dark";
            public const string TREE = "Tree";
            public const string LIGHT = "Light";
        }

        /// <summary>
        /// Set once by the first instance to wake; later instances leave it unchanged, and
        /// IsRunningTime reads through it rather than through this.
        /// </summary>
        public static DB_RaidInfo I;
        /// <summary>
        /// Hides the base indexer to return the value already cast to Row; a stored value of
        /// another type makes the cast throw.
        /// </summary>
        new public Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }

        public bool IsRunningTime(int raidType)
        {
            var Row = I.Find<Row>("RaidType", raidType);
            if (Row == null || Row.IsActive == false) return false;
            return true;
        }

        /// <summary>
        /// ItemId에 맞는 레이드를 리턴합니다
        /// Ex) 사냥도우미 - 교역소에 가야하는거라서 아이템ID만 있기때문에 리턴해줍니다
        /// </summary>
        public Row GetRaidInfo(int itemId)
        {
            // When several rows name the same item, enumeration order decides which one is
            // returned; the first match wins, and null comes back if none match.
            foreach (KeyValuePair<long, object> pair in this)
            {
                Row item = (Row)pair.Value;
                // The id is compared as its decimal text with ordinal string equality, so itemId
                // 5001 matches a Call.Name of exactly "5001".
                if(item != null && item.Attribute != null && item.Attribute.Cost.Call.Name.Equals(itemId.ToString()))
                {
                    return item;
                }
            }

            return null;
        }

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }
    }
}
