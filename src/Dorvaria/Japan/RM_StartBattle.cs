/*
 * Tells the server a battle is starting in the current dungeon and maps the returned data rows
 * under the account's MID. Call CreateInstance first, whose only binding is an auto-keyed item
 * list, then SetParams.
 */
namespace Dorvaria.Japan
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using Mosframe;
	using Dorvaria.Japan;

	[xUnityObjectTableRowAttribute(typeof(RM_StartBattle.Row))]
	public class RM_StartBattle : RM_Data
	{
		#region ● 싱글톤
		public static RM_StartBattle I;											// 싱글톤 인스턴스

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
		public RM_StartBattle CreateInstance()
		{
			RM_StartBattle rm = CreateBaseInstance() as RM_StartBattle;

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
		/// Nothing is sent unless DB_Dungeon.I.InDungeon is set, and the dungeon Idx always comes
		/// from it. ElementalLV is sent under the name ElementalLevel.
		/// </summary>
		public RM_StartBattle SetParams(int UseKi, int EnemyMaxHP, int ElementalID, int ElementalLV)
		{
			if(DB_Dungeon.I.InDungeon != null)
			{
				Method.SetInParam("Idx", DB_Dungeon.I.InDungeon.Idx, true);
				Method.SetInParam("UseKi", UseKi, true);
				Method.SetInParam("EnemyMaxHP", EnemyMaxHP, true);
				Method.SetInParam("ElementalID", ElementalID, true);
				Method.SetInParam("ElementalLevel", ElementalLV, true);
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

			// Code 0 maps every returned row and returns true. The listed codes return true
			// without mapping anything, and any other code returns false.
			switch(Method.ResultCode)
			{
				case 0:
					{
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
				case 10213:
				case 10216:
				case 10222:
				case 10601:
					return true;

				default: return false;
			}
			return true;
		}
	}
}
