/*
 * Exposes a banner's ID, order number and used flag over a public GCBannerInfoBase, which callers
 * may also access directly.
 */
using SSLServer.Packet;

public class GCBannerInfoData : NetData {
    public GCBannerInfoBase data = new GCBannerInfoBase();

    public int BannerID {
        get => data._BannerID;
        set => data._BannerID = value;
    }

    public int OrderNum {
        get => data._OrderNum;
        set => data._OrderNum = value;
    }

    public bool IsUsed {
        get => data._IsUsed;
        set => data._IsUsed = value;
    }
}
