namespace SSL
{
	/// <summary>
	/// The player's house (family). The server stores the number: Verus is house 1, Chester 2 and
	/// Konrad 3; None is a player who has not chosen yet. Sprite names end in the member's name.
	/// </summary>
	public enum HouseID
	{
		None = 0,
		Verus = 1,
		Chester = 2,
		Konrad = 3,
		Max = 4
	}

	/// <summary>
	/// Houses counted by number, as the outpost rankings carry them (One is HouseID.Verus).
	/// </summary>
	public enum eHouse
	{
		None = 0,
		One = 1,
		Two = 2,
		Three = 3
	}
}
