/*
 * Logs in to the server and, on success, prepares the state the following requests rely on.
 * CreateInstance registers UnityHttpConnection and DB_Account as out objects, so the response
 * fills the connection's fields and the account's fields. SetParams sends the app identity,
 * version, account type, account ID and the connection's secret key. On success, OnResponseProcess
 * logs the MID and may send RM_GetAdmin at once. It then puts a fresh DB_Character row under that
 * MID.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    /// <summary>
    /// RM_Login.
    /// </summary>
	[xUnityObjectTableRow(typeof(RM_Base.Row))]
	public class RM_Login : RM_Base
	{
		#region [About values...]
		
		/// <summary>
		/// Singleton instance for RM_Login.
		/// </summary>
		public static RM_Login I;

		#endregion
		
		#region [Unity events...]
		
		/// <summary>
		/// Called when the instance is first initialized.
		/// </summary>
		protected override	void Awake()
		{
			base.Awake();
			if(I == null) I = this;
		}
		
		#endregion

        /// <summary>
        /// 생성자.
        /// </summary>
        /// <returns></returns>
        public RM_Login CreateInstance()
        {
            var method = (RM_Login)CreateBaseInstance();
            // The response fields are written into the connection object first and then into
            // DB_Account, which provides the MID used after login.
            var outobject1 = new xRemoteMethod.OutObjectInfo()
            {
                Object = UnityHttpConnection.I.gameObject,
                Component = UnityHttpConnection.I.GetType().Name,
                Name = string.Empty,
                KeyName = string.Empty,
                SubName = string.Empty,
                ClearList = false
            };
            method.Method.OutObjects.Add(outobject1);

            var outobject2 = new xRemoteMethod.OutObjectInfo()
            {
                Object = DB_Account.I.gameObject,
                Component = DB_Account.I.GetType().Name,
                Name = string.Empty,
                KeyName = string.Empty,
                SubName = string.Empty,
                ClearList = false
            };
            method.Method.OutObjects.Add(outobject2);
            return method;
        }

        /// <summary>
        /// 파라메터 셋팅,
        /// </summary>
        /// <param name="AccountID"></param>
        /// <returns></returns>
        public RM_Login SetParams(object AccountID)
        {
            // Logs the connection URL at log level 9 before the parameters are built.
            Log((xDebug.eLogLevel)9, new { UnityHttpConnection.I.ConnectURL });

            Method.SetInParam("AppID", DB_App.I.AppID);
            Method.SetInParam("AppKey", DB_App.I.AppKey);
            // AppVer is cast to string before sending.
            Method.SetInParam("AppVer", (string)DB_App.I.AppVer);
            Method.SetInParam("AccountType", (int)DB_Account.I.AccountType);
            // A null or empty AccountID, after conversion to a string, is replaced by the device's
            // unique identifier.
            if (string.IsNullOrEmpty(xConvert.ToString(AccountID))) AccountID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            Method.SetInParam("AccountID", AccountID);
            // The session key sent is the connection's current SecretKey.
            Method.SetInParam("SSKey", UnityHttpConnection.I.SecretKey);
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

            // Code 0 continues to the post-login steps. The eight listed codes return true without
            // them, and any other code returns false.
            switch (Method.ResultCode)
            {
                case 0:
                    break;
                case 10201:
                case 10202:
                case 10212:
                case 10213:
                case 10221:
                case 10222:
                case 20001:
                case 20011:
                    return true;
                default:
                    return false;
            }

            Mosframe.xDebug.Log("[" + Mosframe.xUnityTag.FontColor("MID : " + DB_Account.I.MID, "#ffff00ff") + "]");

            // 어드민 계정여부(MID)를 페이지 로드 방식이므로 여기서 별도로 처리해야 해서, 제일 먼저 처리 되도록 여기서 호출해 줌.
            if (DB_App.I.ServerVer >= Mosframe.xVersion.ToVersion("0.9.0"))
                RM_GetAdmin.I.CreateInstance().SetParams().RequestSuccess();

            // 로그인 성공했으면 데이터 가져오기전 파산에 걸리지 않도록 필요 Row를 생성.
            DB_Character.I[DB_Account.I.MID] = new DB_Character.Row(DB_Account.I.MID);
            return true;
        }
    }
}
