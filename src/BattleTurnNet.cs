/// <summary>
/// 戰鬥回合-封包
/// </summary>

public class BattleTurnNet : NetData
{
	/// <summary>
	/// Adds no state of its own; it only ties turn content to NetData.
	/// </summary>
	public BattleTurnNet ()
	{
	}
}
