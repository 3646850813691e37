/// <summary>
/// What an achievement record sent to the server reports (AchNetData): progress, a clear, or a
/// taken reward.
/// </summary>
public enum NetAchieveType
{
	None,
	Progress,
	Clear,
	Reward,
}
