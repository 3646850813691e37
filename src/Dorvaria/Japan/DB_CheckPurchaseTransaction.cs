namespace Dorvaria.Japan
{
    /// <summary>
    /// Purchase transaction records (cash items); the client keeps nothing from these rows.
    /// </summary>
    public static class DB_CheckPurchaseTransaction
    {
        public const string NAME = DB_Data.TYPE.CASH;
    }
}
