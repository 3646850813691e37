/*
 * Keeps the set of cleared titles as rows keyed by title ID and linked to CT_TitleInfos. The
 * newest Created value is mirrored into I.LastUpdateTime.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_ClearTitleLog : DB_Log
	{
		public const string LogType = TYPE.CLEAR_TITLE;
		public static DB_ClearTitleLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xTableLink(typeof(CT_TitleInfos), "TitleID")]
			[xFieldName("Name")]			public xXorInt	TitleID = 0; 

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_ClearTitleLog.I.LastUpdateTime)
						DB_ClearTitleLog.I.LastUpdateTime = this._Created;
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
		/// True when a row exists under that title ID; for example, a title that was never logged
		/// returns false.
		/// </summary>
		public bool IsComplete(int TitleID)
		{
			return this.ContainsKey(TitleID);
		}
	}
}
