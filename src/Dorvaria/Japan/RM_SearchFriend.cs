/*
 * Requests recommended users and copies the suitable ones into DB_SearchFriend.I. SetParams sends
 * a category and a user count. The output is keyed by MID on this component, with ClearList set to
 * true. OnResponseProcess filters each returned row before mapping it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_SearchFriend : RM_Base {
        public static RM_SearchFriend I;

        public RM_SearchFriend() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_SearchFriend CreateInstance() {
            RM_SearchFriend Instance = (RM_SearchFriend)CreateBaseInstance();
            xRemoteMethod.OutObjectInfo MethodInfo = new xRemoteMethod.OutObjectInfo();
            MethodInfo.Object = Instance.gameObject;
            MethodInfo.Component = Instance.GetType().Name;
            MethodInfo.Name = "";
            MethodInfo.KeyName = "MID";
            MethodInfo.SubName = "";
            MethodInfo.ClearList = true;
            Instance.Method.OutObjectItems.Add(MethodInfo);
            return Instance;
        }

        public class CATEGORY {
            public const int RANDOM = 1; // 랜덤추천.
        }

        public RM_SearchFriend SetParams(object Category, object UserCount)
        {
            Method.SetInParam("Category", Category, true);
            Method.SetInParam("UserCount", UserCount, true);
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

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

				// A row is kept only if its MID is not already in DB_Friend.I, differs from
				// DB_User.O.MID, and has a nonzero Attribute.CardID; for example, a row with
				// CardID 0 is dropped even for an unknown user. Kept rows go through TableMapping
				// into DB_SearchFriend.I with a fresh DB_BaseFriend.Row keyed by MID.
				if (DB_Friend.I.ContainsKey(CurrRow.MID) == false && DB_User.O.MID != CurrRow.MID && CurrRow.Attribute.CardID != 0)
						TableMapping(DB_SearchFriend.I, CurrRow, new DB_BaseFriend.Row(), CurrRow.MID);
            }
            return true;
        }

        /// <summary>
        /// Rows reuse the DB_BaseFriend.Row shape, which supplies the MID and Attribute read above.
        /// </summary>
        [Serializable]
        public class Row : DB_BaseFriend.Row {
		}
    }
}
