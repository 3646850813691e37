/*
 * Logs out on the server and, on success, wipes every local data table. CreateInstance builds the
 * call object through the base class. SetParams sends no values and only advances the input item
 * index. When the result code is 0, OnResponseProcess clears every DB_Base found in the scene and
 * resets its LastUpdateTime to DateTime.MinValue. Later requests then behave as on a first load.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_Logout : RM_Base
    {
        #region [*) System value/attributes]

        #endregion

        #region [About values...]

        /// <summary>
        /// Singleton instance for RM_Logout.
        /// </summary>
        public static RM_Logout I;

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
        public RM_Logout CreateInstance()
        {
            return (RM_Logout)CreateBaseInstance();
        }

        /// <summary>
        /// 파라메터 셋팅,
        /// </summary>
        /// <returns></returns>
        public RM_Logout SetParams()
        {
            // The item index is advanced without filling any item.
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

            // Codes 10001, 10010 and 10020 return true before the wipe, so local data survives
            // them.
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
            // Unlike RM_GetApp, this reset leaves DB_Account.I.MID as it is.
            for (int i = 0; i < UnityEngine.Object.FindObjectsOfType<DB_Base>().Length; ++i)
            {
                UnityEngine.Object.FindObjectsOfType<DB_Base>()[i].Clear();
                UnityEngine.Object.FindObjectsOfType<DB_Base>()[i].LastUpdateTime = DateTime.MinValue;
            }

            return true;
        }
    }
}
