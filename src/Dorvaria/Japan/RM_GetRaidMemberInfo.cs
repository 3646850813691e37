/*
 * Fetches raid member rows from the server and files each one into the Members table of the raid
 * it belongs to. Which raid list is searched depends on the singleton DB that SetParams stored in
 * MappingTarget. CreateInstance builds the request, and its output items land on the new instance
 * keyed by MID. SetParams adds one RoomIdx item per call, so one request can cover several raids.
 * For the two closed-raid lists, the handler chains a RM_GetRaidRewardInfo request and holds back
 * the caller's callback until that request succeeds.
 */
using System;

namespace Dorvaria.Japan {
    [Mosframe.xUnityObjectTableRow(typeof(Row))]
    public class RM_GetRaidMemberInfo : RM_Base {
        /// <summary>
        /// Set by the first instance to run Awake; later instances leave it unchanged, so
        /// CreateInstance is called on this shared object.
        /// </summary>
        public static RM_GetRaidMemberInfo I;

        [Serializable]
        public class Row : RO_RaidMember {
            public Row() {
            }
        }

        public RM_GetRaidMemberInfo() {

        }

        protected override void Awake() {
            base.Awake();
            if (I == null) {
                I = this;
            }
        }

        /// <summary>
        /// Builds a request from the base instance and registers the new component as the target of
        /// the output item list, keyed on the MID field with AutoKey off.
        /// </summary>
        public RM_GetRaidMemberInfo CreateInstance() {
            var rm = (RM_GetRaidMemberInfo)CreateBaseInstance();

            var info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = rm.gameObject, Component = GetType().Name, Name = string.Empty, KeyName = "MID", AutoKey = false, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjectItems.Add(info);
            return rm;
        }

        /// <summary>
        /// EventIdx is set as a single input, while each call appends a RoomIdx item at InItemIndex
        /// and advances it; two calls with raids 5 and 9 yield items 0 and 1. MappingTarget is
        /// later compared against the raid-list singletons to decide where the rows go.
        /// </summary>
        public RM_GetRaidMemberInfo SetParams(DB_Base MappingTarget, long EventIdx, long RaidIdx) {
            this.MappingTarget = MappingTarget;
            Method.SetInParam("EventIdx", EventIdx, true);
            Method.SetInItem(InItemIndex, "RoomIdx", RaidIdx); InItemIndex++;
            return this;
        }

        protected override bool OnResponseProcess(Mosframe.xRemoteMethod Method) {
            // If the base handler returns true, processing ends before the result code is read.
            if (base.OnResponseProcess(Method)) return true;

            // The listed failure codes return true without mapping any rows; any other nonzero
            // code falls to default and returns false.
            switch (Method.ResultCode) {
                case 0: break; // 성공
                case 10001: return true; // 서버점검중
                case 10010: return true; // 파라메터오류
                case 10020: return true; // 아이템오류
                case 10222: return true; // RAID_M_DELETED
                case 10601: return true; // 유저 정보 찾기 실패
                default: return false;
            }

            if (MappingTarget == DB_CreatedSocialRaid.I) {
                foreach (var i in this) {
                    var row = (Row)i.Value;
                    // Rows with an EnterCount of zero are skipped, so they never reach the raid's
                    // member table.
                    if (row.EnterCount == 0) continue;

                    // A RaidIdx that is missing from the list is logged and skipped, and the
                    // remaining rows are still mapped.
                    var raid = DB_CreatedSocialRaid.I[row.RaidIdx];
                    if (raid == null) {
                        Error("레이드를 찾을 수 없다.  RaidIdx=" + row.RaidIdx);
                        continue;
                    }

                    // The row is mapped into the raid's Members table under its MID, with a fresh
                    // RO_RaidMember as the target object.
                    TableMapping(raid.Members, row, new RO_RaidMember(), (long)(row.MID));
                }
            } else if (MappingTarget == DB_CreatedOutpostRaid.I) {
                foreach (var i in this) {
                    var row = (Row)i.Value;
                    if (row.EnterCount == 0) continue;

                    var raid = DB_CreatedOutpostRaid.I[row.RaidIdx];
                    if (raid == null) {
                        Error("레이드를 찾을 수 없다.  RaidIdx=" + row.RaidIdx);
                        continue;
                    }

                    TableMapping(raid.Members, row, new RO_RaidMember(), (long)(row.MID));
                }
            } else if (MappingTarget == DB_OpenedSocialRaid.I) {
                foreach (var i in this) {
                    var row = (Row)i.Value;
                    if (row.EnterCount == 0) continue;

                    var raid = DB_OpenedSocialRaid.I[row.RaidIdx];
                    if (raid == null) {
                        Error("레이드를 찾을 수 없다.  RaidIdx=" + row.RaidIdx);
                        continue;
                    }

                    TableMapping(raid.Members, row, new RO_RaidMember(), (long)(row.MID));
                }
            } else if (MappingTarget == DB_OpenedOutpostRaid.I) {
                foreach (var i in this) {
                    var row = (Row)i.Value;
                    if (row.EnterCount == 0) continue;

                    var raid = DB_OpenedOutpostRaid.I[row.RaidIdx];
                    if (raid == null) {
                        Error("레이드를 찾을 수 없다.  RaidIdx=" + row.RaidIdx);
                        continue;
                    }

                    TableMapping(raid.Members, row, new RO_RaidMember(), (long)(row.MID));
                }
            } else if (MappingTarget == DB_ClosedSocialRaid.I) {
                // The reward request is built before the loop, and each mapped row overwrites
                // eventIdx and raidIdx, so one room from the last mapped row is sent; with rows
                // for raids 3 then 4, only raid 4 is requested. If no row is mapped, both values
                // stay 0 and are sent as 0.
                RM_GetRaidRewardInfo rm = RM_GetRaidRewardInfo.I.CreateInstance();
                long eventIdx = 0;
                long raidIdx = 0;
                foreach (var i in this) {
                    var row = (Row)i.Value;
                    if (row.EnterCount == 0) continue;

                    var raid = DB_ClosedSocialRaid.I[row.RaidIdx];
                    if (raid == null) {
                        Error("레이드를 찾을 수 없다.  RaidIdx=" + row.RaidIdx);
                        continue;
                    }

                    TableMapping(raid.Members, row, new RO_RaidMember(), (long)(row.MID));

                    eventIdx = row.EventIdx;
                    raidIdx = row.RaidIdx;
                }
                rm.SetParams(eventIdx, raidIdx);
                // The caller's callback is taken off the method and cleared, so it runs when the
                // reward request succeeds instead of on this response, and it receives this member
                // request.
                Action<RM_Base> OnAction = Method.OnRecvActionParam as Action<RM_Base>;
                Method.OnRecvActionParam = null;
                rm.RequestSuccess((RM_Base rm2) => {
                    if (OnAction != null) OnAction(this);
                }, true, 0);
            } else if (MappingTarget == DB_ClosedOutpostRaid.I) {
                RM_GetRaidRewardInfo rm = RM_GetRaidRewardInfo.I.CreateInstance();
                foreach (var i in this) {
                    var row = (Row)i.Value;
                    if (row.EnterCount == 0) continue;

                    var raid = DB_ClosedOutpostRaid.I[row.RaidIdx];
                    if (raid == null) {
                        Error("레이드를 찾을 수 없다.  RaidIdx=" + row.RaidIdx);
                        continue;
                    }

                    TableMapping(raid.Members, row, new RO_RaidMember(), (long)(row.MID));
                    // Here SetParams runs for each mapped row and adds one RoomIdx item per row,
                    // so every closed outpost raid in the response is covered by the single reward
                    // request.
                    rm.SetParams(row.EventIdx, row.RaidIdx);
                }
                Action<RM_Base> OnAction = Method.OnRecvActionParam as Action<RM_Base>;
                Method.OnRecvActionParam = null;
                rm.RequestSuccess((RM_Base rm2) => {
                    if (OnAction != null) OnAction(this);
                }, true, 0);
            }

            // Returns true even when MappingTarget matches none of the six lists and nothing is
            // mapped.
            return true;
        }

    }
}
