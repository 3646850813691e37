namespace SSL
{
	/// <summary>
	/// Card slots of a deck. The player's own slots run 0 to 9: elemental, artefact, main 1-4
	/// (MainSlot1 is also the leader's first slot) and support 1-4; the friend's slots and the
	/// assist card follow.
	/// </summary>
	public enum DeckSlotNum
	{
		ElementalSlot = 0,
		ArtefactSlot = 1,
		MainSlot1 = 2,
		LeaderSlot = 2,
		MainSlot2 = 3,
		MainSlot3 = 4,
		MainSlot4 = 5,
		SupportSlot1 = 6,
		SupportSlotFirst = 6,
		SupportSlot2 = 7,
		SupportSlot3 = 8,
		SupportSlot4 = 9,
		FriendElementalSlot = 10,
		FriendArtefactSlot = 11,
		FriendSlot1 = 12,
		FriendSlot2 = 13,
		FriendSlot3 = 14,
		FriendSlot4 = 15,
		AssistSlot = 16,
		EventCardSlot = 17,
		None = 18
	}
}
