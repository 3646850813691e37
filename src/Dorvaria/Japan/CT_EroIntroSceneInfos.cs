using UnityEngine;
using Mosframe;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
	/// <summary>
	/// Lines of the ero event intro scenes: rows sharing an IntroSceneID play in OrderNum order;
	/// OrderType marks the closing question and its two answers.
	/// </summary>
	[Mosframe.xUnityObjectTableRow(typeof(CT_EroIntroSceneInfos.Row))]
	public class CT_EroIntroSceneInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt IDX;
			public xXorInt IntroSceneID;
			public xXorInt OrderNum;
			public EroIntroType OrderType;
			public CharacterType CharacterType;
			public StoryPosition StoryPosition;
			public StoryVibration StoryVibration;
			/// <summary>Localization key of the line.</summary>
			public string Description;
			public string BackGround;
			public xXorInt Voice;
			public xXorInt BGSoundID;
		}
		public static CT_EroIntroSceneInfos I;
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_EroIntroSceneInfos.Row this[long Key]
		{
			get{ return (CT_EroIntroSceneInfos.Row)base[Key]; }
		}
	}
}
