using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_AccountMerge : RM_Base
    {
        #region [*) System value/attributes]

        #endregion

        #region [About values...]

        /// <summary>
        /// Singleton instance for RM_AccountMerge.
        /// </summary>
        public static RM_AccountMerge I;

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
        public RM_AccountMerge CreateInstance()
        {
            return (RM_AccountMerge)CreateBaseInstance();
        }

        /// <summary>
        /// 파라메터 셋팅,
        /// </summary>
        /// <param name="AccountType"></param>
        /// <param name="AccountID"></param>
        /// <param name="Nickname"></param>
        /// <param name="Passward"></param>
        /// <returns></returns>
        public RM_AccountMerge SetParams(object AccountType, object AccountID, object Nickname, object Passward)
        {
            // The parameter keys are the names the request uses; the arguments are passed through
            // without conversion.
            Method.SetInParam("AccountType", AccountType);
            Method.SetInParam("AccountID", AccountID);
            Method.SetInParam("Nickname", Nickname);
            // The argument Passward is sent under the key "Password".
            Method.SetInParam("Password", Passward);

            return this;
        }

        /// <summary>
        /// 응답 처리.
        /// </summary>
        /// <param name="Method"></param>
        /// <returns></returns>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            // When the base class handles the response, the result is true at once and the switch
            // below is not reached.
            if (base.OnResponseProcess(Method)) return true;

            // Code 0 breaks to the closing return true. The seven listed codes also return true.
            // Every other code returns false, so the caller sees it as unhandled.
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
