using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_ClearCollectionLog : DB_Log
	{
		public const string LogType = TYPE.CLEAR_COLLECTION;
		public static DB_ClearCollectionLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public xXorInt	CollectionID = 0; 

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_ClearCollectionLog.I.LastUpdateTime)
						DB_ClearCollectionLog.I.LastUpdateTime = this._Created;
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
		/// Completion only checks whether the key is present; the row's contents are not read.
		/// </summary>
		public bool IsComplete(int CollectionID)
		{
			return this.ContainsKey(CollectionID);
		}
	}
}
