/*
 * Records cleared achievements keyed by achievement ID, so IsComplete is a key lookup. Created
 * pushes I.LastUpdateTime forward whenever a row is newer.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_ClearAchievementLog : DB_Log
	{
		public const string LogType = TYPE.CLEAR_ACHIEVEMENT;
		public static DB_ClearAchievementLog I = null;

		public new class Row : DB_Log.Row
		{
			/// <summary>
			/// xTableLink ties AchievID to the AchievementID column of CT_AchievementInfos.
			/// </summary>
			[xTableLink(typeof(CT_AchievementInfos), "AchievementID")]
			[xFieldName("Name")]			public xXorInt	AchievID = 0; 

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_ClearAchievementLog.I.LastUpdateTime)
						DB_ClearAchievementLog.I.LastUpdateTime = this._Created;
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

		/// <summary>
		/// The int ID is widened to the long key; for example, IsComplete(12) is true only when a
		/// row was stored under key 12.
		/// </summary>
		public bool IsComplete(int AchievID)
		{
			return this.ContainsKey(AchievID);
		}
	}
}
