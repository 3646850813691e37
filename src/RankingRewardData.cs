/*
 * A plain record of one ranking reward: its type, ID and count.
 */
using System;
using SSL;

public class RankingRewardData
{
    public Table.Enumerations.RewardType eRewardType;
    public Int64 Id;
    public int Count;
}
