/*
 * Builds and handles a remote call whose inputs are one or more MID values, each with optional
 * content, and whose result rows each carry their own SubError. CreateInstance registers this
 * instance's component as an auto-keyed output target. SetParams appends input items one at a
 * time. OnResponseProcess then removes from DB_Friend.I each MID whose row succeeded, and finally
 * calls AchievementManager.I.CheckNotice.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_DelFriend : RM_Base {
        public static RM_DelFriend I;

        public RM_DelFriend() {
        }

        protected override void Awake() {
            base.Awake();

            // The first instance to wake claims the static I, and later instances leave it
            // untouched.
            if (I == null)
                I = this;
        }

        public RM_DelFriend CreateInstance() {
            RM_DelFriend Instance = (RM_DelFriend)CreateBaseInstance();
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
        /// Each call fills the input item at InItemIndex and then advances it, so repeated calls
        /// queue several entries; when Message is null, Content is simply not set for that item.
        /// </summary>
        public RM_DelFriend SetParams(long MID, string Message)
        {
            Method.SetInItem(InItemIndex, "MID", MID);
            if (Message != null)
            {
                Method.SetInItem(InItemIndex, "Content", Message);
            }
            InItemIndex++;

            return this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if (base.OnResponseProcess(Method) == true) return true;

            switch (Method.ResultCode) {
                case (int)ErrorCode.SUCCESS:
                    break;

                // These three result codes stop processing and return true without touching local
                // data; any code not listed returns false.
                case (int)ErrorCode.CONNECTION_INVALID:
                case (int)ErrorCode.AUTH_FAIL:
                case (int)ErrorCode.VERIFY_ERROR:
                    return true;

                default:
                    return false;
            }

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

                // Only a SubError of SUCCESS changes local data; INVALID_USER, DB_QUERY_FAIL and
                // any other value leave DB_Friend.I as it was.
                switch (CurrRow.SubError) {
                    case (int)ErrorCode.SUCCESS:
                        DB_Friend.I.Remove(CurrRow.MID);
                        break;

                    case (int)ErrorCode.INVALID_USER:
                        break;

                    case (int)ErrorCode.DB_QUERY_FAIL:
                        break;
                }
            }

            AchievementManager.I.CheckNotice();
            return true;
        }

        [Serializable]
        public class Row : RM_Base.Row {
			public int SubError = 0;
			public long MID = 0;
		}
    }
}
