/*
 * Asks the server for the raid server details and maps the single result object directly onto
 * DB_RaidServer.I instead of onto this request. RM_GetRaidMemberState.CreateInstance reads
 * DB_RaidServer.I.Host and Port as its default target.
 */
using System;

namespace Dorvaria.Japan {
    [Mosframe.xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_GetRaidServer : RM_Base {
        public static RM_GetRaidServer I;

        public RM_GetRaidServer() {

        }

        protected override void Awake() {
            base.Awake();
            if (I == null) {
                I = this;
            }
        }

        public RM_GetRaidServer CreateInstance() {
            var rm = (RM_GetRaidServer)CreateBaseInstance();

            // The output goes to OutObjects as one object, not to OutObjectItems, so no row list
            // is built, and DB_RaidServer.I must exist before this call.
            var info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = DB_RaidServer.I.gameObject, Component = DB_RaidServer.I.GetType().Name, Name = string.Empty, KeyName = string.Empty, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjects.Add(info);
            return rm;
        }

        /// <summary>
        /// Takes no inputs and returns this so that calls can be chained.
        /// </summary>
        public RM_GetRaidServer SetParams() {
            return this;
        }

        protected override bool OnResponseProcess(Mosframe.xRemoteMethod Method) {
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

            // On success there is nothing further to map here.
            return true;
        }
    }
}
