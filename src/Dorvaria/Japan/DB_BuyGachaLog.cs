/*
 * Keeps the gacha purchase log as a table of rows reachable through the static I. Each row's
 * Created setter raises that instance's LastUpdateTime to the newest timestamp written.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_BuyGachaLog : DB_Log
	{
		public const string LogType = TYPE.BUY_GACHA;
		public static DB_BuyGachaLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("LParam")]			public long		GachaIdx = 0;

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_BuyGachaLog.I.LastUpdateTime)
						DB_BuyGachaLog.I.LastUpdateTime = this._Created;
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
			get { return base[Key] as Row; }
		}
	}
}
