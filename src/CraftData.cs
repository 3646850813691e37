/*
 * Exposes a craft ID and its end time from a private CraftBase, converting the end time between
 * DateTime and the base's int form through NetUtil.
 */
using System;
using SSLServer.Packet;

public class CraftData : NetData {
    private CraftBase data = new CraftBase();

    

    public int CraftID {
        get => data._CraftID;
        set => data._CraftID = value;
    }
    public DateTime CraftEndTime {
        get => NetUtil.GetDateTimeByInt(data._CraftEndTime);
        set => data._CraftEndTime = NetUtil.GetIntByDateTime(value);
    }

    public CraftData GetCraftData() {
        CraftData returnValue = new CraftData();

        return returnValue;
    }
}
