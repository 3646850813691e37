/*
 * Table of package rows in which each row maps string keys to PackageInfo entries. The table is
 * keyed by the master ID that DB_Data derives from an item type and name. FindPackage converts
 * that pair into the ID, queries the base table and casts the result to a row. As with the other
 * tables, Awake keeps the first instance in I.
 */
using Mosframe;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_PackageInfo.Row))]
    public class DB_PackageInfo : DB_Base
    {
        [Serializable]
        new public class Row : DB_Base.Row
        {
            [Serializable]
            public class PackageInfo : RM_Base.Row
            {
                /* Public Member Fields ******************************************/
                public int InfoIdx = 0;
                public int Operration = 0;
                public long Count = 0;
                public string Target = string.Empty;
                public string Type = string.Empty;
                public string Name = string.Empty;
                public RM_Base.Row.Attributes Attribute = new RM_Base.Row.Attributes(string.Empty);
            }

            /// <summary>
            /// Keyed by string, and empty for every newly constructed row.
            /// </summary>
            public Dictionary<string, PackageInfo> Package = new Dictionary<string, PackageInfo>();
        }

        /* Public Member Methods *****************************************/
        public DB_PackageInfo.Row FindPackage(string ItemType, string ItemName)
        {
            // Turns the type/name pair into the numeric key that this table is indexed by.
            long MasterID = DB_Data.GetDataID(ItemType, ItemName);
            object data;
            // The bool result is ignored; the as cast below turns a null or non-row value into
            // null, so callers must check for null.
            base.TryGetValue(MasterID, out data);
            return data as DB_PackageInfo.Row;
        }

        /* Static Instance **************************************************/
        public static DB_PackageInfo I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }
}
