/*
 * Declares another outpost buff table with DB_OutpostBuff's row layout unchanged, storing its
 * first woken instance in its own I.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_OutpostMyBuff.Row))]
	public class DB_OutpostMyBuff : DB_OutpostBuff 
	{
		public static DB_OutpostMyBuff I;
		public DB_OutpostMyBuff() : base() {}
		protected override void Awake()
		{
			// Through base.Awake, this instance also becomes DB_OutpostBuff.I if it wakes before
			// any other buff table.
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
		//=========================================================================
		[Serializable]
		public class Row : DB_OutpostBuff.Row
		{
		}
	}
}
