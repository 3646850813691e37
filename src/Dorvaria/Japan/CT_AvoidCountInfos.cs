/*
 * Table of avoid-count rows, each pairing an avoid-count ID and a cumulative use count with a
 * purchase type and a value.
 */
using UnityEngine;
using System;
using Mosframe;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_AvoidCountInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>回避回数1</T><T>回避回数1</T><T>IDX</T><T>int</T>
		// <T>2</T><T>回避回数2</T><T>回避回数2</T><T>回避回数ID</T><T>int</T>
		// <T>3</T><T>回避回数3</T><T>回避回数3</T><T>通算使用数</T><T>int</T>
		// <T>4</T><T>回避回数4</T><T>回避回数4</T><T>購入タイプ</T><T>ENUM</T>
		// <T>5</T><T>回避回数5</T><T>回避回数5</T><T>Value</T><T>int</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt IDX;
			public xXorInt AvoidCountID;
			/// <summary>
			/// According to the header, this is the cumulative use count (通算使用数) that the row
			/// applies to.
			/// </summary>
			public xXorInt AvoidCount;
			/// <summary>
			/// BuyType comes from Table.Enumerations through the using static directive.
			/// </summary>
			public BuyType BuyType;
			public xXorInt Value;
		}

		// シングルトン化
		public static CT_AvoidCountInfos I;
		public CT_AvoidCountInfos(){}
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
