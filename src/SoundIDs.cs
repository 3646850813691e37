// Sound indexes (rows of CT_SoundInfos, played through sslSoundManager.Play_Sound and
// Play_SoundBG) under the names single screens give them. The numbers are the ones the other
// screens pass for the same sounds: BGM 3 lobby, 4 card screens, 9 player encounter, 21 event
// dungeon lobby; SE 100 button, 101 cancel, 106 selection, 111 battle start.

/// <summary>Main menu sounds.</summary>
public static class SOUND
{
	public enum UI
	{
		BTN_NEWYOUSICLICK = 100,
	}

	public enum OTHERS
	{
		CANCEL = 101,
	}
}

public enum SoundBG
{
	Battle_Map = 21,
}

public enum SoundEffect
{
	System_Window = 100,
}

public static class SoundID
{
	public const int SE_CharSelect_citizen_gather = 106;
}

public static class SoundUnit
{
	public static class ID_BGM
	{
		public const int sound_bgm_etc03_v2 = 4;
	}
}

public static class eBackSound
{
	public const int Lobby = 3;
}

public static class eSndSE
{
	public const int UI_ButtonClick = 100;
}

public static class eSoundMaster
{
	public enum SoundBGName
	{
		Encount = 9,
	}

	public enum SoundSEName
	{
		OetChatOK = 111,
	}
}
