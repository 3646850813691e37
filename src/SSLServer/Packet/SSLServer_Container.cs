/*
 * Plain packet records, each made only of public fields with an underscore prefix and no methods,
 * so they hold no logic or invariants of their own. The NetData wrappers read and write
 * OutpostBase, OutpostDungeonBase, OutpostRankBase, OutpostIngLogBase and RaidMemberBase through
 * properties, and the other records are used as they stand. Most dates are stored as int, which
 * OutpostData turns into DateTime through NetUtil, though a few records hold DateTime directly.
 * Several fields named Float are int; OutpostData reads its own such fields as thousandths.
 */
using System;
using System.Collections;
using System.Timers;

using UnityEngine;
using Mosframe;
using Mosframe.Linq;
using System.Xml.Serialization;

using System.Net.Sockets;
using Table;
using static Table.Enumerations;

namespace SSLServer.Packet
{
	#region NetBase

	/// <summary>
	/// RaidRoomBase
	/// </summary>
	public class RaidRoomBase
	{
		/// <summary>
		/// The raid GID is long, while _RaidID is a separate int.
		/// </summary>
		public long _RaidGID;
		public int _RaidID;
		public RaidType _RaidType;
		public string _OpenNN;
		public int _HouseID;
		public int _BossID;
		public int _BossLV;
		public int _BossHP;

		public int _PlayerCount;
		public string _ServerRaidURL;

		/// <summary>
		/// new DateTime() gives the default value, equal to DateTime.MinValue, until the field is
		/// assigned.
		/// </summary>
		public DateTime _StartTime = new DateTime();
		public DateTime _EndTime = new DateTime();
		/// <summary>
		/// Fixed at five elements, indices 0 to 4, all false at construction.
		/// </summary>
		public bool[] _MixCardCheck = new bool[5];
	}

	/// <summary>
	/// RaidMemberBase
	/// </summary>
	public class RaidMemberBase
	{
		/// <summary>
		/// Backing record for RaidMemberData, which maps every field here to a property of the same
		/// name.
		/// </summary>
		public long _GID;
		public string _Name;
		public int _Portrait;
		public int _Dmg;
		public HolyID _HolyID;
		public int _AttackCount;

	}

	#endregion

	#region Container

	/// <summary>
	/// RaidResultBase
	/// </summary>
	public class RaidResultBase
	{
		/// <summary>
		/// _ID is long here but int in RaidResultPlayerBase. The rewards below come as five triples
		/// of reward ID, RewardType and count: First, Second, Third, Open and Finish.
		/// </summary>
		public long _ID;
		public int _BossID;
		public int _BossLV;
		public int _RaidID;
		public RaidType _RaidType;
		public int _HouseID;
		public long _FinisherGID;
		/// <summary>
		/// No initialiser, so the value is default(DateTime) until assigned, as with RaidRoomBase.
		/// </summary>
		public DateTime _StartTime;
		public DateTime _EndTime;
		public long _OwnerGID;
		public int _FirstReward;
		public RewardType _FirstRewardType;
		public int _FirstRewardCount;
		public int _SecondReward;
		public RewardType _SecondRewardType;
		public int _SecondRewardCount;
		public int _ThirdReward;
		public RewardType _ThirdRewardType;
		public int _ThirdRewardCount;
		public int _OpenReward;
		public RewardType _OpenRewardType;
		public int _OpenRewardCount;
		public int _FinishReward;
		public RewardType _FinishRewardType;
		public int _FinishRewardCount;
		public int _BossHP;
		public int _MemberCount;
	}

	/// <summary>
	/// RaidResultPlayerBase
	/// </summary>
	public class RaidResultPlayerBase
	{
		/// <summary>
		/// Each player row carries two clear-reward triples of ID, RewardType and count, plus
		/// damage figures alongside the identity fields.
		/// </summary>
		public int _ID;
		public long _GID;
		public string _Name;
		public int _Portrait;
		public int _Dmg;
		public int _DmgRate;
		public HolyID _HolyID;
		public int _AttackCount;
		public int _ClearReward;
		public RewardType _ClearRewardType;
		public int _ClearRewardCount;
		public int _ClearReward2;
		public RewardType _ClearRewardType2;
		public int _ClearRewardCount2;
	}

	/// <summary>
	/// ArenaBase
	/// </summary>
	public class ArenaBase
	{
		/// <summary>
		/// _EndDate and _RankUpdateDate are ints, like the date fields of OutpostBase.
		/// </summary>
		public long _Idx;
		public int _Status;
		public int _EndDate;
		public string _RewardURL;
		public string _Description;
		public int _RankUpdateDate;
	}

	/// <summary>
	/// ArenaRankBase
	/// </summary>
	public class ArenaRankBase
	{
		/// <summary>
		/// Ten fields declared on one line; _GID is long here, unlike OutpostRankBase._GID.
		/// </summary>
		public long _ArenaIdx;		public int _Rank;		public long _GID;		public int _HouseID;		public string _NickName;		public int _Lv;		        public int _LeaderCardID;		public int _Win;		public int _Lose;		public int _Fame;
	}


	/// <summary>
	/// CharacterRefDeckBase
	/// </summary>
	public class CharacterRefDeckBase
	{
		/// <summary>
		/// Ten slots held as one long each, unlike BattleDeckBase and FriendDetailBase, which use
		/// three ints per slot.
		/// </summary>
		public int _DeckNum;
		public int _HolyID;
		public int _LeaderDeckSlotNum;
		public long _Slot1Idx;
		public long _Slot2Idx;
		public long _Slot3Idx;
		public long _Slot4Idx;
		public long _Slot5Idx;
		public long _Slot6Idx;
		public long _Slot7Idx;
		public long _Slot8Idx;
		public long _Slot9Idx;
		public long _Slot10Idx;
		public int _UpdateTime;
	}

	/// <summary>
	/// CharacterRefMainBase
	/// </summary>
	public class CharacterRefMainBase
	{
		public int _Lv;
		public long _Exp;
		public int _Ki;

		/// <summary>
		/// Currency-like totals are long, while level and ki are int.
		/// </summary>
		public long _Dina;
		public long _Cash;
		public long _Karma;
		public long _Fame;
		public int _CollectCoin;

		public int _AddCardInven;
		public int _KiRecoveryTime;
		public int _UpdateTime;
	}

	/// <summary>
	/// CharacterRefStatBase
	/// </summary>
	public class CharacterRefStatBase
	{
		/// <summary>
		/// Twelve fields on one line; this same set of twelve Add fields appears again in
		/// BattleDeckBase and FriendDetailBase. Names ending in Float are still int.
		/// </summary>
		public int _AddTitleHP;		public int _AddTitleHPFloat;		public int _AddTitleATK;		public int _AddTitleATKFloat;		public int _AddTitleDEF;		public int _AddTitleCPFloat;		public int _AddTitleRESFloat;		public int _AddTrophyHPFloat;		public int _AddTrophyATKFloat;		public int _AddTrophyDEF;		public int _AddTrophyCPFloat;		public int _AddTrophyRESFloat;       
		public int _UpdateTime;
	}

	/// <summary>
	/// CharacterRefSubBase
	/// </summary>
	public class CharacterRefSubBase
	{
		public int _TitleID;
		public int _DeckNum;
		/// <summary>
		/// Two fields declared on one line.
		/// </summary>
		public int _KeepMMT;		public int _TutorialIndex;
		public string _Introduction;

		public int _ShopDiscountID;
		/// <summary>
		/// Six counters declared on one line.
		/// </summary>
		public int _PGachaCount;		public int _KGachaCount;		public int _EnchantCount;		public int _EvolutionCount;		public int _SellCardCount;		public int _DungeonClearCount;
		public int _PVEBattleWinCount;
		public int _DailyDungeonBattleWinCount;		public int _CardGetCount;		public int _SRCardGetCount;
		public int _ElixirCount;
		public int _DailyAchievementCount;
		public int _SeasonAchievementCount;
		public int _OrdinaryAchievementCount;
		/// <summary>
		/// Eight arena fields on one line; _ArenaFreeEnterDay is an int like the other day and date
		/// values in this file.
		/// </summary>
		public int _FameArena;		public int _ArenaIdx;		public int _ArenaWin;		public int _ArenaLose;		public int _ArenaTotalWin;		public int _ArenaAfterWin;		public int _ArenaFreeEnterCount;		public int _ArenaFreeEnterDay;
		public int _LimitBuyItem3_Count;

		public bool _IsRecommend;
		public bool _IsReview;
		public bool _IsDeck_5;
		public int _Assist1_Time;
		public int _Assist2_Time;
		public int _UpdateTime;
	}

	/// <summary>
	/// CharacterRefTrophyBase
	/// </summary>
	public class CharacterRefTrophyBase
	{
		/// <summary>
		/// One record per trophy: ID, level, experience and a training flag.
		/// </summary>
		public int _TrophyID;
		public int _Lv;
		public int _Exp;
		public bool _IsTraining;
	}

	/// <summary>
	/// GameConfigBase
	/// </summary>
	public class GameConfigBase
	{
		public int _APKVersion;
		public int _CFGVersion;
		public int _SeasonVersion;
		public int _SystemStatus;
		public int _KiRecovery;
		public int _KiTime;
		public int _PingTime;
		/// <summary>
		/// Server time is carried as int, like the other int dates in this file.
		/// </summary>
		public int _ServerTime;		
	}

	/// <summary>
	/// MessageBase
	/// </summary>
	public class MessageBase
	{
		public long _Idx;
		public long _GID;
		public long _FromGID;
		public string _FromNickName;
		public int _FromLv;
		public int _FromLeaderCardID;
		/// <summary>
		/// Type and subtype are plain ints, with no enum cast here.
		/// </summary>
		public int _MessageType;
		public int _MessageSubType;
		public string _Subject;
		public string _Content;
		/// <summary>
		/// One field per reward kind, each a plain int amount or ID, with a separate count only for
		/// items.
		/// </summary>
		public int _RewardExp;
		public int _RewardKarma;
		public int _RewardCash;
		public int _RewardFame;
		public int _RewardCardBox;
		public int _RewardCollectCoin;
		public int _RewardCardID;
		public int _RewardItemID;
		public int _RewardItemCount;
		public int _RegDate;
	}

	/// <summary>
	/// GCBannerInfoBase
	/// </summary>
	public class GCBannerInfoBase
	{
		public int _BannerID;
		public int _OrderNum;
		public bool _IsUsed;
	}

	/// <summary>
	/// GCBonusRewardInfoBase
	/// </summary>
	public class GCBonusRewardInfoBase
	{
		/// <summary>
		/// Start and end dates are ints; _Idx is long.
		/// </summary>
		public long _Idx;
		public int _BonusRewardType;
		public int _RefID;
		public int _StartDate;
		public int _EndDate;
		public int _BMEventType;
		public int _LimitBuy;
	}

	/// <summary>
	/// UpdateCheckBase
	/// </summary>
	public class UpdateCheckBase
	{
		public int _No;
		/// <summary>
		/// Typed enum plus three values, the first of them long and the other two int.
		/// </summary>
		public SSL.UpdateCheckType _UpdateCheckType;
		public long _ValueInt1;
		public int _ValueInt2;
		public int _ValueInt3;
	}

	/// <summary>
	/// BattleBase
	/// </summary>
	public class BattleBase
	{
		/// <summary>
		/// Ten fields on one line. The two byte arrays start as null, and their layout is not
		/// defined in this record.
		/// </summary>
		public int _DungeonType;	    public int _MonsterType;	    public int _WorldID;	    public int _LandMarkID;	    public int _DungeonID;	    public long _ArenaIdx;		public long _PVPGID;		public int _PVPLv;		public byte[] _BattleDeckData;		public byte[] _BattleEndData;
		public bool _IsDisappear;
		public int _DisappearDate;
		public int _Status;		public int _RegDate;		public string _CreateNickName;		public string _PVPNickName;		public string _PVPIntroduction;		public int _MyArenaAfterWin;
		/// <summary>
		/// Own and opponent rank figures are declared side by side on one line.
		/// </summary>
		public int _MyOutpostRank;		public int _MyArenaRank;		public int _PVPArenaAfterWin;		public int _PVPOutpostRank;		public int _PVPArenaRank;
	}

	/// <summary>
	/// BattleEndBase
	/// </summary>
	public class BattleEndBase
	{
		public bool _IsWinLose;
		public int _TotalMonsterHP;
		/// <summary>
		/// Three fields; the closing brace shares the line with _KeepMMT.
		/// </summary>
		public int _KeepMMT;	}

	/// <summary>
	/// BattleDeckBase
	/// </summary>
	public class BattleDeckBase
	{
		/// <summary>
		/// _HolyID is int here, while RaidMemberBase uses the HolyID enum.
		/// </summary>
		public int _TitleID;
		public int _PlayerID;
		public int _HolyID;        public int _HouseID;
		public int _LeaderDeckSlotNum;
		/// <summary>
		/// Ten slots of three ints each: card, level and rank.
		/// </summary>
		public int _Slot1;
		public int _Slot1Lv;
		public int _Slot1Rank;
		public int _Slot2;
		public int _Slot2Lv;
		public int _Slot2Rank;
		public int _Slot3;
		public int _Slot3Lv;
		public int _Slot3Rank;
		public int _Slot4;
		public int _Slot4Lv;
		public int _Slot4Rank;
		public int _Slot5;
		public int _Slot5Lv;
		public int _Slot5Rank;
		public int _Slot6;
		public int _Slot6Lv;
		public int _Slot6Rank;
		public int _Slot7;
		public int _Slot7Lv;
		public int _Slot7Rank;
		public int _Slot8;
		public int _Slot8Lv;
		public int _Slot8Rank;
		public int _Slot9;
		public int _Slot9Lv;
		public int _Slot9Rank;
		public int _Slot10;
		public int _Slot10Lv;
		public int _Slot10Rank;
		/// <summary>
		/// The same twelve Add fields as CharacterRefStatBase, declared on one line.
		/// </summary>
		public int _AddTitleHP;		public int _AddTitleHPFloat;		public int _AddTitleATK;		public int _AddTitleATKFloat;		public int _AddTitleDEF;		public int _AddTitleCPFloat;		public int _AddTitleRESFloat;		public int _AddTrophyHPFloat;		public int _AddTrophyATKFloat;		public int _AddTrophyDEF;		public int _AddTrophyCPFloat;		public int _AddTrophyRESFloat;
		public int _TotalMonsterMaxHP;
	}




	/// <summary>
	/// CollectionBase
	/// </summary>
	public class CollectionBase
	{
		public int _CollectionID;
		/// <summary>
		/// A single string; its inner format is not defined here.
		/// </summary>
		public string _CheckCardIDValues;
		public int _Status;
	}

	/// <summary>
	/// CraftBase
	/// </summary>
	public class CraftBase
	{
		public int _CraftID;
		public int _CraftEndTime;
	}

	/// <summary>
	/// DiceBase
	/// </summary>
	public class DiceBase
	{
		/// <summary>
		/// Lower-case field names, and the reward type is a byte rather than the RewardType enum.
		/// </summary>
		public int _eventType;
		public int _eventValue;
		public byte _rewardType;
		public int _lucyEventID;
	}

	/// <summary>
	/// DiceEndBase
	/// </summary>
	public class DiceEndBase
	{
		public DiceEndType _DiceEndType;
		public int _ItemID;
		public int _CheckValue;
		public long _SearchGID;
		/// <summary>
		/// Starts as string.Empty rather than null, as does _SearchIntroduction; the other string
		/// fields in this file default to null.
		/// </summary>
		public string _SearchNickName = string.Empty;
		public int _SearchLv;
		public int _SearchCardID;
		public string _SearchIntroduction = string.Empty;

		public byte _rewardType;
		public int _luckyEventID;
	}

	/// <summary>
	/// DungeonBase
	/// </summary>
	public class DungeonBase
	{
		public int _DungeonID;
		/// <summary>
		/// Dungeon type and state are typed enums, while the time fields are int.
		/// </summary>
		public DungeonType _DungeonType;
		public int _RoomNo;
		public int _AvoidCount;
		public DungeonState _DungeonState;
		public int _EndTime;
		public int _UpdateTime;
	}

	/// <summary>
	/// DungeonClearBase
	/// </summary>
	public class DungeonClearBase
	{
		public long _GID;
		public int _DungeonID;
		public int _ClearCount;
		public int _UpdateTime;
	}

	/// <summary>
	/// FriendCommonBase
	/// </summary>
	public class FriendCommonBase
	{
		public long _FriendGID;
		public long _SearchFriendGID;
		public int _FriendLv;
		public string _FriendNickName;
		public int _FriendLeaderCardID;
		public int _FriendLeaderCardLv;
		public int _FriendLeaderCardRank;
		public int _FriendElementalCardID;
		public int _FriendArtefactCardID;
		public int _FriendLastLoginDate;
		public int _FriendCheckCount;
		public int _FriendCheckMaxCount;
		public string _FriendIntroduction;
		public int _HelperTime;
		/// <summary>
		/// A flag stored as int rather than bool.
		/// </summary>
		public int _IsReward;

		public  int _MercenaryTime;
	}

	/// <summary>
	/// FriendDetailBase
	/// </summary>
	public class FriendDetailBase
	{
		public long _FriendGID;
		public string _NickName;
		public int _Lv;
		public int _Exp;
		public int _Ki;
		public int _HouseID;
		public int _TitleID;
		public int _PlayerID;
		public int _FriendCount;
		public int _FriendMaxCount;
		public int _ElementalID;
		public int _ArtefactID;
		public int _LeaderCardID;
		public string _Introduction;
		public int _UpdateTime;
		public int _HolyID;
		public int _LeaderDeckSlotNum;
		/// <summary>
		/// Same three-ints-per-slot layout as BattleDeckBase, followed by the same twelve Add
		/// fields.
		/// </summary>
		public int _Slot1;
		public int _Slot1Lv;
		public int _Slot1Rank;
		public int _Slot2;
		public int _Slot2Lv;
		public int _Slot2Rank;
		public int _Slot3;
		public int _Slot3Lv;
		public int _Slot3Rank;
		public int _Slot4;
		public int _Slot4Lv;
		public int _Slot4Rank;
		public int _Slot5;
		public int _Slot5Lv;
		public int _Slot5Rank;
		public int _Slot6;
		public int _Slot6Lv;
		public int _Slot6Rank;
		public int _Slot7;
		public int _Slot7Lv;
		public int _Slot7Rank;
		public int _Slot8;
		public int _Slot8Lv;
		public int _Slot8Rank;
		public int _Slot9;
		public int _Slot9Lv;
		public int _Slot9Rank;
		public int _Slot10;
		public int _Slot10Lv;
		public int _Slot10Rank;
		public int _AddTitleHP;		public int _AddTitleHPFloat;		public int _AddTitleATK;		public int _AddTitleATKFloat;		public int _AddTitleDEF;		public int _AddTitleCPFloat;		public int _AddTitleRESFloat;		public int _AddTrophyHPFloat;		public int _AddTrophyATKFloat;		public int _AddTrophyDEF;		public int _AddTrophyCPFloat;		public int _AddTrophyRESFloat;
	}



	/// <summary>
	/// FriendRequestBase
	/// </summary>
	public class FriendRequestBase
	{
		public long _FromGID;
		public int _FromLv;
		public string _FromNickName;
		public int _FromLeaderCardID;
		public int _FromArtefactID;
		public int _FromCheckCount;
		public int _FromCheckMaxCount;
		public int _FriendLastLoginDate;
		public string _FriendIntroduction;
	}

	/// <summary>
	/// InventoryBase
	/// </summary>
	public class InventoryBase
	{
		/// <summary>
		/// Index is long, while card, level, experience and the time fields are int.
		/// </summary>
		public long _Idx;
		public int _CardID;
		public int _Lv;
		public int _Exp;
		public int _Rank;
		public int _RegDate;
		public int _ExpireTime;
		public int _ExtendCount;	
	}

	/// <summary>
	/// ItemBase
	/// </summary>
	public class ItemBase
	{
		public int _ItemID;
		public int _ItemCount;

        /// <summary>
        /// A DateTime, unlike the int dates of most records here; the item also has both an int
        /// _ItemCount and a long _Count.
        /// </summary>
        public DateTime _TimeRemaining;
		public int _SlotNum;
		public long _Count;
	}



	/// <summary>
	/// OutpostBase
	/// </summary>
	public class OutpostBase
	{
		/// <summary>
		/// Backing record for OutpostData: the int dates go through NetUtil, and _AddATKFloat,
		/// _AddHPFloat and _AddCPFloat are read as thousandths there.
		/// </summary>
		public long _Idx;
		public int _LandMarkID;
		public int _DungeonID;
		public long _RaidID;
		public int _StartDate;
		public int _EndDate;
		public long _RaidPoint_1;
		public long _RaidPoint_2;
		public long _RaidPoint_3;
		public int _WinHouseID;
		public int _Status;
		public int _AddATKFloat;
		public int _AddDEF;
		public int _AddHPFloat;
		public int _AddCPFloat;
		public int _AddRESFloat;
		public int _AddSR;
		public int _BuffEndDate;
		public int _CraftEndDate;
		public string _BuffIcon;
		public string _BuffName;
	}

	/// <summary>
	/// OutpostDungeonBase
	/// </summary>
	public class OutpostDungeonBase
	{
		/// <summary>
		/// Backing record for OutpostDungeonData, which maps every field here to a property.
		/// </summary>
		public long _OutpostIdx;
		public int _DungeonID;
		public long _HouseFame_1;
		public long _HouseFame_2;
		public long _HouseFame_3;
	}

	/// <summary>
	/// OutpostIngLogBase
	/// </summary>
	public class OutpostIngLogBase
	{
		/// <summary>
		/// Backing record for OutpostIngLogData. The three totals are long; then come nine
		/// house-and-rank groups of three fields each, with int points.
		/// </summary>
		public long _OutpostIdx;
		public int _LogTime;
		public long _RaidPoint_1;
		public long _RaidPoint_2;
		public long _RaidPoint_3;
		public int _House1_Rank1_LeaderCardID;
		public string _House1_Rank1_NickName;
		public int _House1_Rank1_RaidPoint;
		public int _House1_Rank2_LeaderCardID;
		public string _House1_Rank2_NickName;
		public int _House1_Rank2_RaidPoint;
		public int _House1_Rank3_LeaderCardID;
		public string _House1_Rank3_NickName;
		public int _House1_Rank3_RaidPoint;
		public int _House2_Rank1_LeaderCardID;
		public string _House2_Rank1_NickName;
		public int _House2_Rank1_RaidPoint;
		public int _House2_Rank2_LeaderCardID;
		public string _House2_Rank2_NickName;
		public int _House2_Rank2_RaidPoint;
		public int _House2_Rank3_LeaderCardID;
		public string _House2_Rank3_NickName;
		public int _House2_Rank3_RaidPoint;
		public int _House3_Rank1_LeaderCardID;
		public string _House3_Rank1_NickName;
		public int _House3_Rank1_RaidPoint;
		public int _House3_Rank2_LeaderCardID;
		public string _House3_Rank2_NickName;
		public int _House3_Rank2_RaidPoint;
		public int _House3_Rank3_LeaderCardID;
		public string _House3_Rank3_NickName;
		public int _House3_Rank3_RaidPoint;
	}

	/// <summary>
	/// OutpostRankBase
	/// </summary>
	public class OutpostRankBase
	{
		/// <summary>
		/// Backing record for OutpostRankData; _GID is int here.
		/// </summary>
		public long _OutpostIdx;
		public int _HouseID;
		public int _Rank;
		public int _GID;
		public string _NickName;
		public int _Lv;
		public int _LeaderCardID;
		public int _Fame;
	}

	/// <summary>
	/// QuestBase
	/// </summary>
	public class QuestBase
	{
		public int _QuestID;
		/// <summary>
		/// Two counters declared on one line.
		/// </summary>
		public int _CheckCounter1;		public int _CheckCounter2;
		public int _Status;
	}

	/// <summary>
	/// TickerNoticeBase
	/// </summary>
	public class TickerNoticeBase
	{
		public int _TickerID;
		public string _Description;
		/// <summary>
		/// Start and end are int dates, like the other records in this file.
		/// </summary>
		public int _StartDate;
		public int _EndDate;
	}

	#endregion

}
