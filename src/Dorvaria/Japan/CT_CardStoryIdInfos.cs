/*
 * Card story table. Each row holds a localized description, up to four evolution-step cards and an
 * illustration name.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CardStoryIdInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>カード1</T><T>カード1</T><T>カードストーリーID</T><T>CT_CardInfos.CardID</T>
		// <T>2</T><T>カード2</T><T>カード2</T><T>カード説明文</T><T>Local</T>
		// <T>3</T><T>カード3</T><T>カード3</T><T>EvolutionStep01</T><T>CT_CardInfos.CardID</T>
		// <T>4</T><T>カード4</T><T>カード4</T><T>EvolutionStep02</T><T>CT_CardInfos.CardID</T>
		// <T>5</T><T>カード5</T><T>カード5</T><T>EvolutionStep03</T><T>CT_CardInfos.CardID</T>
		// <T>6</T><T>カード6</T><T>カード6</T><T>EvolutionStep04</T><T>CT_CardInfos.CardID</T>
		// <T>7</T><T>カード7</T><T>カード7</T><T>イラスト</T><T>STR</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			/// <summary>
			/// CT_CardInfos rows refer to this key through their CardStoryID link.
			/// </summary>
			public xXorInt CardStoryID;
			[xLocalization]
			public string Description;
			/// <summary>
			/// Each evolution step names a card in CT_CardInfos, numbered 01 to 04.
			/// </summary>
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			public xXorInt EvolutionStep01;
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			public xXorInt EvolutionStep02;
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			public xXorInt EvolutionStep03;
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			public xXorInt EvolutionStep04;
			public string Illust;
		}

		// シングルトン化
		public static CT_CardStoryIdInfos I;
		public CT_CardStoryIdInfos(){}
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
