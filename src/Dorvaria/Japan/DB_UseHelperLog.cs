/*
 * Logs helper use, each row holding a period and a friend member ID. The first Awake sets I, and
 * each row's Created keeps I.LastUpdateTime at the newest time.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_UseHelperLog : DB_Log
	{
		public const string LogType = TYPE.USE_HELPER;
		public static DB_UseHelperLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public long		Period = 0;
			[xFieldName("LParam")]			public long		FriendMID = 0;

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					// An older timestamp is still stored on the row but leaves LastUpdateTime
					// unchanged.
					this._Created = value;
					if(this._Created > DB_UseHelperLog.I.LastUpdateTime)
						DB_UseHelperLog.I.LastUpdateTime = this._Created;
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
