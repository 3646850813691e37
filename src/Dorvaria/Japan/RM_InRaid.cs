/*
 * Joins an opened social or outpost raid room, then refreshes that opened list, records the room
 * as the current raid and fetches its member state before the caller's callback runs. SetParams
 * reads the room's host from the opened list and sends the player's name, leader portrait, holy ID
 * and house. DB_Raid.InRaid, InRaidIdx and IsPlayRaid are the state it shares with
 * RM_GetRaidMemberState.
 */
using System;
using Mosframe;

namespace Dorvaria.Japan {
    [Mosframe.xUnityObjectTableRow(typeof(Row))]
    public class RM_InRaid : RM_Data {
        public static RM_InRaid I;

        [Serializable]
        public class Row : RM_Data.Row {
            public Row() {
            }
        }

        /// <summary>
        /// Filled from the response through the OutObjects entry named RoomIdx, and later used to
        /// search the refreshed list.
        /// </summary>
        [xFieldName("RoomIdx")]
        public long RaidIdx;
        /// <summary>
        /// Stored by SetParams and read in the response handler to pick the list; any value other
        /// than "social" selects the outpost list.
        /// </summary>
        public string RaidType = string.Empty;

        public RM_InRaid() {

        }

        protected override void Awake() {
            base.Awake();
            if (I == null) {
                I = this;
            }
        }

        public RM_InRaid CreateInstance() {
            var rm = (RM_InRaid)CreateBaseInstance();

            // Two outputs are registered: the single field RoomIdx on this component, and the
            // auto-keyed item list.
            var info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = rm.gameObject, Component = GetType().Name, Name = "RoomIdx", KeyName = string.Empty, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjects.Add(info);
            info = new Mosframe.xRemoteMethod.OutObjectInfo { Object = rm.gameObject, Component = GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = false };
            rm.Method.OutObjectItems.Add(info);
            return rm;
        }

        public RM_InRaid SetParams(string RaidType, long RaidIdx, int[] MixCardIDs) {
            // The leader card of battle deck 0 supplies PortraitID, and it is read before the room
            // lookup.
            var deck = RO_Deck.GetBattle(0);
            var card = DB_Character.O.Cards[deck.Attribute.Leader];
            DB_Raid.Row raid = null;
            if (RaidType == "social") {
                raid = DB_OpenedSocialRaid.I[RaidIdx];
            } else {
                raid = DB_OpenedOutpostRaid.I[RaidIdx];
            }
            if (raid == null) {
                Log("row == null");
                // Returns null when the room is not in the opened list, so callers that chain on
                // the result need a null check.
                return null;
            }
            this.RaidType = RaidType;

            // The request goes to the room's own host and port.
            Method.HostName = raid.Host + ":" + raid.Port;
            Method.SetInParam("EventIdx", raid.EventIdx, true);
            Method.SetInParam("RoomIdx", raid.Idx, true);
            Method.SetInParam("Name", DB_User.I[DB_Account.I.MID].NickName, true);
            Method.SetInParam("PortraitID", card.CardID, true);
            Method.SetInParam("HolyID", RO_Deck.GetLeader(0).GetHolyID(), true);
            Method.SetInParam("HouseID", DB_Character.O.House.Value, true);

            // Each mix card id becomes its own item, and an empty array adds none.
            foreach (var cardId in MixCardIDs) {
                Method.SetInItem(InItemIndex, "MixCardID", cardId);
                InItemIndex ++;
            }
            return this;
        }

        protected override bool OnResponseProcess(Mosframe.xRemoteMethod Method) {
            if (base.OnResponseProcess(Method)) return true;
            switch (Method.ResultCode) {
                case 0: break; // 성공
                case 10211: return true; // LIST_FULL: 같은 이벤트에서 최대 참가수(5)를 넘었습니다.
                case 10212: return true; // INRAID_M_NOTFOUND : 상대방을 찾지 못했습니다.
                case 10216: return true; // INRAID_PLAYING : 시합이 시작되었습니다
                case 10221: return true; // 이벤트 자체가 없는 경우..
                case 10222: return true; // RAID_M_DELETED: 대기중기에서 누가 나가 그 방이 없어짐.
                case 10001: return true; // 서버점검중
                case 10010: return true; // 파라메터오류
                case 10020: return true; // 아이템오류
                case 10601: return true; // 유저 정보 찾기 실패
                default: return false;
            }
            foreach (var i in this) {
                var row = (Row)i.Value;
                // Each returned row is mapped under the player's account MID.
                DataMapping(DB_Account.I.MID, row);
            }

            // The callback is detached so that it runs only after the chained requests finish.
            Action<RM_Base> OnAction = Method.OnRecvActionParam as Action<RM_Base>;
            Method.OnRecvActionParam = null;
            // Reloads the opened list of this raid type through RM_GetRaid, and the joined room
            // must appear in that list for the join to be recorded.
            RM_GetRaid.I.CreateInstance().SetParams(1, RaidType, 0, 10, 0).RequestSuccess((RM_Base rm) => {
                DB_Raid raids = null;
                if (RaidType == "social") {
                    raids = DB_OpenedSocialRaid.I;
                } else {
                    raids = DB_OpenedOutpostRaid.I;
                }
                object o;
                // RaidIdx is the field filled from the response, because SetParams does not store
                // its argument.
                if (raids.TryGetValue(RaidIdx, out o)) {
                    DB_Raid.InRaid = raids;
                    DB_Raid.InRaidIdx = RaidIdx;
                    DB_Raid.IsPlayRaid = true;
                    // The room goes with the in-raid flag: RaidUpdater's sync reads it from the next frame on.
                    global::SSL.Battle.RaidStaticData.SetRaidDate((DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx]);
                    // The member-state request reads the InRaid and InRaidIdx values set just
                    // above, so those assignments must come first.
                    RM_GetRaidMemberState.I.CreateInstance().SetParams().Request(rm2 => {
                        if (OnAction != null) OnAction(this);
                    }, true, 0);
                } else {
                    // When the room is gone from the refreshed list, the in-raid state is cleared.
                    DB_Raid.InRaid = null;
                    DB_Raid.InRaidIdx = 0;
                    DB_Raid.IsPlayRaid = false;
                    // The result code is rewritten so that the callback sees a not-found failure
                    // even though the join itself succeeded.
                    Method.ResultCode = 10212; // INRAID_M_NOTFOUND : 상대방을 찾지 못했습니다.
                    if (OnAction != null) OnAction(this);
                }
            }, true, 0);

            // Returns true at once, and the outcome reaches the caller through the callback.
            return true;
        }
    }
}
