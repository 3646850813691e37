using UnityEngine;
using Mosframe;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
	/// <summary>
	/// Ero events keyed by EroEventID: the intro scene to play (CT_EroIntroSceneInfos rows with
	/// IntroSceneID), its background, BGM and the four characters it shows.
	/// </summary>
	[Mosframe.xUnityObjectTableRow(typeof(CT_EroEventInfos.Row))]
	public class CT_EroEventInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt EroEventID;
			[Mosframe.xLocalization]
			public string EventTitle;
			/// <summary>Localization key, read through Localization.Get.</summary>
			public string EventName;
			public xXorInt IntroSceneID;
			public string IntroBG;
			public xXorInt IntroBGM;
			public xXorInt IntroCharacterA;
			public xXorInt IntroCharacterB;
			public xXorInt IntroCharacterC;
			public xXorInt IntroCharacterD;
		}
		public static CT_EroEventInfos I;
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_EroEventInfos.Row this[long Key]
		{
			get{ return (CT_EroEventInfos.Row)base[Key]; }
		}
	}
}
