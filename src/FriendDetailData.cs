/*
 * Gathers the detail view of one friend. Profile fields forward to a private FriendDetailBase,
 * while the deck map and the title and trophy bonus fields live only on this object and are filled
 * by callers. UpdateTime converts through NetUtil's int form, and LeaderDeckSlotNum casts between
 * DeckSlotNum and the base's int.
 */
using System;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSLServer.Packet;

public class FriendDetailData : NetData {
    private FriendDetailBase data = new FriendDetailBase();
    /// <summary>
    /// Keyed by slot, so each slot holds at most one card and assigning an existing key replaces
    /// its card. It starts empty, and this class never fills it.
    /// </summary>
    public Dictionary<DeckSlotNum, InventoryData> Deck_Friend = new Dictionary<DeckSlotNum, InventoryData>();

    /// <summary>
    /// Bonus values kept outside the base. Some exist only as an int, some only as a float and some
    /// as both, and nothing here keeps the int and float forms in step.
    /// </summary>
    public int AddTitleHP;
    public float AddTitleHPFloat;
    public int AddTitleATK;
    public float AddTitleATKFloat;
    public int AddTitleDEF;
    public float AddTitleCPFloat;
    public float AddTitleEVAFloat;
    public float AddTrophyHPFloat;
    public float AddTrophyATKFloat;
    public int AddTrophyDEF;
    public float AddTrophyCPFloat;
    public float AddTrophyEVAFloat;

    public long FriendGID {
        get => data._FriendGID;
        set => data._FriendGID = value;
    }

    public string NickName {
        get => data._NickName;
        set => data._NickName = value;
    }

    public int Lv {
        get => data._Lv;
        set => data._Lv = value;
    }

    public int Exp {
        get => data._Exp;
        set => data._Exp = value;
    }

    public int Ki {
        get => data._Ki;
        set => data._Ki = value;
    }

    public int HouseID {
        get => data._HouseID;
        set => data._HouseID = value;
    }

    public int TitleID {
        get => data._TitleID;
        set => data._TitleID = value;
    }

    public int PlayerID {
        get => data._PlayerID;
        set => data._PlayerID = value;
    }

    public int FriendCount {
        get => data._FriendCount;
        set => data._FriendCount = value;
    }

    public int FriendMaxCount {
        get => data._FriendMaxCount;
        set => data._FriendMaxCount = value;
    }

    public int ElementalID {
        get => data._ElementalID;
        set => data._ElementalID = value;
    }

    public int ArtefactID {
        get => data._ArtefactID;
        set => data._ArtefactID = value;
    }

    public int LeaderCardID {
        get => data._LeaderCardID;
        set => data._LeaderCardID = value;
    }

    public string Introduction {
        get => data._Introduction;
        set => data._Introduction = value;
    }

    public DateTime UpdateTime {
        get => NetUtil.GetDateTimeByInt(data._UpdateTime);
        set => data._UpdateTime = NetUtil.GetIntByDateTime(value);
    }

    public int HolyID {
        get => data._HolyID;
        set => data._HolyID = value;
    }

    /// <summary>
    /// The cast does not check that the stored int names a defined DeckSlotNum.
    /// </summary>
    public DeckSlotNum LeaderDeckSlotNum {
        get => (DeckSlotNum)data._LeaderDeckSlotNum;
        set => data._LeaderDeckSlotNum = (int)value;
    }
}
