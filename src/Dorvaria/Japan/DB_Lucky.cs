/*
 * Declares the lucky event table. Each row carries a landmark, a target type string, an event ID
 * string, a State value and four string attributes. The first instance to wake is stored in I.
 */
using UnityEngine;
using System;
using Mosframe;  // Jsonクラスを使うのに必要

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_Lucky.Row))]
	public class DB_Lucky : DB_Event 
	{
		public static DB_Lucky I;
		public DB_Lucky() : base() {}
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
		public class TARGET
		{
			/// <summary>
			/// These target codes are ints, while Row.TargetType is a string, so comparing the two
			/// needs a conversion on one side.
			/// </summary>
			public const int EXP = 1;
			public const int KARMA = 2;
			public const int COLLECTION_COIN = 3;
		}

		//=========================================================================
		[Serializable]
		public class Row : DB_Event.Row
		{
			[xFieldName("Name")] 	public xXorInt		LandMarkID 		= 0;
			/// <summary>
			/// xFieldName maps the Name, ContentType, Content and State columns onto these
			/// differently named fields.
			/// </summary>
			[xFieldName("ContentType")] public string	TargetType 		= string.Empty;
			[xFieldName("Content")] public string		EventID			= string.Empty;
			[xFieldName("State")] 	public xXorInt		State 			= 0;
		
											public Attributes Attribute	= new Attributes(string.Empty);
			[Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				public string Non		= string.Empty;
				public string Lucky		= string.Empty;
				public string Big		= string.Empty;
				public string Huge		= string.Empty;
				public Attributes(string JsonString) : base(JsonString) { }
				public Attributes(xJsonData JsonData) : base(JsonData)  { }
			}
		}
	}
}
