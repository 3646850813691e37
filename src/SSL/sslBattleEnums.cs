namespace SSL
{
	/// <summary>
	/// Which side of a battle acts or is shown.
	/// </summary>
	public enum eBattleFormationT
	{
		None = 0,
		Player = 1,
		Enemy = 2,
		Max = 3
	}

	/// <summary>
	/// Who fights on a side of a battle.
	/// </summary>
	public enum eBattlePlayerT
	{
		None = 0,
		User = 1,
		Monster = 2,
		RaidBoss = 3,
		Max = 4
	}

	/// <summary>
	/// The phase of a battle turn.
	/// </summary>
	public enum eBattleTurnT
	{
		None = 0,
		Main = 1,
		Support = 2,
		Momentum = 3
	}

	/// <summary>
	/// Whether a turn is still being prepared or has been played out.
	/// </summary>
	public enum BattleTurnStatus
	{
		Ready = 0,
		Complete = 1
	}

	/// <summary>
	/// State of a battle as the server stores it (a raw int); a new battle is Ing.
	/// </summary>
	public enum BattleStatus
	{
		Ing = 0,
		Win = 1,
		Lose = 2,
		EndBattleWin = 3,
		EndBattleLose = 4,
		Out = 5
	}

	/// <summary>
	/// State of an arena run as the server stores it (a raw int).
	/// </summary>
	public enum ArenaStatus
	{
		None = 0,
		Ing = 1
	}

	/// <summary>
	/// State of an outpost (soul raid) as the server sends it (a raw int).
	/// </summary>
	public enum OutpostStatus
	{
		None = 0,
		Lock = 1,
		Ing = 2,
		Checking = 3,
		End = 4,
		Max = 5
	}

	/// <summary>
	/// Charm item slots; the slot numbers 1 and 2 are the ones stored with the item.
	/// </summary>
	public enum ItemSlotNum
	{
		None = 0,
		Slot1 = 1,
		Slot2 = 2,
		Max = 3
	}
}
