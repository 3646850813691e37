using System;
using UnityEngine;

namespace SSL
{
	/// <summary>
	/// Conversions from names to paths, layouts and sizes.
	/// </summary>
	public static class SSLConvert
	{
		/// <summary>
		/// Path of a file in the writable data folder (downloads and config files); an empty name
		/// gives the folder itself, ending in "/".
		/// </summary>
		public static string platformPathForDLC(string fileName)
		{
			return string.Format("{0}/{1}", Application.persistentDataPath, fileName);
		}

		/// <summary>
		/// Path of a file in the project's asset folder, where the editor keeps the sources.
		/// </summary>
		public static string platformPathForEditor(string fileName)
		{
			return string.Format("{0}/{1}", Application.dataPath, fileName);
		}

		/// <summary>
		/// The layout whose name matches, ignoring case (tables and tutorial scripts name layouts
		/// by their names); None for a name that matches no layout.
		/// </summary>
		public static eLayOutInst layOutFromString(string name)
		{
			eLayOutInst layout;
			if (!string.IsNullOrEmpty(name) && Enum.TryParse(name.Trim(), true, out layout)
				&& Enum.IsDefined(typeof(eLayOutInst), layout))
				return layout;
			return eLayOutInst.None;
		}

		/// <summary>
		/// Size in pixels of an NPC portrait in a message popup. Every portrait is drawn on the
		/// same square canvas.
		/// </summary>
		public static SIZE NpcPopupSize(eNpcPopupT npc)
		{
			return new SIZE(512f, 512f);
		}
	}
}
