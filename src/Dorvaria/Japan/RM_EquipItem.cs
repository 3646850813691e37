/*
 * Sends an equip or unequip request made of a category, a slot index and an item index, then
 * applies the returned rows to local data. CreateInstance registers the instance as an auto-keyed
 * output target. SetParams fills the three inputs and returns the same object for chaining. After
 * base handling and a result-code check, OnResponseProcess either drops an entry from
 * DB_Character.O.Charm or hands the row to DataMapping under DB_Account.I.MID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_EquipItem : RM_Data {
        public static RM_EquipItem I;

        public RM_EquipItem() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_EquipItem CreateInstance() {
            RM_EquipItem Instance = (RM_EquipItem)CreateBaseInstance();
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
        /// Category codes for SetParams; the parameter is typed object, so nothing forces one of
        /// these values.
        /// </summary>
        public class CATEGORY
        {
            public const int EQUIP = 1;
            public const int UNEQUIP = 2;
        }
        public RM_EquipItem SetParams(object Category, object SlotIndex, object ItemIdx)
        {
            Method.SetInParam("Category", Category, true);
            Method.SetInParam("SlotIndex", SlotIndex, true);
            Method.SetInParam("Idx", ItemIdx, true);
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
                // Besides the connection and auth failures, these item-side codes also end
                // processing with true and leave local data unchanged; other unlisted codes return
                // false.
                case (int)ErrorCode.INVALID_INCREASE_VALUE:
                case (int)ErrorCode.INVALID_USER:
                case (int)ErrorCode.DB_NOT_EXISTS:
                case (int)ErrorCode.ALREADY_EXIST:
                    return true;

                default:
                    return false;
            }

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

                // A slot row with Count 0 removes Idx from DB_Character.O.Charm instead of being
                // mapped; every other row, including slot rows with a nonzero count, goes through
                // DataMapping.
                if (CurrRow.Type == "slot"
                    && CurrRow.Count == 0)
                {
                    DB_Character.O.Charm.Remove(CurrRow.Idx);
                }
                else
                {
                    DataMapping(DB_Account.I.MID, CurrRow);
                }
            }

            return true;
        }

        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
}
