using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_WeekDailyDungeon : DB_Event
	{
		public static DB_WeekDailyDungeon I = null;

		[Serializable]
		public class Row : DB_Event.Row
		{
			[xFieldName("Name")] 	public xXorInt LandMarkID = 0;
			[xFieldName("Use")] 	public xXorInt DungeonCount = 0;
			[xFieldName("State")] 	public xXorInt State = 0;

			public DB_Base.Row.Attributes Attribute = new DB_Base.Row.Attributes(string.Empty);
		}

		protected override void Awake()
		{
			base.Awake();
			if(I == null) 
				I = this;
		}

		public new Row this[long Key]
		{
			// Gives null for entries that are not this Row type.
			get { return base[Key] as Row; }
		}
	}
}
