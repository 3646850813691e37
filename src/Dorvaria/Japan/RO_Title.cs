using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
	/// <summary>
	/// Row whose ID and Value members are read from the external fields Name and Count, plus
	/// creation and modification times.
	/// </summary>
	[Serializable]
	public class RO_Title : DB_Base.Row
	{
        [xFieldName("Name")]
		public xXorLong ID                 = 0;
        [xFieldName("Count")]
        public xXorLong Value              = 0;
		public DateTime Created	           = DateTime.MinValue;
		public DateTime Modified	       = DateTime.MinValue;
	}
}
