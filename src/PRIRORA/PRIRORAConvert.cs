using UnityEngine;

namespace PRIRORA
{
	/// <summary>Paths of downloaded content on the device.</summary>
	public static class PRIRORAConvert
	{
		/// <summary>
		/// The folder that holds the downloaded packs for this platform, ending in "/", with sub
		/// (when given) as a further folder. Packs are built for Android only (see RM_GetApp's
		/// UpdateURL), so every platform reads the Android folder.
		/// </summary>
		public static string platformPathForDLC(string sub)
		{
			string path = Application.persistentDataPath + "/DLC/Android/";
			if (!string.IsNullOrEmpty(sub))
				path += sub.TrimEnd('/') + "/";
			return path;
		}
	}
}
