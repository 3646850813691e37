/*
 * Lists tutorials keyed by Index, each with a type, an involvement value, a TutData string, a
 * TutLine number and a localized description.
 */
using UnityEngine;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_TutorialInfos.Row))]
	public class CT_TutorialInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			/// <summary>
			/// Index and TutLine are plain ints rather than xXorInt.
			/// </summary>
			public int Index;
			public eTutType TutType;
			public eTutInvolve TutInvolve;
			public string TutData;
			public int TutLine;
			[Mosframe.xLocalization]
			public string Description;
		}
		public static CT_TutorialInfos I;
		public CT_TutorialInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_TutorialInfos.Row this[long Key]
		{
			get{ return (CT_TutorialInfos.Row)base[Key]; }
		}
	}
}
