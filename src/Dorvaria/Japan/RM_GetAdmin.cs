/*
 * Asks the server for the account's admin type, then records the answer and switches the local
 * admin-tool flag. CreateInstance registers this component as the out object, so the reply's
 * fields land on AdminType. On success, OnResponseProcess copies AdminType into DB_Account. It
 * then sets the admin-tool flag in LocalDataManager when the type is Admin, or removes the flag
 * for any other type.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_GetAdmin : RM_Base
    {
        public static RM_GetAdmin I;

        /// <summary>
        /// Filled from the response, because CreateInstance makes this component the out object.
        /// </summary>
        public DB_Account.ADMIN_TYPE AdminType;

        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method)) return true;

            // Only code 0 reaches the copy below; 10001, 10010 and 10020 return true without
            // changing any state.
            switch (Method.ResultCode)
            {
                case 0:
                    break;
                case 10001: // LastUpdateTime
                case 10010: // EmptyData
                case 10020: // AppVer
                    return true;
                default:
                    return false;
            }

            // The value read from the response becomes the account's admin type before the local
            // flag is set from it.
            DB_Account.I.AdminType = AdminType;

            // 탠드 필터로 어드민 계정 전용 버튼들을 숨겨야 하는데, 셋팅하는 시기가 늦어 보이지 않는 문제 때문
            if (AdminType == DB_Account.ADMIN_TYPE.Admin)
                LocalDataManager.I.SetOpenAdminTool();
            else
                LocalDataManager.I.DelOpenAdminTool();

            return true;
        }

        public RM_GetAdmin CreateInstance()
        {
            var method = (RM_GetAdmin)CreateBaseInstance();
            // An out object naming this GameObject and this class name, with empty key names, lets
            // the response write straight into this component's public fields.
            var outobject1 = new xRemoteMethod.OutObjectInfo()
            {
                Object = method.gameObject,
                Component = method.GetType().Name,
                Name = string.Empty,
                KeyName = string.Empty,
                SubName = string.Empty,
                ClearList = false
            };
            method.Method.OutObjects.Add(outobject1);
            return method;
        }

        /// <summary>
        /// The request carries no input parameters.
        /// </summary>
        public RM_GetAdmin SetParams()
        {
            return this;
        }
    }
}
