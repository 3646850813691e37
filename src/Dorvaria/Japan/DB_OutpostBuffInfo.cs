/*
 * Declares an outpost buff table that reuses DB_OutpostBuff's row layout unchanged and keeps its
 * first woken instance in its own I.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_OutpostBuffInfo.Row))]
	public class DB_OutpostBuffInfo : DB_OutpostBuff 
	{
		public static DB_OutpostBuffInfo I;
		public DB_OutpostBuffInfo() : base() {}
		protected override void Awake()
		{
			// base.Awake also sets DB_OutpostBuff.I if no buff table has claimed it yet.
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
