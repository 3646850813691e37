/*
 * Pairs a social raid turn's type with a text message in public fields.
 */
using static Table.Enumerations;

public class sysRaidTurnInfo
{
    public SocialRaidTurnType turnType;

    public string turnMessage;
}
