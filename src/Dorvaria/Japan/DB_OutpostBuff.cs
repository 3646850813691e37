/*
 * Declares the outpost buff event table, whose rows name a landmark and hold a dungeon ID, a
 * notice string and a list of buff entries in their attributes. DB_OutpostBuffInfo and
 * DB_OutpostMyBuff derive from it and call this Awake through base.Awake. So if either subclass
 * wakes first, DB_OutpostBuff.I holds that subclass instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_OutpostBuff.Row))]
	public class DB_OutpostBuff : DB_Event 
	{
		public static DB_OutpostBuff I;
		public DB_OutpostBuff() : base() {}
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
		public class BUFFID
		{
			/// <summary>
			/// Buff IDs are kept as numeric strings from 1 to 15, matching the string type of
			/// BUFFINFO.BuffID.
			/// </summary>
			public const string HP			= "1";
			public const string ATK			= "2";
			public const string DEF			= "3";
			public const string CP			= "4";
			public const string SP			= "5";
			public const string EVA			= "6";
			public const string EXP			= "7";
			public const string KARMA		= "8";
			public const string COLLECTION	= "9";
			public const string MEDAL		= "10";
			public const string KI			= "11";
			public const string ENCHANTEXP	= "12";
			public const string SUBKI		= "13";
			public const string DICE 		= "14";
			public const string ENCOUNTER	= "15";
		}

		//=========================================================================
		[Serializable]
		public class Row : DB_Event.Row
		{
			/// <summary>
			/// This landmark is an xXorLong, unlike the xXorInt landmarks of the other event
			/// tables.
			/// </summary>
			[xFieldName("Name")] 	public xXorLong		LandmarkID 		= 0;
		
											public Attributes Attribute	= new Attributes(string.Empty);
			[Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				public xXorInt							DungeonID	= 0;
				public xXorString						Noti		= string.Empty;
				public List<BUFFINFO>					Buffs		= new List<BUFFINFO>();
				public Attributes(string JsonString) : base(JsonString) { }
				public Attributes(xJsonData JsonData) : base(JsonData)  { }
				/// <summary>
				/// Each buff entry is built from its own JSON, using the same two constructor forms
				/// as Attributes.
				/// </summary>
				public class BUFFINFO : xRemoteAttributes
				{
					public xXorString 	BuffID		= string.Empty;
					public xXorFloat 	Value		= 0f;
					public xXorInt	 	Oper		= 0;
					public xXorString	Des			= string.Empty;
					public BUFFINFO(string JsonString) : base(JsonString) { }
					public BUFFINFO(xJsonData JsonData) : base(JsonData)  { }
				}
			}
		}
	}
}
