using System;
using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Players found by a friend search (RM_SearchFriend), keyed by MID; cleared before each
    /// search (layoutFriends).
    /// </summary>
    [xUnityObjectTableRow(typeof(DB_BaseFriend.Row))]
    public class DB_SearchFriend : DB_BaseFriend
    {
        public static DB_SearchFriend I;

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
    }
}
