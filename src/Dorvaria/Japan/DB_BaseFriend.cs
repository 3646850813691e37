using System;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Base of the friend tables (DB_Friend, DB_SearchFriend): rows keyed by the friend's MID. A
    /// row is the friend's user profile plus the helper and mercenary state the friend replies
    /// add (RM_GetHelper, RM_GetMercenary).
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_BaseFriend.Row))]
    public class DB_BaseFriend : DB_Base
    {
        public new DB_BaseFriend.Row this[long Key]
        {
            get { return (DB_BaseFriend.Row)base[Key]; }
        }

        /// <summary>
        /// Friend summaries keyed by MID, in table order; rows without a leader card give no
        /// summary and are left out.
        /// </summary>
        public Dictionary<long, FriendCommonData> GetFriendCommonData()
        {
            var dic = new Dictionary<long, FriendCommonData>();
            foreach (KeyValuePair<long, object> item in this)
            {
                var row = item.Value as DB_BaseFriend.Row;
                if (row == null)
                    continue;
                var data = row.GetFriendCommonData();
                if (data != null)
                    dic[(long)row.MID] = data;
            }
            return dic;
        }

        [Serializable]
        public class Row : DB_User.Row
        {
            /// <summary>1 when the helper reward of this friend is waiting to be taken.</summary>
            public int IsReward = 0;
            /// <summary>When the friend last helped (helper reply).</summary>
            public DateTime Created = DateTime.MinValue;
            /// <summary>When the friend was last hired as a mercenary.</summary>
            public DateTime MercenaryTime = DateTime.MinValue;

            /// <summary>
            /// The profile summary (DB_User.Row.GetFriendData) with this row's helper and
            /// mercenary state; null when the friend has no leader card.
            /// </summary>
            public FriendCommonData GetFriendCommonData()
            {
                FriendCommonData data = GetFriendData();
                if (data == null)
                    return null;
                data.HelperTime = Created;
                data.IsReward = IsReward;
                data.MercenaryTime = MercenaryTime;
                return data;
            }
        }
    }
}
