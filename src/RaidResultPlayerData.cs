/*
 * Holds one player's raid result as a network data object: every property reads and writes the
 * matching underscore field of a wrapped packet object, so the packet always reflects what callers
 * set. The result covers damage, damage rate, attack count and two reward slots, each slot with an
 * id, a type and a count.
 */
using System;
using UnityEngine;
using SSLServer.Packet;
using Table;

public class RaidResultPlayerData : NetData
{
    /// <summary>
    /// Backing packet, created with the object so no property ever reads from a missing packet.
    /// </summary>
    SSLServer.Packet.RaidResultPlayerBase data = new SSLServer.Packet.RaidResultPlayerBase();
    public int ID { get { return data._ID; } set { data._ID = value; } }
    public Int64 GID { get { return data._GID; } set { data._GID = value; } }
    public string Name { get { return data._Name; } set{ data._Name = value; } }
    public int Portrait { get{ return data._Portrait; } set { data._Portrait = value; } }
    public int Dmg { get{ return data._Dmg; } set{ data._Dmg = value; } }
    public int DmgRate { get{ return data._DmgRate; } set { data._DmgRate = value; } }
    public Enumerations.HolyID HolyID { get{ return data._HolyID; } set { data._HolyID = value; } }
    public int AttackCount { get{ return data._AttackCount; } set { data._AttackCount = value; } }
    public int ClearReward { get{ return data._ClearReward; } set { data._ClearReward = value; } }
    public Enumerations.RewardType ClearRewardType { get{ return data._ClearRewardType; } set { data._ClearRewardType = value; } }
    public int ClearRewardCount { get{ return data._ClearRewardCount; } set { data._ClearRewardCount = value; } }
    public int ClearReward2 { get{ return data._ClearReward2; } set { data._ClearReward2 = value; } }
    public Enumerations.RewardType ClearRewardType2 { get{ return data._ClearRewardType2; } set { data._ClearRewardType2 = value; } }
    public int ClearRewardCount2 { get{ return data._ClearRewardCount2; } set { data._ClearRewardCount2 = value; } }
    /// <summary>
    /// Unlike the properties, GoalDmg lives only on this class and is not written to the packet; it
    /// starts at 0.
    /// </summary>
    public int GoalDmg = 0;
    public RaidResultPlayerData()
    {
    }
}
