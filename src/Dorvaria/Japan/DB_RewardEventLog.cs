/*
 * Keeps the log of claimed event rewards, one event index per row, exposed through the static I.
 * Each row's Created pushes I.LastUpdateTime to the newest timestamp.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_RewardEventLog : DB_Log
	{
		public const string LogType = TYPE.REWARD_EVENT;
		public static DB_RewardEventLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public long		EventIdx = 0;

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					// This setter never lowers LastUpdateTime.
					this._Created = value;
					if(this._Created > DB_RewardEventLog.I.LastUpdateTime)
						DB_RewardEventLog.I.LastUpdateTime = this._Created;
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
