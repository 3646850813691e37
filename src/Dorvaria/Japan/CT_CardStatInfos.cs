/*
 * Card stat rows hold minimum and maximum HP and attack for each card. Row.GetData combines them
 * with the card's MaxLevel from CT_CardInfos to build a Data result for one level. The table-level
 * GetData finds the row by card ID and returns null when no such row exists.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CardStatInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>カードステータス1</T><T>カードステータス1</T><T>カードID</T><T>CT_CardInfos.CardID</T>
		// <T>2</T><T>カードステータス2</T><T>カードステータス2</T><T>HP最小</T><T>int</T>
		// <T>3</T><T>カードステータス3</T><T>カードステータス3</T><T>HP最大</T><T>int</T>
		// <T>4</T><T>カードステータス4</T><T>カードステータス4</T><T>斬り最小値</T><T>int</T>
		// <T>5</T><T>カードステータス5</T><T>カードステータス5</T><T>斬り最大値</T><T>int</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			public xXorInt CardID;
			/// <summary>
			/// Per the header, DHP and MHP are the HP minimum and maximum, and DATK and MATK are
			/// the slash-attack minimum and maximum.
			/// </summary>
			public xXorInt DHP;
			public xXorInt MHP;
			public xXorInt DATK;
			public xXorInt MATK;
			/// <summary>
			/// Needs CT_CardInfos.I to be set. HP and ATK each come from GetStatus, called with the
			/// minimum, the maximum, the card's MaxLevel and the requested level, then cast to int.
			/// </summary>
			public Data GetData(int Level)
			{
				CT_CardInfos.Row card = CT_CardInfos.I[CardID];
				Data stat = new Data();
				stat.CardID = CardID;
				stat.Level = Level;
				stat.HP = (int)GetStatus(DHP, MHP, card.MaxLevel, Level);
				stat.ATK = (int)GetStatus(DATK, MATK, card.MaxLevel, Level);
				return stat;
			}
		}

		/// <summary>
		/// Result holder built fresh by each GetData call.
		/// </summary>
		public class Data
		{
			public xXorInt CardID;
			public xXorInt Level;
			public xXorInt HP;
			public xXorInt ATK;
		}

		// シングルトン化
		public static CT_CardStatInfos I;
		public CT_CardStatInfos(){}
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

		/// <summary>
		/// Looks the row up through base.GetValue, once for the null test and again for the call. A
		/// missing card ID gives null rather than an exception.
		/// </summary>
		public Data GetData(int CardID, int Level)
		{
			if ((Row)base.GetValue(CardID) == null)
			{
				return null;
			}
			return ((Row)base.GetValue(CardID)).GetData(Level);
		}
	}
}
