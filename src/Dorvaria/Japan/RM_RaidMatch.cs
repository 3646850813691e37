/*
 * Asks the server to match the player into a raid for an event, sending the event index and the
 * player's house. The response fills ResultType through a named output and fills row items with
 * the room's host, port, server name, level and end time. The handler only filters result codes
 * and does nothing further with the data.
 */
using System;
using Mosframe;

namespace Dorvaria.Japan {
    [Mosframe.xUnityObjectTableRow(typeof(Row))]
    public class RM_RaidMatch : RM_Data {
        public static RM_RaidMatch I;

        [Serializable]
        public class Row : RM_Data.Row {
            /// <summary>
            /// These row fields receive the matched room's connection details and timing.
            /// </summary>
            public int Port;
            public int Level;
            public long EndTime; // 종료시간
            public string ServerName = string.Empty;
            public string Host = string.Empty;
        }

        /// <summary>
        /// Named constants for the values 1 and 2.
        /// </summary>
        public class TYPE {
            public const int NEW = 1;
            public const int JOIN = 2;
        }

        /// <summary>
        /// Filled from the response field ResultType, and 0 until a response arrives.
        /// </summary>
        public int ResultType = 0;

        public RM_RaidMatch() {

        }

        protected override void Awake() {
            base.Awake();
            if (I == null) {
                I = this;
            }
        }

        public RM_RaidMatch CreateInstance() {
            var rm = (RM_RaidMatch)CreateBaseInstance();

            // ResultType is bound as a named single field on this component, separate from the row
            // list.
            var info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = rm.gameObject, Component = GetType().Name, Name = "ResultType", KeyName = string.Empty, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjects.Add(info);
            info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = rm.gameObject, Component = GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjectItems.Add(info);
            return rm;
        }

        /// <summary>
        /// The house value comes from DB_Character.O, so character data must be loaded before this
        /// call.
        /// </summary>
        public RM_RaidMatch SetParams(long eventIdx) {
            Method.SetInParam("EventIdx", eventIdx, true);
            Method.SetInParam("HouseID", DB_Character.O.House.Value, true);
            return this;
        }

        protected override bool OnResponseProcess(Mosframe.xRemoteMethod Method) {
            // A true result from the base handler ends processing early.
            if (base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode) {
                case 0: break; // 성공
                // 10221 and 10222 are treated as handled failures, like the other listed codes.
                case 10221: return true; // 종료된 이벤트에 들어가려했거나, 해동 이벤트가 없음. // NOEVENT : 유효기간이 지난 이벤트 입니다.
                case 10222: return true; // Event가 없음. // RAID_M_DELETED: 대기중기에서 누가 나가 그 방이 없어짐.
                case 10001: return true; // 서버점검중
                case 10010: return true; // 파라메터오류
                case 10020: return true; // 아이템오류
                case 10601: return true; // 유저 정보 찾기 실패
                // Any unlisted nonzero code returns false.
                default: return false;
            }
            // On success, nothing further is done here.
            return true;
        }

    }
}
