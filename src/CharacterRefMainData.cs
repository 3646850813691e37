/*
 * Exposes a CharacterRefMainBase packet record as typed properties for the character's level,
 * experience, currencies and timers. Plain numbers pass straight through, while the two time
 * properties convert between DateTime and the packet's integer form through NetUtil on every get
 * and set.
 */
using SSL;

using SSLServer.Packet;
using Dorvaria.Japan;

/// <summary>
/// CharacterRefMainData
/// 캐릭터 메인 정보
/// </summary>
public class CharacterRefMainData : NetData
{
    /// <summary>
    /// All properties share this one backing record, so assigning a new instance swaps every value
    /// at once.
    /// </summary>
    public CharacterRefMainBase data = new CharacterRefMainBase();

    ///유저레벨
    public int Lv { set { data._Lv = value; } get { return data._Lv; } }
	///경험치
	public long Exp { set { data._Exp = value; } get { return data._Exp; } }
	///기력
	public int Ki { set { data._Ki = value; } get { return data._Ki; } }
	///진
	public long Dina { set { data._Dina = value; } get { return data._Dina; } }
	///캐시
	public long Cash { set { data._Cash = value; } get { return data._Cash; } }
	///카르마
	public long Karma { set { data._Karma = value; } get { return data._Karma; } }
	///가산점
	public long Fame { set { data._Fame = value; } get { return data._Fame; } }
	///코인
	public int CollectCoin { set { data._CollectCoin = value; } get { return data._CollectCoin; } }
	///카드 인벤토리 추가
	public int AddCardInven { set { data._AddCardInven = value; } get { return data._AddCardInven; } }
	///기력 회복 시간(지난뒤 MAX-Ki)
    public System.DateTime KiRecoveryTime { set { data._KiRecoveryTime = NetUtil.GetIntByDateTime(value); } get { return NetUtil.GetDateTimeByInt(data._KiRecoveryTime); } }
	///변경시간
    public System.DateTime UpdateTime { set { data._UpdateTime = NetUtil.GetIntByDateTime(value); } get { return NetUtil.GetDateTimeByInt(data._UpdateTime); } }
}
