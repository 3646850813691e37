using System;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Charge.Row))]
    public class DB_Charge : DB_Event
    {
        //--------------------------------------------------
        public static DB_Charge I;

        //--------------------------------------------------

        public static DB_Charge.Row O
        {
            // Returns the row at position 0 through an as cast, and null if that value is not a
            // DB_Charge.Row.
            get { return I.GetValueByIndex(0) as DB_Charge.Row; }
        }

        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first. Only the first instance of DB_Charge or any subclass to reach
            // this line sets DB_Charge.I.
            if (I == null)
                I = this;
        }

        //--------------------------------------------------
        public class NAME
        {
            public const string KI = "ki";
            public const string SOUL = "soulstone";
            public const string AP = "ap";
        }


        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_Charge.Row this[long Key]
        {
            // This is a direct cast, so a stored value of another type throws
            // InvalidCastException.
            get { return (DB_Charge.Row)base[Key]; }
        }


        /// <summary>
        /// Runs against the instance it is called on, so DB_ChargeKi.I.GetChargingInfo() reads the
        /// Ki table's row 0. The subclass rows derive from DB_Charge.Row, which keeps the cast
        /// valid. Only row 0 is consulted, even if the table holds more rows.
        /// </summary>
        public DB_Charge.Row.Attributes.CHARGEINFO GetChargingInfo()
        {
            // Looks up, in this table's row, the attribute field whose JSON name equals the
            // player's house number, for example house 2 gives "2".
            return ((xObject)((DB_Charge.Row)GetValueByIndex(0)).Attribute)[DB_Character.O.House.Value.ToString()] as DB_Charge.Row.Attributes.CHARGEINFO;
        }


        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Event.Row
        {
            public string Name = string.Empty;

            public DB_Charge.Row.Attributes Attribute = new DB_Charge.Row.Attributes(string.Empty);
            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// Each house's pair sits under a numeric key: 1 for Verus, 2 for Chester, 3 for
                /// Konrad. The string built in GetChargingInfo selects among these.
                /// </summary>
                [xFieldName("1")]
                public CHARGEINFO Verus = new CHARGEINFO(string.Empty);
                [xFieldName("2")]
                public CHARGEINFO Chester = new CHARGEINFO(string.Empty);
                [xFieldName("3")]
                public CHARGEINFO Konrad = new CHARGEINFO(string.Empty);
                public Attributes(string JsonString) : base(JsonString)
                {
                }
                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }

                public class CHARGEINFO : xRemoteAttributes
                {
                    /// <summary>
                    /// Both values default to 0 until read from the attribute JSON.
                    /// </summary>
                    public xXorInt Time = (int)0;
                    public xXorInt Count = (int)0;

                    public CHARGEINFO(string JsonString) : base(JsonString)
                    {
                    }
                    public CHARGEINFO(xJsonData JsonData) : base(JsonData)
                    {
                    }
                }
            }
        }
    }
    [xUnityObjectTableRow(typeof(DB_ChargeAp.Row))]
    public class DB_ChargeAp : DB_Charge
    {
        /// <summary>
        /// A separate static from DB_Charge.I, so DB_ChargeAp.I and DB_Charge.I can point at
        /// different objects.
        /// </summary>
        public static DB_ChargeAp I;
        //--------------------------------------------------

        public static DB_ChargeAp.Row O
        {
            // Hides DB_Charge.O. Reached through DB_ChargeAp, it returns row 0 of this table as a
            // DB_ChargeAp.Row, or null for another type.
            get { return I.GetValueByIndex(0) as DB_ChargeAp.Row; }
        }

        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            // base.Awake is DB_Charge.Awake, which may also set DB_Charge.I to this object before
            // DB_ChargeAp.I is checked.
            base.Awake();
            if (I == null)
                I = this;
        }



        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_ChargeAp.Row this[long Key]
        {
            // This is a direct cast, so a stored value of another type throws
            // InvalidCastException.
            get { return (DB_ChargeAp.Row)base[Key]; }
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Charge.Row
        {

        }
    }

    [xUnityObjectTableRow(typeof(DB_ChargeKi.Row))]
    public class DB_ChargeKi : DB_Charge
    {
        //--------------------------------------------------
        public static DB_ChargeKi I;

        //--------------------------------------------------

        public static DB_ChargeKi.Row O
        {
            // Hides DB_Charge.O and returns row 0 of the Ki table as a DB_ChargeKi.Row.
            get { return I.GetValueByIndex(0) as DB_ChargeKi.Row; }
        }

        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            // Same two-step registration as DB_ChargeAp: DB_Charge.Awake runs first, then this
            // class sets its own I.
            base.Awake();
            if (I == null)
                I = this;
        }



        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_ChargeKi.Row this[long Key]
        {
            get { return (DB_ChargeKi.Row)base[Key]; }
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Charge.Row
        {
          
        }
    }
    [xUnityObjectTableRow(typeof(DB_ChargeSoul.Row))]
    public class DB_ChargeSoul : DB_Charge
    {
        //--------------------------------------------------
        public static DB_ChargeSoul I;

        //--------------------------------------------------

        public static DB_ChargeSoul.Row O
        {
            // Hides DB_Charge.O and returns row 0 of the Soul table as a DB_ChargeSoul.Row.
            get { return I.GetValueByIndex(0) as DB_ChargeSoul.Row; }
        }

        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            // Same two-step registration: DB_Charge.Awake runs first, then DB_ChargeSoul.I is set.
            base.Awake();
            if (I == null)
                I = this;
        }



        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_ChargeSoul.Row this[long Key]
        {
            get { return (DB_ChargeSoul.Row)base[Key]; }
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Charge.Row
        {

        }
    }
}
