/*
 * Holds a date as six separately serialized int fields plus an Apply bool, and converts them to
 * and from DateTime and a zero-padded digit string.
 */
using System;
using UnityEngine;

namespace PRIRORA
{
	[System.Serializable]
	public class priroraDate
	{
		public bool 	Apply;		
		public int     	Year = 2014;
		public int     	Month;
		public int     	Day;
		public int     	Hour;
		public int     	Minute;
		public int     	Second;

		public DateTime GetDateTime() {
			return new DateTime( Year, Month, Day, Hour, Minute, Second );
		}
		
		public void SetDateTime( DateTime date ) {
			Year		= date.Year;
			Month		= date.Month;
			Day			= date.Day;
			Hour		= date.Hour;
			Minute		= date.Minute;
			Second		= date.Second;
		}
		
		public string GetVersion() {
			return string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", Year, Month, Day, Hour, Minute, Second);
		}
		
		/// <summary>
		/// Treats the fields as thresholds, not as a date. Each nonzero field, in Day, Hour,
		/// Minute, Second order, is compared with the time left before deadline; Hour 2 with three
		/// hours left returns true.
		/// </summary>
		public bool Expired(DateTime deadline) 
		{			
			TimeSpan t = deadline - DateTime.Now;

			if (Day > 0 && t.TotalDays > Day) return true;
			if (Hour > 0 && t.TotalHours > Hour) return true;
			if (Minute > 0 && t.TotalMinutes > Minute) return true;
			if (Second > 0 && t.TotalSeconds > Second) return true;
			return false;
		}	
	}
}
