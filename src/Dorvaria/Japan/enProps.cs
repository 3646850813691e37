namespace Dorvaria.Japan
{
    /// <summary>
    /// Numbered field names of the experience values in a data row's attributes
    /// (the same 1, 101, 201, 301 and 401 that RM_ExploreDungeon and RO_TrophyExp read).
    /// </summary>
    public enum enProps
    {
        Exp       = 1,
        MaxExp    = 101,
        DMaxExp   = 201,
        KAvatar   = 301,
        CarFriend = 401,
    }
}
