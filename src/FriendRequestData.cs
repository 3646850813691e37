/*
 * Exposes a friend request's From fields (GID, level, nickname, leader card, artefact and check
 * counts) plus a last login date and an introduction. All of them forward to a private
 * FriendRequestBase with no checks.
 */
using System;
using SSLServer.Packet;

public class FriendRequestData : NetData {
    private FriendRequestBase data = new FriendRequestBase();

    
    
    public long FromGID {
        get => data._FromGID;
        set => data._FromGID = value;
    }
    public int FromLv {
        get => data._FromLv;
        set => data._FromLv = value;
    }
    public string FromNickName {
        get => data._FromNickName;
        set => data._FromNickName = value;
    }
    public int FromLeaderCardID {
        get => data._FromLeaderCardID;
        set => data._FromLeaderCardID = value;
    }
    public int FromArtefactID {
        get => data._FromArtefactID;
        set => data._FromArtefactID = value;
    }
    public int FromCheckCount {
        get => data._FromCheckCount;
        set => data._FromCheckCount = value;
    }
    public int FromCheckMaxCount {
        get => data._FromCheckMaxCount;
        set => data._FromCheckMaxCount = value;
    }
    /// <summary>
    /// Kept as an int in the base and converted through NetUtil on every read and write, the same
    /// encoding the other friend classes use.
    /// </summary>
    public DateTime FriendLastLoginDate {
        get => NetUtil.GetDateTimeByInt(data._FriendLastLoginDate);
        set => data._FriendLastLoginDate = NetUtil.GetIntByDateTime(value);
    }
    public string FriendIntroduction {
        get => data._FriendIntroduction;
        set => data._FriendIntroduction = value;
    }
}
