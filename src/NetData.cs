/*
 * Wraps raw packet records from SSLServer.Packet in typed objects that all derive from NetData.
 * Five of the classes each create one record on construction, and their properties read and write
 * its underscore fields directly, so the wrapper keeps no copy that could drift from the record.
 * Some properties convert as they pass through: integer status becomes SSL.OutpostStatus, integer
 * dates go through NetUtil to DateTime, and values stored in thousandths become fractional
 * doubles. RaidResultData instead holds its own public fields with no backing record.
 */
using UnityEngine;
using System;
using SSLServer.Packet;

public class OutpostData : NetData
{
	/// <summary>
	/// Public, so outside code can fill or replace the record itself; every property below reads
	/// through this reference, so swapping it changes what all of them return, and a null here
	/// makes every property throw NullReferenceException.
	/// </summary>
	public OutpostBase data = new OutpostBase();

	/// <summary>
	/// Held only on the wrapper, unlike the Add* properties below, so it has no field in
	/// OutpostBase and is not carried by the record.
	/// </summary>
	public float AddEvaFloat;

	public long Idx
	{
		get { return data._Idx; }
		set { data._Idx = value; }
	}

	public int LandMarkID
	{
		get { return data._LandMarkID; }
		set { data._LandMarkID = value; }
	}

	public int DungeonID
	{
		get { return data._DungeonID; }
		set { data._DungeonID = value; }
	}

	public long RaidID
	{
		get { return data._RaidID; }
		set { data._RaidID = value; }
	}

	/// <summary>
	/// Three parallel counters mapped one-to-one onto _RaidPoint_1 to _RaidPoint_3; the same
	/// three-slot layout reappears in OutpostIngLogData.
	/// </summary>
	public long RaidPoint_1
	{
		get { return data._RaidPoint_1; }
		set { data._RaidPoint_1 = value; }
	}

	public long RaidPoint_2
	{
		get { return data._RaidPoint_2; }
		set { data._RaidPoint_2 = value; }
	}

	public long RaidPoint_3
	{
		get { return data._RaidPoint_3; }
		set { data._RaidPoint_3 = value; }
	}

	public int WinHouseID
	{
		get { return data._WinHouseID; }
		set { data._WinHouseID = value; }
	}

	/// <summary>
	/// Plain casts in both directions with no range check, so any stored integer, including one
	/// with no named OutpostStatus member, comes back as an enum value.
	/// </summary>
	public SSL.OutpostStatus Status
	{
		get { return (SSL.OutpostStatus)data._Status; }
		set { data._Status = (int)value; }
	}

	/// <summary>
	/// The record keeps an int, so a DateTime set here is whatever NetUtil.GetIntByDateTime keeps
	/// of it, and reading returns NetUtil's conversion of that int back.
	/// </summary>
	public DateTime StartDate
	{
		get { return NetUtil.GetDateTimeByInt(data._StartDate); }
		set { data._StartDate = NetUtil.GetIntByDateTime(value); }
	}

	public DateTime EndDate
	{
		get { return NetUtil.GetDateTimeByInt(data._EndDate); }
		set { data._EndDate = NetUtil.GetIntByDateTime(value); }
	}

	/// <summary>
	/// Stored as thousandths: setting 0.25 stores (int)250.0 = 250, and reading gives 250 * 0.001f,
	/// a float product of about 0.25 widened to double. The cast truncates toward zero, so 0.0015
	/// stores 1 and reads back as about 0.001.
	/// </summary>
	public double AddATKFloat
	{
		get { return data._AddATKFloat * 0.001f; }
		set { data._AddATKFloat = (int)(value * 1000); }
	}

	/// <summary>
	/// Unlike its Add*Float neighbours, defence is an unscaled int.
	/// </summary>
	public int AddDEF
	{
		get { return data._AddDEF; }
		set { data._AddDEF = value; }
	}

	/// <summary>
	/// Same thousandths scaling and truncation as AddATKFloat.
	/// </summary>
	public double AddHPFloat
	{
		get { return data._AddHPFloat * 0.001f; }
		set { data._AddHPFloat = (int)(value * 1000); }
	}

	/// <summary>
	/// Same thousandths scaling and truncation as AddATKFloat.
	/// </summary>
	public double AddCPFloat
	{
		get { return data._AddCPFloat * 0.001f; }
		set { data._AddCPFloat = (int)(value * 1000); }
	}

	/// <summary>
	/// Exposed as double but stored with no scaling, so the fraction is dropped: setting 2.7 stores
	/// 2 and reads back 2.0.
	/// </summary>
	public double AddSR
	{
		get { return data._AddSR; }
		set { data._AddSR = (int)value; }
	}

	/// <summary>
	/// Same NetUtil int-to-DateTime round trip as StartDate.
	/// </summary>
	public DateTime BuffEndDate
	{
		get { return NetUtil.GetDateTimeByInt(data._BuffEndDate); }
		set { data._BuffEndDate = NetUtil.GetIntByDateTime(value); }
	}

	/// <summary>
	/// Same NetUtil int-to-DateTime round trip as StartDate.
	/// </summary>
	public DateTime CraftEndDate
	{
		get { return NetUtil.GetDateTimeByInt(data._CraftEndDate); }
		set { data._CraftEndDate = NetUtil.GetIntByDateTime(value); }
	}

	public string BuffIcon
	{
		get { return data._BuffIcon; }
		set { data._BuffIcon = value; }
	}

	public string BuffName
	{
		get { return data._BuffName; }
		set { data._BuffName = value; }
	}

}

public class OutpostDungeonData : NetData
{
	/// <summary>
	/// Private, unlike OutpostData.data, so these properties are the only way in from outside the
	/// class.
	/// </summary>
	OutpostDungeonBase data = new OutpostDungeonBase();


	public long OutpostIdx
	{
		get { return data._OutpostIdx; }
		set { data._OutpostIdx = value; }
	}

	public int DungeonID
	{
		get { return data._DungeonID; }
		set { data._DungeonID = value; }
	}

	/// <summary>
	/// One fame counter per numbered slot, mapped to _HouseFame_1 to _HouseFame_3.
	/// </summary>
	public long HouseFame_1
	{
		get { return data._HouseFame_1; }
		set { data._HouseFame_1 = value; }
	}

	public long HouseFame_2
	{
		get { return data._HouseFame_2; }
		set { data._HouseFame_2 = value; }
	}

	public long HouseFame_3
	{
		get { return data._HouseFame_3; }
		set { data._HouseFame_3 = value; }
	}
}

public class OutpostRankData : NetData
{
	OutpostRankBase data = new OutpostRankBase();

	public long OutpostIdx
	{
		get { return data._OutpostIdx; }
		set { data._OutpostIdx = value; }
	}
	
	public int HouseID
	{
		get { return data._HouseID; }
		set { data._HouseID = value; }
	}

	public int Rank
	{
		get { return data._Rank; }
		set { data._Rank = value; }
	}
	
	/// <summary>
	/// Typed int here to match OutpostRankBase._GID, while RaidMemberData.GID and the GID fields of
	/// other records are long.
	/// </summary>
	public int GID
	{
		get { return data._GID; }
		set { data._GID = value; }
	}

	public string NickName
	{
		get { return data._NickName; }
		set { data._NickName = value; }
	}

	public int Lv
	{
		get { return data._Lv; }
		set { data._Lv = value; }
	}

	public int LeaderCardID
	{
		get { return data._LeaderCardID; }
		set { data._LeaderCardID = value; }
	}

	public int Fame
	{
		get { return data._Fame; }
		set { data._Fame = value; }
	}

	/// <summary>
	/// Auto-property kept only on the wrapper; OutpostRankBase has no field for it.
	/// </summary>
	public bool IsTopView { get; set; }
}

public class OutpostIngLogData : NetData
{
	public OutpostIngLogBase data = new OutpostIngLogBase();

	/// <summary>
	/// Exposes the record's _OutpostIdx under the name Idx, matching OutpostData.Idx.
	/// </summary>
	public long Idx
	{
		get { return data._OutpostIdx; }
		set { data._OutpostIdx = value; }
	}

	public int LogTime
	{
		get { return data._LogTime; }
		set { data._LogTime = value; }
	}

	/// <summary>
	/// Total points per slot are long, while the per-rank RaidPoint properties below are int.
	/// </summary>
	public long RaidPoint_1
	{
		get { return data._RaidPoint_1; }
		set { data._RaidPoint_1 = value; }
	}

	public long RaidPoint_2
	{
		get { return data._RaidPoint_2; }
		set { data._RaidPoint_2 = value; }
	}

	public long RaidPoint_3
	{
		get { return data._RaidPoint_3; }
		set { data._RaidPoint_3 = value; }
	}

	/// <summary>
	/// Nine house-and-rank groups follow, each with the same three properties: leader card ID,
	/// nickname and raid point.
	/// </summary>
	public int House1_Rank1_LeaderCardID
	{
		get { return data._House1_Rank1_LeaderCardID; }
		set { data._House1_Rank1_LeaderCardID = value; }
	}
	public string House1_Rank1_NickName
	{
		get { return data._House1_Rank1_NickName; }
		set { data._House1_Rank1_NickName = value; }
	}
	public int House1_Rank1_RaidPoint
	{
		get { return data._House1_Rank1_RaidPoint; }
		set { data._House1_Rank1_RaidPoint = value; }
	}

	public int House1_Rank2_LeaderCardID
	{
		get { return data._House1_Rank2_LeaderCardID; }
		set { data._House1_Rank2_LeaderCardID = value; }
	}
	public string House1_Rank2_NickName
	{
		get { return data._House1_Rank2_NickName; }
		set { data._House1_Rank2_NickName = value; }
	}
	public int House1_Rank2_RaidPoint
	{
		get { return data._House1_Rank2_RaidPoint; }
		set { data._House1_Rank2_RaidPoint = value; }
	}

	public int House1_Rank3_LeaderCardID
	{
		get { return data._House1_Rank3_LeaderCardID; }
		set { data._House1_Rank3_LeaderCardID = value; }
	}
	public string House1_Rank3_NickName
	{
		get { return data._House1_Rank3_NickName; }
		set { data._House1_Rank3_NickName = value; }
	}
	public int House1_Rank3_RaidPoint
	{
		get { return data._House1_Rank3_RaidPoint; }
		set { data._House1_Rank3_RaidPoint = value; }
	}

	public int House2_Rank1_LeaderCardID
	{
		get { return data._House2_Rank1_LeaderCardID; }
		set { data._House2_Rank1_LeaderCardID = value; }
	}
	public string House2_Rank1_NickName
	{
		get { return data._House2_Rank1_NickName; }
		set { data._House2_Rank1_NickName = value; }
	}
	public int House2_Rank1_RaidPoint
	{
		get { return data._House2_Rank1_RaidPoint; }
		set { data._House2_Rank1_RaidPoint = value; }
	}

	public int House2_Rank2_LeaderCardID
	{
		get { return data._House2_Rank2_LeaderCardID; }
		set { data._House2_Rank2_LeaderCardID = value; }
	}
	public string House2_Rank2_NickName
	{
		get { return data._House2_Rank2_NickName; }
		set { data._House2_Rank2_NickName = value; }
	}
	public int House2_Rank2_RaidPoint
	{
		get { return data._House2_Rank2_RaidPoint; }
		set { data._House2_Rank2_RaidPoint = value; }
	}

	public int House2_Rank3_LeaderCardID
	{
		get { return data._House2_Rank3_LeaderCardID; }
		set { data._House2_Rank3_LeaderCardID = value; }
	}
	public string House2_Rank3_NickName
	{
		get { return data._House2_Rank3_NickName; }
		set { data._House2_Rank3_NickName = value; }
	}
	public int House2_Rank3_RaidPoint
	{
		get { return data._House2_Rank3_RaidPoint; }
		set { data._House2_Rank3_RaidPoint = value; }
	}

	public int House3_Rank1_LeaderCardID
	{
		get { return data._House3_Rank1_LeaderCardID; }
		set { data._House3_Rank1_LeaderCardID = value; }
	}
	public string House3_Rank1_NickName
	{
		get { return data._House3_Rank1_NickName; }
		set { data._House3_Rank1_NickName = value; }
	}
	public int House3_Rank1_RaidPoint
	{
		get { return data._House3_Rank1_RaidPoint; }
		set { data._House3_Rank1_RaidPoint = value; }
	}

	public int House3_Rank2_LeaderCardID
	{
		get { return data._House3_Rank2_LeaderCardID; }
		set { data._House3_Rank2_LeaderCardID = value; }
	}
	public string House3_Rank2_NickName
	{
		get { return data._House3_Rank2_NickName; }
		set { data._House3_Rank2_NickName = value; }
	}
	public int House3_Rank2_RaidPoint
	{
		get { return data._House3_Rank2_RaidPoint; }
		set { data._House3_Rank2_RaidPoint = value; }
	}

	public int House3_Rank3_LeaderCardID
	{
		get { return data._House3_Rank3_LeaderCardID; }
		set { data._House3_Rank3_LeaderCardID = value; }
	}
	public string House3_Rank3_NickName
	{
		get { return data._House3_Rank3_NickName; }
		set { data._House3_Rank3_NickName = value; }
	}
	public int House3_Rank3_RaidPoint
	{
		get { return data._House3_Rank3_RaidPoint; }
		set { data._House3_Rank3_RaidPoint = value; }
	}
}

/// <summary>
/// Private record, so all reads and writes go through these properties.
/// </summary>
public class RaidMemberData : NetData
{
	RaidMemberBase data = new RaidMemberBase();

	public long GID
	{
		get { return data._GID; }
		set { data._GID = value; }
	}

	public string Name
	{
		get { return data._Name; }
		set { data._Name = value; }
	}

	public int Portrait
	{
		get { return data._Portrait; }
		set { data._Portrait = value; }
	}

	public int Dmg
	{
		get { return data._Dmg; }
		set { data._Dmg = value; }
	}

	/// <summary>
	/// The record already stores the enum type, so no cast is needed, unlike OutpostData.Status.
	/// </summary>
	public Table.Enumerations.HolyID HolyID
	{
		get { return data._HolyID; }
		set { data._HolyID = value; }
	}

	public int AttackCount
	{
		get { return data._AttackCount; }
		set { data._AttackCount = value; }
	}
}

/// <summary>
/// Holds its values directly rather than in a record. It mirrors the fields of RaidResultBase and
/// adds EventIDX and the three Weight fields, which RaidResultBase does not have.
/// </summary>
public class RaidResultData : NetData
{
	public long EventIDX;
	public long ID;
	public int BossID;
	public int BossLV;
	public int RaidID;
	public Table.Enumerations.RaidType RaidType;
	public int HouseID;
	public long FinisherGID;
	public DateTime StartTime;
	public DateTime EndTime;
	public long OwnerGID;
	public int TWeight;
	public int MWeight;
	public int DWeight;
	public int FirstReward;
	public Table.Enumerations.RewardType FirstRewardType;
	public int FirstRewardCount;
	public int SecondReward;
	public Table.Enumerations.RewardType SecondRewardType;
	public int SecondRewardCount;
	public int ThirdReward;
	public Table.Enumerations.RewardType ThirdRewardType;
	public int ThirdRewardCount;
	public int OpenReward;
	public Table.Enumerations.RewardType OpenRewardType;
	public int OpenRewardCount;
	public int FinishReward;
	public Table.Enumerations.RewardType FinishRewardType;
	public int FinishRewardCount;
	public int BossHP;
	public int MemberCount;
}

/// <summary>
/// Common base for every wrapper in this file; it carries nothing but a type tag.
/// </summary>
public class NetData 
{
	public enum eNetDataType
	{
		None = 0,
		Character,		// 0x1
		Member,			// 0x2
		Inventory,
		Monster,
		/// <summary>
		/// Max sits after the last real entry, so it equals the count of entries before it: 5 with
		/// None included.
		/// </summary>
		Max
	}

	/// <summary>
	/// None of the subclasses in this file assign this, so it stays None unless a caller sets it.
	/// </summary>
	public eNetDataType type = eNetDataType.None;
}
