/*
 * Sends rank changes to the server. SetParams can be called more than once, and each call adds one
 * item with Type, Name, an OPERATION value and Count, plus Attribute when one is given.
 * CreateInstance registers the new instance as the row output with ClearList on. OnResponseProcess
 * only sorts the result code and writes no table.
 */
using System;
using LitJson;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_SetRank : RM_Base
    {
        public static RM_SetRank I;
        public class OPERATION
        {
            public const int SET = 1;
            public const int ADD = 2;
            public const int SUB = 3;
            public const int DEL = 4;
        }

        protected override void Awake()
        {
            base.Awake();
            if (RM_SetRank.I == null)
            {
                RM_SetRank.I = this;
            }
        }

        #region Api Getter
        public RM_SetRank CreateInstance()
        {
            RM_SetRank xInstance = (RM_SetRank)base.CreateBaseInstance();
            xRemoteMethod.OutObjectInfo xObjectItem = new xRemoteMethod.OutObjectInfo();
            {
                xObjectItem.Object = xInstance.gameObject;
                xObjectItem.Component = xInstance.GetType().Name;
                xObjectItem.Name = string.Empty;
                xObjectItem.AutoKey = true;
                xObjectItem.SubName = string.Empty;                
                xObjectItem.ClearList = true;
            }
            xInstance.Method.OutObjectItems.Add(xObjectItem);
            return xInstance;
        }

        public RM_SetRank SetParams(object Operation, object Type, object Name, object Count, object attr = null)
        {
            this.Method.SetInItem(InItemIndex, "Type", Type);
            this.Method.SetInItem(InItemIndex, "Name", Name);
            // Operation is sent under the key Operration, the same name as the Row field. It takes
            // one of the OPERATION values (SET 1, ADD 2, SUB 3, DEL 4).
            this.Method.SetInItem(InItemIndex, "Operration", Operation);
            this.Method.SetInItem(InItemIndex, "Count", Count);

            // Attribute is written only for a non-null attr, so omitting attr leaves the key out
            // of the item.
            if (attr != null)
                this.Method.SetInItem(InItemIndex, "Attribute", attr);

            // Advancing the index makes the next call write a separate item instead of overwriting
            // this one.
            InItemIndex++;
            return this;
        }

        /// <summary>
        /// Returns false for unlisted codes and true for 0 and the listed codes.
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

        /// <summary>
        /// Per-item result row. Attribute hides the base field with the base Attributes type, and
        /// Count is 64-bit while the other numbers are int.
        /// </summary>
        [Serializable]
        new public class Row : RM_Base.Row
        {
            public int SubError;
            public int InfoIdx;
            public int Number;
            public Int64 Count;
            public new Attributes Attribute;
            public int Operration;
            public DateTime Modified;
        }
    }
}
