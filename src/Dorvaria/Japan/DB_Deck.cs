namespace Dorvaria.Japan
{
    /// <summary>
    /// Decks: getdata/setdata rows of this type map into DB_Character.Row.Decks (RO_Deck), or the arena deck (DB_Arena.KEYS.BATTLE).
    /// </summary>
    public static class DB_Deck
    {
        public const string NAME = DB_Data.TYPE.DECK;
    }
}
