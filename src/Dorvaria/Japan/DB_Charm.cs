namespace Dorvaria.Japan
{
    /// <summary>
    /// Equipped charm slots: rows of this type map into DB_Character.Row.Charm (RO_Charm).
    /// </summary>
    public static class DB_Charm
    {
        public const string NAME = DB_Data.TYPE.EQUIP_SLOT;
    }
}
