namespace SSL
{
	/// <summary>
	/// Kinds of resource, each with its own folder under the resource root (see sslPath). None is 0
	/// and the kinds run from Image = 1 to CardPng = 30, so a loop over every kind stops below 31.
	/// </summary>
	public enum ePathT
	{
		None = 0,
		Image = 1,
		Card = 2,
		Item = 3,
		Atlas = 4,
		Tex2D = 5,
		Tex2DMat = 6,
		Tex2DBack = 7,
		Tex2DBanner = 8,
		Tex2DDungeon = 9,
		Tex2DNpc = 10,
		Tex2DTut = 11,
		Tex2DWorld = 12,
		Tex3D = 13,
		Prefab = 14,
		Layout = 15,
		Dialog = 16,
		Control = 17,
		Font = 18,
		Effect = 19,
		Matinee = 20,
		Object = 21,
		EroScene = 22,
		Sound = 23,
		SoundBG = 24,
		SoundEffect = 25,
		SoundVoice = 26,
		Table = 27,
		Streaming = 28,
		StreamingText = 29,
		CardPng = 30
	}
}
