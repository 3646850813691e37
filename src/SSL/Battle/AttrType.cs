namespace SSL.Battle
{
    /// <summary>
    /// Base attributes a passive skill adds to a deck (IDeck.AddAttrValue).
    /// </summary>
    public enum AttrType
    {
        DP = 0,
        CP,
        CIA,
        RES,
        DR,
        EVA,
        SR,
        ResBlind,
        ResChaos,
        ResCharm,
        ResFrozen,
        ResSlience,
        HP_RATE,
        ATK_RATE,
    }
}
