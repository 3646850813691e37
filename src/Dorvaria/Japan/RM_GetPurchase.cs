/*
 * Requests the player's purchase records and sends them into a DB table chosen by category.
 * CreateInstance points the row output at DB_Division for Category 1 or at DB_Purchasehistory for
 * Category 2, with ClearList on. SetParams sends Category, Pos and Limit. OnResponseProcess only
 * checks the result code and maps nothing itself.
 */
using System;
using LitJson;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_GetPurchase : RM_Base
    {
        public static RM_GetPurchase I;
        public class CATEGORY
        {
            public const int DIVISION = 1;
            public const int PURCHASE = 2;
        }

        protected override void Awake()
        {
            base.Awake();
            if (RM_GetPurchase.I == null)
            {
                RM_GetPurchase.I = this;
            }
        }

        #region Api Getter
        public RM_GetPurchase CreateInstance(int Category)
        {
            RM_GetPurchase xInstance = (RM_GetPurchase)base.CreateBaseInstance();
            xRemoteMethod.OutObjectInfo xObjectItem = new xRemoteMethod.OutObjectInfo();
            {
                // The case values equal CATEGORY.DIVISION and CATEGORY.PURCHASE. Any other
                // Category leaves Object and Component unset on the output entry.
                switch (Category)
                
                {
                    case 1:
                        xObjectItem.Object = DB_Division.I.gameObject;
                        xObjectItem.Component = DB_Division.I.GetType().Name;
                    break;
                    case 2:
                        xObjectItem.Object = DB_Purchasehistory.I.gameObject;
                        xObjectItem.Component = DB_Purchasehistory.I.GetType().Name;
                    break;
                }
                xObjectItem.Name = string.Empty;
                xObjectItem.AutoKey = true;
                xObjectItem.SubName = string.Empty;                
                xObjectItem.ClearList = true;
            }
            xInstance.Method.OutObjectItems.Add(xObjectItem);
            return xInstance;
        }

        public RM_GetPurchase SetParams(object Category, object Pos, object Limit)
        {
            this.Method.SetInParam("Category", Category, true);
            this.Method.SetInParam("Pos", Pos, true);
            this.Method.SetInParam("Limit", Limit, true);
            return this;
        }

        /// <summary>
        /// Returns false for unlisted codes and true for 0 and the listed codes. No table is
        /// written here.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method) == true) return true;

            int iResultCode = Method.ResultCode;

            // result_code
            switch (iResultCode)
            {
                default: return false;
                case 0: break;
                case 10001:
                case 10010:
                case 10020:
                case 10601:
                    return true;
            }

            /* 완료 처리 */
            return true;
        }
        #endregion

    }
}
