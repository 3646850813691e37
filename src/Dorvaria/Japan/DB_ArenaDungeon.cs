/*
 * Exposes the arena-dungeon event table as a Unity component and turns its rows into ArenaData.
 * The first instance to finish Awake becomes the static I, and O and IsActiveArana both go through
 * it, so they need Awake to have run first. GetArenaData on the table hands off to the first row
 * that enumeration yields. That row fills ArenaData from its own index, its attribute strings and
 * the end of its date range.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_ArenaDungeon.Row))]
    public class DB_ArenaDungeon : DB_Event
    {
        //--------------------------------------------------
        public static DB_ArenaDungeon   I;

        //--------------------------------------------------

        public static DB_ArenaDungeon.Row O
        {
            // Returns the row at position 0 through an as cast, so a value of another row type
            // gives null rather than an exception.
            get { return I.GetValueByIndex(0) as DB_ArenaDungeon.Row; }
        }

        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first. Only the first instance to wake claims I; later ones leave it
            // unchanged.
            if (I == null)
                I = this;
        }

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_ArenaDungeon.Row this[long Key]
        {
            // This is a direct cast, so a stored value that is not a DB_ArenaDungeon.Row throws
            // InvalidCastException.
            get { return (DB_ArenaDungeon.Row)base[Key]; }
        }

        public ArenaData GetArenaData()
        {
            // The loop body returns on its first pass, so only the first enumerated row is used.
            // An empty table falls through to null.
            foreach (KeyValuePair<long, object> Item in this)
            {
                DB_ArenaDungeon.Row row = Item.Value as DB_ArenaDungeon.Row;
                return row.GetArenaData();
            }
            return null;
        }

        public static bool IsActiveArana()
        {
            // True as soon as any row is loaded; the rows' dates are not checked here.
            return I.Count > 0;
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Event.Row
        {
            /// <summary>
            /// Fields map onto generic event columns: Name holds the landmark, Use the free
            /// tickets, State the tickets and Content the dungeon.
            /// </summary>
            [xFieldName("Name")]
            public xXorInt LandMarkID = (int)0;
            [xFieldName("Use")]
            public xXorInt FreeTicketCount = (int)0;
            [xFieldName("State")]
            public xXorInt TicketCount = (int)0;
            [xFieldName("Content")]
            public xXorInt DungeonID = (int)0;

            public ArenaData GetArenaData()
            {
                ArenaData row = new ArenaData();

                DateTime StartTime;
                DateTime EndTime;
                GetDateTimes(out StartTime, out EndTime);

                row.Idx = Idx;
                row.RewardURL = Attribute.URL;
                row.Description = Attribute.Desc;
                // Takes the TotalSeconds of xTime's conversion of EndTime and truncates it to int,
                // so 90.9 seconds becomes 90.
                row.RankUpdateDate = (int)xTime.DateTimeToTimeSpan(EndTime).TotalSeconds;
                // Status is always Ing here, whatever the dates say.
                row.Status = SSL.ArenaStatus.Ing;
                row.EndDate = EndTime;

                return row;
            }

            public DB_ArenaDungeon.Row.Attributes Attribute = new DB_ArenaDungeon.Row.Attributes(string.Empty);
            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                public string URL = string.Empty;
                public string Desc = string.Empty;

                public Attributes(string JsonString) : base(JsonString)
                {
                }
                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }
            }
        }
    }
}
