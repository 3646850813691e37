/*
 * Serializable arena deck row that stores the deck ID under the "Name" field and HP under "Count".
 * Created and Modified start at DateTime.MinValue. Its Attributes derive from RO_Deck.Attributes
 * and add only the two JSON constructors.
 */
using System;
using UnityEngine;
using Mosframe;
using Table;

namespace Dorvaria.Japan
{
	[Serializable]
	public class RO_ArenaDeck : DB_Base.Row
	{
		[xFieldName("Name")]
		public xXorLong		ID  = 0;
		[xFieldName("Count")]
		public xXorLong 	HP	= 0;
		public DateTime		Created = DateTime.MinValue;
		public DateTime		Modified = DateTime.MinValue;
		
		public RO_ArenaDeck.Attributes Attribute = new RO_ArenaDeck.Attributes(string.Empty);
		
		public RO_ArenaDeck(){}

		[Serializable]
		public class Attributes : RO_Deck.Attributes
		{
			public Attributes(string JsonString):base(JsonString){}
			public Attributes(xJsonData JsonData):base(JsonData){}
		}
	}
}
