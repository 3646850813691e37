using System;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// The player's friend list, filled by RM_GetFriend (rows keyed by MID, list cleared first) and
    /// trimmed by RM_DelFriend and RM_GetMessage.
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_BaseFriend.Row))]
    public class DB_Friend : DB_BaseFriend
    {
        public static DB_Friend I;

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Friends of the player's own house (DB_Character.O.House), in table order; these are
        /// the members a closed raid room lets in (JP_Raid).
        /// </summary>
        public List<DB_BaseFriend.Row> GetHouseFriends()
        {
            var list = new List<DB_BaseFriend.Row>();
            long house = DB_Character.O.House.Value;
            foreach (KeyValuePair<long, object> item in this)
            {
                var row = item.Value as DB_BaseFriend.Row;
                if (row != null && (long)row.Attribute.HouseID == house)
                    list.Add(row);
            }
            return list;
        }
    }
}
