/*
 * Holds the guerilla dungeon event rows and answers questions about whichever event GetActiveEvent
 * currently picks. The first instance to run Awake becomes the shared I. Each query method looks
 * the active row up again rather than caching it. GetRamainTimeString builds on GetRamainTime,
 * which needs DB_Result.I for the server clock. GetDungeonInfos hands the active row's LandMarkID
 * to CT_DungeonInfos.I.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;  // Jsonクラスを使うのに必要


namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_GuerillaDungeon.Row ))]
	public class DB_GuerillaDungeon : DB_Event 
	{
		public static DB_GuerillaDungeon I;
		public DB_GuerillaDungeon() : base() {}
		protected override void Awake()
		{
			base.Awake();
			if( I == null ) I = this;
		}
		//=========================================================================
		/// <summary>
		/// 인덱서(키로 참조)
		/// </summary>
		//=========================================================================
		new public Row this[long Key]
		{
			// A stored row of another type makes this cast throw, while a null row passes through
			// as null.
			get { return (Row)base[Key]; }
		}
		//=========================================================================
		[Serializable]
		public class Row : DB_Event.Row
		{
		  	/// <summary>
		  	/// The Name column supplies the landmark key that GetDungeonInfos matches against
		  	/// CT_DungeonInfos rows.
		  	/// </summary>
		  	[xFieldName("Name")] 	public xXorInt		LandMarkID		= 0;
			[xFieldName("Use")] 	public xXorInt		TicketCount 	= 0;
			[xFieldName("State")] 	public xXorInt		State 			= 0;
			[xFieldName("Content")] public string		URL				= string.Empty;
		
											public Attributes Attribute	= new Attributes(string.Empty);
			[Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				public xXorInt Width		= 0;
				public xXorInt Height		= 0;
				public Attributes(string JsonString) : base(JsonString) { }
				public Attributes(xJsonData JsonData) : base(JsonData)  { }
			}

		}
		//=========================================================================
		/// <summary>
		/// 요소의 Get
		/// </summary>
		//=========================================================================
		public List<CT_DungeonInfos.Row> GetDungeonInfos()
		{
			DB_GuerillaDungeon.Row nRow = GetActiveEvent<DB_GuerillaDungeon.Row>();
			// If GetActiveEvent returns null this returns an empty list.
			if(nRow == null) return new List<CT_DungeonInfos.Row>();
			return CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", nRow.LandMarkID);
		}
		public bool IsRunningTime()
		{
			DB_GuerillaDungeon.Row nRow = GetActiveEvent<DB_GuerillaDungeon.Row>();
			if(nRow == null || nRow.IsActive == false)
			{
				return false;
			}
			return true;
		}
		//==========================================================
		public int GetRamainTime()
		{
			if( DB_Result.I == null )  return 0;
			DB_GuerillaDungeon.Row nRow = GetActiveEvent<DB_GuerillaDungeon.Row>();
			if(nRow == null)
			{
				return 0;
			}
			// A Date_End of zero or less gives no remaining time. Otherwise the gap to
			// SectionEndTime is returned: a server time of 1000 s and an end of 4600 s give 3600,
			// and an end already passed gives 0.
			if (nRow.Date_End > 0)
			{
				long nServerTime	= xTime.DateTimeToSeconds (DB_Result.I.ServerTime);
				long nEndTime		= xTime.DateTimeToSeconds (nRow.SectionEndTime);
				if (nServerTime < nEndTime)
				{
					return (int)(nEndTime - nServerTime); 
				}
			}
			return 0;
		}

		//==========================================================
		public string GetRamainTimeString()
		{
			int 		seconds	= GetRamainTime();
			TimeSpan 	span 	= xTime.SecondsToTimeSpan (seconds);
			if (seconds <= 0) 
			{
				return string.Empty;
			}
			// Leftover seconds are dropped: 90061 seconds is 1 day, 1 hour, 1 minute and 1 second,
			// and only 1, 1 and 1 reach the format.
			return string.Format(Localization.Get("PE0930"), span.Days, span.Hours, span.Minutes);
		}
		public string GetClearCount()
		{ 
			DB_GuerillaDungeon.Row nRow = GetActiveEvent<DB_GuerillaDungeon.Row>();
			// Shows State over TicketCount, for example "2 / 5"; it returns an empty string when
			// there is no active event.
			if(nRow == null) return string.Empty;
			return string.Format("{0} / {1}", nRow.State.Value, nRow.TicketCount.Value);
		}
	}
}
