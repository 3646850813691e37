/*
 * Requests rank rewards for a Type and Name and applies them to the current account.
 * CreateInstance points the returned rows at the new instance, and SetParams sends Type and Name.
 * On result code 0 only, OnResponseProcess maps each row under the account's MID from DB_Account.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_GetRankReward : RM_Data
    {
        public static RM_GetRankReward I;

        protected override void Awake()
        {
            base.Awake();
            if (RM_GetRankReward.I == null)
            {
                RM_GetRankReward.I = this;
            }
        }

        #region Api Getter
        public RM_GetRankReward CreateInstance()
        {
            RM_GetRankReward xInstance = (RM_GetRankReward)base.CreateBaseInstance();
            xRemoteMethod.OutObjectInfo xObjectItem = new xRemoteMethod.OutObjectInfo();
            {
                xObjectItem.Object = xInstance.gameObject;
                xObjectItem.Component = xInstance.GetType().Name;
                xObjectItem.Name = string.Empty;
                xObjectItem.AutoKey = true;
                xObjectItem.SubName = string.Empty;
                xObjectItem.ClearList = false;
            }
            xInstance.Method.OutObjectItems.Add(xObjectItem);
            return xInstance;
        }

        public RM_GetRankReward SetParams(object Type, object Name)
        {
            this.Method.SetInParam("Type", Type, true);
            this.Method.SetInParam("Name", Name, true);
            return this;
        }

        /// <summary>
        /// Unlisted codes return false. The listed non-zero codes return true without applying
        /// anything.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method) == true) return true;

            int iResultCode = Method.ResultCode;

            // result_code
            switch(iResultCode)
            {
                default: return false;
                case 0    : break;
                case 10212:
                case 10215:
                case 10001:
                case 10010:
                case 10020:
                case 10222:
                case 10601:
                case 20001:
                    return true;
            }

            /* 완료 처리 */
            foreach(KeyValuePair<long, object> xKeyValue in this)
            {
                DataMapping((long)DB_Account.I.MID, (Row)xKeyValue.Value);
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Adds no fields to RM_Data.Row. The class's xUnityObjectTableRow attribute names this
        /// type.
        /// </summary>
        [Serializable]
        new public class Row : RM_Data.Row
        {
        }

    }
}
