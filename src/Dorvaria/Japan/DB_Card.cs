namespace Dorvaria.Japan
{
    /// <summary>
    /// Owned cards: getdata/setdata rows of this type map into DB_Character.Row.Cards (RO_Card).
    /// </summary>
    public static class DB_Card
    {
        public const string NAME = DB_Data.TYPE.CARD;
    }
}
