/*
 * Models one message. Its identity, sender, type, subject, content and date forward to a private
 * MessageBase, while the read state, reward count and reward map live only on this object.
 * MessageRewardData is the per-reward record stored in that map.
 */
using Dorvaria.Japan;
using SSL;
using SSLServer.Packet;
using System;
using System.Collections.Generic;


public class MessageRewardData {

    public Table.Enumerations.RewardType m_RewardType; //만들어진 Enum 중에서 골라서 사용함.

    public int m_RefID;

    public int m_Value;

    public int m_Value2;

} //보상 데이터 item으로 부터 필요한값을 가져와서 보상을 표시할때 사용함.

public class MessageData : NetData {
    public int RewardCount;
    /// <summary>
    /// RewardCount is a separate field and is not derived from rewardList, so the two match only if
    /// the caller keeps them equal.
    /// </summary>
    public DB_Message.READ IsRead;

    private MessageBase data = new MessageBase();
    public Dictionary<int, MessageRewardData> rewardList = new Dictionary<int, MessageRewardData>(); //보상 리스트

    

    public long Idx {
        get =>  data._Idx;
        set => data._Idx = value;

    }

    public long GID {
        get => data._GID;
        set => data._GID = value;
    }

    public long FromGID {
        get => data._FromGID;
        set => data._FromGID = value;
    }

    public string FromNickName {
        get => data._FromNickName;
        set => data._FromNickName = value;
    }

    public int FromLv {
        get => data._FromLv;
        set => data._FromLv = value;
    }

    public int FromLeaderCardID {
        get => data._FromLeaderCardID;
        set => data._FromLeaderCardID = value;
    }

    public int MessageType {
        get => data._MessageType;
        set => data._MessageType = value;
    }

    /// <summary>
    /// Cast from the base's int without checking that the value is a defined MessageSubType.
    /// </summary>
    public MessageSubType MessageSubType {
        get => (MessageSubType)data._MessageSubType;
        set => data._MessageSubType = (int)value;
    }

    public string Subject {
        get => data._Subject;
        set => data._Subject = value;
    }

    public string Content {
        get => data._Content;
        set => data._Content = value;
    }

    /// <summary>
    /// Converted through NetUtil on each access, like the other int-encoded dates.
    /// </summary>
    public DateTime RegDate {
        get => NetUtil.GetDateTimeByInt(data._RegDate);
        set => data._RegDate = NetUtil.GetIntByDateTime(value);
    }
}
