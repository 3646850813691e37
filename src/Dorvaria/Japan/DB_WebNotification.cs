/*
 * Exposes the web notification table with the base notification row shape; the first instance to
 * wake becomes the static I, and O returns its first row.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_WebNotification.Row))]
    public class DB_WebNotification : DB_Notification
    {
        [System.Serializable]
        new public class Row : DB_Notification.Row
        {
        }

        public static DB_WebNotification I;
        new public Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }

        public static new Row O
        {
            get
            {
                // Uses as instead of a cast, so a first value of another type gives null rather
                // than throwing.
                return I.GetValueByIndex(0) as Row;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }
    }
}
