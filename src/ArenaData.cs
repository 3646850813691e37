using SSL;
using SSLServer.Packet;
using Dorvaria.Japan;
using static Table.Enumerations;

/// <summary>
/// ArenaData
/// 아레나 정보
/// </summary>
public class ArenaData : NetData
{
    /// <summary>
    /// All properties read and write this packet object directly, so replacing it swaps every value
    /// at once. EndDate is kept there as an int converted through NetUtil.
    /// </summary>
    public ArenaBase data = new ArenaBase();

    // 시즌 Idx
    public long Idx { set { data._Idx = value; } get { return data._Idx; } }
	///순위 보상 페이지 (포트폴리오에서)
	public string RewardURL { set { data._RewardURL = value; } get { return data._RewardURL; } }
	///현재 아레나 설명
	public string Description { set { data._Description = value; } get { return data._Description; } }
	///순위 갱신일
	public int RankUpdateDate { set { data._RankUpdateDate = value; } get { return data._RankUpdateDate; } }
	///현재 아레나 상태 ARENAStatus.ONGOING
	public ArenaStatus Status { set { data._Status = (int)value; } get { return (ArenaStatus)data._Status; } }
	///아레나 종료일시
    public System.DateTime EndDate { set { data._EndDate = NetUtil.GetIntByDateTime(value); } get { return NetUtil.GetDateTimeByInt(data._EndDate); } }
}
