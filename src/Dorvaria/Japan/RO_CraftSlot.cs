/*
 * Row for one crafting slot. Modified plus the Duration attribute in seconds gives the moment
 * crafting finishes. GetRemainingTime measures that moment against DB_Result.I.ServerTime, and
 * both the display string and the cost of finishing at once are derived from the result.
 */
using UnityEngine;
using Mosframe;
using System;

namespace Dorvaria.Japan
{
	[Serializable]
	public class RO_CraftSlot : DB_Base.Row
	{
		[xFieldName("Name")]
		public xXorInt SlotIndex 			= (xXorInt)string.Empty;
		[xFieldName("Count")]
		public xXorLong CraftIndex 			= 0;
		public DateTime Created 			= DateTime.MinValue;
		public DateTime Modified 			= DateTime.MinValue;
		public RO_CraftSlot.Attributes Attribute = new RO_CraftSlot.Attributes(string.Empty);
		public RO_CraftSlot()
		{
		}
		
		/// <summary>残り時間 </summary>
		public int GetRemainingTime()
		{
			// Returns 0 when there is no server time, when Duration is 0 or less, or when the end
			// time has passed; any fraction of a second is truncated.
			if (DB_Result.I == null) return 0;
			
			TimeSpan time = TimeSpan.Zero;
			
			if (this.Attribute.Duration <= 0)
			{
				return 0;
			}
			
			var endDate = Modified.AddSeconds(Attribute.Duration);
			
			time = endDate - DB_Result.I.ServerTime;
			
			if (time <= TimeSpan.Zero) 
			{
				return 0;
			}
			
			return (int)(time.TotalSeconds);
		}
		
		public string GetStringFromReminingTime()
		{
			var remainingTime = GetRemainingTime();
			if (remainingTime == 0)
			{
				// With no time left, the localized "LayoutCraft12" format is filled with two
				// zeros.
				return string.Format(Localization.Get("LayoutCraft12"), 0, 0);
			}
			
			// For example, 3725 seconds splits into 1 hour, 2 minutes and 5 seconds and is shown
			// as "01h02m"; 125 seconds has no hours and is shown as "02m05s".
			int hour 	= remainingTime / 3600;
			int minute 	= (remainingTime % 3600) / 60;
			int second 	= (remainingTime % 3600) % 60;
			
			if (hour > 0)
			{
				return string.Format("{0:00}h{1:00}m", hour, minute);
			}
			
			return string.Format("{0:00}m{1:00}s", minute, second);
		}
		
		public int GetCostImmeditelyCraft()
		{
			if (DB_App.I == null || DB_Result.I == null)
			{
				return 0;
			}
			
			// A TimeUnit of 0 returns 0 so that the division below never divides by zero.
			if (DB_App.I.TimeUnit == 0)
			{
				return 0;
			}
			
			if (GetRemainingTime() == 0)
			{
				return 0;
			}
			
			int cost = 0;
			
			// Each full TimeUnit of remaining time costs one, plus one more. With a TimeUnit of
			// 600, 1250 seconds cost 2 + 1 = 3 and 599 seconds cost 1, so any unfinished craft
			// costs at least 1.
			cost = GetRemainingTime() / DB_App.I.TimeUnit; 
			
			return cost + 1;
		}
		
		
		[Serializable]
		public class Attributes : DB_Base.Row.Attributes
		{
			public xXorInt Duration	= 0;
			public Attributes(string JsonString):base(JsonString){}
			public Attributes(xJsonData JsonData):base(JsonData){}
		}
	}
}
