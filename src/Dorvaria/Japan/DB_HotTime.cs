/*
 * Declares the hot time event table, whose Row adds no fields to DB_Event.Row, so each entry holds
 * only the base event data; the first instance to run Awake becomes I.
 */
using UnityEngine;
using Mosframe;  // Jsonクラスを使うのに必要


namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_HotTime.Row))]
	public class DB_HotTime : DB_Event 
	{
		public static DB_HotTime I;
		public DB_HotTime() : base() {}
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
		//=========================================================================
		[System.Serializable]
		public class Row : DB_Event.Row
		{
			
		}
	}
}
