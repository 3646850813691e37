using SSLServer.Packet;
using Dorvaria.Japan;

/// <summary>
/// CharacterRefStatData
/// 캐릭터 스탯 정보
/// </summary>
public class CharacterRefStatData : NetData
{
    /// <summary>
    /// Only UpdateTime is backed by this packet object. The title and trophy bonuses are plain
    /// fields.
    /// </summary>
    public CharacterRefStatBase data = new CharacterRefStatBase();

    /// 칭호 추가 HP
    public int AddTitleHP = 0;
    // 칭호 추가 HP %
    public float AddTitleHPFloat = 0;

    /// 칭호 추가 공격력
    public int AddTitleATK = 0;
    /// 칭호 추가 공격력 %
    public float AddTitleATKFloat = 0;

    /// 칭호 추가 방어
    public int AddTitleDEF = 0;

    /// 칭호 추가 CP %
    public float AddTitleCPFloat = 0;
    /// 칭호 추가 RES %
    public float AddTitleRESFloat = 0;
    /// 칭호 추가 EVA %
    public float AddTitleEVAFloat = 0;

    /// 트로피 HP
    public float AddTrophyHPFloat = 0;
    /// 트로피 공격력
    public float AddTrophyATKFloat = 0;
    /// 트로피 방어력
    public int AddTrophyDEF = 0;
    /// 트로피 CP
    public float AddTrophyCPFloat = 0;
    /// 트로피 회피
    public float AddTrophyEVAFloat = 0;

    public CharacterRefStatData() { }
    /// <summary>
    /// Copies the title and trophy bonuses from a friend's detail into a fresh packet object.
    /// AddTitleRESFloat is not copied and stays 0. friendData must not be null.
    /// </summary>
    public CharacterRefStatData(FriendDetailData friendData)
    {
        data = new CharacterRefStatBase();

        // 간편 처리용 추가 값
        AddTitleHP = friendData.AddTitleHP;
        AddTitleHPFloat = friendData.AddTitleHPFloat;

        AddTitleATK = friendData.AddTitleATK;
        AddTitleATKFloat = friendData.AddTitleATKFloat;

        AddTitleDEF = friendData.AddTitleDEF;

        AddTitleCPFloat = friendData.AddTitleCPFloat;
        AddTitleEVAFloat = friendData.AddTitleEVAFloat;

        AddTrophyHPFloat = friendData.AddTrophyHPFloat;
        AddTrophyATKFloat = friendData.AddTrophyATKFloat;

        AddTrophyDEF = friendData.AddTrophyDEF;

        AddTrophyCPFloat = friendData.AddTrophyCPFloat;
        AddTrophyEVAFloat = friendData.AddTrophyEVAFloat;

        UpdateTime = friendData.UpdateTime;
    }

    public System.DateTime UpdateTime { set { data._UpdateTime = NetUtil.GetIntByDateTime(value); } get { return NetUtil.GetDateTimeByInt(data._UpdateTime); } }
}
