/*
 * Fetches the app's settings from the server and spreads them into DB_App, the connection service
 * and the secret manager. CreateInstance makes this component the out object, so the reply fills
 * its public fields before OnResponseProcess runs. SetParams sends only DB_App's AppID. On
 * success, the response handler resets MID to 0, clears every DB_Base with its update time, and
 * copies versions, keys, URLs and the time unit into DB_App. It then builds DB_App.UpdateURL from
 * the patch URL and patch version.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    /// <summary>
    /// RM_GetApp.
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_GetApp : RM_Base
    {
        #region [About values...]

        /// <summary>
        /// Singleton instance for RM_GetApp.
        /// </summary>
        public static RM_GetApp I;

        /// <summary>
        /// Compared with ProjectManager.I.AppVer to detect that a newer app is required.
        /// </summary>
        public xXorInt AppVer = 0;

        public xXorInt AppIdx = 0;

        public string ServerVer = string.Empty;

        /// <summary>
        /// 암호화 할 때 사용하는 공개키?
        /// </summary>
        public xXorString PublicModulus = string.Empty;
        /// <summary>
        /// Stored in DB_App only; the secret manager receives just the modulus.
        /// </summary>
        public xXorString PublicExponent = string.Empty;

        public xXorInt SeasonID = 0;

        public xXorInt CollectionID = 0;
        // 다운로드 URL
        public string ResPatchURL = string.Empty;
        // 다운로드 경로(OS 타입이 붙서진다)
        public string ResPatchVer = string.Empty;
        // Store 에서 구입할 수 있는 UR.
        public string AppURL = string.Empty;
        // 자주하는 질문 URL.
        public string FAQURL = string.Empty;
        // 문의 하기 URL
        public string CSURL = string.Empty;

        public xXorInt TimeUnit = 0;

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
        public RM_GetApp CreateInstance()
        {
            var method = (RM_GetApp)CreateBaseInstance();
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
        /// 파라메터 셋팅.
        /// </summary>
        /// <returns></returns>
        public RM_GetApp SetParams()
        {
            // AppID comes from DB_App, so DB_App.I must exist before SetParams is called.
            Method.SetInParam("AppID", DB_App.I.AppID);
            return this;
        }

        /// <summary>
        /// 응답 처리.
        /// </summary>
        /// <param name="Method"></param>
        /// <returns></returns>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            // 스토어 패스 저장, 업데이트 항상 켜 놓을 시에 서버정보를 못가져오게 되어, 그전에 URL 저장
            DB_App.I.AppURL = AppURL;

            // When the server's AppVer is higher than the local one, the result code becomes 10032
            // before the base handling runs, so the base class sees that code and not the
            // server's.
            if (ProjectManager.I.AppVer < AppVer)
                Method.ResultCode = 10032;

            // Only code 0 continues to the reset and copy steps; 10222 and 10601 return true
            // without touching any table.
            if (base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode)
            {
                case 0:
                    break;
                case 10222:
                case 10601:
                    return true;
                default:
                    return false;
            }

            // MID drops to 0, and every DB_Base in the scene is cleared with its LastUpdateTime
            // set to DateTime.MinValue. A time at year 1 keeps RM_GetShop.SetParams from sending
            // Latesttime.
            DB_Account.I.MID = 0;
            for (int i = 0; i < UnityEngine.Object.FindObjectsOfType<DB_Base>().Length; ++i)
            {
                UnityEngine.Object.FindObjectsOfType<DB_Base>()[i].Clear();
                UnityEngine.Object.FindObjectsOfType<DB_Base>()[i].LastUpdateTime = DateTime.MinValue;
            }
            // DB_App's stamp is taken from DB_Result's server time after the clearing loop has
            // run.
            DB_App.I.LastUpdateTime = DB_Result.I.ServerTime;

            DB_App.I.AppIdx = AppIdx;
            Log(new { Method.Controller.Service.AppIdx });
            // The service's AppIdx is logged before and after the assignment, so the log shows
            // both the old and the new value.
            Method.Controller.Service.AppIdx = AppIdx;
            Log(new { Method.Controller.Service.AppIdx });
            DB_App.I.ServerVer = ServerVer;
            DB_App.I.AppVer = AppVer;
            DB_App.I.PublicModulus = PublicModulus;
            DB_App.I.PublicExponent = PublicExponent;
            // The connection's secret manager takes the modulus as its public key.
            Method.Controller.Service.Connection.SecretManager.PublicKey = PublicModulus;
            DB_App.I.ResPatchURL = ResPatchURL;
            DB_App.I.ResPatchVer = ResPatchVer;
            DB_App.I.FAQURL = FAQURL;
            DB_App.I.CSURL = CSURL;
            DB_App.I.TimeUnit = TimeUnit;

            // UpdateURL is ResPatchURL, then "Android/", then ResPatchVer, with a slash added
            // after each part that lacks one. For example, "res" and "v1" give "res/Android/v1/".
            DB_App.I.UpdateURL = ResPatchURL;
            if (ResPatchURL.EndsWith("/") == false)
                DB_App.I.UpdateURL += "/";
            DB_App.I.UpdateURL += "Android/";
            DB_App.I.UpdateURL += ResPatchVer;
            if (ResPatchVer.EndsWith("/") == false)
                DB_App.I.UpdateURL += "/";

            // The finished UpdateURL is logged in yellow.
            Log(Mosframe.xUnityTag.FontColor(new { DB_App.I.UpdateURL }, "#ffff00ff"));

            return true;
        }
    }
}
