/*
 * Wraps an ArenaRankBase packet record as typed properties for one ranking entry of an arena
 * season. Each property reads and writes the matching field of the shared data instance directly,
 * with no conversion.
 */
using SSL;
using SSLServer.Packet;
using Dorvaria.Japan;
using Mosframe;

/// <summary>
/// ArenaRankData
/// 아레나 순위 정보
/// </summary>
public class ArenaRankData : NetData
{
    /// <summary>
    /// This is the backing packet record; replacing the instance changes what every property reads
    /// and writes.
    /// </summary>
    public ArenaRankBase data = new ArenaRankBase();

    ///시즌 Idx (ARENA_BASE.Idx)
    public long ArenaIdx { set { data._ArenaIdx = value; } get { return data._ArenaIdx; } }
	///순위
	public int Rank { set { data._Rank = value; } get { return data._Rank; } }
	///별명
    public string NickName { set { data._NickName = value; } get { return data._NickName; } }
	///가문
	public long GID { set { data._GID = value; } get { return data._GID; } }
	///캐릭터 ID
	public int HouseID { set { data._HouseID = value; } get { return data._HouseID; } }
	///리더 칩 ID
	public int LeaderCardID { set { data._LeaderCardID = value; } get { return data._LeaderCardID; } }
	///레벨
	public int Lv { set { data._Lv = value; } get { return data._Lv; } }

    /// 기여도
    public int Fame { set { data._Fame = value; } get { return data._Fame; } }
    /// 승
    public int Win { set { data._Win = value; } get { return data._Win; } }
    /// 패
    public int Lose { set { data._Lose = value; } get { return data._Lose; } }
}
