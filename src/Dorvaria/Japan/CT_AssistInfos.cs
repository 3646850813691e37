/*
 * Table of assist entries, each naming a card from CT_CardInfos together with the level and rank
 * it uses.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_AssistInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>アシ1</T><T>アシ1</T><T>アシID</T><T>int</T>
		// <T>2</T><T>アシ2</T><T>アシ2</T><T>カードID</T><T>CT_CardInfos.CardID</T>
		// <T>3</T><T>アシ3</T><T>アシ3</T><T>Lv</T><T>int</T>
		// <T>4</T><T>アシ4</T><T>アシ4</T><T>ランク</T><T>int</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt ID;
			/// <summary>
			/// The value must be a CardID that exists in CT_CardInfos.
			/// </summary>
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			public xXorInt CardID;
			public xXorInt Lv;
			public xXorInt Rank;
		}

		// シングルトン化
		public static CT_AssistInfos I;
		public CT_AssistInfos(){}
		/// <summary>
		/// Calls the base setup first. Later instances do not replace the one already held in I.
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
