namespace Dorvaria.Japan
{
    /// <summary>
    /// Arena data: the deck row that holds the arena deck.
    /// </summary>
    public static class DB_Arena
    {
        public class KEYS
        {
            public const string BATTLE = DB_Data.NAME.ARENA_DECK;   // the arena deck row of the deck type
        }
    }
}
