/*
 * Serves as the shared base and registry for the event tables: each instance adds itself to Events
 * on Awake, and static helpers route a type string or a row index to the matching singleton table.
 * GetTable and GetEventType convert between TYPE strings and tables. GetRow and RemoveRow work on
 * rows through those tables, and GetLastUpdateTime takes the newest update time across them.
 * CheckEvents uses that time to choose between a full and an incremental server request, then
 * stamps every registered table with the server hour so later calls skip until the hour changes.
 * Row holds one event's time window and rewards, and EventRewardInfo writes one reward into
 * CT_RewardInfos.
 */
using LitJson;
using Mosframe;
using Mosframe.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan
{
    public class DB_Event : DB_Base
    {
        /// <summary>
        /// Every DB_Event instance that has run Awake, in Awake order; CheckEvents reads and stamps
        /// all of them, so a table that has not woken yet is left out of that check.
        /// </summary>
        public static List<DB_Event> Events = new List<DB_Event>();
        /// <summary>
        /// Stays false until the first CheckEvents request completes; while false, CheckEvents
        /// requests even when every table's hour already matches.
        /// </summary>
        public static bool IsLoadData = false;

        /// <summary>
        /// Server hour of the last completed request, counted the same way as in CheckEvents; the
        /// -1 start never equals an hour computed there for a server time after its epoch, so a
        /// newly woken table forces the next request.
        /// </summary>
        public float LastRequestHour = -1f;

        protected override void Awake()
        {
            base.Awake();
            // Registration happens after the base Awake; a table whose Awake never runs is absent
            // from Events and so from CheckEvents.
            Events.Add(this);
        }

        /// <summary>
        /// Maps a TYPE string to its singleton table by exact, case-sensitive match. NEW_MEMBER and
        /// BACK_MEMBER both resolve to DB_UserReward, and any other string (null, CREATE_CHARACTER,
        /// NOTIFICATION, OUTPOST_INFO, RECHARGE) returns null.
        /// </summary>
        public static DB_Event GetTable(string Type)
        {
            switch (Type)
            {
                case TYPE.ARENA_DUNGEON: return DB_ArenaDungeon.I;
                case TYPE.BALANCE: return DB_Balance.I;
                case TYPE.CARD_MULTIPLE: return DB_CardMultiple.I;
                case TYPE.DAILY_ACHIEVEMENT: return DB_DailyAchievement.I;
                case TYPE.ENCHANT_BUFF: return DB_EnchantBuff.I;
                case TYPE.EVENT_DUNGEON: return DB_EventDungeon.I;
                case TYPE.FRIEND_BANNER: return DB_FriendBanner.I;
                case TYPE.GACHA_BANNER: return DB_GachaBanner.I;
                case TYPE.GUERILLA_DUNGEON: return DB_GuerillaDungeon.I;
                case TYPE.HELPER_REWARD: return DB_HelperReward.I;
                case TYPE.HOT_TIME: return DB_HotTime.I;
                case TYPE.LOBBY_BANNER: return DB_LobbyBanner.I;
                case TYPE.LOGIN_REWARD: return DB_LoginReward.I;
                case TYPE.LUCKEY: return DB_Lucky.I;
                case TYPE.OUTPOST_BUFF: return DB_OutpostBuff.I;
                case TYPE.RAID: return DB_RaidInfo.I;
                case TYPE.SEASON: return DB_Season.I;
                case TYPE.SEASON_ACHIEVEMENT: return DB_SeasonAchievement.I;
                case TYPE.SEASON_IMAGE: return DB_SeasonImage.I;
                case TYPE.WEEK_DAILY_BUFF: return DB_WeekDailyBuff.I;
                case TYPE.WEEK_DAILY_DUNGEON: return DB_WeekDailyDungeon.I;
                case TYPE.RECOMMEND_FAMILY: return DB_Register.I;
                case TYPE.NEW_MEMBER: return DB_UserReward.I;
                case TYPE.BACK_MEMBER: return DB_UserReward.I;
                case TYPE.OUTPOST_DUNGEON: return DB_OutpostDungeon.I;
            }
            return null;
        }

        /// <summary>
        /// Reverse of GetTable, found by reference comparison with each singleton. DB_UserReward
        /// serves two types, so its type is read from one of its active rows; with no active row,
        /// or one whose Type is neither, the method falls through to the last check.
        /// </summary>
        public static string GetEventType(DB_Event Event)
        {
            if (Event == DB_ArenaDungeon.I) return TYPE.ARENA_DUNGEON;
            if (Event == DB_Balance.I) return TYPE.BALANCE;
            if (Event == DB_CardMultiple.I) return TYPE.CARD_MULTIPLE;
            if (Event == DB_DailyAchievement.I) return TYPE.DAILY_ACHIEVEMENT;
            if (Event == DB_EnchantBuff.I) return TYPE.ENCHANT_BUFF;
            if (Event == DB_EventDungeon.I) return TYPE.EVENT_DUNGEON;
            if (Event == DB_FriendBanner.I) return TYPE.FRIEND_BANNER;
            if (Event == DB_GachaBanner.I) return TYPE.GACHA_BANNER;
            if (Event == DB_GuerillaDungeon.I) return TYPE.GUERILLA_DUNGEON;
            if (Event == DB_HelperReward.I) return TYPE.HELPER_REWARD;
            if (Event == DB_HotTime.I) return TYPE.HOT_TIME;
            if (Event == DB_LobbyBanner.I) return TYPE.LOBBY_BANNER;
            if (Event == DB_LoginReward.I) return TYPE.LOGIN_REWARD;
            if (Event == DB_Lucky.I) return TYPE.LUCKEY;
            if (Event == DB_OutpostBuff.I) return TYPE.OUTPOST_BUFF;
            if (Event == DB_RaidInfo.I) return TYPE.RAID;
            if (Event == DB_Season.I) return TYPE.SEASON;
            if (Event == DB_SeasonAchievement.I) return TYPE.SEASON_ACHIEVEMENT;
            if (Event == DB_SeasonImage.I) return TYPE.SEASON_IMAGE;
            if (Event == DB_WeekDailyBuff.I) return TYPE.WEEK_DAILY_BUFF;
            if (Event == DB_WeekDailyDungeon.I) return TYPE.WEEK_DAILY_DUNGEON;
            if (Event == DB_Register.I) return TYPE.RECOMMEND_FAMILY;
            if (Event == DB_UserReward.I)
            {
                // GetActiveEvent yields the active row with the earliest Date_Start, so when both
                // kinds are active at once, the earlier one decides the type.
                DB_UserReward.Row eventRow = DB_UserReward.I.GetActiveEvent<DB_UserReward.Row>();
                if (eventRow != null)
                {
                    switch (eventRow.Type)
                    {
                        case TYPE.NEW_MEMBER:  return TYPE.NEW_MEMBER;
                        case TYPE.BACK_MEMBER: return TYPE.BACK_MEMBER;
                    }
                }
            }
            if (Event == DB_OutpostDungeon.I) return TYPE.OUTPOST_DUNGEON;
            return null;
        }

        /// <summary>
        /// With a Type, looks only in that table and returns null for an unknown type. Without one,
        /// it searches the tables in a fixed order and returns the first hit, so an Idx present in
        /// two tables resolves to the earlier. This search also covers DB_OutpostReward and
        /// DB_WebNotification, which GetTable does not map.
        /// </summary>
        public static DB_Event.Row GetRow(long Idx, string Type = null)
        {
            if (Type == null)
            {
                object Value;

                Value = DB_ArenaDungeon.I.GetValue(Idx);
                // Each cast assumes the table stores DB_Event.Row values; a value of another type
                // throws InvalidCastException.
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_Balance.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_CardMultiple.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_DailyAchievement.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_EnchantBuff.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_EventDungeon.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_FriendBanner.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_GachaBanner.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_GuerillaDungeon.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_HelperReward.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_HotTime.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_LobbyBanner.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_LoginReward.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_Lucky.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_OutpostBuff.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_OutpostReward.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_RaidInfo.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_Season.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_SeasonAchievement.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_SeasonImage.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_WebNotification.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_WeekDailyBuff.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_WeekDailyDungeon.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_Register.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_UserReward.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                Value = DB_OutpostDungeon.I.GetValue(Idx);
                if (Value != null) return (DB_Event.Row)Value;

                return null;
            }

            DB_Event Event = GetTable(Type);
            if (Event == null) return null;
            // A null from GetValue passes through the cast as null.
            return (DB_Event.Row)Event.GetValue(Idx);
        }

        /// <summary>
        /// An unknown or null Type does nothing; otherwise removal goes through the table's own
        /// Remove.
        /// </summary>
        public static void RemoveRow(long Idx, string Type)
        {
            DB_Event Event = GetTable(Type);
            if (Event == null) return;
            Event.Remove(Idx);
        }

        /// <summary>
        /// Takes the maximum LastUpdateTime over the same tables GetRow searches without a type,
        /// starting from DateTime.MinValue. MinValue comes back only when no table has a later
        /// time, which CheckEvents treats as nothing loaded yet.
        /// </summary>
        public static DateTime GetLastUpdateTime()
        {
            DateTime LastUpdatedTime = DateTime.MinValue;

            if (LastUpdatedTime < DB_ArenaDungeon.I.LastUpdateTime) LastUpdatedTime = DB_ArenaDungeon.I.LastUpdateTime;
            if (LastUpdatedTime < DB_Balance.I.LastUpdateTime) LastUpdatedTime = DB_Balance.I.LastUpdateTime;
            if (LastUpdatedTime < DB_CardMultiple.I.LastUpdateTime) LastUpdatedTime = DB_CardMultiple.I.LastUpdateTime;
            if (LastUpdatedTime < DB_DailyAchievement.I.LastUpdateTime) LastUpdatedTime = DB_DailyAchievement.I.LastUpdateTime;
            if (LastUpdatedTime < DB_EnchantBuff.I.LastUpdateTime) LastUpdatedTime = DB_EnchantBuff.I.LastUpdateTime;
            if (LastUpdatedTime < DB_EventDungeon.I.LastUpdateTime) LastUpdatedTime = DB_EventDungeon.I.LastUpdateTime;
            if (LastUpdatedTime < DB_FriendBanner.I.LastUpdateTime) LastUpdatedTime = DB_FriendBanner.I.LastUpdateTime;
            if (LastUpdatedTime < DB_GachaBanner.I.LastUpdateTime) LastUpdatedTime = DB_GachaBanner.I.LastUpdateTime;
            if (LastUpdatedTime < DB_GuerillaDungeon.I.LastUpdateTime) LastUpdatedTime = DB_GuerillaDungeon.I.LastUpdateTime;
            if (LastUpdatedTime < DB_HelperReward.I.LastUpdateTime) LastUpdatedTime = DB_HelperReward.I.LastUpdateTime;
            if (LastUpdatedTime < DB_HotTime.I.LastUpdateTime) LastUpdatedTime = DB_HotTime.I.LastUpdateTime;
            if (LastUpdatedTime < DB_LobbyBanner.I.LastUpdateTime) LastUpdatedTime = DB_LobbyBanner.I.LastUpdateTime;
            if (LastUpdatedTime < DB_LoginReward.I.LastUpdateTime) LastUpdatedTime = DB_LoginReward.I.LastUpdateTime;
            if (LastUpdatedTime < DB_Lucky.I.LastUpdateTime) LastUpdatedTime = DB_Lucky.I.LastUpdateTime;
            if (LastUpdatedTime < DB_OutpostBuff.I.LastUpdateTime) LastUpdatedTime = DB_OutpostBuff.I.LastUpdateTime;
            if (LastUpdatedTime < DB_OutpostReward.I.LastUpdateTime) LastUpdatedTime = DB_OutpostReward.I.LastUpdateTime;
            if (LastUpdatedTime < DB_RaidInfo.I.LastUpdateTime) LastUpdatedTime = DB_RaidInfo.I.LastUpdateTime;
            if (LastUpdatedTime < DB_Season.I.LastUpdateTime) LastUpdatedTime = DB_Season.I.LastUpdateTime;
            if (LastUpdatedTime < DB_SeasonAchievement.I.LastUpdateTime) LastUpdatedTime = DB_SeasonAchievement.I.LastUpdateTime;
            if (LastUpdatedTime < DB_SeasonImage.I.LastUpdateTime) LastUpdatedTime = DB_SeasonImage.I.LastUpdateTime;
            if (LastUpdatedTime < DB_WebNotification.I.LastUpdateTime) LastUpdatedTime = DB_WebNotification.I.LastUpdateTime;
            if (LastUpdatedTime < DB_WeekDailyBuff.I.LastUpdateTime) LastUpdatedTime = DB_WeekDailyBuff.I.LastUpdateTime;
            if (LastUpdatedTime < DB_WeekDailyDungeon.I.LastUpdateTime) LastUpdatedTime = DB_WeekDailyDungeon.I.LastUpdateTime;
            if (LastUpdatedTime < DB_Register.I.LastUpdateTime) LastUpdatedTime = DB_Register.I.LastUpdateTime;
            if (LastUpdatedTime < DB_UserReward.I.LastUpdateTime) LastUpdatedTime = DB_UserReward.I.LastUpdateTime;
            if (LastUpdatedTime < DB_OutpostDungeon.I.LastUpdateTime) LastUpdatedTime = DB_OutpostDungeon.I.LastUpdateTime;

            return LastUpdatedTime;
        }

        /// <summary>
        /// Keeps the event tables current while the player moves between screens: once per
        /// server hour (and on the first check after a login) the events are requested again,
        /// in full when none is held yet, otherwise only those changed since the newest update
        /// time. Waits for the reply. Does nothing before login.
        /// </summary>
        public static System.Collections.IEnumerator CheckEvents()
        {
            // Without a server result, or with no logged-in account (MID 0), there is no server
            // time to key on.
            if (DB_Result.I == null || DB_Account.I == null || DB_Account.I.MID == 0)
                yield break;

            // Counts whole hours since the fixed epoch, rounded down: a server time 27.5 hours
            // after it gives 27, so every call within the same server hour yields the same key.
            float hour = (float)Math.Floor((DB_Result.I.ServerTime - new DateTime(2000, 1, 1)).TotalHours);
            bool request = !IsLoadData;
            // Any table not yet stamped with this hour, including one that woke after the last
            // request, triggers a request.
            foreach (DB_Event table in Events)
            {
                if (table.LastRequestHour != hour)
                    request = true;
            }
            if (!request)
                yield break;

            bool done = false;
            // Requests the full list when every table's LastUpdateTime is still MinValue;
            // otherwise requests only what changed since the newest of them.
            RM_Base rm = GetLastUpdateTime() == DateTime.MinValue ? RM.GetAllEventList() : RM.GetNewEventList();
            // The callback ignores its result and only ends the wait below.
            rm.Request(delegate (RM_Base result) { done = true; }, false);
            // Yields one frame per pass until the callback fires; if it never fires, the coroutine
            // never finishes.
            while (!done)
                yield return null;

            // Stamping happens only after the reply, so a coroutine stopped during the wait keeps
            // the old hours and the next call requests again.
            IsLoadData = true;
            foreach (DB_Event table in Events)
                table.LastRequestHour = hour;
        }

        #region Inline Methods

        /// <summary>
        /// Returns the active row with the earliest Date_Start, or default(T) (null for a reference
        /// type) when none is active.
        /// </summary>
        public T GetActiveEvent<T>()
        {
            List<T> ListedEvent = GetActiveEvents<T>();
            if (ListedEvent == null || ListedEvent.Count == 0) return default(T);
            return ListedEvent[0];
        }

        /// <summary>
        /// Scans the whole Table, keeps rows whose IsActive holds now, sorts them by Date_Start and
        /// casts each to T; T must match the table's row type or the cast throws.
        /// </summary>
        public List<T> GetActiveEvents<T>()
        {
            return Table.
                Where(row => ((DB_Event.Row)row.Value).IsActive).
                OrderBy(row => ((DB_Event.Row)row.Value).Date_Start.Value).
                Select(row => (T)row.Value).
                ToList();
        }

        #endregion

        #region Sub-Class

        /// <summary>
        /// Event type keys compared with Row.Type and passed to GetTable; matching is exact and
        /// case-sensitive, so the mixed casing below must be kept as written.
        /// </summary>
        public class TYPE
        {
            public const string LOBBY_BANNER = "lobbybanner";
            public const string GACHA_BANNER = "gatchabanner";
            public const string FRIEND_BANNER = "friendbanner";
            public const string EVENT_DUNGEON = "EventDungeon";
            public const string ARENA_DUNGEON = "ArenaDungeon";
            public const string WEEK_DAILY_DUNGEON = "DayDungeon";
            public const string GUERILLA_DUNGEON = "GuerillaDungeon";
            public const string DAILY_ACHIEVEMENT = "dairydata";
            public const string SEASON_ACHIEVEMENT = "seasondata";
            public const string WEEK_DAILY_BUFF = "dairybuff";
            public const string OUTPOST_BUFF = "outpostreward";
            public const string ENCHANT_BUFF = "event";
            public const string LOGIN_REWARD = "login";
            public const string HELPER_REWARD = "friendhelper";
            public const string RAID = "raid";
            public const string BALANCE = "balance";
            public const string SEASON = "season";
            public const string SEASON_IMAGE = "SeasonImage";
            public const string CARD_MULTIPLE = "cardmultiple";
            public const string LUCKEY = "luckyevent";
            public const string CREATE_CHARACTER = "registration";
            public const string NOTIFICATION = "noti";
            public const string HOT_TIME = "hottime";
            public const string OUTPOST_INFO = "outpost";
            public const string RECHARGE = "recharge";
            public const string RECOMMEND_FAMILY = "register";
            public const string NEW_MEMBER = "newmember";
            public const string BACK_MEMBER = "backmember";
            public const string OUTPOST_DUNGEON = "OutpostDungeon";
        }

        public class REPEAT
        {
            public const int ONCE = 0;
            public const int DAY = 1;
            public const int WEEK = 2;
            public const int MONTH = 3;
            public const int YEAR = 4;
        }

        public class RESULT
        {
            public const int VIEW = 1;
            public const int REWARD = 2;
            public const int TARGET = 3;
            public const int ACCUMLATE = 4;
            public const int ATTENDANCE = 5;
            public const int COUPON = 6;
            public const int MONE = 7;
            public const int MAX = 8;
        }

        /// <summary>
        /// One event's data: SectionStartTime and SectionEndTime bound when IsActive holds, while
        /// Date_Start orders rows in GetActiveEvents and, with Date_End and RepeatType, feeds
        /// GetDateTimes.
        /// </summary>
        [Serializable]
        public class Row : DB_Base.Row
        {
            public bool Active = false;
            public int RewardID = 0;

            /// <summary>
            /// Both start at MinValue, so a row whose section was never set is never active, since
            /// no time is both at least MinValue and below it.
            /// </summary>
            public DateTime SectionStartTime = DateTime.MinValue;
            public DateTime SectionEndTime = DateTime.MinValue;

            public string Type = string.Empty;
            public xXorLong Date_Start = 0;
            public xXorLong Date_End = 0;
            public xXorInt RepeatType = 0;
            public xXorInt Reward = 0;
            public bool IsResult = true;
            public xXorInt ResultType = 0;
            public List<EventRewardInfo> RewardInfos = new List<EventRewardInfo>();

            /// <summary>
            /// Uses a half-open window: active from SectionStartTime inclusive up to SectionEndTime
            /// exclusive. With ProjectManager.I.Test_EventTime set, the local machine clock
            /// replaces the server time.
            /// </summary>
            public bool IsActive
            {
                get
                {
                    if (ProjectManager.I.Test_EventTime) return SectionStartTime <= System.DateTime.Now && System.DateTime.Now < SectionEndTime;
                    return SectionStartTime <= DB_Result.I.ServerTime && DB_Result.I.ServerTime < SectionEndTime;
                }
            }

            /// <summary>
            /// Passes server time, repeat type and the Date_Start/Date_End pair to
            /// xEventTime.GetRecentEventTime, which fills both out values; RepeatType's integer is
            /// cast straight to xEventTime.REPEAT_TYPE.
            /// </summary>
            public void GetDateTimes(out DateTime StartTime, out DateTime EndTime)
            {
                xEventTime.GetRecentEventTime(
                    DB_Result.I.ServerTime,
                    (xEventTime.REPEAT_TYPE)RepeatType.Value,
                    Date_Start,
                    Date_End,
                    out StartTime,
                    out EndTime
                );
            }

            /// <summary>
            /// One reward entry of an event: EventIdx locates the owning event row through GetRow,
            /// Type and Name go to DB_Data to find the reward type and data id, and Count becomes
            /// the reward value.
            /// </summary>
            [Serializable]
            public class EventRewardInfo : DB_Base.Row
            {
                [xFieldName("InfoIdx")] public int EventIdx;
                public string Target = string.Empty;
                [xFieldName("Operration")] public xXorInt Operation = 0;
                public string Type = string.Empty;

                [xTableLink(typeof(CT_CardInfos),"CardID")]
                [xTableLink(typeof(CT_ItemInfos),"ItemlID")]
                public string Name = string.Empty;

                public xXorInt Count = 0;
                public Attributes Attribute = new Attributes(string.Empty);

                /// <summary>
                /// Writes this entry into CT_RewardInfos as slot Index of its event. EventIdx must
                /// resolve through GetRow's search of all event tables, since the row it returns is
                /// used without a null check.
                /// </summary>
                public CT_RewardInfos.Row SetRewardInfoTable(int Index)
                {
                    DB_Event.Row EventRow = DB_Event.GetRow(this.EventIdx);

                    // Ids derive from the event: event 12 with Index 3 gives reward info 100001203
                    // and reward 100000012. Index must stay within 0 to 99 or it spills into a
                    // neighbouring event's ids; Index 100 of event 12 equals Index 0 of event 13.
                    long RewardInfoIdx = 100000000 + EventRow.Idx * 100 + Index;
                    long RewardIdx = 100000000 + EventRow.Idx;

                    CT_RewardInfos.Row CT_RewardInfo = CT_RewardInfos.I[RewardInfoIdx];
                    // Reuses any existing row for that id, so calling again overwrites it instead
                    // of adding a second one.
                    if (CT_RewardInfo == null) CT_RewardInfo = new CT_RewardInfos.Row();

                    CT_RewardInfo.IDX = RewardInfoIdx;
                    CT_RewardInfo.RewardlID = RewardIdx;
                    CT_RewardInfo.OrderNum = Index;
                    CT_RewardInfo.Value = Count;
                    CT_RewardInfo.DurationTime = 0;
                    CT_RewardInfo.RewardType = DB_Data.GetRewardType(Type, Name);
                    CT_RewardInfo.RefID = DB_Data.GetDataID(Type, Name);

                    CT_RewardInfos.I.SetValue(CT_RewardInfo.IDX, CT_RewardInfo);

                    // Points the event at its reward group; the int cast holds for any event Idx
                    // up to 2,047,483,647.
                    EventRow.RewardID = (int)CT_RewardInfo.RewardlID;

                    // Achievement events also call SetAchievementInfoTable on their row in their
                    // own table; other types need nothing more.
                    switch(EventRow.Type)
                    {
                        case TYPE.DAILY_ACHIEVEMENT: DB_DailyAchievement.I[EventRow.Idx].SetAchievementInfoTable(DB_DailyAchievement.I); break;
                        case TYPE.SEASON_ACHIEVEMENT: DB_SeasonAchievement.I[EventRow.Idx].SetAchievementInfoTable(DB_SeasonAchievement.I); break;
                    }

                    return CT_RewardInfo;
                }

                [Serializable]
                public class Attributes : DB_Base.Row.Attributes
                {
                    public Attributes(string JsonString) : base(JsonString) { }
                    public Attributes(xJsonData JsonData) : base(JsonData) { }
                }
            }
        }
        #endregion
    }
}
