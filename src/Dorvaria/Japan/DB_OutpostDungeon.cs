/*
 * Holds outpost dungeon event rows and answers per-landmark questions about them. The two lookup
 * methods walk DB_OutpostDungeon.I and return the first row whose Attribute.outpost, or whose
 * LandMarkID column, matches. The two running checks build on those lookups. The remaining-time
 * pair uses whichever row GetActiveEvent picks and ignores any landmark.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_OutpostDungeon.Row))]
	public class DB_OutpostDungeon : DB_Event 
	{
		public static 	DB_OutpostDungeon 	I;
		public 			DB_OutpostDungeon () : base() {}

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
			get { return (Row)base[Key]; }
		}

		public DB_OutpostDungeon.Row CurrentOutpostDungeon { get; set; }

		//=========================================================================
		[Serializable]
		public class Row : DB_Event.Row
		{
			[xFieldName("Name")] 		public xXorInt		LandMarkID 		= 0;
			/// <summary>
			/// The Use, State and ContentType columns feed the join limit, clear count and victory
			/// house fields.
			/// </summary>
			[xFieldName("Use")] 		public xXorInt		MaxJoinCount 	= 0;
			[xFieldName("State")] 		public xXorInt		ClearCount 		= 0;
			[xFieldName("ContentType")] public xXorInt		VictoryHouseID 	= 0;
		
											public Attributes Attribute	= new Attributes(string.Empty);
			[Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				/// <summary>
				/// GetOutpostDungeon matches its argument against this value, not against the
				/// LandMarkID column.
				/// </summary>
				public xXorInt outpost		= 0;
				public Attributes(string JsonString) : base(JsonString) { }
				public Attributes(xJsonData JsonData) : base(JsonData)  { }
			}
		}

		//=========================================================================
		public List<CT_DungeonInfos.Row> GetDungeonInfos(int LandMarkID)
		{
			// Lists dungeon infos for any landmark given, without checking whether its event is
			// active.
			return CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", LandMarkID);
		}
		/// <summary>
		/// IsRunningTime finds the row by Attribute.outpost, and IsRunningTimeByDungeon finds it by
		/// LandMarkID; both need the row to exist and IsActive to be true.
		/// </summary>
		public bool IsRunningTime(int LandMarkID)
		{
			DB_OutpostDungeon.Row nRow = GetOutpostDungeon(LandMarkID);
			if(nRow == null || nRow.IsActive == false)
			{
				return false;
			}
			return true;
		}
		public bool IsRunningTimeByDungeon(int LandMarkID)
		{
			DB_OutpostDungeon.Row nRow = GetOutpostDungeonData(LandMarkID);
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
			DB_OutpostDungeon.Row nRow = GetActiveEvent<DB_OutpostDungeon.Row>();
			if(nRow == null)
			{
				return 0;
			}
			// The same rule as the guerilla dungeon: a server time of 1000 s and a section end of
			// 4600 s give 3600, and an end already passed gives 0.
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
			return string.Format(Localization.Get("PE0930"), span.Days, span.Hours, span.Minutes);
		}

		//=========================================================================
		public DB_OutpostDungeon.Row GetOutpostDungeon(int landmarkID)
		{
			var enumerator = DB_OutpostDungeon.I.GetEnumerator ();
			while (enumerator.MoveNext ())
			{
				Row May = (Row)enumerator.Current.Value;
				if (May.Attribute.outpost == landmarkID) 
				{
					return May;
				}
			}
			return null;
		}
		public DB_OutpostDungeon.Row GetOutpostDungeonData(int landmarkID)
		{
			var enumerator = DB_OutpostDungeon.I.GetEnumerator ();
			while (enumerator.MoveNext ())
			{
				Row May = (Row)enumerator.Current.Value;
				if (May.LandMarkID == landmarkID) 
				{
					return May;
				}
			}
			return null;
		}
	}
}
