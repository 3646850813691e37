using System;
using static Table.Enumerations;
using Dorvaria.Japan;
using SSL;
using SSLServer.Packet;
using UnityEngine;
using PRIRORA;

public class InventoryData : NetData {
    /// <summary>
    /// An empty card: ID 0, level 1, rank 1, unlocked, with a MinValue registration date.
    /// </summary>
    public InventoryData() : this(0, 1, 1, false, DateTime.MinValue) {
    }

    /// <summary>
    /// Chains with Idx -1, Exp 0 and IsDeck true, so a card built here reads as a deck member.
    /// </summary>
    public InventoryData(int CardID, int level, int rank, bool isLock,
        [System.Runtime.InteropServices.Optional] DateTime regData)
        : this(CardID, level, rank, isLock, -1, 0, regData, true) {
    }
    
    private InventoryBase data = new InventoryBase();

    public InventoryData(int CardID, int level, int rank, bool isLock, long Idx, int Exp, DateTime regData, bool IsDeck,
        Int64 MID = 0) {
        // A MID of 0 means use the current account's MID. It stays 0 if no account is loaded.
        if (MID == 0 && DB_Account.I != null) MID = DB_Account.I.MID;


        // Replaces the instance made by the field initializer, so every value below starts from a
        // fresh record.
        data = new InventoryBase();

        this.Idx = Idx;
        this.CardID = CardID;
        Lv = level;
        this.Exp = Exp;
        Rank = rank;
        RegDate = regData;
        this.IsDeck = IsDeck;


        IsLock = isLock;

        // Must run after CardID, Lv and Idx are set, because the table and live-card lookups read
        // them.
        GenTable_InventoryData(MID);
    }
    
    
    private CT_CardInfos.Row _cardInfo = null;
    private CT_CardStatInfos.Row _cardStat = null;


    private int local_HP = 0;
    private int local_ATK = 0;
    private bool local_isDeck = false;


    public long Idx {
        get => data._Idx;
        set => data._Idx = value;
    }

    public int CardID {
        get => ByteShift.DecodingInt(data._CardID);
        set => data._CardID = ByteShift.EncodingInt(value);
    }

    public int Lv {
        get => ByteShift.DecodingInt(data._Lv);
        set => data._Lv = ByteShift.EncodingInt(value);
    }

    public int Exp {
        get => ByteShift.DecodingInt(data._Exp);
        set => data._Exp = ByteShift.EncodingInt(value);
    }

    public int Rank {
        get => ByteShift.DecodingInt(data._Rank);
        set => data._Rank = ByteShift.EncodingInt(value);
    }

    public DateTime RegDate {
        get => NetUtil.GetDateTimeByInt(data._RegDate);
        set => data._RegDate = NetUtil.GetIntByDateTime(value);
    }

    public DateTime ExpireTime {
        get => NetUtil.GetDateTimeByInt(data._ExpireTime);
        set => data._ExpireTime = NetUtil.GetIntByDateTime(value);
    }

    public int ExtendCount {
        get => data._ExtendCount;
        set => data._ExtendCount = value;
    }

    /// <summary>
    /// IsLock and IsDeck live only on this object and are not written to the InventoryBase record.
    /// </summary>
    public bool IsLock { get; set; }
    public DateTime GetExpireTime { get => ExpireTime; set => ExpireTime = value; }
    public DateTime GetRegDate { get => RegDate; set => RegDate = value; }
    public int GetLevel { get => Lv; set => Lv = value; }
    public int GetHP { get => local_HP; set => local_HP = value; }
    public int GetATK { get => local_ATK; set => local_ATK = value; }
    public bool IsDeck { get => local_isDeck; set => local_isDeck = value; }

    /// <summary>
    /// These getters read _cardInfo with no null check and throw if the card row was not found.
    /// Only GetItemType falls back to None.
    /// </summary>
    public string GetName { get => _cardInfo.Name;  }
    public int GetCost { get => (int)_cardInfo.Cost; }
    public int GetRare { get => (int)_cardInfo.Grade; }
    public int GetEvoFlag { get => _cardInfo.EvolutionFlag; }
    public ItemType GetItemType { get => _cardInfo?.ItemType ?? ItemType.None; }


    


    public CT_CardInfos.Row GetCardInfo() {
        return _cardInfo;
    }

    public CT_CardStatInfos.Row GetCardStatInfo() {
        return _cardStat;
    }

    public void SetRaidData(int TableID, int level, int index) {
        if (data == null) {
            Debug.LogError("Inventory Base is not Create!");
            return;
        }

        Idx = index;
        CardID = TableID;
        Lv = level;
        Rank = 0;
        IsDeck = false;
        IsLock = false;

        // Uses DB_Account.I directly, so an account must be loaded before this call.
        GenTable_InventoryData(DB_Account.I.MID);
    }
    
    public CT_CardSellAmountInfos.Row GetCardSellAmountInfo()
    {
        long index = 0;
        // Key layout is item type, then grade in 2 digits, then level in 3. Type 2, grade 3, level
        // 15 gives "203015 "; int.Parse accepts the trailing space.
        string str = String.Format("{0:0}{1:00}{2:000} ", (int)GetItemType, GetRare, GetLevel);
        index = (long) int.Parse(str);
        return CT_CardSellAmountInfos.I[index];
    }
    
    public void GenTable_InventoryData(Int64 MID) {
        // Skipped while the card table is empty, which leaves stats at 0 and _cardInfo null.
        if (CT_CardInfos.I != null && CT_CardInfos.I.Count != 0) {
            _cardInfo = CT_CardInfos.I[CardID];
            if (_cardInfo != null) {
                CardID = (int)_cardInfo.CardID;
                Lv = Lv;

                // With no live card for Idx and MID, stats come from the table at the current
                // level; otherwise they come from the live card.
                if (RO_Card.GetCard(Idx, MID) == null) {
                    var r = CT_CardStatInfos.I.GetData(CardID, Lv);
                    local_HP = (int)r.HP;
                    local_ATK = (int)r.ATK;
                }
                else {
                    local_HP = RO_Card.GetCard(Idx, MID).GetHP();
                    local_ATK = RO_Card.GetCard(Idx, MID).GetAttack();
                }
                // Runs after the stat lookup, so stats use the given level while Lv then shows the
                // card's tier for these item types.
                switch (GetItemType)
                {
                    case ItemType.Elemental:
                    case ItemType.Artifact:
                    case ItemType.ItemCard:
                        Lv = (int)_cardInfo.Tier;
                        break;
                }
            }
        }
    }
}
