namespace SSL
{
	/// <summary>
	/// The NPC portrait shown in a message popup; the portrait material has the member's name. The
	/// numbers follow the NPC numbers that the server and Table.Enumerations.Npc use (1 Kami ...
	/// 9 Tina).
	/// </summary>
	public enum eNpcPopupT
	{
		None = 0,
		NpcPopup_Kami = 1,
		NpcPopup_Mei = 2,
		NpcPopup_Khali = 3,
		NpcPopup_Miyu = 4,
		NpcPopup_Jena = 5,
		NpcPopup_Madam = 6,
		NpcPopup_Marie = 7,
		NpcPopup_Seulgi = 8,
		NpcPopup_Tina = 9
	}
}
