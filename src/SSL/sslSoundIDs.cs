namespace SSL
{
	// Names for entries of the sound table (CT_SoundInfos), which sslSoundManager plays by index:
	// Play_Sound takes an effect index and Play_SoundBG a background-music index. The numbers are
	// the ones the rest of the code plays for the same purpose: effects 100 button/confirm, 101
	// cancel/close, 102 page change, 210 completion fanfare; music 1 title, 3 lobby, 7 dungeon,
	// 8 battle, 10 gacha, 13 shop, 16 boss, 21 outpost. The classes hold constants because their
	// callers pass them to the int parameter without a cast.

	/// <summary>
	/// Button sounds of the message popups.
	/// </summary>
	public enum eSpecialEvent
	{
		BTN_OK = 100,
		BTN_PUSH = 100,
		BTN_CLOSE = 101,
		BTN_POPUP_CLOSE = 101
	}

	public static class eSystemSound
	{
		public const int SSL_SND_BUTTON_001 = 100;
		public const int SSL_SND_BUTTON_003 = 101;
	}

	public static class eSound
	{
		public const int Click = 100;
		public const int SE_BTN_TAB = 100;
		public const int SE_PAGE_3 = 102;
		public const int BGM_ACHV = 3;
	}

	public static class eSE
	{
		public const int LevelUp = 210;
	}

	public static class eBGM
	{
		public const int Dungeon = 7;
	}

	public enum eSoundT
	{
		CilckButton = 100
	}

	public enum eSoundSE
	{
		TAP_TAB = 100,
		TAP_GetCard1 = 100
	}

	public enum eSoundBTTable
	{
		UI_TAB_1 = 100
	}

	public enum eSoundBG
	{
		GachaMenu = 10
	}

	public enum eSoundBGTable
	{
		SHOP_BG = 13,
		COOP_STAGE = 16,
		OUTPOST_STAGE = 21
	}

	public enum eSbgT
	{
		Dungeon = 7
	}
}
