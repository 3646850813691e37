namespace Dorvaria.Japan
{
    /// <summary>
    /// Owned items: getdata/setdata rows of this type map into DB_Character.Row.Items (RO_Item).
    /// </summary>
    public static class DB_Item
    {
        public const string NAME = DB_Data.TYPE.ITEM;
    }
}
