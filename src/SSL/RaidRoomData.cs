/*
 * Holds raid state for the battle code. RaidRoomDataWrapper carries one raid room's fixed details
 * plus a few mutable values. RaidStaticData keeps the current raid in static fields, which
 * SetRaidDate fills and the getters read. BuffMsg pairs a buff message with an icon name. Because
 * RaidStaticData is static, every caller shares one current raid until SetRaidDate replaces it.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Dorvaria;
using Dorvaria.Japan;

namespace SSL
{
    namespace Battle
    {

        /// <summary>
        /// The readonly fields can only be set in the constructor; afterwards, the two flags can
        /// change only through their setters.
        /// </summary>
        public class RaidRoomDataWrapper
        {
            /// <summary>
            /// Leaves every field at its default: zeros, null strings and default DateTime values.
            /// </summary>
            public RaidRoomDataWrapper() { }

            public RaidRoomDataWrapper(int raidGid, int raidId, int raidType, string owner,
                                        int house, int bossId, int bossLv, int bossCurHp,
                                        int memCount, DateTime start, DateTime end, string url)
            {
                this.RaidGID = raidGid;
                this.RaidID = raidId;
                this.RaidType = raidType;
                this._OpenNN = owner;
                this.HouseID = house;
                this.BossID = bossId;
                this.BossLV = bossLv;
                this.BossHP = bossCurHp;
                this.RaidStart = start;
                this.RaidEnd = end;

                this.PlayerCount = memCount;
                // Both flags always start false, whatever the constructor arguments are.
                this.IsSkillGuard = false;
                this.IsSeasonStrike = false;
                this.ServerRaidURL = url;
            }

            public readonly int RaidGID;
            public readonly int RaidID;
            public readonly int RaidType;
            public readonly string _OpenNN;
            public readonly int HouseID;
            public readonly int BossID;
            public readonly int BossLV;
            public readonly int BossHP;
            public readonly DateTime RaidStart;
            public readonly DateTime RaidEnd;
            public readonly string ServerRaidURL;


            /// <summary>
            /// PlayerCount has no public setter, so it keeps the member count passed to the
            /// constructor.
            /// </summary>
            public int PlayerCount { get; private set; }

            public bool IsSkillGuard { get; private set; }
            public bool IsSeasonStrike { get; private set; }

            public void SetSkillGuard(bool isActivated)
            {
                IsSkillGuard = isActivated;
            }

            public void SetSeasonStrike(bool isActivated)
            {
                IsSeasonStrike = isActivated;
            }
        }

        // レイド共有データ
        public class RaidStaticData
        {
            /// <summary>
            /// レイドルーム識別子
            /// </summary>
            public static long RoomMID;
            /// <summary>
            /// レイドイベント
            /// </summary>
            public static long EventIdx;
            /// <summary>
            /// レイドデータ
            /// </summary>
            public static DB_Raid.Row CurRaidData;

            public static DB_RaidInfo.Row CurRaidInfoData;

            /// <summary>
            /// RaidReady-->RaidMsg 初めて遷移
            /// </summary>
            public static bool IsFristContect;


            public static bool IsRaidEnd;
            

            /// <summary>
            /// Returns null when no raid is set.
            /// </summary>
            public static RaidRoomData GetRaidRoomData()
            {
                if( CurRaidData == null )
                {
                    return null;
                }

                return CurRaidData.GetRaidRoomData();
            }

            /// <summary>
            /// Returns 0 when no raid is set, rather than the static RoomMID field.
            /// </summary>
            public static long GetCurRoomMID()
            {
                return CurRaidData != null ? CurRaidData.RoomMID.Value : 0;
            }

            /// <summary>
            /// Always returns a new list, which is empty when no raid is set; null member entries
            /// are left out.
            /// </summary>
            public static List<RO_RaidMember> GetMemberList()
            {
                List<RO_RaidMember> ret = new List<RO_RaidMember>();

                if( CurRaidData == null )
                {
                    return ret;
                }

                foreach( var kv in CurRaidData.Members )
                {
                    if( kv.Value != null )
                    {
                        ret.Add( kv.Value );
                    }
                }

                return ret;
            }

            /// <summary>
            /// A null row is ignored, and every previous value is kept.
            /// </summary>
            public static void SetRaidDate(DB_Raid.Row data, bool isFristContect = false)
            {
                if (data == null)
                {
                    return;
                }

                CurRaidData = data;
                RoomMID = data.RoomMID;
                EventIdx = data.EventIdx;
                // The info row is looked up by the event index, keeping CurRaidInfoData tied to
                // the same event.
                CurRaidInfoData = DB_RaidInfo.I[data.EventIdx];

                IsFristContect = isFristContect;

                // Setting a raid clears the end flag, so a new raid never starts out already
                // ended.
                IsRaidEnd = false;
            }
        }

        public struct BuffMsg
        {
            public string Msg;
            public string IconName;

            public BuffMsg(string msg,string iconName)
            {
                Msg = msg;
                IconName = iconName;
            }

        }
    }

}
