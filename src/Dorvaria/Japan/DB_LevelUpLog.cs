/*
 * Records reached levels as rows keyed by level, so IsComplete(level) is a key check. Created
 * updates I.LastUpdateTime to the latest row time.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_LevelUpLog : DB_Log
	{
		public const string LogType = TYPE.LEVELUP;
		public static DB_LevelUpLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public xXorInt	Level = 0; 

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_LevelUpLog.I.LastUpdateTime)
						DB_LevelUpLog.I.LastUpdateTime = this._Created;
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
		/// For example, IsComplete(5) is true once a row keyed 5 exists, regardless of which other
		/// levels are logged.
		/// </summary>
		public bool IsComplete(int Level)
		{
			return this.ContainsKey(Level);
		}
	}
}
