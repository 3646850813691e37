/*
 * Holds the base table for the four message kinds (notice, reward, user, friend) and static
 * helpers that route an Idx or type string to the matching table. LoadCache loads the current
 * account's rows, raises LastUpdateTime to the newest creation time, then removes rows older than
 * RETENTION_PERIOD. GetTable(long) is the shared lookup behind GetRow and RemoveRow and checks the
 * tables in a fixed order. GetLastUpdateTime takes the latest of the four tables' LastUpdateTime
 * values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    public class DB_Message : DB_Base
    {
        /// <summary>
        /// Maximum age that LoadCache keeps. It is compared with xTime.Now() minus
        /// DateTimeToSeconds of a row's creation time.
        /// </summary>
        public const int RETENTION_PERIOD = 5184000;
        public static bool IsLoad = false;
        
        [Serializable]
        public new class Row : DB_Base.Row
        {
            [Serializable]
            public new class ItemInfo : DB_Base.Row
            {
                [xFieldName("MsgIdx")]
                public long Idx;
                /// <summary>
                /// Binds to the source field spelled Operration, exactly as written.
                /// </summary>
                [xFieldName("Operration")]
                public xXorInt Operation = 0;
                public string Type = string.Empty;
                public string Name = string.Empty;
                public xXorInt Count = 0;
                [Serializable]
                public new class Attributes : DB_Base.Row.Attributes
                {
                    public Attributes(string JsonString) : base(JsonString){ } 
                    public Attributes(xJsonData JsonData) : base(JsonData) { }
                }
                public Attributes Attribute = new Attributes(string.Empty);
            }
            public string Type = string.Empty;
            public xXorLong FromMID = 0;
            public string Content = string.Empty;
            /// <summary>
            /// New rows start unread, and GetUnreadMessages returns the rows still at READ.UNREAD.
            /// </summary>
            public READ Read = READ.UNREAD;
            public xXorInt Reward = 0;
            public DB_Base.Row.Attributes Attribute = new DB_Base.Row.Attributes(string.Empty);
            /// <summary>
            /// Stays DateTime.MinValue when no creation time was loaded. LoadCache skips such rows
            /// when ageing out messages, so they are never removed there.
            /// </summary>
            public DateTime _Created = DateTime.MinValue;
            public List<ItemInfo> ItemInfos = new List<ItemInfo>();
        }

        public class TYPE
        {
            public const string NOTICE = "notice";
            public const string REWARD = "reward";
            public const string USER = "user";
            public const string FRIEND = "friend";
        }

        public void LoadCache()
        {
            base.LoadCache(DB_Account.I.MID);

			// Last Update Time Check
            int UID = this.Count;

            var Enumerator = GetEnumerator();
            while (Enumerator.MoveNext())
            {
                var rows = Enumerator.Current;
                DB_Message.Row row = (DB_Message.Row)rows.Value;

                // LastUpdateTime only ever rises here, so it keeps any later value it already
                // held. It is computed before expired rows are removed, so their creation times
                // still count.
                if (row._Created > LastUpdateTime) LastUpdateTime = row._Created;
            }

            int CCL = this.Count;
            double unixTime = xTime.Now();

            List<long> deleteIds = new List<long>();

            // Keys are gathered first and removed after the loop, so the table is not changed
            // while it is being enumerated.
            var msgEnumerator = GetEnumerator();
            while (msgEnumerator.MoveNext())
            {
                var rows = msgEnumerator.Current;
                DB_Message.Row row = (DB_Message.Row)rows.Value;

                // Invalid Check ( Insert JSON Invalid )
                if (row._Created == DateTime.MinValue)
                {
                    continue;
                }

                // Calc Time
                double total = unixTime - xTime.DateTimeToSeconds(row._Created);

                // Old Data Clear
                if (total >= RETENTION_PERIOD)
                {
                    deleteIds.Add(msgEnumerator.Current.Key);
                }
            }

            foreach (long value in deleteIds)
            {
                // Remove Data
                Remove(value);
            }

            Log(xUnityTag.FontColor(string.Format("Count =============================>{0}=>{1}=>{2} ", UID, CCL, Count), "#ffffffff"));
        }

        /// <summary>
        /// Any string other than the four TYPE constants returns null.
        /// </summary>
        public static DB_Message GetTable(string Type)
        {
            switch (Type)
            {
                case DB_Message.TYPE.NOTICE:
                    return DB_Notice.I;

                case DB_Message.TYPE.REWARD:
                    return DB_RewardMail.I;

                case DB_Message.TYPE.USER:
                    return DB_UserMail.I;
                    
                case DB_Message.TYPE.FRIEND:
                    return DB_FriendMessage.I;
            }
            return null;
        }

		/// <summary>
		/// Checks the friend, notice, reward and user tables in that order and returns the first
		/// one holding Idx. An Idx present in two tables therefore resolves to the earlier one, and
		/// the result is null when no table has it.
		/// </summary>
		public static DB_Message GetTable(long Idx)
		{
			if (DB_FriendMessage.I.ContainsKey(Idx))
				return DB_FriendMessage.I;

			if (DB_Notice.I.ContainsKey(Idx))
				return DB_Notice.I;

			if (DB_RewardMail.I.ContainsKey(Idx))
				return DB_RewardMail.I;

			if (DB_UserMail.I.ContainsKey(Idx))
				return DB_UserMail.I;

			return null;
		}

		/// <summary>
		/// Returns null when no table holds Idx.
		/// </summary>
		public static DB_Message.Row GetRow(long Idx)
		{
			DB_Message table = GetTable(Idx);

			if (table == null)
				return null;

			return (DB_Message.Row)table.GetValue(Idx);
		}

		/// <summary>
		/// Does nothing when no table holds Idx.
		/// </summary>
		public static void RemoveRow(long Idx)
		{
			DB_Message table = GetTable(Idx);

			if (table == null)
				return;

			table.Remove(Idx);
		}

		/// <summary>
		/// Starts at DateTime.MinValue and raises the result to each table's value in turn, giving
		/// the latest of the four. If all four are MinValue, the result is MinValue.
		/// </summary>
		public static  DateTime GetLastUpdateTime()
		{
			DateTime rm = DateTime.MinValue;

			if (rm < DB_Notice.I.LastUpdateTime)
				rm = DB_Notice.I.LastUpdateTime;

			if (rm < DB_RewardMail.I.LastUpdateTime)
				rm = DB_RewardMail.I.LastUpdateTime;

			if (rm < DB_UserMail.I.LastUpdateTime)
				rm = DB_UserMail.I.LastUpdateTime;
            
			if (rm < DB_FriendMessage.I.LastUpdateTime)
				rm = DB_FriendMessage.I.LastUpdateTime;
			return rm;
		}

		public List<DB_Message.Row> GetUnreadMessages()
		{
			List<DB_Message.Row> rm = new List<DB_Message.Row>();

			foreach (KeyValuePair<long, object> pair in this)
			{
				Row tmp = (Row)pair.Value;
				if (tmp.Read == READ.UNREAD)
				{
					rm.Add(tmp);
				}
			}
			return rm;
		}
        /// <summary>
        /// UNREAD is 1 and READ is 0, and rows default to UNREAD.
        /// </summary>
        public enum READ
        {
            READ = 0,
            UNREAD = 1
        }
    }
}
