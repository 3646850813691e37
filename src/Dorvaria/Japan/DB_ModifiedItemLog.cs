using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_ModifiedItemLog : DB_Log
	{
		public const string LogType = TYPE.MODIFIED_ITEM;
		public static DB_ModifiedItemLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("LParam")]			public int		Count = 0;
			[xFieldName("Name")]			public string	ItemName = "";
			[xFieldName("SParam")]			public string	Where = "";

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					// The setter reads I, so rows must not get Created before Awake has run.
					this._Created = value;
					if(this._Created > DB_ModifiedItemLog.I.LastUpdateTime)
						DB_ModifiedItemLog.I.LastUpdateTime = this._Created;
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
