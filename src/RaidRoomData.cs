/*
 * Describes one raid room as a network data object. Its properties pass straight through to fields
 * of a wrapped packet, so setting a property changes the packet. That packet data covers the raid
 * and boss identity, boss level and HP, player count, start and end times, and a server URL.
 */
using System;
using UnityEngine;
using SSLServer.Packet;
using Table;

public class RaidRoomData : NetData
{
    SSLServer.Packet.RaidRoomBase data = new SSLServer.Packet.RaidRoomBase();
    public Int64 RaidGID { get { return data._RaidGID; } set { data._RaidGID = value; } }
    public int RaidID { get { return data._RaidID; } set { data._RaidID = value; } }
    public Enumerations.RaidType RaidType { get { return data._RaidType; } set { data._RaidType = value; } }
    public string _OpenNN { get { return data._OpenNN; } set { data._OpenNN = value; } }
    public int HouseID { get { return data._HouseID; } set { data._HouseID = value; } }
    public int BossID { get { return data._BossID; } set { data._BossID = value; } }
    public int BossLV { get { return data._BossLV; } set { data._BossLV = value; } }
    public int BossHP { get { return data._BossHP; } set { data._BossHP = value; } }
    public int PlayerCount { get { return data._PlayerCount; } set { data._PlayerCount = value; } }
    /// <summary>
    /// RaidStart and RaidEnd map to the packet's _StartTime and _EndTime fields.
    /// </summary>
    public DateTime RaidStart { get { return data._StartTime; } set { data._StartTime = value; } }
    public DateTime RaidEnd { get { return data._EndTime; } set { data._EndTime = value; } }
    public string ServerRaidURL { get { return data._ServerRaidURL; } set { data._ServerRaidURL = value; } }

    /// <summary>
    /// RaidIDX and MixCardEnable are plain fields kept only on this object, outside the packet.
    /// </summary>
    public Int64 RaidIDX;
    public bool MixCardEnable = false;

    public RaidRoomData()
    {
    }
}
