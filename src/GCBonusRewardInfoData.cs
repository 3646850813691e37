/*
 * Wraps one bonus reward entry in a public GCBonusRewardInfoBase. The reward type and event type
 * stay plain ints, while StartDate and EndDate convert through NetUtil's int encoding.
 */
using SSLServer.Packet;
using System;

public class GCBonusRewardInfoData : NetData {
    public GCBonusRewardInfoBase data = new GCBonusRewardInfoBase();

    public long Idx {
        get => data._Idx;
        set => data._Idx = value;
    }

    public int BonusRewardType {
        get => data._BonusRewardType;
        set => data._BonusRewardType = value;
    }

    public int RefID {
        get => data._RefID;
        set => data._RefID = value;
    }

    /// <summary>
    /// StartDate and EndDate are stored independently, and nothing here checks that one comes
    /// before the other.
    /// </summary>
    public DateTime StartDate {
        get => NetUtil.GetDateTimeByInt(data._StartDate);
        set => data._StartDate = NetUtil.GetIntByDateTime(value);
    }

    public DateTime EndDate {
        get => NetUtil.GetDateTimeByInt(data._EndDate);
        set => data._EndDate = NetUtil.GetIntByDateTime(value);
    }

    public int BMEventType {
        get => data._BMEventType;
        set => data._BMEventType = value;
    }

    public int LimitBuy {
        get => data._LimitBuy;
        set => data._LimitBuy = value;
    }
}
