/*
 * Carries the result of a dice end step: an end type, an item ID and check value, a block of
 * Search fields (GID, level, nickname, card and introduction), and reward data. Every property
 * forwards to a private DiceEndBase.
 */
using SSLServer.Packet;
using static Table.Enumerations;

public class DiceEndData : NetData {
    
    private DiceEndBase data = new DiceEndBase();

    /// <summary>
    /// Stored in the base as the enum itself, unlike rewardType below, which is narrowed to a byte.
    /// </summary>
    public DiceEndType DiceEndType {
        get => data._DiceEndType;
        set => data._DiceEndType = value;
    }

    public int ItemID {
        get => data._ItemID;
        set => data._ItemID = value;
    }

    public int CheckValue {
        get => data._CheckValue;
        set => data._CheckValue = value;
    }

    public long SearchGID {
        get => data._SearchGID;
        set => data._SearchGID = value;
    }
    
    public int SearchLv {
        get => data._SearchLv;
        set => data._SearchLv = value;
    }

    public string SearchNickName {
        get => data._SearchNickName;
        set => data._SearchNickName = value;
    }
    
    public int SearchCardID {
        get => data._SearchCardID;
        set => data._SearchCardID = value;
    }
    
    public string SearchIntroduction {
        get => data._SearchIntroduction;
        set => data._SearchIntroduction = value;
    }


    public LuckyEventRewardType rewardType {
        get => (LuckyEventRewardType)data._rewardType;
        // The byte cast keeps only the low eight bits, so a reward type value above 255 would read
        // back as a different value.
        set => data._rewardType = (byte)value;
    }

    public int luckyEventID {
        get => data._luckyEventID;
        set => data._luckyEventID = value;
    }
}
