/*
 * Fetches the level, state, attributes and remaining time of raid rooms. Each returned row is
 * mapped onto the matching row of whatever DB_Raid list the caller stored in MappingTarget. Row
 * renames server fields, so InfoIdx becomes EventIdx and MID becomes RoomMID. Nothing in this
 * class sets MappingTarget, and when it is null the response is accepted with nothing mapped.
 */
using System;
using Mosframe;

namespace Dorvaria.Japan {
    [Mosframe.xUnityObjectTableRow(typeof(Row))]
    public class RM_GetRaidState : RM_Base {
        public static RM_GetRaidState I;

        [Serializable]
        public class Row : DB_Base.Row {
            /// <summary>
            /// xFieldName binds the server field InfoIdx to this member.
            /// </summary>
            [xFieldName("InfoIdx")]
            public xXorLong EventIdx         = 0; // 이벤트 인덱스. 이벤트+서버 멀티 구분용.
            [xFieldName("MID")]
            public xXorLong RoomMID          = 0;
            public xXorInt  Level            = 0;
            public xXorInt  State            = 0;
            /// <summary>
            /// Parsed from JSON through DB_Raid.Row.Attributes and starts from an empty string.
            /// </summary>
            public Attributes Attribute      = new Attributes(string.Empty);
            public xXorLong EndTime          = 0; // 남은경기시간.

            [Serializable]
            public class Attributes : DB_Raid.Row.Attributes {
                public Attributes(string JsonString) : base(JsonString) {
                }
                public Attributes(xJsonData JsonData) : base(JsonData) {
                }
            }
        }

        public RM_GetRaidState() {

        }

        protected override void Awake() {
            base.Awake();
            if (I == null) {
                I = this;
            }
        }

        public RM_GetRaidState CreateInstance() {
            var rm = (RM_GetRaidState)CreateBaseInstance();

            var info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = rm.gameObject, Component = GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjectItems.Add(info);
            return rm;
        }

        /// <summary>
        /// Both EventIdx and RoomIdx go into the same item before the index advances, so each call
        /// describes one room; two calls give items 0 and 1.
        /// </summary>
        public RM_GetRaidState SetParams(long EventIdx, long RoomMID) {
            Method.SetInItem(InItemIndex, "EventIdx", EventIdx);
            Method.SetInItem(InItemIndex, "RoomIdx", RoomMID);
            InItemIndex++;
            return this;
        }

        protected override bool OnResponseProcess(Mosframe.xRemoteMethod Method) {
            if (base.OnResponseProcess(Method)) return true;

            // 10222 is not listed here, so a deleted room falls to default and returns false.
            switch (Method.ResultCode) {
                case 0: break; // 성공
                case 10001: return true; // 서버점검중
                case 10010: return true; // 파라메터오류
                case 10020: return true; // 아이템오류
                case 10601: return true; // 유저 정보 찾기 실패
                default: return false;
            }
            foreach (var i in this) {
                var row = (Row)i.Value;
                if (MappingTarget != null) {
                    // The target row is looked up by the response row's Idx, and rows with no
                    // match are skipped.
                    var raid = (DB_Raid.Row)MappingTarget[row.Idx];
                    if (raid != null)
                        TableMapping(MappingTarget, row, raid, 0L);
                }
            }

            return true;
        }
    }
}
