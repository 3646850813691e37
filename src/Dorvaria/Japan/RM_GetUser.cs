/*
 * Looks up users on the server and maps each returned row into DB_User under its MID.
 * CreateInstance registers this component as a cleared item list keyed by "MID". SetParams picks
 * the lookup category from its arguments and fills the current input item to match. It then
 * advances InItemIndex so the next call fills a new item. On success, OnResponseProcess hands
 * every received row to TableMapping against DB_User.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    /// <summary>
    /// RM_GetUser.
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_GetUser.Row))]
    public class RM_GetUser : RM_Base
    {
        #region [*) Constant values]

        /// <summary>
        /// The value sent as the "Category" parameter chooses which input fields the server reads.
        /// </summary>
        public class CATEGORY
        {
            public const int MID = 1; // MID로 유저정보 찾기.
            public const int ID_TYPE = 2; // 계정정보로 유저정보 찾기.
            public const int NAME = 3; // 닉네임으로 유저정보 찾기.
        }

        #endregion

        #region [*) System value/attributes]

        /// <summary>
        /// Response rows share DB_User.Row's layout, which lets them be cast and mapped into
        /// DB_User directly.
        /// </summary>
        public class Row : DB_User.Row
        {
        }

        #endregion

        #region [About values...]

        /// <summary>
        /// Singleton instance for RM_GetUser.
        /// </summary>
        public static RM_GetUser I;

        #endregion

        #region [Unity events...]

        /// <summary>
        /// Called when the instance is first initialized.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        #endregion

        /// <summary>
        /// 생성자.
        /// </summary>
        /// <returns></returns>
        public RM_GetUser CreateInstance()
        {
            var method = (RM_GetUser)CreateBaseInstance();

            // ClearList true empties earlier results, and KeyName "MID" keys each received row by
            // its MID.
            var outobject1 = new xRemoteMethod.OutObjectInfo()
            {
                Object = method.gameObject,
                Component = method.GetType().Name,
                Name = string.Empty,
                KeyName = "MID",
                SubName = string.Empty,
                ClearList = true
            };
            method.Method.OutObjectItems.Add(outobject1);

            return method;
        }

        /// <summary>
        /// 파라메터 셋팅, 로컬은 계정정보로 셋팅.
        /// </summary>
        /// <param name="MID"></param>
        /// <param name="NickName"></param>
        /// <returns></returns>
        public RM_GetUser SetParams(long MID, string NickName)
        {
            // A positive MID takes priority, then a non-empty nickname, then the device's account.
            // For example, MID 0 with an empty nickname sends ID_TYPE with the device's unique
            // identifier.
            if (MID > 0)
            {
                Method.SetInParam("Category", /*1*/CATEGORY.MID);
                Method.SetInItem(InItemIndex, "MID", MID);
            }
            else if (string.IsNullOrEmpty(NickName) == false)
            {
                Method.SetInParam("Category", CATEGORY.NAME);
                Method.SetInItem(InItemIndex, "Name", NickName);
            }
            else
            {
                Method.SetInParam("Category", CATEGORY.ID_TYPE);
                var DeviceID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
                Method.SetInItem(InItemIndex, "AccountID", DeviceID);
                // The account type is sent as an int from DB_Account.
                Method.SetInItem(InItemIndex, "AccountType", (int)DB_Account.I.AccountType);
            }
            // Moves to the next input item, so a later SetParams call fills a new item and leaves
            // this one in place.
            ++InItemIndex;
            return this;
        }

        /// <summary>
        /// 응답 처리.
        /// </summary>
        /// <param name="Method"></param>
        /// <returns></returns>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method)) return true;

            // Only code 0 maps rows; 10001, 10010 and 10020 return true with DB_User untouched.
            switch (Method.ResultCode)
            {
                case 0:
                    break;
                case 10001: // lastupdatetime
                case 10010: // emptydata
                case 10020: // AppVer
                    return true;
                default:
                    return false;
            }

            foreach (var pair in this)
            {
                var row = (RM_GetUser.Row)pair.Value;
                // Each row is written into DB_User under its own MID.
                TableMapping(DB_User.I, row, default(RM_GetUser.Row), row.MID);
            }

            return true;
        }
    }
}
