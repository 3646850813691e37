/*
 * Holds one item entry. ItemIdx stays on this object, while the ID, both counts, the slot and the
 * remaining time forward to a private ItemBase.
 */
using SSLServer.Packet;
using System;

public class ItemData : NetData {
    public long ItemIdx;

    private ItemBase data = new ItemBase();

    

    public int ItemID {
        get => data._ItemID;
        set => data._ItemID = value;
    }

    public int ItemCount {
        get => data._ItemCount;
        set => data._ItemCount = value;
    }

    /// <summary>
    /// Stored directly as a DateTime, without the NetUtil int conversion that other classes use for
    /// their dates.
    /// </summary>
    public DateTime TimeRemaining {
        get => data._TimeRemaining;
        set => data._TimeRemaining = value;
    }

    public int SlotNum {
        get => data._SlotNum;
        set => data._SlotNum = value;
    }

    public long Count {
        get => data._Count;
        set => data._Count = value;
    }
}
