/*
 * Reports a game result as a category and a value, then merges the returned rows into local data.
 * CreateInstance registers the instance as an auto-keyed output target, and SetParams fills the
 * two inputs. Once base handling and the result-code check let the response through,
 * OnResponseProcess passes every row to DataMapping under DB_Account.I.MID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_ResultGame : RM_Data {
        public static RM_ResultGame I;

        public RM_ResultGame() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_ResultGame CreateInstance() {
            RM_ResultGame Instance = (RM_ResultGame)CreateBaseInstance();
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
        /// Category codes for SetParams; only MiniGame (1) is defined, though the object parameter
        /// accepts any value.
        /// </summary>
        public class CATEGORY
        {
            public const int MiniGame = 1;
        }
        public RM_ResultGame SetParams(object Category, object Value)
        {
            Method.SetInParam("Category", Category, true);
            Method.SetInParam("Value", Value, true);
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
                // Like the connection failures, these result codes return true before any row is
                // mapped; unlisted codes return false.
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

                    // Each row is mapped regardless of its content; an empty response maps nothing
                    // and still returns true.
                    DataMapping(DB_Account.I.MID, CurrRow);
            }

            return true;
        }

        [Serializable]
        public class Row : RM_Data.Row {
        }
    }
}
