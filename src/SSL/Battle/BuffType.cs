namespace SSL.Battle
{
    /// <summary>
    /// Battle stat bonus kinds (not Table.Enumerations.BuffType). Each flat value is followed by its
    /// rate; the dictionaries in BattleActor/DeckActor hold every value from ADD_HP up to MAX.
    /// </summary>
    public enum BuffType
    {
        ADD_HP = 0,
        ADD_HP_RATE,
        ADD_ATK,
        ADD_ATK_RATE,
        ADD_DP,
        ADD_DP_RATE,
        ADD_CP,
        ADD_CP_RATE,
        ADD_SR,
        ADD_SR_RATE,
        ADD_EVA,
        ADD_EVA_RATE,
        ADD_RES,
        ADD_RES_RATE,
        ADD_RES_BLIND,
        ADD_RES_BLIND_RATE,
        ADD_RES_CHAOS,
        ADD_RES_CHAOS_RATE,
        ADD_RES_CHARM,
        ADD_RES_CHARM_RATE,
        ADD_RES_FROZEN,
        ADD_RES_FROZEN_RATE,
        ADD_RES_SILENCE,
        ADD_RES_SILENCE_RATE,
        ADD_CIA,
        ADD_CIA_RATE,
        ADD_DR,
        ADD_DR_RATE,
        ADD_PVR,
        ADD_PVR_RATE,
        MAX,
    }
}
