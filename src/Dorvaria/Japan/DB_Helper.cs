namespace Dorvaria.Japan
{
    /// <summary>
    /// Friend helper state: rows of this type map into DB_Character.Row.Helper (RO_Helper).
    /// </summary>
    public static class DB_Helper
    {
        public const string NAME = DB_Data.TYPE.HELPER;
    }
}
