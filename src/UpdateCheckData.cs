/*
 * Wraps an update-check packet as a network data object; each property reads and writes the
 * matching packet field, and data is public, so callers can also change the packet directly.
 */
using System;
using UnityEngine;
using SSLServer.Packet;

public class UpdateCheckData : NetData
{
    public SSLServer.Packet.UpdateCheckBase data = new SSLServer.Packet.UpdateCheckBase();

    public UpdateCheckData()
    {
    }

    public int No { get{return data._No;} set { data._No = value; } }
    public SSL.UpdateCheckType UpdateCheckType { get{return data._UpdateCheckType;} set { data._UpdateCheckType = value; } }
    /// <summary>
    /// ValueInt1 is 64-bit while ValueInt2 and ValueInt3 are 32-bit.
    /// </summary>
    public Int64 ValueInt1 { get{return data._ValueInt1;} set { data._ValueInt1 = value; } }
    public int ValueInt2 { get{return data._ValueInt2;} set { data._ValueInt2 = value; } }
    public int ValueInt3 { get{return data._ValueInt3;} set { data._ValueInt3 = value; } }
}
