/*
 * Holds login reward rows, each of which turns its JSON Attribute text into a list of ITEM_INFO
 * entries when the text is assigned. GetLoginReward is static, reads DB_LoginReward.I, and returns
 * the first stored row or null when the table is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;  // Jsonクラスを使うのに必要

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(DB_LoginReward.Row ))]
	public class DB_LoginReward : DB_Event 
	{
		public static DB_LoginReward I;
		public DB_LoginReward() : base() {}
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

		public class REWARD_TYPE
		{
			public const string MONTH_DAILY = "loginreward";
		}
		public class REWARD_STATE
		{
			public const int BEFORE = 0;
			public const int ACCEPT = 1;
		}
		//=========================================================================
		[System.Serializable]
		public class Row : DB_Event.Row
		{
			[xFieldName("Name")]   public string 			RewardType 		= string.Empty;
			[xFieldName("State")]  public xXorInt 			State 			= 0;
			public List<ITEM_INFO> 							RewardList 		= new List<ITEM_INFO>();

			/// <summary>
			/// Write-only. Each assignment decodes the JSON and appends one ITEM_INFO per key
			/// without clearing RewardList, so setting it twice repeats the entries. The decoded
			/// value must be a dictionary, or the cast throws.
			/// </summary>
			public string Attribute 
			{
				set
				{ 
					var nListDic = (Dictionary<string, xJsonData>)Mosframe.xJson.Decode(value);
						
					foreach (var rListData in nListDic)
					{
						// The key becomes ItemKey and the value's text is split on commas, so a
						// value reading "a,b,c" gives type a, name b and count c.
						RewardList.Add (new ITEM_INFO(rListData.Key, rListData.Value.ToString ().Split(',')));
					} 
				} 
			}

			[Serializable]
			public class ITEM_INFO
			{
				public string ItemKey 	= string.Empty;
				public string ItemType 	= string.Empty;
				public string ItemName 	= string.Empty;
				public string ItemCnt 	= string.Empty;

				public ITEM_INFO(string Key, params string[] Params)
				{
					ItemKey  = Key;
					// Params needs at least three parts: fewer throws IndexOutOfRangeException,
					// and any extra parts are ignored.
					ItemType = Params[0];
					ItemName = Params[1];
					ItemCnt  = Params[2];
				}
			}
		}
		//=========================================================================
		// 요소의 Get
		//=========================================================================
		public static DB_LoginReward.Row GetLoginReward()
		{
			if (DB_LoginReward.I.Count == 0)
			{
				return null;
			}

			return (DB_LoginReward.Row)DB_LoginReward.I.GetValueByIndex(0);
		}
	}
}
