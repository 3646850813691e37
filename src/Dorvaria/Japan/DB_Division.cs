/*
 * Table component for division rows; Awake keeps the first awakened instance in I, and the indexer
 * returns entries cast to DB_Division.Row.
 */
using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Division.Row))]
    public class DB_Division : DB_Base
    {
        /* Structures ****************************************************/
        public class TYPE
        {
        }

        /// <summary>
        /// Row type named in the table attribute; it hides DB_Base.Row and adds identity, state,
        /// date range, purchase and reward fields.
        /// </summary>
        [Serializable]
        new public class Row : DB_Base.Row
        {
        	/* Public Member Fields ******************************************/
        	public xXorInt AppIdx	      = 0;
            public string Type            = string.Empty;
            public string Name            = string.Empty;
            public xXorString Code        = string.Empty;
            public int State 			  = 0;
            /// <summary>
            /// The start, end and purchase dates all default to DateTime.MinValue, so a row that
            /// was never filled in carries that minimum for each of them.
            /// </summary>
            public DateTime Date_Start    = DateTime.MinValue;
            public DateTime Date_End      = DateTime.MinValue;
        	public int BuyCount                = 0;
            public string BuyType              = string.Empty;
            public DateTime PurchaseDate = DateTime.MinValue;
            public int Step = 0;
            public int Days                    = 0;
            public int Reward                  = 0;
        }

        /* Static Instance **************************************************/
        public static DB_Division I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        /// <summary>
        /// The as cast yields null when the stored entry is not a DB_Division.Row.
        /// </summary>
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }
}
