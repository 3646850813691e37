/*
 * Declares the bottom-notification table as a DB_Notification subclass that adds only a typed
 * singleton and a casting indexer. Its Row adds no fields, so the column layout comes entirely
 * from DB_Notification.Row. The first instance through Awake becomes I.
 */
using System;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_BottomNotification.Row))]
    public class DB_BottomNotification : DB_Notification
    {
        //--------------------------------------------------
        public static DB_BottomNotification    I;

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_BottomNotification.Row this[long Key]
        {
            // This is a direct cast, so a stored value not of this Row type throws
            // InvalidCastException.
            get { return (DB_BottomNotification.Row)base[Key]; }
        }
        //--------------------------------------------------
        // Override
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs before the check, and later instances never replace I.
            if (DB_BottomNotification.I == null)
                DB_BottomNotification.I = this;
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Notification.Row
        {
            public Row()
            {
            }
        }
    }
  
}
