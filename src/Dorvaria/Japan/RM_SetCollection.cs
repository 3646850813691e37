/*
 * Sends a collection ID and merges every returned row into local data through DataMapping under
 * DB_Account.I.MID. The flow matches the achievement call: an auto-keyed output on this component,
 * one input set in SetParams, and a response handler that maps rows only when the result code is
 * SUCCESS.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_SetCollection : RM_Data {
        public static RM_SetCollection I;
        
        public RM_SetCollection() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_SetCollection CreateInstance() {
            RM_SetCollection Instance = (RM_SetCollection)CreateBaseInstance();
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

        /// <summary>
        /// Unlike the achievement call, the ID is only sent and not kept on the instance.
        /// </summary>
        public RM_SetCollection SetParams(int CollectionID)
        {
            Method.SetInParam("CollectionID", CollectionID, true);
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
                // These codes, together with the connection and auth failures, return true before
                // any mapping; any other unlisted code returns false.
                case (int)ErrorCode.INVALID_USER:
                case (int)ErrorCode.ALREADY_EXIST:
                case (int)ErrorCode.INVALID_CODE:
                case (int)ErrorCode.CTABLE_MISMATCH:
                case (int)ErrorCode.CASH:
                    return true;

                default:
                    return false;
            }

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

                    // All rows are mapped the same way; an empty row set maps nothing and still
                    // returns true.
                    DataMapping(DB_Account.I.MID, CurrRow);
            }

            return true;
        }

        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
}
