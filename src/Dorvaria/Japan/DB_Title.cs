namespace Dorvaria.Japan
{
    /// <summary>
    /// Owned titles: getdata/setdata rows of this type map into DB_Character.Row.Titles (RO_Title).
    /// </summary>
    public static class DB_Title
    {
        public const string NAME = DB_Data.TYPE.TITLE;
    }
}
