/*
 * Requests reward rows for closed raids and adds each one to the Rewards table of the closed raid
 * row that DB_ClosedRaid.GetClosedRaidRow finds for its RaidIdx. RM_GetRaidMemberInfo builds and
 * sends this request after it maps the members of a closed raid.
 */
using System;

namespace Dorvaria.Japan {
    [Mosframe.xUnityObjectTableRow(typeof(Row))]
    public class RM_GetRaidRewardInfo : RM_Base {
        public static RM_GetRaidRewardInfo I;

        [Serializable]
        public class Row : RO_RaidReward {
            public Row() {
            }
        }

        public RM_GetRaidRewardInfo() {

        }

        protected override void Awake() {
            base.Awake();
            if (I == null) {
                I = this;
            }
        }

        public RM_GetRaidRewardInfo CreateInstance() {
            var rm = (RM_GetRaidRewardInfo)CreateBaseInstance();

            var info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = rm.gameObject, Component = GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjectItems.Add(info);
            return rm;
        }

        /// <summary>
        /// EventIdx is a single input that a later call replaces, while each RoomIdx is added as a
        /// new item at InItemIndex, so one request can cover several rooms.
        /// </summary>
        public RM_GetRaidRewardInfo SetParams(long EventIdx, long RaidIdx) {
            Method.SetInParam("EventIdx", EventIdx, true);
            Method.SetInItem(InItemIndex, "RoomIdx", RaidIdx); InItemIndex++;
            return this;
        }

        protected override bool OnResponseProcess(Mosframe.xRemoteMethod Method) {
            // A true result from the base handler skips the code check and the mapping.
            if (base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
                case 0: break; // 성공
                case 10001: return true; // 서버점검중
                case 10010: return true; // 파라메터오류
                case 10020: return true; // 아이템오류
                case 10222: return true; // RAID_M_DELETED
                case 10601: return true; // 유저 정보 찾기 실패
                default: return false;
            }

            foreach (var i in this) {
                var row = (Row)i.Value;

                // A RaidIdx with no closed raid row is logged and skipped, and the other rows are
                // still mapped.
                var raid = DB_ClosedRaid.GetClosedRaidRow((long)(row.RaidIdx));
                if (raid == null) {
                    Error("종료된 레이드를 찾을 수 없습니다. RaidIdx=" + row.RaidIdx);
                    continue;
                }

                // The key argument is 0 here, whereas the member requests pass the row's MID.
                TableMapping(raid.Rewards, row, new RO_RaidReward(), 0L);
            }

            return true;
        }
    }
}
