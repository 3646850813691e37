/*
 * Presents one friend list entry as properties over a private FriendCommonBase. Every accessor
 * forwards to the matching base field. The three DateTime properties convert through NetUtil's int
 * encoding on each get and set. Nothing here validates values or ties fields together, so a pair
 * such as FriendCheckCount and FriendCheckMaxCount holds whatever the caller writes.
 */
using SSLServer.Packet;
using System;

public class FriendCommonData : NetData {
    private FriendCommonBase data = new FriendCommonBase();

    

    /// <summary>
    /// FriendGID and SearchFriendGID are separate base fields, so setting one leaves the other
    /// unchanged.
    /// </summary>
    public long FriendGID {
        get => data._FriendGID;
        set => data._FriendGID = value;
    }
    public long SearchFriendGID {
        get => data._SearchFriendGID;
        set => data._SearchFriendGID = value;
    }
    public int FriendLv {
        get => data._FriendLv;
        set => data._FriendLv = value;
    }
    public string FriendNickName {
        get => data._FriendNickName;
        set => data._FriendNickName = value;
    }
    public int FriendLeaderCardID {
        get => data._FriendLeaderCardID;
        set => data._FriendLeaderCardID = value;
    }
    public int FriendLeaderCardLv {
        get => data._FriendLeaderCardLv;
        set => data._FriendLeaderCardLv = value;
    }
    public int FriendLeaderCardRank {
        get => data._FriendLeaderCardRank;
        set => data._FriendLeaderCardRank = value;
    }
    public int FriendElementalCardID {
        get => data._FriendElementalCardID;
        set => data._FriendElementalCardID = value;
    }
    public int FriendArtefactCardID {
        get => data._FriendArtefactCardID;
        set => data._FriendArtefactCardID = value;
    }
    /// <summary>
    /// Like HelperTime and MercenaryTime, kept as an int and rebuilt as a new DateTime on every
    /// read.
    /// </summary>
    public DateTime FriendLastLoginDate {
        get => NetUtil.GetDateTimeByInt(data._FriendLastLoginDate);
        set => data._FriendLastLoginDate = NetUtil.GetIntByDateTime(value);
    }
    public int FriendCheckCount {
        get => data._FriendCheckCount;
        set => data._FriendCheckCount = value;
    }
    public int FriendCheckMaxCount {
        get => data._FriendCheckMaxCount;
        set => data._FriendCheckMaxCount = value;
    }
    public string FriendIntroduction {
        get => data._FriendIntroduction;
        set => data._FriendIntroduction = value;
    }
    public DateTime HelperTime {
        get => NetUtil.GetDateTimeByInt(data._HelperTime);
        set => data._HelperTime = NetUtil.GetIntByDateTime(value);
    }
    /// <summary>
    /// An int rather than a bool, so any integer can be stored; no meaning for particular values is
    /// defined in this class.
    /// </summary>
    public int IsReward {
        get => data._IsReward;
        set => data._IsReward = value;
    }
    public DateTime MercenaryTime
    {
        get => NetUtil.GetDateTimeByInt(data._MercenaryTime);
        set => data._MercenaryTime = NetUtil.GetIntByDateTime(value);
    }
}
