/*
 * Holds string constants for user log records, TYPE for a record's kind and NAME for a second set
 * of keys named mostly after the same actions, plus the Row shape of one record: its Type,
 * creation time and attributes.
 */
using System;

namespace Dorvaria.Japan
{
    public class DB_Log : DB_Base
    {
        #region Sub-Class

        /// <summary>
        /// Values for Row.Type. USE_HELPER shares its string with DB_Event.TYPE.HELPER_REWARD, so a
        /// check on the bare string cannot tell this log type from that event type.
        /// </summary>
        public class TYPE
        {
            public const string BUY_GACHA = "resultrandbox";
            public const string BUY_GOODS = "resultshop";
            public const string CLEAR_ACHIEVEMENT = "clearachievement";
            public const string CLEAR_COLLECTION = "clearcollectiont";
            public const string CLEAR_QUEST = "clearquest";
            public const string CLEAR_TITLE = "cleartitle";
            public const string JOIN_EVENT = "eventresult";
            public const string LEVELUP = "clearlevel";
            public const string REQUEST_FRIEND = "requestfriend";
            public const string REWARD_COLLECTION_COIN = "collectioncoin";
            public const string REWARD_EVENT = "eventreward";
            public const string REWARD_HELPER = "helperreward";
            public const string REWARD_RANK = "rankreward";
            public const string MODIFIED_ITEM = "setdata";
            public const string UNREGISTER = "erasure";
            public const string USE_HELPER = "friendhelper";

        }

        /// <summary>
        /// Named mostly like TYPE, though BUY_ITEM, HELPER and SET_ITEM have no TYPE of the same
        /// name. REWARD_EVENT and JOIN_EVENT share one value, as do HELPER and REWARD_HELPER, so a
        /// value alone cannot tell either pair apart.
        /// </summary>
        public class NAME
        {
            public const string CLEAR_QUEST = "questid";
            public const string CLEAR_COLLECTION = "collectionid";
            public const string CLEAR_ACHIEVEMENT = "achievementid";
            public const string REQUEST_FRIEND = "tomid";
            public const string BUY_ITEM = "마켓구매번호";
            public const string BUY_GACHA = "";
            public const string REWARD_RANK = "랭크 고유 ID";
            public const string UNREGISTER = "AccountID";
            public const string REWARD_EVENT = "이벤트 고유번호";
            public const string JOIN_EVENT = "이벤트 고유번호";
            public const string LEVELUP = "레벨";
            public const string REWARD_COLLECTION_COIN = "수집물ID";
            public const string CLEAR_TITLE = "타이틀ID";
            public const string HELPER = "시간";
            public const string REWARD_HELPER = "시간";
            public const string SET_ITEM = "아이템명";
        }

        [Serializable]
        public class Row : DB_Base.Row
        {
            public string Type = string.Empty;
            /// <summary>
            /// Stays at DateTime.MinValue until a creation time is assigned.
            /// </summary>
            public DateTime _Created = DateTime.MinValue;
            public Attributes Attribute = new Attributes(string.Empty);
        }
        #endregion
    }
}
