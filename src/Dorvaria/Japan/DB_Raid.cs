/*
 * Describes raid rooms and their members, gathered from six tables split by social or outpost raid
 * and by created, opened or closed state. Row holds one room's server address, state and an
 * Attributes block with boss and owner details, and converts itself into RaidRoomData and
 * RaidMemberData. GetRaids merges all six tables by Idx, and GetRaidRoomData builds room data from
 * that merge. The current raid is tracked through the static InRaid table and InRaidIdx, which
 * GetCurrRaidRoomData and GetCurrRaidMemberData both read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    public class DB_Raid : DB_Base
    {
		public class RAID_STATE
		{
			public const int OPENED = 1;
			public const int CLOSED = 2;
			public const int CREATED = 3;
		}

        [Serializable]
        public new class Row : DB_Base.Row
        {
            [Serializable]
            public new class Attributes : ClientAttributes
            {
                /// <summary>
                /// EnemyID is linked to the RaidBossID column of CT_RaidBossInfos. Validate passes
                /// this whole block to ValidateObject with the code tables.
                /// </summary>
                [xTableLink(typeof(CT_RaidBossInfos), "RaidBossID")]
                public xXorInt EnemyID = 0;
                public xXorInt EnemyLevel = 0;
                public xXorInt EnemyCurHP = 0;
                public xXorInt EnemyMaxHP = 0;
                public string OwnerName = string.Empty;
                public xXorInt OwnerCard = 0;
                public xXorInt OwnerHolyID = 0;
                public xXorInt OwnerHouseID = 0;
                public xXorInt MemberMax = 0;
                public xXorInt MemberCur = 0;
                public xXorInt MixCard = 0;
                public xXorInt TWeight = 0;
                public xXorInt MWeight = 0;
                public xXorInt DWeight = 0;
                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
            }

            /// <summary>
            /// Binds to the InfoIdx field and is the key that GetRaidType uses to look up
            /// DB_RaidInfo.
            /// </summary>
            [xFieldName("InfoIdx")]
            public xXorLong EventIdx = 0;
            /// <summary>
            /// Binds to the MID field and becomes RaidGID in GetRaidRoomData.
            /// </summary>
            [xFieldName("MID")]
            public xXorLong RoomMID = 0;
            
            public string ServerName = string.Empty;
            public string Host = string.Empty;
            public xXorInt Port = 0;
            public xXorInt Level = 0;
            public xXorInt State = 0;
            public Attributes Attribute = new Attributes(string.Empty);
            public DateTime Created = DateTime.MinValue;
            public DateTime Modified = DateTime.MinValue;
            public DateTime _EndTime = DateTime.MinValue;
            public xIndexDictionary<long, RO_RaidMember> Members = new xIndexDictionary<long,RO_RaidMember>();

            /// <summary>
            /// Exposes _EndTime as milliseconds through xTime. The setter converts the value back
            /// to a DateTime in local time, and _EndTime itself is what GetRaidRoomData reports as
            /// RaidEnd.
            /// </summary>
            public xXorLong EndTime
            {
                get
                {
					return (xXorLong)xTime.DateTimeToMSeconds(_EndTime);
                }
                set
                {
					_EndTime = xTime.MSecondsToDateTime(value).ToLocalTime();
                }
            }

			/// <summary>
			/// Runs the base checks first, then opens error message 200 when the Attributes block
			/// fails validation against the code tables.
			/// </summary>
			public override void Validate(RM_Base rm)
			{
				base.Validate(rm);
				if (!ValidateObject(Attribute, TableManager.I.CodeTables))
					rm.OpenErrorMessage(200);
			}
			/// <summary>
			/// A raid info type of social gives Social, any other type string gives Outpost, and a
			/// missing DB_RaidInfo row gives None.
			/// </summary>
			public Table.Enumerations.RaidType GetRaidType()
			{
				DB_RaidInfo.Row raidinfo = DB_RaidInfo.I[EventIdx];
				if (raidinfo != null)
				{
					switch (raidinfo.RaidType)
					{
						case "social":
							return global::Table.Enumerations.RaidType.Social;
						default:
							break;
					}

					return global::Table.Enumerations.RaidType.Outpost;
				}

				return global::Table.Enumerations.RaidType.None;
			}
            public RaidRoomData GetRaidRoomData()
            {
                RaidRoomData rm = new RaidRoomData();
                rm.RaidIDX = Idx;
                rm.RaidGID = RoomMID.Value;
                rm.RaidID = EventIdx;
                rm.RaidType = GetRaidType();
                rm._OpenNN = Attribute.OwnerName;
                rm.HouseID = Attribute.OwnerHouseID;
                rm.BossID = Attribute.EnemyID;
                rm.BossLV = Attribute.EnemyLevel;
                rm.BossHP = Attribute.EnemyCurHP.Value;
                rm.PlayerCount = Attribute.MemberCur;
                rm.RaidStart = Created;
                rm.RaidEnd = _EndTime;
                // Only a MixCard value of exactly 1 enables mix cards; 0, 2 or any other value
                // disables them.
                rm.MixCardEnable = Attribute.MixCard == 1 ? true : false;
                rm.ServerRaidURL = Host;
                return rm;
            }

            /// <summary>
            /// Keyed by each member's MID, so if two members share an MID, only the later one is
            /// kept.
            /// </summary>
            public Dictionary<long, RaidMemberData> GetRaidMemberData()
            {
                Dictionary<long, RaidMemberData> rm = new Dictionary<long, RaidMemberData>();
                foreach (KeyValuePair<long, RO_RaidMember> member in Members)
                {
					rm[member.Value.MID] = member.Value.GetRaidMemberData();
                }
                return rm;
            }

            public class ClientAttributes : DB_Base.Row.Attributes
            {
                public string Message = string.Empty;
                public ClientAttributes(string JsonString) : base(JsonString) { }
                public ClientAttributes(xJsonData JsonData) : base(JsonData) { }
            }
        }
        
        public static DB_Raid Focus;
        /// <summary>
        /// InRaid and InRaidIdx together name the room the player is in, and both current-raid
        /// getters read them.
        /// </summary>
        public static DB_Raid InRaid;
        public static long InRaidIdx;
        public static bool IsPlayRaid = false;
        public const int PAGE_SIZE = 10;
        public int RaidState;
        public double ItemRequestTime = 0;
        public string RaidType = string.Empty;
        public int RaidCount;

        /// <summary>
        /// Tables are merged in created, opened, closed order, social before outpost, and
        /// rm[raid.Idx] overwrites. A room found in several tables keeps the row from the last one;
        /// for example, a closed outpost row replaces an opened one with the same Idx.
        /// </summary>
        public static Dictionary<long, DB_Raid.Row> GetRaids()
        {
			Dictionary<long, DB_Raid.Row> rm = new Dictionary<long, DB_Raid.Row>();
        
            foreach (KeyValuePair<long, object> pair in DB_CreatedSocialRaid.I)
            {
                DB_Raid.Row raid = (DB_Raid.Row)pair.Value;
                rm[raid.Idx] = raid;
            }
            
            foreach (KeyValuePair<long, object> pair in DB_CreatedOutpostRaid.I)
            {
                DB_Raid.Row raid = (DB_Raid.Row)pair.Value;
                rm[raid.Idx] = raid;
            }
            
            foreach (KeyValuePair<long, object> pair in DB_OpenedSocialRaid.I)
            {
                DB_Raid.Row raid = (DB_Raid.Row)pair.Value;
                rm[raid.Idx] = raid;
            }
            
            foreach (KeyValuePair<long, object> pair in DB_OpenedOutpostRaid.I)
            {
                DB_Raid.Row raid = (DB_Raid.Row)pair.Value;
                rm[raid.Idx] = raid;
            }

            foreach (KeyValuePair<long, object> pair in DB_ClosedSocialRaid.I)
            {
                DB_Raid.Row raid = (DB_Raid.Row)pair.Value;
                rm[raid.Idx] = raid;
            }
            
            foreach (KeyValuePair<long, object> pair in DB_ClosedOutpostRaid.I)
            {
                DB_Raid.Row raid = (DB_Raid.Row)pair.Value;
                rm[raid.Idx] = raid;
            }
            return rm;
        }

        public static Dictionary<long, RaidRoomData> GetRaidRoomData()
        {
            Dictionary<long, RaidRoomData> rm = new Dictionary<long, RaidRoomData>();
            foreach (var raid in GetRaids())
            {
                rm[raid.Value.Idx] = raid.Value.GetRaidRoomData();
            }
            return rm;
        }
        public static RaidRoomData GetCurrRaidRoomData()
        {
            // InRaid must be set before this is called. A null row for InRaidIdx yields null
            // rather than room data.
            Row row = (Row)InRaid[InRaidIdx];
            if (row == null)
                return null;
            return row.GetRaidRoomData();
        }
        public static Dictionary<long, RaidMemberData> GetCurrRaidMemberData()
        {
            // Same lookup as GetCurrRaidRoomData, returning the room's members keyed by MID
            // instead.
            Row row = (Row)InRaid[InRaidIdx];
            if (row == null)
                return null;
            return row.GetRaidMemberData();
        }
    }
}
