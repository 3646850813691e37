/*
 * Holds the goods purchase log, with rows carrying the purchase, item index and signature. Awake
 * publishes the first instance as I, and Created keeps I.LastUpdateTime at the latest row time.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_BuyGoodsLog : DB_Log
	{
		public const string LogType = TYPE.BUY_GOODS;
		public static DB_BuyGoodsLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public long		Purchase = 0;
			[xFieldName("LParam")]			public long		ItemIdx = 0;
			[xFieldName("SParam")]			public string	Signature = "";

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_BuyGoodsLog.I.LastUpdateTime)
						DB_BuyGoodsLog.I.LastUpdateTime = this._Created;
				} 
				get { return this._Created; } 
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if(I == null) 
				I = this;
		}

		public new Row this[long Key]
		{
			// The as cast gives null when the stored row is not this file's Row type, rather than
			// throwing.
			get { return base[Key] as Row; }
		}
	}
}
