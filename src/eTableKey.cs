/// <summary>
/// Keys of sslTableManager.TableList: each name is the table bundle its sslTableUnit loads.
/// </summary>
public enum eTableKey
{
	BannerInfos,
	CardDurationInfos,
	PlayerInfos,
	RaidPlayerEventInfos,
	TrophyLevelInfos,
}
