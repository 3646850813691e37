/*
 * Sends a REWARD or OUT request for a dungeon and stores the data rows the server returns.
 * SetParams takes the dungeon Idx from DB_Dungeon.I.InDungeon when it is set, and from dungeonIdx
 * otherwise. On result code 0, OnResponseProcess maps each returned row under the current
 * account's MID.
 */
namespace Dorvaria.Japan
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using Mosframe;
	using Dorvaria.Japan;

	[xUnityObjectTableRowAttribute(typeof(RM_OutDungeon.Row))]
	public class RM_OutDungeon : RM_Data
	{
		public class CATEGORY
		{
            public const int REWARD = 1;                                // 보상 골드, 원소 개수 서버로 보냄
            public const int OUT = 2;                                   // 던전에서 나가기
        }
		#region ● 싱글톤
		public static RM_OutDungeon I;											// 싱글톤 인스턴스
		public int Category;
		public long Idx;

		[Serializable]
		public class Row : RM_Data.Row
		{
		}

		protected override void Awake()
		{
			base.Awake();

			if(I == null)
			{
				I = this;
			}
		}
		#endregion

		#region ● 요청 생성
		public RM_OutDungeon CreateInstance()
		{
			RM_OutDungeon rm = CreateBaseInstance() as RM_OutDungeon;

			// Registers two bindings on this component: a single object and an auto-keyed item
			// list. Neither is cleared before it is filled.
			xRemoteMethod.OutObjectInfo dataInfo = new xRemoteMethod.OutObjectInfo();
			dataInfo.Object = rm.gameObject;
			dataInfo.Component = rm.GetType().Name;
			dataInfo.Name = string.Empty;
			dataInfo.KeyName = string.Empty;
			dataInfo.SubName = string.Empty;
			dataInfo.ClearList = false;
			rm.Method.OutObjects.Add(dataInfo);

			xRemoteMethod.OutObjectInfo itemInfo = new xRemoteMethod.OutObjectInfo();
			itemInfo.Object = rm.gameObject;
			itemInfo.Component = rm.GetType().Name;
			itemInfo.Name = string.Empty;
			itemInfo.AutoKey = true;
			itemInfo.SubName = string.Empty;
			itemInfo.ClearList = false;
			rm.Method.OutObjectItems.Add(itemInfo);
			return rm;
		}
		#endregion

		#region ● 요청 파라메터
		/// <summary>
		/// With a current dungeon, Number and OrderNum are sent only for REWARD. Without one, a
		/// nonzero dungeonIdx sends just Category and Idx, so RewardCount and ItemBoxOrder are
		/// ignored even for REWARD. With neither, no parameters are set, but the instance is still
		/// returned.
		/// </summary>
		public RM_OutDungeon SetParams(int Category, object RewardCount, object ItemBoxOrder, long dungeonIdx = 0L)
		{
			if(DB_Dungeon.I.InDungeon != null)
			{
				Method.SetInParam("Category", Category, true);
				Method.SetInParam("Idx", DB_Dungeon.I.InDungeon.Idx, true);
	            if(Category == CATEGORY.REWARD)
	            {
	                Method.SetInParam("Number", RewardCount, true);
	                Method.SetInParam("OrderNum", ItemBoxOrder, true);
	            }
			}
			else if(DB_Dungeon.I.InDungeon == null && dungeonIdx != 0L)
			{
				Method.SetInParam("Category", Category, true);
				Method.SetInParam("Idx", dungeonIdx, true);
			}
			return this;
		}
		#endregion

		/// <summary>
		/// 수신 메세지를 처리하는 과정에서 오류가 발생한 경우
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if(base.OnResponseProcess(Method) == true)
				return true;

			switch(Method.ResultCode)
			{
				case 0:
					{
						// Rows are mapped only on code 0, before the method returns true. The
						// listed error codes return true with nothing mapped, and any other code
						// returns false.
						foreach(KeyValuePair<long, object> pair in this)
						{
							Row data = (Row)pair.Value;
							DataMapping(DB_Account.I.MID, data);
						}
					}
					break;
				case 10001:
				case 10010:
				case 10020:
				case 10201:
				case 10211:
				case 10212:
				case 10216:
				case 10222:
				case 10601:
					return true;

				default: return false;
			}

			switch (Category)
            {
                case CATEGORY.REWARD:
                    break;
                case CATEGORY.OUT:
                    break;
            }

			return true;
		}
	}
}
