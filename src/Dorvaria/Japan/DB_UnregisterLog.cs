/*
 * Logs account unregistration with an account ID and an auth key per row, exposed through the
 * static I. Each Created assignment raises I.LastUpdateTime if it is newer.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_UnregisterLog : DB_Log
	{
		public const string LogType = TYPE.UNREGISTER;
		public static DB_UnregisterLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public string	AccountID = "";
			[xFieldName("SParam")]			public string	AuthKey = "";

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_UnregisterLog.I.LastUpdateTime)
						DB_UnregisterLog.I.LastUpdateTime = this._Created;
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
