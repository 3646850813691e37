/*
 * Holds titles by TitleID with a localized name and description, a Condition string and stat
 * columns, read through a typed indexer.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_TitleInfos.Row))]
	public class CT_TitleInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt TitleID;
			[Mosframe.xLocalization]
			public string Name;
			/// <summary>
			/// HP and ATK each come as an integer and a float column, while DEF is integer only and
			/// CP and EVA are float only.
			/// </summary>
			public xXorInt HPInt;
			public xXorFloat HPFloat;
			public xXorInt ATKInt;
			public xXorFloat ATKFloat;
			public xXorInt DEF;
			public xXorFloat CP;
			public xXorFloat EVA;
			[Mosframe.xLocalization]
			public string Description;
			public string Condition;
		}
		public static CT_TitleInfos I;
		public CT_TitleInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_TitleInfos.Row this[long Key]
		{
			get{ return (CT_TitleInfos.Row)base[Key]; }
		}
	}
}
