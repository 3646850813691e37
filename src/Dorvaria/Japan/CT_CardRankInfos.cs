/*
 * Table of card rank rows, each holding a float stat increase, a localized description and one
 * image name for each of grades 1, 3 and 5.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CardRankInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>カード限界値1</T><T>カード限界値1</T><T>増加値</T><T>float</T>
		// <T>2</T><T>カード限界値2</T><T>カード限界値3</T><T>説明文</T><T>Local</T>
		// <T>3</T><T>カード限界値3</T><T>カード限界値63</T><T>Grade1</T><T>STR</T>
		// <T>4</T><T>カード限界値4</T><T>カード限界値83</T><T>Grade3</T><T>STR</T>
		// <T>5</T><T>カード限界値5</T><T>カード限界値103</T><T>Grade5</T><T>STR</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt Rank;
			/// <summary>
			/// Stored as a float. The header names this the increase value (増加値).
			/// </summary>
			public xXorFloat StatAdd;
			[xLocalization]
			public string Descrption;
			/// <summary>
			/// Image names are held for grades 1, 3 and 5 only.
			/// </summary>
			public string Image_Grade_1;
			public string Image_Grade_3;
			public string Image_Grade_5;
		}
		// シングルトン化
		public static CT_CardRankInfos I;
		public CT_CardRankInfos(){}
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
