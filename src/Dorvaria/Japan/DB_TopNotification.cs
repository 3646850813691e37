using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Top notices use the base notification row without extra fields.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_TopNotification.Row))]
    public class DB_TopNotification : DB_Notification
    {
        [Serializable]
        new public class Row : DB_Notification.Row
        {
        }

        /// <summary>
        /// Set by the first instance to run Awake.
        /// </summary>
        public static DB_TopNotification I;
        new public Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }
    }


}
