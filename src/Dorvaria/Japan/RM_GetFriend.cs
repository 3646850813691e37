/*
 * Requests the friend list with no inputs and lets the response land directly in DB_Friend.I.
 * Unlike the auto-keyed targets in sibling calls, CreateInstance points the output at
 * DB_Friend.I's own component, keyed by MID, with ClearList set to true. OnResponseProcess does no
 * work on rows; on SUCCESS it only calls AchievementManager.I.CheckNotice.
 */
using UnityEngine;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_GetFriend : RM_Base {
        public static RM_GetFriend I;
        
        public RM_GetFriend() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_GetFriend CreateInstance() {
            RM_GetFriend Instance = (RM_GetFriend)CreateBaseInstance();
            xRemoteMethod.OutObjectInfo MethodInfo = new xRemoteMethod.OutObjectInfo();
            MethodInfo.Object = DB_Friend.I.gameObject;
            MethodInfo.Component = DB_Friend.I.GetType().Name;
            MethodInfo.Name = "";
            MethodInfo.KeyName = "MID";
            MethodInfo.SubName = "";
            MethodInfo.ClearList = true;
            Instance.Method.OutObjectItems.Add(MethodInfo);
            return Instance;
        }

        /// <summary>
        /// Adds no inputs and returns the same object.
        /// </summary>
        public RM_GetFriend SetParams()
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
                    return true;

                default:
                    return false;
            }
            AchievementManager.I.CheckNotice();
            return true;
        }

        /// <summary>
        /// Row shape for the friend entries; MID is an xXorLong rather than a plain long.
        /// </summary>
        [Serializable]
        public class Row : RM_Base.Row {
			public xXorLong MID;
			public string Name;
			public string Attribute;
			public string LastLogin;
        }
    }
}
