/*
 * Describes worlds by WorldID with a localized name and description, a width, a height and a map
 * image. Named integer world IDs are defined in WORLD_ID.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_WorldInfos.Row))]
	public class CT_WorldInfos : CT_Base {
		/// <summary>
		/// The IDs are const ints, so their values are compiled into any code that uses them; the
		/// block from 40 runs from General at 40 to Outpost at 47.
		/// </summary>
		public class WORLD_ID
		{
			public const int Main		= 10;
			public const int EdenFell	= 20;
			public const int Tutorial	= 30;
			public const int General	= 40;
			public const int WeekDaily	= 41;
			public const int OutpostRaid = 42;
			public const int Event = 43;
			public const int Guerrilla = 44;
			public const int Arena = 45;
			public const int SocialRaid = 46;
			public const int Outpost = 47;
		}
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt WorldID;
			[Mosframe.xLocalization]
			public string Name;
			public xXorInt Width;
			public xXorInt Height;
			public string MapImage;
			[Mosframe.xLocalization]
			public string Description;
		}
		public static CT_WorldInfos I;
		public CT_WorldInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_WorldInfos.Row this[long Key]
		{
			get{ return (CT_WorldInfos.Row)base[Key]; }
		}
	}
}
