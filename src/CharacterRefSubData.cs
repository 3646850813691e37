/*
 * Wraps one CharacterRefSubBase packet object and exposes its fields as typed properties, so
 * callers read and write character sub-state through this class while the base object holds the
 * actual values. Every property forwards straight to a field of data with no checks or clamping.
 * The four DateTime properties instead convert through NetUtil, storing an int in the base and
 * rebuilding a DateTime on each read. No property keeps state of its own, so replacing data swaps
 * every value at once.
 */
using System;
using SSL;
using SSLServer.Packet;
using UnityEngine;

public class CharacterRefSubData : NetData {
    /// <summary>
    /// Public and writable, so callers may read the raw base fields or replace the whole object. It
    /// must never be set to null, because every property below dereferences it without a check.
    /// </summary>
    public CharacterRefSubBase data = new CharacterRefSubBase();

    public int TitleID {
        get => data._TitleID;
        set => data._TitleID = value;
    }

    public int DeckNum {
        get => data._DeckNum;
        set => data._DeckNum = value;
    }

    public int KeepMMT {
        get => data._KeepMMT;
        set => data._KeepMMT = value;
    }

    public int TutorialIndex {
        get => data._TutorialIndex;
        set => data._TutorialIndex = value;
    }

    public string Introduction {
        get => data._Introduction;
        set => data._Introduction = value;
    }

    public int ShopDiscountID {
        get => data._ShopDiscountID;
        set => data._ShopDiscountID = value;
    }

    /// <summary>
    /// PGachaCount through OrdinaryAchievementCount are plain int counters. Nothing here
    /// increments, bounds or resets them, so each holds exactly what the caller last wrote.
    /// </summary>
    public int PGachaCount {
        get => data._PGachaCount;
        set => data._PGachaCount = value;
    }

    public int KGachaCount {
        get => data._KGachaCount;
        set => data._KGachaCount = value;
    }

    public int EnchantCount {
        get => data._EnchantCount;
        set => data._EnchantCount = value;
    }

    public int EvolutionCount {
        get => data._EvolutionCount;
        set => data._EvolutionCount = value;
    }

    public int SellCardCount {
        get => data._SellCardCount;
        set => data._SellCardCount = value;
    }

    public int DungeonClearCount {
        get => data._DungeonClearCount;
        set => data._DungeonClearCount = value;
    }

    public int PVEBattleWinCount {
        get => data._PVEBattleWinCount;
        set => data._PVEBattleWinCount = value;
    }

    public int DailyDungeonBattleWinCount {
        get => data._DailyDungeonBattleWinCount;
        set => data._DailyDungeonBattleWinCount = value;
    }

    public int CardGetCount {
        get => data._CardGetCount;
        set => data._CardGetCount = value;
    }

    public int SRCardGetCount {
        get => data._SRCardGetCount;
        set => data._SRCardGetCount = value;
    }

    public int ElixirCount {
        get => data._ElixirCount;
        set => data._ElixirCount = value;
    }

    public int DailyAchievementCount {
        get => data._DailyAchievementCount;
        set => data._DailyAchievementCount = value;
    }

    public int SeasonAchievementCount {
        get => data._SeasonAchievementCount;
        set => data._SeasonAchievementCount = value;
    }

    public int OrdinaryAchievementCount {
        get => data._OrdinaryAchievementCount;
        set => data._OrdinaryAchievementCount = value;
    }

    /// <summary>
    /// The arena values sit side by side in the base but are set independently. None of them is
    /// derived from another here, so win, loss, total and after-win counts agree only if callers
    /// keep them in step.
    /// </summary>
    public int FameArena {
        get => data._FameArena;
        set => data._FameArena = value;
    }

    public int ArenaIdx {
        get => data._ArenaIdx;
        set => data._ArenaIdx = value;
    }

    public int ArenaWin {
        get => data._ArenaWin;
        set => data._ArenaWin = value;
    }

    public int ArenaLose {
        get => data._ArenaLose;
        set => data._ArenaLose = value;
    }

    public int ArenaTotalWin {
        get => data._ArenaTotalWin;
        set => data._ArenaTotalWin = value;
    }

    public int ArenaAfterWin {
        get => data._ArenaAfterWin;
        set => data._ArenaAfterWin = value;
    }

    public int ArenaFreeEnterCount {
        get => data._ArenaFreeEnterCount;
        set => data._ArenaFreeEnterCount = value;
    }

    /// <summary>
    /// Kept as an int in _ArenaFreeEnterDay. Each get calls NetUtil.GetDateTimeByInt afresh, so a
    /// value read back is whatever survives the round trip through GetIntByDateTime and back.
    /// </summary>
    public DateTime ArenaFreeEnterDay {
        get => NetUtil.GetDateTimeByInt(data._ArenaFreeEnterDay);
        set => data._ArenaFreeEnterDay = NetUtil.GetIntByDateTime(value);
    }

    public int LimitBuyItem3_Count {
        get => data._LimitBuyItem3_Count;
        set => data._LimitBuyItem3_Count = value;
    }

    public bool IsRecommend {
        get => data._IsRecommend;
        set => data._IsRecommend = value;
    }

    public bool IsReview {
        get => data._IsReview;
        set => data._IsReview = value;
    }

    public bool IsDeck_5 {
        get => data._IsDeck_5;
        set => data._IsDeck_5 = value;
    }

    /// <summary>
    /// Assist1_Time and Assist2_Time use the same int encoding as ArenaFreeEnterDay, and each is
    /// converted on its own on every get and set.
    /// </summary>
    public DateTime Assist1_Time {
        get => NetUtil.GetDateTimeByInt(data._Assist1_Time);
        set => data._Assist1_Time = NetUtil.GetIntByDateTime(value);
    }

    public DateTime Assist2_Time {
        get => NetUtil.GetDateTimeByInt(data._Assist2_Time);
        set => data._Assist2_Time = NetUtil.GetIntByDateTime(value);
    }

    public DateTime UpdateTime {
        get => NetUtil.GetDateTimeByInt(data._UpdateTime);
        set => data._UpdateTime = NetUtil.GetIntByDateTime(value);
    }
}
