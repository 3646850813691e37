/*
 * Sends a mercenary choice, made of a friend MID plus card ID, level and rank, and on success
 * builds an RO_Mercenary from the stored MID and Time. OnResponseProcess maps either the
 * DB_Friend.I entry or the DB_Character.O.Mercenary entry for MID into a new object and stores it
 * in RO_Mercenary.currMercenary. It then maps the rows whose SubError is SUCCESS.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Data.Row))]
    public class RM_SetMercenary : RM_Data {
        public static RM_SetMercenary I;

        /// <summary>
        /// SetParams does not set MID or Time; the response handler reads both, so they must be
        /// assigned on the instance before the response is processed.
        /// </summary>
        public long MID;
        public DateTime Time = DateTime.MinValue;

        public RM_SetMercenary(){
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_SetMercenary CreateInstance() {
            RM_SetMercenary Instance = (RM_SetMercenary)CreateBaseInstance();
            xRemoteMethod.OutObjectInfo MethodInfo = new xRemoteMethod.OutObjectInfo();
            MethodInfo.Object = Instance.gameObject;
            MethodInfo.Component = Instance.GetType().Name;
            MethodInfo.Name = "";
            MethodInfo.KeyName = "";
            MethodInfo.SubName = "";
            MethodInfo.ClearList = false;
            Instance.Method.OutObjects.Add(MethodInfo);
            xRemoteMethod.OutObjectInfo MethodInfo2 = new xRemoteMethod.OutObjectInfo();
            MethodInfo2.Object = Instance.gameObject;
            MethodInfo2.Component = Instance.GetType().Name;
            MethodInfo2.Name = "";
            MethodInfo2.AutoKey = true;
            MethodInfo2.SubName = "";
            MethodInfo2.ClearList = true;
            Instance.Method.OutObjectItems.Add(MethodInfo2);
            return Instance;
        }

        /// <summary>
        /// The FriendMID sent to the server is separate from the MID field used when the response
        /// is handled.
        /// </summary>
        public RM_SetMercenary SetParams(object FriendMID, object CardID, object CardLevel, object CardRank)
        {
            Method.SetInParam("MID", FriendMID, true);
            Method.SetInParam("CardID", CardID, true);
			Method.SetInParam("CardLevel", CardLevel, true);
			Method.SetInParam("CardRank", CardRank, true);

            return this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if (base.OnResponseProcess(Method) == true) return true;

            switch (Method.ResultCode) {
                case (int)ErrorCode.SUCCESS:
                    break;

                case (int)ErrorCode.CONNECTION_INVALID:
                case (int)ErrorCode.AUTH_FAIL:
                case (int)ErrorCode.VERIFY_ERROR:
                    return true;

                default:
                    return false;
            }

			DB_BaseFriend.Row Friend = DB_Friend.I.Find<DB_BaseFriend.Row>("MID", MID);
            RO_Mercenary AssisntDummy = new RO_Mercenary();
            AssisntDummy.MercenaryTime = Time;
            // When MID is not a friend, it is read from DB_Character.O.Mercenary by indexer, so
            // that MID has to be present there.
            if (Friend != null)
                TableMapping(DB_Friend.I, Friend, AssisntDummy, MID);
            else
                TableMapping(DB_Character.O.Mercenary, DB_Character.O.Mercenary[MID], AssisntDummy, MID);

            // currMercenary receives the freshly built object, whose MercenaryTime was preset from
            // Time before mapping.
            RO_Mercenary.currMercenary = AssisntDummy;

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

                // Rows with any other SubError are skipped.
                switch (CurrRow.SubError) {
                    case (int)ErrorCode.SUCCESS:
                        DataMapping(DB_Account.I.MID, CurrRow);
                        break;
                }
            }

            return true;
        }
    }
}
