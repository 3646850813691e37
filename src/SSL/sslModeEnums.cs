namespace SSL
{
	/// <summary>
	/// Which servers the build talks to and where it starts: Service starts at the Version
	/// layout; the development and test modes start at the layout set in the scene.
	/// </summary>
	public enum eDevMode
	{
		Dev = 0,
		Service = 1,
		QA = 2,
		TA = 3,
		TS = 4,
		Evsavo_DQ = 5,
		Evsavo_GL = 6,
		Evsavo_Live = 7,
		Dev_Local = 8,
		Device = 9,
		Business = 10
	}

	/// <summary>
	/// Debug builds show the debug tools; Release builds hide them.
	/// </summary>
	public enum eDebugMode
	{
		Debug = 0,
		Release = 1
	}

	/// <summary>
	/// Network mode of the process.
	/// </summary>
	public enum eNetMode
	{
		Dev = 0
	}

	/// <summary>
	/// The store the build was made for.
	/// </summary>
	public enum eMarketType
	{
		GooglePlay = 0,
		TStore = 1,
		OllehMarket = 2,
		OZStore = 3,
		NStore = 4
	}

	/// <summary>
	/// How the player logs in, kept in PlayerPrefs as an int (0, the unset value, is Normal).
	/// </summary>
	public enum eLoginType
	{
		Normal = 0,
		Guest = 1,
		GameCenter = 2
	}

	/// <summary>
	/// What a platform sign-in (Google Play Games, Game Center, DMM) was started for.
	/// </summary>
	public enum eGCReceive
	{
		None = 0,
		Connect = 1,
		Login = 2,
		Succession = 3,
		DMMLogin = 4
	}
}
