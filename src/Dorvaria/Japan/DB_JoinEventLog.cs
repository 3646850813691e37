/*
 * Logs event participation as rows holding an event index and a count, published through the
 * static I. Each row's Created raises I.LastUpdateTime when it is newer.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_JoinEventLog : DB_Log
	{
		public const string LogType = TYPE.JOIN_EVENT;
		public static DB_JoinEventLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public long		EventIdx = 0;
			[xFieldName("LParam")]			public long		Count = 0;

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_JoinEventLog.I.LastUpdateTime)
						DB_JoinEventLog.I.LastUpdateTime = this._Created;
				} 
				get { return this._Created; } 
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// Only the first instance to run Awake becomes I.
			if(I == null) 
				I = this;
		}

		public new Row this[long Key]
		{
			get { return base[Key] as Row; }
		}
	}
}
