/*
 * Table giving a minimum and a maximum float value for each deck count.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CardSkillAffectInfos : CT_Base
	{
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt DeckCnt;
			public xXorFloat MinValue;
			public xXorFloat MaxValue;
		}
		// シングルトン化
		public static CT_CardSkillAffectInfos I;
		public CT_CardSkillAffectInfos(){}
		/// <summary>
		/// Keeps the first instance that wakes in I.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			if (I == null)
			{
				I = this;
			}
		}
		public new Row this[long Key]
		{
			get { return (Row)base[Key]; }
		}
	}
}
