using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;  // Jsonクラスを使うのに必要

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_Notification.Row))]
	public class DB_Notification : DB_Event 
	{
		public class NAME
		{
			public const string POPUP	= "popup";
			public const string TOP		= "top";
			public const string BOTTOM	= "bottom";
			public const string WEB 	= "web";
		}
		public List<DB_Notification.Row> GetNoticeList()
		{
			List<DB_Notification.Row> nNotiList = new List<DB_Notification.Row> ();

			foreach (var rRow in this) 
			{
				// The as cast yields null for any row that is not a DB_Notification.Row.
				nNotiList.Add (rRow.Value as DB_Notification.Row);
			}

			if (nNotiList.Count > 0) 
			{
				nNotiList.Sort ((r1, r2) => 
					{
						// Rank ascends, and equal ranks fall back to Idx descending: (Rank 1, Idx
						// 5), (Rank 0, Idx 2) and (Rank 1, Idx 9) sort as Idx 2, 9, 5.
						return (r1.Attribute.Rank.CompareTo (r2.Attribute.Rank) != 0) ?  
								r1.Attribute.Rank.CompareTo (r2.Attribute.Rank)		  : 
								r1.Idx.CompareTo (r2.Idx) * -1;
					}
				);
			}
			return nNotiList;
		}
		//=========================================================================
		[System.Serializable]
		public class Row : DB_Event.Row
		{
											public string 		Content		= string.Empty;
											public DateTime		Next		= DateTime.MinValue;
											public Attributes 	Attribute 	= new Attributes(string.Empty);
			
			[Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				public 	int					Rank		= 0;
				public 	int					LoopTime	= 0;
				public	string				Layout 		= string.Empty;
				public Attributes(string JsonString) : base(JsonString) { }
				public Attributes(xJsonData JsonData) : base(JsonData)  { }
			}
		}
	}
}
