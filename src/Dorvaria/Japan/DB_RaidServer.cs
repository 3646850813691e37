/*
 * Holds one raid server's Name, Host and xXorInt Port, and publishes the first instance to wake
 * through the static I.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan {
    [xUnityObjectTableRow(typeof(DB_Base.Row))]
    public class DB_RaidServer : DB_Base {

        public static DB_RaidServer I;

        public string       Name                = string.Empty;
        public string       Host                = string.Empty;

        public xXorInt      Port                = (xXorInt)0;


        /// <summary>
        /// Casts the base table's row for Key to Row.
        /// </summary>
        public DB_Base.Row this[Int64 Key] { get { return (Row)base[Key]; } }
        
        protected override void Awake() {
            base.Awake();

            if(I == null) 
                I = this;
        }
    }
}
