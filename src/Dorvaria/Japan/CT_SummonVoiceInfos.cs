/*
 * Holds summon voice rows with a before flag, a grade, an order number, a probability value, a
 * description and a sound number. Like the other tables, it publishes its first awakened instance
 * through the static I.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_SummonVoiceInfos.Row))]
	public class CT_SummonVoiceInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt Index;
			public bool IsBefore;
			public xXorInt Grade;
			public xXorInt OrderNum;
			public xXorInt ProbValue;
			public string Description;
			public xXorInt Sound;
		}
		public static CT_SummonVoiceInfos I;
		public CT_SummonVoiceInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_SummonVoiceInfos.Row this[long Key]
		{
			get{ return (CT_SummonVoiceInfos.Row)base[Key]; }
		}
	}
}
