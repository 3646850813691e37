/*
 * Records rank rewards as rows holding a rank ID, a rank index and a rank, published through I.
 * The Created setter raises I's LastUpdateTime to the newest row time.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_RewardRankLog : DB_Log
	{
		public const string LogType = TYPE.REWARD_RANK;
		public static DB_RewardRankLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public long		RankID = 0;
			[xFieldName("LParam")]			public long		RankIdx = 0;
			[xFieldName("SParam")]			public int		Rank = 0;

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_RewardRankLog.I.LastUpdateTime)
						DB_RewardRankLog.I.LastUpdateTime = this._Created;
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
			// Returns null when the stored entry is not this file's Row type.
			get { return base[Key] as Row; }
		}
	}
}
