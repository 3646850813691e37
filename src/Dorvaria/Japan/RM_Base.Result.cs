namespace Dorvaria.Japan
{
    /// <summary>
    /// Result codes that request classes switch on by bare name; the numbers are eResultCode's
    /// codes of the same meaning.
    /// </summary>
    public partial class RM_Base
    {
        public const int RESULT_SUCCESS             = 0;
        public const int ERROR_SERVER_MAINTENANCE   = 10033;    // eResultCode.ERROR_AUTH_APP_STOP
        public const int ERROR_DELETED_USER         = 10120;    // eResultCode.ERROR_REG_MEMBER_WITHDRAWAL
        public const int ERROR_NO_SEARCH_DATA       = 10221;    // eResultCode.ERROR_COMMON_INFO_INVALID
        public const int ERROR_DB_EXCEPTION         = 20001;    // eResultCode.ERROR_DB_USER_INSERT
    }
}
