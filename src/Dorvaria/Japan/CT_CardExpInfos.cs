/*
 * Card experience table by grade and level, with a helper that returns the total experience of the
 * last row found for a grade.
 */
using UnityEngine;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CardExpInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>カード経験値1</T><T>カード経験値1</T><T>ID</T><T>int</T>
		// <T>2</T><T>カード経験値2</T><T>カード経験値2</T><T>Grade</T><T>int</T>
		// <T>3</T><T>カード経験値3</T><T>カード経験値3</T><T>Level</T><T>int</T>
		// <T>4</T><T>カード経験値4</T><T>カード経験値4</T><T>Total</T><T>int</T>
		// <T>5</T><T>カード経験値5</T><T>カード経験値5</T><T>Next</T><T>int</T>
		// <T>6</T><T>カード経験値6</T><T>カード経験値6</T><T>RawExp</T><T>int</T>
		// <T>7</T><T>カード経験値7</T><T>カード経験値7</T><T>RawKarma</T><T>int</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt ID;
			public xXorInt Grade;
			public xXorInt Level;
			public xXorInt TotalExp;
			public xXorInt NextExp;
			public xXorInt RawExp;
			public xXorInt RawKarma;
		}

		// シングルトン化
		public static CT_CardExpInfos I;
		public CT_CardExpInfos(){}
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

		public int GetMaxLimitExp(int Grade)
		{
			List<Row> rows = I.Finds<Row>("Grade", Grade);
			Row row = rows[rows.Count - 1];
			return (int) row.TotalExp;
		}
	}
}
