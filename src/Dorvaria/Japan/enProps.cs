namespace Dorvaria.Japan
{
    /// <summary>
    /// Numbered properties of a data row's Attribute text (DB_Data.Row.Attributes names its
    /// columns by these numbers).
    /// </summary>
    public enum enProps
    {
        Exp = 1,
        MaxExp = 2,
        DMaxExp = 3,
        KAvatar = 4,
        CarFriend = 5,
    }
}
