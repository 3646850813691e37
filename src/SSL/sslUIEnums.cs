namespace SSL
{
	/// <summary>
	/// How a managed button takes part in the input lock: None ignores it; the Managed kinds are
	/// registered with sslInputManager, and the Delay and Event kinds lock input while they run.
	/// </summary>
	public enum eInputLock
	{
		None = 0,
		Managed = 1,
		ManagedDelay = 2,
		ManagedEvent = 3,
		ManagedEventDialog = 4
	}

	/// <summary>
	/// Popups that open by themselves when a layout comes up. None (0) is also what a lookup that
	/// finds nothing returns, as a default SuddenPopupData.
	/// </summary>
	public enum eSuddenPopup
	{
		None = 0,
		ChangeLayoutInst = 1,
		LevelUp = 2,
		DailyReward = 3,
		UserReward = 4,
		DungeonReward = 5,
		PopupNotice = 6,
		WebBanner = 7
	}

	/// <summary>
	/// What a web view shows.
	/// </summary>
	public enum eWebviewType
	{
		Notice = 0,
		FAQ = 1,
		CS = 2
	}

	/// <summary>
	/// Where a dialog is placed on the screen.
	/// </summary>
	public enum eArrange
	{
		Top = 0,
		Left = 1,
		Right = 2,
		Bottom = 3,
		TopLeft = 4,
		TopRight = 5,
		BottomLeft = 6,
		BottomRight = 7
	}

	/// <summary>
	/// Whether a thumbnail can be selected.
	/// </summary>
	public enum eThumbnailType
	{
		None = 0,
		Selectable = 1
	}

	/// <summary>
	/// Card sort orders, in the order the sort popup lists them (its labels are indexed by the
	/// value); kept in PlayerPrefs as an int. Max means no sort.
	/// </summary>
	public enum CardSort
	{
		RegDate_FromOld = 0,
		RegDate_FromNew = 1,
		Rare_FromDown = 2,
		Rare_FromUp = 3,
		HP_FromLow = 4,
		HP_FromHigh = 5,
		ATK_FromLow = 6,
		ATK_FromHigh = 7,
		COST_FromLow = 8,
		COST_FromHigh = 9,
		LEVEL_FromLow = 10,
		LEVEL_FromHigh = 11,
		RestTime_FromLow = 12,
		RestTime_FromHigh = 13,
		Max = 14
	}

	/// <summary>
	/// Kind of a mailbox message, grouped by the NPC who sends it.
	/// </summary>
	public enum MessageSubType
	{
		None = 0,
		Khali_Battle = 1,
		Khali_Raid = 2,
		Khali_OutPost = 3,
		Khali_Arena = 4,
		Marie_Quest = 5,
		Marie_Collection = 6,
		Marie_Achivement = 7,
		Tina_GM = 8,
		Tina_Reward = 9,
		Tina_Check = 10,
		Tina_CollectCoin = 11,
		Tina_LevelupReward = 12,
		Tina_LoginReward = 13,
		Tina_CouponReward = 14
	}

	/// <summary>
	/// What a changed-data entry of a server reply updates.
	/// </summary>
	public enum UpdateCheckType
	{
		None = 0,
		Card = 1,
		Item = 2,
		Exp = 3,
		Karma = 4,
		Fame = 5,
		Cash = 6,
		SoulStone = 7,
		CollectCoin = 8
	}

	/// <summary>
	/// Where a lucky box reward came from.
	/// </summary>
	public enum LuckyBoxLogType
	{
		None = 0,
		DungeonClear = 1
	}

	/// <summary>
	/// State of an achievement kept in the local achievement file.
	/// </summary>
	public enum AchievementStatus
	{
		None = 0
	}

	/// <summary>
	/// Results of a dungeon move. OK and NONE are the server's success code 0; not enough ki is
	/// the server's "data low" code. Max means no move has been answered yet.
	/// </summary>
	public enum eErrorCodes
	{
		NONE = 0,
		OK = 0,
		DungeonMove_KI_NOT_ENOUGH = 10216,
		Max = 10217
	}

	/// <summary>
	/// Tutorial steps sent with RM.SetTutorial as its mode. TalkKanbe adds one step
	/// (RM_SetData.MODE.ADD).
	/// </summary>
	public enum eTutorialProc
	{
		TalkKanbe = 12
	}

	/// <summary>
	/// Landmark IDs of outposts the code names.
	/// </summary>
	public enum eFixedOutpostID
	{
		JIRO = 1
	}
}
