namespace PRIRORA
{
	/// <summary>
	/// Names of the downloadable content packs and the pieces of their file URLs (priroraPath).
	/// </summary>
	public static class priroraDLC
	{
		public const string WORD_PREFIX = "file://";
		public const string PACK_DLC_INTRO = "intro";
		public const string PACK_DLC_GAME = "game";
		public const string WORD_DLC_EXT = ".unity3d";
	}
}
