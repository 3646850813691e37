/*
 * Maps a DiceBase onto typed properties, casting the event type and reward type to and from the
 * base's int and byte fields.
 */
using SSLServer.Packet;
using static Table.Enumerations;

public class DiceData : NetData {
    private DiceBase data = new DiceBase();

    public Table.Enumerations.EventType eventType {
        get => (Table.Enumerations.EventType)data._eventType;
        set => data._eventType = (int)value;
    }

    public int eventValue {
        get => data._eventValue;
        set => data._eventValue = value;
    }

    public LuckyEventRewardType rewardType {
        get => (LuckyEventRewardType)data._rewardType;
        // Stored as a byte, so only reward type values from 0 to 255 read back unchanged.
        set => data._rewardType = (byte)value;
    }

    public int luckyEventID {
        get => data._lucyEventID;
        set => data._lucyEventID = value;
    }
}
