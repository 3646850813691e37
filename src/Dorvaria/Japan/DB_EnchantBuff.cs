/*
 * Defines the enchant-buff event table. Each row carries a buff type string, a State value and
 * three id strings in its attributes. The first instance through Awake becomes I. Rows are reached
 * only by key through the casting indexer; this class has no search helpers.
 */
using System;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_EnchantBuff.Row))]
    public class DB_EnchantBuff : DB_Event
    {
        //--------------------------------------------------
        public static DB_EnchantBuff    I;
        //--------------------------------------------------

        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first, and later instances never replace I.
            if (DB_EnchantBuff.I == null)
                DB_EnchantBuff.I = this;
        }

        public class BUFF_TYPE
        {
            public const string ENCHANT = "enchantlucky";
        }

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_EnchantBuff.Row this[long Key]
        {
            // This is a direct cast, so a stored value of another type throws
            // InvalidCastException.
            get { return (DB_EnchantBuff.Row)base[Key]; }
        }
        //--------------------------------------------------

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Event.Row
        {
            /// <summary>
            /// BuffType and State come from the generic Name and State columns of the event table.
            /// </summary>
            [xFieldName("Name")]
            public string BuffType = "";
            [xFieldName("State")]
            public xXorInt State = (int)0;

            public DB_EnchantBuff.Row.Attributes Attribute = new DB_EnchantBuff.Row.Attributes(string.Empty);
            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// These three have no xFieldName mapping and default to empty strings.
                /// </summary>
                public string GoodID = string.Empty;
                public string GreatID = string.Empty;
                public string BastID = string.Empty;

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
