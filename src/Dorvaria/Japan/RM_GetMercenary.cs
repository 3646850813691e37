/*
 * Fetches mercenary rows and splits them between friend entries and the local mercenary list. Each
 * row's MID is first looked up in DB_Friend.I, where only MercenaryTime is copied. Otherwise, if
 * CT_AssistInfos.I has that MID, the matching mercenary in DB_Character.O.Mercenary is updated or
 * created from CT_AssistInfos.I and CT_CardInfos.I data. If no row matched CT_AssistInfos.I, each
 * assist entry still missing from DB_Character.O.Mercenary is added with MercenaryTime set to
 * DateTime.MinValue. Rows found in neither place are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_GetMercenary : RM_Base {
        public static RM_GetMercenary I;
        
        public RM_GetMercenary() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_GetMercenary CreateInstance() {
            RM_GetMercenary Instance = (RM_GetMercenary)CreateBaseInstance();
            xRemoteMethod.OutObjectInfo MethodInfo = new xRemoteMethod.OutObjectInfo();
            MethodInfo.Object = Instance.gameObject;
            MethodInfo.Component = Instance.GetType().Name;
            MethodInfo.Name = "";
            MethodInfo.AutoKey = true;
            MethodInfo.SubName = "";
            MethodInfo.ClearList = false;
            Instance.Method.OutObjectItems.Add(MethodInfo);
            return Instance;
        }

        public RM_GetMercenary SetParams()
        {
            return this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if (base.OnResponseProcess(Method) == true) return true;

            switch (Method.ResultCode) {
                case (int)ErrorCode.SUCCESS:
                // DB_NOT_EXISTS falls through together with SUCCESS, so that result still reaches
                // the row loop and the fallback below.
                case (int)ErrorCode.DB_NOT_EXISTS:
                    break;

                case (int)ErrorCode.CONNECTION_INVALID:
                case (int)ErrorCode.AUTH_FAIL:
                case (int)ErrorCode.VERIFY_ERROR:
                    return true;

                default:
                    return false;
            }

            // Counts rows that matched CT_AssistInfos.I but not a friend; rows copied onto friends
            // do not add to it.
            int SerchedFriendMercenaryAmount = 0;

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

                // The friend lookup comes first, so an MID that is both a friend and in
                // CT_AssistInfos.I only updates the friend and never touches
                // DB_Character.O.Mercenary.
                DB_BaseFriend.Row Friend = DB_Friend.I.Find<DB_BaseFriend.Row>("MID", CurrRow.MID);
                if (Friend != null) Friend.MercenaryTime = CurrRow.MercenaryTime; // 보유용병.
                else if (CT_AssistInfos.I.ContainsKey(CurrRow.MID) == true)
                {
                    SerchedFriendMercenaryAmount += 1;

                    if(DB_Character.O.Mercenary.ContainsKey(CurrRow.MID) == true)
                    { // 기존 용병리스트에 있으면 업데이트한다.
                        RO_Mercenary Mercenary = DB_Character.O.Mercenary[CurrRow.MID];

                        Mercenary.MID = CurrRow.MID;
                        // The name comes from the card table entry for the assist's CardID, and
                        // both Level and LLevel take the assist's Lv.
                        Mercenary.NickName = CT_CardInfos.I[CT_AssistInfos.I[CurrRow.MID].CardID].Name;
                        Mercenary.MercenaryTime = CurrRow.MercenaryTime;
                        Mercenary.Attribute.Level = CT_AssistInfos.I[CurrRow.MID].Lv;
                        Mercenary.Attribute.CardID = CT_AssistInfos.I[CurrRow.MID].CardID;
                        Mercenary.Attribute.LLevel = CT_AssistInfos.I[CurrRow.MID].Lv;
                        Mercenary.Attribute.LRank = CT_AssistInfos.I[CurrRow.MID].Rank;
                    }
                    else
                    {   // 기존 용병리스트에 없으면 넣어준다.
                        // Fields are filled the same way as in the update branch, but the new
                        // object is then added under the row's MID.
                        RO_Mercenary Mercenary = new RO_Mercenary();

                        Mercenary.MID = CurrRow.MID;
                        Mercenary.NickName = CT_CardInfos.I[CT_AssistInfos.I[CurrRow.MID].CardID].Name;
                        Mercenary.MercenaryTime = CurrRow.MercenaryTime;
                        Mercenary.Attribute.Level = CT_AssistInfos.I[CurrRow.MID].Lv;
                        Mercenary.Attribute.CardID = CT_AssistInfos.I[CurrRow.MID].CardID;
                        Mercenary.Attribute.LLevel = CT_AssistInfos.I[CurrRow.MID].Lv;
                        Mercenary.Attribute.LRank = CT_AssistInfos.I[CurrRow.MID].Rank;

                        DB_Character.O.Mercenary.Add(CurrRow.MID, Mercenary);
                    }
                }
            }


            // 서버에서 친구서치된 용병리스트가 없다면(친구서치 후 기본친구 디비테이블이 등록되지 않은 경우)
            if(SerchedFriendMercenaryAmount == 0)
            {
                // Example: if the server returned only friend rows, or none at all, the count
                // stays 0 and each assist entry absent from the list is added; entries already
                // present keep their existing MercenaryTime.
                foreach (CT_AssistInfos.Row CurrAssistInfo in CT_AssistInfos.I.Values)
                {
                    if (DB_Character.O.Mercenary.ContainsKey(CurrAssistInfo.ID) == false)
                    { // 기존 용병리스트에 없으면 넣어준다.
                        RO_Mercenary Mercenary = new RO_Mercenary();

                        Mercenary.MID = CurrAssistInfo.ID;
						Mercenary.NickName = CT_CardInfos.I[CurrAssistInfo.CardID].Name;
                        // Fallback entries get DateTime.MinValue because no server row supplied a
                        // time for them.
                        Mercenary.MercenaryTime = DateTime.MinValue;
                        Mercenary.Attribute.CardID = CurrAssistInfo.CardID;
						Mercenary.Attribute.LLevel = CurrAssistInfo.Lv;
						Mercenary.Attribute.LRank = CurrAssistInfo.Rank;
						Mercenary.Attribute.Level = CurrAssistInfo.Lv;

                        DB_Character.O.Mercenary.Add(CurrAssistInfo.ID, Mercenary);
                    }
                }
            }


            

            return true;
        }

        [Serializable]
        public class Row : RM_Base.Row {
            /// <summary>
            /// The server's LParam and Created fields fill MID and MercenaryTime.
            /// </summary>
            [xFieldName("LParam")]
            public xXorLong MID = 0;
            [xFieldName("Created")]
            public DateTime MercenaryTime = DateTime.MinValue;
        }
    }
}
