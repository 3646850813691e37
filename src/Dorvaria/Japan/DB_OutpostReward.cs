using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	//================================================
	// アウトポストレイド報酬
	//================================================
	[xUnityObjectTableRow(typeof (DB_OutpostReward.Row))]
	public class DB_OutpostReward : DB_Outpost
	{
		/// <summary>
		/// Hides DB_Outpost.I, so this table keeps its own singleton apart from the base one.
		/// </summary>
		public static DB_OutpostReward I;
		
		// === UnityObjectTable == /
		protected override void Awake()
		{
			base.Awake();
			if(I == null)
				I = this;
		}
		new public DB_OutpostReward.Row this[ long Key ] { get { return ( DB_OutpostReward.Row ) base[ Key ]; } }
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
