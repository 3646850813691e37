/*
 * Generic row keyed by Type and Name that holds a counter. Writing through Count keeps the
 * previous value in OldValue, which is stored under "OldCount". Validate adds an attribute check
 * against the code tables after the base validation.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[Serializable]
	public class RO_Data : DB_Base.Row
	{
		public string Type;
		public string Name;
		public xXorLong Value = 0;
		[xFieldName("OldCount")]
		public xXorLong OldValue = 0;
		public DateTime Created = DateTime.MinValue;
		public DateTime Modified = DateTime.MinValue;
		public RO_Data.Attributes Attribute = new RO_Data.Attributes(string.Empty);
		public long Count {
			get{ return this.Value; }
			// Setting Count from 5 to 8 leaves OldValue at 5 and Value at 8; assigning Value
			// directly leaves OldValue unchanged.
			set{ 
				this.OldValue = this.Value; 
				this.Value = value; 
			}
		}
		
		public override void   Validate   ( RM_Base rm )
		{
			base.Validate( rm );
			// If the attributes fail the code-table check, error 200 is raised through rm.
			if( xUnityObjectTable.ValidateObject(Attribute, TableManager.I.CodeTables, 0)==false )  rm.OpenErrorMessage(200);
		}
		
		public RO_Data(){}
		
		[Serializable]
		public class Attributes : DB_Base.Row.Attributes
		{
			public Attributes(string JsonString):base(JsonString){}
			public Attributes(xJsonData JsonData):base(JsonData){}
		}
	}
}
