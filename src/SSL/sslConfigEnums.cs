namespace SSL
{
	/// <summary>
	/// Option keys of sslConfigOption; the names are the stored keys.
	/// </summary>
	public enum eConfigOption
	{
		Opt_Sound_BGM = 0,
		Opt_Sound_Effect = 1,
		Opt_Sound_Voice = 2,
		Opt_Notice = 3,
		Opt_NeverSleep = 4,
		Opt_Push_Message = 5,
		Opt_Push_Event = 6
	}

	/// <summary>
	/// Keys of sslConfigPlayer; the names are the stored keys. Length counts them.
	/// </summary>
	public enum eConfigPlayer
	{
		Opt_Main_Notice = 0,
		Opt_Main_LoginReward = 1,
		Opt_Main_Notice_Today = 2,
		Opt_Int = 3,
		Opt_Float = 4,
		Opt_String = 5,
		Length = 6
	}
}
