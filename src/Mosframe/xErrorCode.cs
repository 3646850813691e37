namespace Mosframe
{
    /// <summary>
    /// Framework result codes (ResultCode of an xRemoteMethod). 11-14 are set by the client when
    /// the HTTP exchange itself fails; the rest come from the server's "Error" value.
    /// </summary>
    public class xErrorCode
    {
        public const int Succeed                 = 0;
        public const int AuthenticationFail      = 1;
        public const int InitializeFail          = 2;
        public const int InvalidRequest          = 3;
        public const int ServerFail              = 5;
        public const int ConnectFail             = 11;   // no reply from the host
        public const int InvalidResponse         = 12;   // reply is not the JSON object expected
        public const int HttpFail                = 13;   // HTTP status other than 200
        public const int Timeout                 = 14;
        public const int DB_Error_Nodata         = 21;
        public const int ListCount_Over          = 22;
        public const int NotEnoughGold           = 23;
        public const int NotFriend               = 24;
        public const int NotEnoughDiaForJoin     = 25;
        public const int Event_BuyCountExceeds   = 26;
        public const int NotMinCashBuyCountEvent = 27;
        public const int Not_GoldGachaFever      = 28;
    }
}
