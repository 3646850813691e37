/*
 * Stores cleared quests keyed by quest ID, and IsComplete answers by key presence. Each row's
 * Created setter keeps I.LastUpdateTime at the newest time seen.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_ClearQuestLog : DB_Log
	{
		public const string LogType = TYPE.CLEAR_QUEST;
		public static DB_ClearQuestLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")] [xTableLink(typeof(CT_QuestInfos), "QuestID")]			public xXorInt	QuestID = 0; 

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					// The row's time is always written, while LastUpdateTime only moves forward,
					// so an older row never lowers it.
					this._Created = value;
					if(this._Created > DB_ClearQuestLog.I.LastUpdateTime)
						DB_ClearQuestLog.I.LastUpdateTime = this._Created;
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

		public bool IsComplete(int QuestID)
		{
			return this.ContainsKey(QuestID);
		}
	}
}
