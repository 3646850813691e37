/*
 * Player level table, giving each level's total and next experience, ki, cost, card inventory,
 * reward and deck slot. GetLevel scans rows in key order for the experience band containing a
 * total, and past the last band it returns the highest level. IsLevelUp and GetLevelUpCount
 * compare the level before and after an experience gain. GetMaxLimitLevel caches the highest Lv in
 * MaxLevel, and Awake resets that cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CharExpInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>キャラ経験値1</T><T>キャラ経験値1</T><T>Lv</T><T>int</T>
		// <T>2</T><T>キャラ経験値2</T><T>キャラ経験値2</T><T>TotalExp</T><T>int</T>
		// <T>3</T><T>キャラ経験値3</T><T>キャラ経験値3</T><T>NextExp</T><T>int</T>
		// <T>4</T><T>キャラ経験値4</T><T>キャラ経験値4</T><T>TotalKi</T><T>int</T>
		// <T>5</T><T>キャラ経験値5</T><T>キャラ経験値5</T><T>AddKi</T><T>int</T>
		// <T>6</T><T>キャラ経験値6</T><T>キャラ経験値6</T><T>TotalCost</T><T>int</T>
		// <T>7</T><T>キャラ経験値7</T><T>キャラ経験値7</T><T>AddCost</T><T>int</T>
		// <T>8</T><T>キャラ経験値8</T><T>キャラ経験値8</T><T>AddCardInven</T><T>int</T>
		// <T>9</T><T>キャラ経験値9</T><T>キャラ経験値9</T><T>CardInven</T><T>int</T>
		// <T>10</T><T>キャラ経験値10</T><T>キャラ経験値10</T><T>RewardID</T><T>CT_RewardInfos.RewardlID</T>
		// <T>11</T><T>キャラ経験値11</T><T>キャラ経験値11</T><T>デッキ差分</T><T>int</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt Lv;
			public xXorInt TotalExp;
			public xXorInt NextExp;
			public xXorInt TotalKi;
			public xXorInt AddKi;
			public xXorInt TotalCost;
			public xXorInt AddCost;
			public xXorInt AddCardInven;
			public xXorInt CardInven;
			[xTableLink(typeof(CT_RewardInfos), "RewardlID")]
			public xXorInt RewardID;
			public xXorInt DeckSlot;
		}

		/// <summary>
		/// Zero means the maximum has not been computed yet.
		/// </summary>
		public xXorInt MaxLevel = 0;

		// シングルトン化
		public static CT_CharExpInfos I;
		public CT_CharExpInfos(){}
		public new Row this[long Key]
		{
			get { return (Row)base[Key]; }
		}
		protected override void Awake ()
		{
			base.Awake ();
			if (I == null)
			{
				I = this;
			}
			// Resets the cache so the maximum is recomputed from the rows now loaded.
			MaxLevel = 0;
		}
		/// <summary>
		/// Scans every row once and keeps the largest Lv. If no rows exist or every Lv is 0, the
		/// cache stays 0, so the scan repeats on each call and returns 0.
		/// </summary>
		public int GetMaxLimitLevel()
		{
			if (MaxLevel == 0)
			{
				SortedDictionary<long, object>.Enumerator rows = base.GetEnumerator();
				try
				{
					while (rows.MoveNext())
					{
						Row row = (Row)rows.Current.Value;
						if (MaxLevel < row.Lv)
						{
							MaxLevel = row.Lv;
						}
					}
				}
				finally
				{
					// The finally block disposes the enumerator even if a cast throws partway
					// through.
					rows.Dispose();
				}
			}
			return (int) MaxLevel;
		}

		/// <summary>
		/// Passes Level as the row key, so the lookup only finds a row whose key equals the level.
		/// </summary>
		public int GetTotalKi(int Level)
		{
			return (int) this[Level].TotalKi;
		}

		/// <summary>
		/// CurrExp already includes AddExp, so subtracting AddExp gives the total before the gain.
		/// </summary>
		public bool IsLevelUp(int CurrExp, int AddExp)
		{
			int prev = GetLevel(CurrExp - AddExp);
			int curr = GetLevel(CurrExp);
			return prev < curr;
		}

		/// <summary>
		/// Example with Lv1 (TotalExp 0, NextExp 100) and Lv2 (TotalExp 100, NextExp 150): Exp 120
		/// meets 100 &lt;= 120 &lt; 250 and returns 2. Exp 300 matches no band and returns the
		/// maximum, 2. Exp -5 returns 0.
		/// </summary>
		public int GetLevel(int Exp)
		{
			if (Exp < 0)
			{
				return 0;
			}
			SortedDictionary<long, object>.Enumerator rows = base.GetEnumerator();
			try
			{
				while (rows.MoveNext())
				{
					Row row = (Row)rows.Current.Value;
					if (row.TotalExp <= Exp && Exp < row.TotalExp + row.NextExp)
					{
						return (int) row.Lv;
					}
				}
			}
			finally
			{
				rows.Dispose();
			}
			return GetMaxLimitLevel();
		}
		/// <summary>
		/// With the same rows, CurrExp 120 and AddExp 50 give GetLevel(70) = 1 and GetLevel(120) =
		/// 2, so the count is 1. If AddExp exceeds CurrExp, the earlier level is 0.
		/// </summary>
		public int GetLevelUpCount(int CurrExp, int AddExp)
		{
			int prev = GetLevel(CurrExp - AddExp);
			int curr = GetLevel(CurrExp);
			return curr - prev;
		}
	}
}
