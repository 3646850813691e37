/*
 * Declares the helper reward event table, whose rows carry a target type string and a State value,
 * and stores the first instance to wake in I.
 */
using UnityEngine;
using System;
using Mosframe;  // Jsonクラスを使うのに必要


namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_HelperReward.Row ))]
	public class DB_HelperReward : DB_Event 
	{
		public static DB_HelperReward I;
		public DB_HelperReward() : base() {}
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
		/// <summary>
		/// String values for a row's TargetType.
		/// </summary>
		public class TARGET_TYPE
		{
			public const string FRIEND 	= "friend";
			public const string ME		= "my";
		}
		//=========================================================================
		[Serializable]
		public class Row : DB_Event.Row
		{
			[xFieldName("Name")]	public string TargetType	= string.Empty;
			[xFieldName("State")]	public xXorInt State		= 0;
		}
	}
}
