using UnityEngine;
using static Table.Enumerations;
using Mosframe;

namespace Dorvaria.Japan
{
	/// <summary>
	/// Loading or help tips, filtered by DailyType and ViewType.
	/// </summary>
	[Mosframe.xUnityObjectTableRow(typeof(CT_TipInfos.Row))]
	public class CT_TipInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			/// <summary>
			/// Idx is the row identity; TipID may repeat across rows.
			/// </summary>
			public xXorInt Idx;
			public xXorInt TipID;
			public WorldOpen DailyType;
			public xXorInt ViewType;
			[Mosframe.xLocalization]
			public string Description;
		}
		public static CT_TipInfos I;
		public CT_TipInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_TipInfos.Row this[long Key]
		{
			get{ return (CT_TipInfos.Row)base[Key]; }
		}
	}
}
