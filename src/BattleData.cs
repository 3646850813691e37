/*
 * Holds one battle's state across three packet records: general battle info, the opponent's deck,
 * and end-of-battle results. Typed properties expose their fields. Several deck and level fields
 * are stored in ByteShift-encoded form, and some percentages are stored as integers scaled by 1000
 * (0.125 is stored as 125 and read back as 125 * 0.001), so code must go through the properties
 * rather than the raw fields. Once the records are filled, GeneTable_BattleData rebuilds the enemy
 * deck dictionaries from the slot fields, and GetLeaderCardID reads the leader from whichever
 * dictionary was filled.
 */
using System;
using System.Collections.Generic;

using SSL;
using SSLServer.Packet;
using Dorvaria.Japan;
using static Table.Enumerations;
using PRIRORA;

/// <summary>
/// BattleData
/// 배틀 정보
/// </summary>
public class BattleData : NetData
{
    /// <summary>
    /// General battle record: dungeon, world, arena season, status, timestamps and the opponent's
    /// profile fields.
    /// </summary>
    public BattleBase data = new BattleBase();
    /// <summary>
    /// Opponent deck record. Its ten slot ids, levels and ranks are what GeneTable_BattleData
    /// reads, and it also carries the title stat bonuses.
    /// </summary>
    public BattleDeckBase dataDeck = new BattleDeckBase();
    /// <summary>
    /// End-of-battle record holding remaining HP and MMT, both stored encoded.
    /// </summary>
    public BattleEndBase dataEnd = new BattleEndBase();

    /// <summary>
    /// Filled only for non-player opponents and keyed by deck slot. It stays empty until
    /// GeneTable_BattleData runs after the tables are loaded.
    /// </summary>
    public Dictionary<DeckSlotNum, MonsterData> Deck_EnemyMonster = new Dictionary<DeckSlotNum, MonsterData>();
    /// <summary>
    /// Filled only when MonsterType is AnotherPlayer, because each GeneTable_BattleData call clears
    /// both maps and then fills just one.
    /// </summary>
    public Dictionary<DeckSlotNum, InventoryData> Deck_EnemyPlayer = new Dictionary<DeckSlotNum, InventoryData>();

    ///던젼 타입
    public DungeonType DungeonType { set { data._DungeonType = (int)value; } get { return (DungeonType)data._DungeonType; } }
    ///몬스터 타입
    public MonsterType MonsterType { set { data._MonsterType = (int)value; } get { return (MonsterType)data._MonsterType; } }
    ///월드 ID
	public int WorldID { set { data._WorldID = value; } get { return data._WorldID; } }
    ///랜드마크 ID
    public int LandMarkID { set { data._LandMarkID = value; } get { return data._LandMarkID; } }
    ///던젼 ID
    public int DungeonID { set { data._DungeonID = value; } get { return data._DungeonID; } }
    ///시즌 Idx (ARENA_BASE.Idx)
    public long ArenaIdx { set { data._ArenaIdx = value; } get { return data._ArenaIdx; } }
    ///사라짐 여부
    public bool IsDisappear { set { data._IsDisappear = value; } get { return data._IsDisappear; } }
	///사라짐 시간
	public DateTime DisappearDate { set { data._DisappearDate = NetUtil.GetIntByDateTime(value); } get { return NetUtil.GetDateTimeByInt(data._DisappearDate); } }
	///배틀 진행 상황
	public BattleStatus Status { set { data._Status = (int)value; } get { return (BattleStatus)data._Status; } }
	///배틀 생성 시간
	public DateTime RegDate { set { data._RegDate = NetUtil.GetIntByDateTime(value); } get { return NetUtil.GetDateTimeByInt(data._RegDate); } }

    /// 내 배틀을 생성한 플레이어 닉네임
    public string CreateNickName { set { data._CreateNickName = value; } get { return data._CreateNickName; } }
    ///승리 시 획득 승점
    public int My_ArenaAfterWin { set { data._MyArenaAfterWin = value; } get { return data._MyArenaAfterWin; } }
	///승리했을 때 아레나 순위
	public int My_ArenaRank { set { data._MyArenaRank = value; } get { return data._MyArenaRank; } }
    ///승리했을 때 국지전 순위
	public int My_OutpostRank { set { data._MyOutpostRank = value; } get { return data._MyOutpostRank; } }

    // 상대 플레이어 개인 정보
	public long PVP_GID { set { data._PVPGID = value; } get { return data._PVPGID; } }
    /// <summary>
    /// The level goes through ByteShift.EncodingInt, so the raw _PVPLv field is not the level
    /// itself; read and write it only through this property.
    /// </summary>
    public int PVP_Lv { set { data._PVPLv = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(data._PVPLv); } }
    /// <summary>
    /// Nickname, introduction and win points pass through unencoded, unlike the level above.
    /// </summary>
    public string PVP_NickName { set { data._PVPNickName = value; } get { return data._PVPNickName; } }
    public string PVP_Introduction { set { data._PVPIntroduction = value; } get { return data._PVPIntroduction; } }
    public int PVP_ArenaAfterWin { set { data._PVPArenaAfterWin = value; } get { return data._PVPArenaAfterWin; } }
	///국지전 순위
    public int PVP_OutpostRank { set { data._PVPOutpostRank = value; } get { return data._PVPOutpostRank; } }
	///전투 후 아레나 순위
    public int PVP_ArenaRank { set { data._PVPArenaRank = value; } get { return data._PVPArenaRank; } }

    // 상대 플레이어 덱 정보
    ///칭호 장비 ID
    public int PVP_TitleID { set { dataDeck._TitleID = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataDeck._TitleID); } }
    ///리더 아이템 ID
    public int PVP_PlayerID { set { dataDeck._PlayerID = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataDeck._PlayerID); } }
    ///성물 장비 ID
    public int PVP_HolyID { set { dataDeck._HolyID = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataDeck._HolyID); } }
    ///캐릭터 ID
    public int PVP_HouseID { set { dataDeck._HouseID = value; } get { return dataDeck._HouseID; } }
    ///전투 참가 리더 카드 슬롯 번호
    public DeckSlotNum PVP_LeaderDeckSlotNum { set { dataDeck._LeaderDeckSlotNum = (int)value; } get { return (DeckSlotNum)dataDeck._LeaderDeckSlotNum; } }
    ///칭호 추가 HP
    public int PVP_AddTitleHP { set { dataDeck._AddTitleHP = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataDeck._AddTitleHP); } }
    ///칭호 추가 HP_FLOAT
    public double PVP_AddTitleHPFloat { set { dataDeck._AddTitleHPFloat = ByteShift.EncodingInt((int)(value * 1000)); } get { return ByteShift.DecodingInt(dataDeck._AddTitleHPFloat) * 0.001f; } }
    ///칭호 추가 공격력
    public int PVP_AddTitleATK { set { dataDeck._AddTitleATK = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataDeck._AddTitleATK); } }
    ///칭호 추가 공격력_FLOAT
    public double PVP_AddTitleATKFloat { set { dataDeck._AddTitleATKFloat = ByteShift.EncodingInt((int)(value * 1000)); } get { return ByteShift.DecodingInt(dataDeck._AddTitleATKFloat) * 0.001f; } }
    ///칭호 추가 방어
    public int PVP_AddTitleDEF { set { dataDeck._AddTitleDEF = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataDeck._AddTitleDEF); } }
    ///칭호 추가 크리티컬 확률_FLOAT
    public double PVP_AddTitleCPFloat { set { dataDeck._AddTitleCPFloat = ByteShift.EncodingInt((int)(value * 1000)); } get { return ByteShift.DecodingInt(dataDeck._AddTitleCPFloat) * 0.001f; } }
	///캐릭터 카드 최대 HP합
	public int PVP_TotalMonsterMaxHP { set { dataDeck._TotalMonsterMaxHP = value; } get { return dataDeck._TotalMonsterMaxHP; } }
	
    // 배틀 종료 시 데이터
    ///참전 몬스터 남은 HP합
	public int PVP_TotalMonsterHP { set { dataEnd._TotalMonsterHP = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataEnd._TotalMonsterHP); } }
	///배틀 종료 시 남은 MMT
	public int PVP_KeepMMT { set { dataEnd._KeepMMT = ByteShift.EncodingInt(value); } get { return ByteShift.DecodingInt(dataEnd._KeepMMT); } }

    // 전투 결과 연출을 위한 임의 데이터
    public float PVP_AddTitleEvaFloat = 0;		/// 칭호 EVA 합계
	/// <summary>
	/// These trophy values and the title EVA sum above are plain fields outside the three packet
	/// records, so data, dataDeck and dataEnd do not carry them, and they start at zero.
	/// </summary>
	public float PVP_AddTrophyHPFloat = 0;		/// 트로피 HP
	public float PVP_AddTrophyATKFloat = 0;		/// 트로피 공격력
	public int   PVP_AddTrophyDEF = 0;			/// 트로피 방어력
	public float PVP_AddTrophyCPFloat = 0;		/// 트로피 CP
	public float PVP_AddTrophyEVAFloat = 0;		/// 트로피 회피

    /// <summary>
    /// Returns the card id of the opponent's leader from the slot named by PVP_LeaderDeckSlotNum.
    /// The dictionary indexers throw KeyNotFoundException if that slot was never filled, so
    /// GeneTable_BattleData must have run and the leader slot must hold a non-zero id.
    /// </summary>
    public int GetLeaderCardID()
    {
        switch (MonsterType)
        {
            case MonsterType.AnotherPlayer:
                {
                    // For player opponents, the card id comes straight from the inventory item
                    // built for that slot.
                    return Deck_EnemyPlayer[PVP_LeaderDeckSlotNum].CardID;
                }
        }
        
        // For every other MonsterType, the monster's ID is looked up in the enemy info table and
        // that row's CardID is used.
        CT_EnemyInfos.Row enemyR = CT_EnemyInfos.I[Deck_EnemyMonster[PVP_LeaderDeckSlotNum].ID];
        if(null != enemyR)
        {
            return (int)enemyR.CardID;
        }

        // A monster id with no table row yields 0.
        return 0;
    }

    /// <summary>
    /// Rebuilds the enemy deck dictionaries from dataDeck's ten slots. When dataDeck is null or the
    /// tables are not loaded it does nothing and old entries remain, so call it after table loading
    /// and after dataDeck and MonsterType are set.
    /// </summary>
    public void GeneTable_BattleData()
    {
        if (null == dataDeck)
            return;

        if (false == sslProcess.I.Table.IsLoadTable())
            return;

        // Iterating over a copied key list means the loop never enumerates the dictionary it
        // writes to.
        foreach (DeckSlotNum key in new List<DeckSlotNum>(Deck_EnemyMonster.Keys))
        {
            Deck_EnemyMonster[key] = null;
        }

        foreach (DeckSlotNum key in new List<DeckSlotNum>(Deck_EnemyPlayer.Keys))
        {
            Deck_EnemyPlayer[key] = null;
        }

        // Clearing both maps keeps a deck from an earlier call out of the rebuild, even if the
        // opponent kind has changed.
        Deck_EnemyMonster.Clear();
        Deck_EnemyPlayer.Clear();

        // MonsterType decides which map is filled; every value other than AnotherPlayer builds
        // monsters.
        switch (MonsterType)
        {
            case MonsterType.AnotherPlayer:
                {
                    // A zero slot id means an empty slot, so no entry is added and a later lookup
                    // of that key throws. Slots 1 and 2 map to the elemental and artefact slots
                    // with level 1 and rank 1. Slots 3 to 10 use their stored level and rank and
                    // map in order to the four main and then the four support slots.
                    if (0 != dataDeck._Slot1)
                        Deck_EnemyPlayer[DeckSlotNum.ElementalSlot] = new InventoryData(dataDeck._Slot1, 1, 1, true, new DateTime());
                    if (0 != dataDeck._Slot2)
                        Deck_EnemyPlayer[DeckSlotNum.ArtefactSlot] = new InventoryData(dataDeck._Slot2, 1, 1, true, new DateTime());
                    if (0 != dataDeck._Slot3)
                        Deck_EnemyPlayer[DeckSlotNum.MainSlot1] = new InventoryData(dataDeck._Slot3, dataDeck._Slot3Lv, dataDeck._Slot3Rank, true, new DateTime());
                    if (0 != dataDeck._Slot4)
                        Deck_EnemyPlayer[DeckSlotNum.MainSlot2] = new InventoryData(dataDeck._Slot4, dataDeck._Slot4Lv, dataDeck._Slot4Rank, true, new DateTime());
                    if (0 != dataDeck._Slot5)
                        Deck_EnemyPlayer[DeckSlotNum.MainSlot3] = new InventoryData(dataDeck._Slot5, dataDeck._Slot5Lv, dataDeck._Slot5Rank, true, new DateTime());
                    if (0 != dataDeck._Slot6)
                        Deck_EnemyPlayer[DeckSlotNum.MainSlot4] = new InventoryData(dataDeck._Slot6, dataDeck._Slot6Lv, dataDeck._Slot6Rank, true, new DateTime());
                    if (0 != dataDeck._Slot7)
                        Deck_EnemyPlayer[DeckSlotNum.SupportSlot1] = new InventoryData(dataDeck._Slot7, dataDeck._Slot7Lv, dataDeck._Slot7Rank, true, new DateTime());
                    if (0 != dataDeck._Slot8)
                        Deck_EnemyPlayer[DeckSlotNum.SupportSlot2] = new InventoryData(dataDeck._Slot8, dataDeck._Slot8Lv, dataDeck._Slot8Rank, true, new DateTime());
                    if (0 != dataDeck._Slot9)
                        Deck_EnemyPlayer[DeckSlotNum.SupportSlot3] = new InventoryData(dataDeck._Slot9, dataDeck._Slot9Lv, dataDeck._Slot9Rank, true, new DateTime());
                    if (0 != dataDeck._Slot10)
                        Deck_EnemyPlayer[DeckSlotNum.SupportSlot4] = new InventoryData(dataDeck._Slot10, dataDeck._Slot10Lv, dataDeck._Slot10Rank, true, new DateTime());
                }
                break;
            default:
                {
                    // Monster decks use the same slot mapping without rank; only slot 1 passes
                    // true as the third MonsterData argument.
                    if (0 != dataDeck._Slot1)
                        Deck_EnemyMonster[DeckSlotNum.ElementalSlot] = new MonsterData(dataDeck._Slot1, dataDeck._Slot1Lv, true);
                    if (0 != dataDeck._Slot2)
                        Deck_EnemyMonster[DeckSlotNum.ArtefactSlot] = new MonsterData(dataDeck._Slot2, dataDeck._Slot2Lv, false);
                    if (0 != dataDeck._Slot3)
                        Deck_EnemyMonster[DeckSlotNum.MainSlot1] = new MonsterData(dataDeck._Slot3, dataDeck._Slot3Lv, false);
                    if (0 != dataDeck._Slot4)
                        Deck_EnemyMonster[DeckSlotNum.MainSlot2] = new MonsterData(dataDeck._Slot4, dataDeck._Slot4Lv, false);
                    if (0 != dataDeck._Slot5)
                        Deck_EnemyMonster[DeckSlotNum.MainSlot3] = new MonsterData(dataDeck._Slot5, dataDeck._Slot5Lv, false);
                    if (0 != dataDeck._Slot6)
                        Deck_EnemyMonster[DeckSlotNum.MainSlot4] = new MonsterData(dataDeck._Slot6, dataDeck._Slot6Lv, false);
                    if (0 != dataDeck._Slot7)
                        Deck_EnemyMonster[DeckSlotNum.SupportSlot1] = new MonsterData(dataDeck._Slot7, dataDeck._Slot7Lv, false);
                    if (0 != dataDeck._Slot8)
                        Deck_EnemyMonster[DeckSlotNum.SupportSlot2] = new MonsterData(dataDeck._Slot8, dataDeck._Slot8Lv, false);
                    if (0 != dataDeck._Slot9)
                        Deck_EnemyMonster[DeckSlotNum.SupportSlot3] = new MonsterData(dataDeck._Slot9, dataDeck._Slot9Lv, false);
                    if (0 != dataDeck._Slot10)
                        Deck_EnemyMonster[DeckSlotNum.SupportSlot4] = new MonsterData(dataDeck._Slot10, dataDeck._Slot10Lv, false);
                }
                break;
        }
    }
}
