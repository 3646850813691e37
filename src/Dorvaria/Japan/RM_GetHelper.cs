/*
 * Fetches helper records with no inputs into this component's own auto-keyed rows and copies two
 * fields of each onto the matching friend entry. OnResponseProcess looks each row up in
 * DB_Friend.I by HelperMID and, when an entry is found, overwrites its IsReward and Created; rows
 * with no matching friend are skipped. DB_NOT_EXISTS is handled like the connection and auth
 * failures: processing stops with true and nothing is copied.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_GetHelper : RM_Base {
        public static RM_GetHelper I;
        
        public RM_GetHelper() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_GetHelper CreateInstance() {
            RM_GetHelper Instance = (RM_GetHelper)CreateBaseInstance();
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
        /// Adds no inputs and returns the same object.
        /// </summary>
        public RM_GetHelper SetParams()
        {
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
                case (int)ErrorCode.DB_NOT_EXISTS:
                    return true;

                default:
                    return false;
            }

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

                // The lookup key is HelperMID, which is filled from the server's LParam field, not
                // from the row's own MID.
                DB_BaseFriend.Row Friend = (DB_BaseFriend.Row)DB_Friend.I.GetValue(CurrRow.HelperMID);
                if (Friend != null)
                {
                    Friend.IsReward = CurrRow.IsReward;
                    Friend.Created = CurrRow.Created;
                }
            }

            return true;
        }

        [Serializable]
        public class Row : RM_Base.Row {
			/// <summary>
			/// Server field names differ from member names here: LParam fills HelperMID, and the
			/// Name field fills a DateTime member also called Name.
			/// </summary>
			[xFieldName("LParam")]
			public long HelperMID;
            public int IsReward;
            public DateTime Created;
            public string Sparam;
			public long MID;
            public int State;
            public DateTime Modified;
            public string Type;
            [xFieldName("Name")]
            public DateTime Name;
        }
    }
}
