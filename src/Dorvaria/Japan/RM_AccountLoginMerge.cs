using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_AccountLoginMerge : RM_Base
    {
        #region [*) System value/attributes]

        #endregion

        #region [About values...]

        /// <summary>
        /// Singleton instance for RM_AccountLoginMerge.
        /// </summary>
        public static RM_AccountLoginMerge I;

        #endregion

        #region [Unity events...]

        /// <summary>
        /// Called when the instance is first initialized.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Only the first instance to wake becomes I; later instances leave it unchanged.
            if (I == null) I = this;
        }

        #endregion

        /// <summary>
        /// 생성자.
        /// </summary>
        /// <returns></returns>
        public RM_AccountLoginMerge CreateInstance()
        {
            return (RM_AccountLoginMerge)CreateBaseInstance();
        }

        /// <summary>
        /// 파라메터 셋팅,
        /// </summary>
        /// <param name="AccountType"></param>
        /// <param name="AccountID"></param>
        /// <returns></returns>
        public RM_AccountLoginMerge SetParams(object AccountType, object AccountID)
        {
            // The keys "AccountType" and "AccountID" are the request's parameter names, and the
            // values are passed on as given.
            Method.SetInParam("AccountType", AccountType);
            Method.SetInParam("AccountID", AccountID);

            return this;
        }

        /// <summary>
        /// 응답 처리.
        /// </summary>
        /// <param name="Method"></param>
        /// <returns></returns>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            // The base class gets the first look, and when it reports the response as handled the
            // result-code switch is skipped.
            if (base.OnResponseProcess(Method)) return true;

            // Code 0 falls through to the final true. Each listed code also returns true. Any
            // other code returns false, so 10212 gives true and 10213 gives false.
            switch (Method.ResultCode)
            {
                case 0:
                    break;
                case 10001:
                case 10010:
                case 10020:
                case 10202:
                case 20011:
                case 10212:
                case 10215:
                    return true;

                default:
                    return false;
            }
            return true;


        }
    }
}
