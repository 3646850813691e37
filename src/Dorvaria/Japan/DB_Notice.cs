using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	//================================================
	// お知らせ
	//================================================ 
	
	[xUnityObjectTableRow( typeof(DB_Notice.Row) )]
	public class DB_Notice : DB_Message
	{
		public static DB_Notice I;
		public int		MsgCount;

		
		// === UnityObjectTable == /
		protected override void Awake()
		{
			base.Awake();
			// Only the first instance to wake becomes I; any later instance keeps running but
			// cannot be reached through I.
			if(I == null)
				I = this;
		}
		/// <summary>
		/// Hides the base indexer and casts its result, so a stored object that is not a
		/// DB_Notice.Row makes the cast throw.
		/// </summary>
		new public DB_Notice.Row this[ long Key ]{ get{ return (DB_Notice.Row)base[ Key ]; } }
		public class NOTICE_TYPE
		{
			public const string OPEN_SOCIAL_RAID  = "social";
			public const string OPEN_OUTPOST_RAID = "outpost";
			public const string GET_RARE_CARD	  = "card";
		}		
		// ==== Row ===== /
		[Serializable]
		public class Row : DB_Message.Row
		{
			[xFieldName("Name")]
			public string		  NoticeType = string.Empty;
			
			public Row(){}
			/// <summary>
			/// Because this property is declared with new, it runs only when the assignment goes
			/// through a DB_Notice.Row reference; an assignment through the base type sets the
			/// value without updating LastUpdateTime.
			/// </summary>
			new public DateTime   Created{ get{ return _Created;} set{ _Created=value; if(_Created > DB_Notice.I.LastUpdateTime) DB_Notice.I.LastUpdateTime = _Created;} }
			// ==== Attributes ===== /
			[Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				/// <summary>
				/// Notice attributes carry the indices of the event, room and card that the notice
				/// refers to.
				/// </summary>
				public Int64  EventIdx;
				public Int64  RoomIdx;
				public Int64  CardId;
				
				public Attributes(string JsonString):base(JsonString){}
				public Attributes(xJsonData JsonData):base(JsonData){}
			}
		}
	}
}
