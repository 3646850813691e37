/*
 * Describes event-dungeon rows, each tied to a landmark, and maps the active event to that
 * landmark's dungeons. GetDungeonInfos takes the active row from GetActiveEvent. It then asks
 * CT_DungeonInfos.I for every dungeon row sharing that row's LandMarkID, so both tables must be
 * loaded first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_EventDungeon.Row))]
    public class DB_EventDungeon : DB_Event
    {
        //--------------------------------------------------
        public static DB_EventDungeon   I;

        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first. Only the first instance to wake becomes I.
            if (I == null)
                I = this;
        }

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_EventDungeon.Row this[long Key]
        {
            get { return (DB_EventDungeon.Row)base[Key]; }
        }


        public List<CT_DungeonInfos.Row> GetDungeonInfos()
        {
            // With no active event this returns an empty list.
            DB_EventDungeon.Row row = GetActiveEvent<DB_EventDungeon.Row>();
            if (row == null) return new List<CT_DungeonInfos.Row>();
            // Finds returns every match, not just the first. For example, LandMarkID 7 yields all
            // dungeon rows that list landmark 7.
            return CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", row.LandMarkID);
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Event.Row
        {
            /// <summary>
            /// The landmark id is read from the Name column and linked to CT_LandmarkInfos by
            /// LandMarkID.
            /// </summary>
            [xTableLink(typeof(CT_LandmarkInfos), "LandMarkID")]
            [xFieldName("Name")]
            public xXorInt LandMarkID = (int)0;
            /// <summary>
            /// The Use, State and Content columns supply the dungeon count, the state and a URL
            /// string.
            /// </summary>
            [xFieldName("Use")]
            public xXorInt DungeonCount = (int)0;
            [xFieldName("State")]
            public xXorInt State = (int)0;
            [xFieldName("Content")]
            public string URL = string.Empty;
        }
    }
}
