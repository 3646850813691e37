namespace Dorvaria.Japan
{
    /// <summary>
    /// Craft slots: rows of this type map into DB_Character.Row.CraftSlots (RO_CraftSlot).
    /// </summary>
    public static class DB_CraftSlot
    {
        public const string NAME = DB_Data.TYPE.CRAFTSLOT;
    }
}
