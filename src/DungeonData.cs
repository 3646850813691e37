/*
 * Describes one dungeon instance. The ID, type, room number, avoid count, state and two timestamps
 * go through a private DungeonBase, while the public fields are kept only on this object and are
 * not part of that base.
 */
using SSLServer.Packet;
using static Table.Enumerations;
using System;
using Dorvaria.Japan;

public class DungeonData : NetData {
    public long DungeonIDX;
    public int LandMarkID;
    public int MaxRoomNo;
    public MonsterType MonsterType;
    public int LeaderCardID;
    public bool IsDisappear;
    /// <summary>
    /// Defaults to DateTime.MinValue and is held as a plain DateTime, not in the int form that
    /// EndTime and UpdateTime use.
    /// </summary>
    public DateTime DisappearDate = DateTime.MinValue;
    public int PVP_TotalMonsterMaxHP;
    public int PVP_TotalMonsterHP;

    private DungeonBase data = new DungeonBase();

    public int DungeonID {
        get => data._DungeonID;
        set => data._DungeonID = value;
    }

    public DungeonType DungeonType {
        get => data._DungeonType;
        set => data._DungeonType = value;
    }

    public int RoomNo {
        get => data._RoomNo;
        set => data._RoomNo = value;
    }

    public int AvoidCount {
        get => data._AvoidCount;
        set => data._AvoidCount = value;
    }

    /// <summary>
    /// The one property whose name differs from its base field: State reads and writes
    /// _DungeonState.
    /// </summary>
    public DungeonState State {
        get => data._DungeonState;
        set => data._DungeonState = value;
    }

    public DateTime EndTime {
        get => NetUtil.GetDateTimeByInt(data._EndTime);
        set => data._EndTime = NetUtil.GetIntByDateTime(value);
    }

    public DateTime UpdateTime {
        get => NetUtil.GetDateTimeByInt(data._UpdateTime);
        set => data._UpdateTime = NetUtil.GetIntByDateTime(value);
    }
}
