/*
 * Fetches the member state of the raid the player is currently in, taken from DB_Raid.InRaid at
 * DB_Raid.InRaidIdx, and merges the rows into that raid's Members table. CreateInstance aims the
 * request at DB_RaidServer's host and port, and SetParams then replaces that target with the host
 * stored on the current raid row. The listed failure codes clear DB_Raid.IsPlayRaid, which ends
 * the in-raid state that RM_InRaid set.
 */
using System;

namespace Dorvaria.Japan {
    [Mosframe.xUnityObjectTableRow(typeof(Row))]
    public class RM_GetRaidMemberState : RM_Base {
        public static RM_GetRaidMemberState I;

        [Serializable]
        public class Row : RO_RaidMember {
            public Row() {
            }
        }

        public RM_GetRaidMemberState() {

        }

        protected override void Awake() {
            base.Awake();
            if (I == null) {
                I = this;
            }
        }

        public RM_GetRaidMemberState CreateInstance() {
            var rm = (RM_GetRaidMemberState)CreateBaseInstance();
            // This default target is overwritten by SetParams.
            rm.Method.HostName = DB_RaidServer.I.Host + ":" + DB_RaidServer.I.Port;

            var info = new Mosframe.xRemoteMethod.OutObjectInfo {
                Object = rm.gameObject, Component = GetType().Name, Name = string.Empty
                , AutoKey = true, SubName = string.Empty, ClearList = false
            };
            rm.Method.OutObjectItems.Add(info);
            return rm;
        }

        public RM_GetRaidMemberState SetParams() {
            // DB_Raid.InRaid must be set and must hold a row at InRaidIdx, because the cast and
            // the field reads follow with no null check.
            var inraid = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];
            Method.HostName = inraid.Host + ":" + inraid.Port;
            Method.SetInParam("EventIdx", inraid.EventIdx, true);
            Method.SetInParam("RoomIdx", inraid.Idx, true);
            return this;
        }

        protected override bool OnResponseProcess(Mosframe.xRemoteMethod Method) {
            if (base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
                case 0: break; // 성공
                case 10001: // 서버점검중
                case 10010: // 파라메터오류
                case 10020: // 아이템오류
                case 10212: // INRAID_M_NOTFOUND : 상대방을 찾지 못했습니다.
                case 10222: // RAID_M_DELETED
                case 10601: // 유저 정보 찾기 실패
                    // Unlike the sibling requests, these codes also clear the play flag, including
                    // 10212.
                    DB_Raid.IsPlayRaid = false;
                    return true; 
                default: return false;
            }
            // If the in-raid list has been cleared, the response is accepted without mapping.
            if (DB_Raid.InRaid == null) return true;

            foreach (var i in this) {
                var row = (Row)i.Value;

                var raid = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];
                // A missing current raid stops the loop and returns false.
                if (raid == null) {
                    Error("레이드 찾기 실패 : " + DB_Raid.InRaidIdx);
                    return false;
                }

                // A member already present under this MID is passed as the mapping target, and an
                // unknown MID gets a new RO_RaidMember.
                if (raid.Members.ContainsKey(row.MID)) {
                    TableMapping(raid.Members, row, raid.Members[row.MID], (long)(row.MID));
                } else {
                    TableMapping(raid.Members, row, new RO_RaidMember(), (long)(row.MID));
                }
            }

            return true;
        }
    }
}
