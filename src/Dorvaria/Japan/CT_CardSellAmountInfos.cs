/*
 * Table mapping an index to a card sell amount, read through the typed indexer.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CardSellAmountInfos : CT_Base
	{
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt Index;
			public xXorInt SellAmount;
		}
		// シングルトン化
		public static CT_CardSellAmountInfos I;
		public CT_CardSellAmountInfos(){}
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
