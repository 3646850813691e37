namespace Dorvaria.Japan
{
	/// <summary>
	/// Fixed ids shared by several screens: the sound indexes (CT_SoundInfos) of common UI sounds,
	/// and the property ids of gacha fever effects (DB_Gacha.Row.Attribute.Fevereffects[].ID).
	/// </summary>
	public static class CT_SpecificGlobalInfos
	{
		public static class SOUND_KEY
		{
			public const int UIConfirm = 100;
			public const int UICancel = 101;
			public const int FriendRequest = 108;
			public const int MessageSend = 109;
			public const int GachaFever = 207;
		}

		public enum DECK_PROPERTY
		{
			None = 0,
			GachaDisCount = 1,	// price cut (DB_Gacha.GetSaleOFF reads id 1)
			GachaDropRate = 2,
			GachaDrawUp = 3,
		}
	}
}
