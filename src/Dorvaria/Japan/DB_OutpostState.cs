using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	//================================================
	// アウトポストレイド中
	//================================================
	[xUnityObjectTableRow(typeof (DB_OutpostState.Row))]
	public class DB_OutpostState : DB_Outpost
	{
		/// <summary>
		/// Hides DB_Outpost.I, so this table keeps its own singleton apart from the base one.
		/// </summary>
		public static DB_OutpostState I;
		
		// === UnityObjectTable == /
		protected override void Awake()
		{
			base.Awake();
			if(I == null)
				I = this;
		}
		new public DB_OutpostState.Row this[ long Key ] { get { return ( DB_OutpostState.Row ) base[ Key ]; } }
		// ==== Row ===== /
		[Serializable]
		public class Row : DB_Outpost.Row
		{
			public Row()
			{
			}
		}
	}
}
