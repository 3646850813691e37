/*
 * Fetches the player's dungeon list and rebuilds DB_Dungeon from it, dropping entries that no
 * longer apply. Each received item lands in this component's row list, which is emptied first
 * because ClearList is true. OnResponseProcess clears DB_Dungeon, then for each row either sends a
 * delete request and skips it, or maps it into the table. A day dungeon created before the
 * server's current day is dropped. So is a guerrilla or event dungeon whose Name does not match
 * the active event's Idx. An outpost dungeon is dropped if it has no outpost row or its landmark
 * is outside running time.
 */
namespace Dorvaria.Japan
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using Mosframe;
	using Dorvaria.Japan;
	using Table;
	using DungeonType = global::Table.Enumerations.DungeonType;

	[xUnityObjectTableRowAttribute(typeof(RM_GetDungeon.Row))]
	public class RM_GetDungeon : RM_Base
	{
		public class CATEGORY
		{
			public const int ALL = 1;
			public const int TYPE = 2;          // TYPE이 같은 던전을 다 가져온다
			public const int TYPE_ID = 3;       // TYPE, ID이 같은 던전을 다 가져온다
		}

		#region ● 싱글톤
		public static RM_GetDungeon I;											// 싱글톤 인스턴스

		[Serializable]
		public class Row : DB_Dungeon.Row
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
		public RM_GetDungeon CreateInstance()
		{
			RM_GetDungeon rm = CreateBaseInstance() as RM_GetDungeon;

			xRemoteMethod.OutObjectInfo dataInfo = new xRemoteMethod.OutObjectInfo();
			dataInfo.Object = rm.gameObject;
			dataInfo.Component = rm.GetType().Name;
			dataInfo.Name = string.Empty;
			dataInfo.AutoKey = true;
			dataInfo.SubName = string.Empty;
			dataInfo.ClearList = true;
			rm.Method.OutObjectItems.Add(dataInfo);
			return rm;
		}
		#endregion

		#region ● 요청 파라메터
		/// <summary>
		/// Sends all three values exactly as given, whatever the Category; none of them is checked
		/// here.
		/// </summary>
		public RM_GetDungeon SetParams(object Category, object Type, object DungeonID)
		{
			Method.SetInParam("Category", Category, true);
			Method.SetInParam("Type", Type, true);
			Method.SetInParam("DungeonID", DungeonID, true);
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
				case 0: break;
				case 10001:
				case 10010:
				case 10020:
				case 10201:
					return true;

				default: return false;
			}
			# region ● 서버에서 데이터를 수신한 경우
			#region ▶ 연결지우기
			// Because the table is cleared before mapping, any dungeon missing from this response,
			// or filtered out below, no longer exists locally.
			DB_Dungeon.I.Clear();
			#endregion
			#region ▶ 수신데이터 매핑
            // The server time is cut to 00:00:00 of its own date before conversion. Both sides go
            // through NetUtil.GetIntByDateTime, so a day dungeon's Created value is compared
            // against the start of the server's day.
            int serverDay = NetUtil.GetIntByDateTime(DateTime.Parse(string.Format("{0} 00:00:00", DB_Result.I.ServerTime.ToString("yyyy-MM-dd"))));
            foreach (KeyValuePair<long, object> pair in this)
            {
                Row data = (Row)pair.Value;
                if(data.GetDungeonType() == DungeonType.DayDungeon)
                {
                    int dungeonDay = NetUtil.GetIntByDateTime(data.Created);
                    if(dungeonDay < serverDay)
                    {
                        // The delete request is sent for the stale dungeon, and continue keeps it
                        // out of DB_Dungeon.
                        RM_Base rm = RM.DeleteDungeon(data.Idx);
                        rm.RequestSuccess();

                        continue;
                    }
                }

                if (data.GetDungeonType() == DungeonType.Guerrilla)
                {
                    // If there is no active guerrilla event, or its Idx differs from the dungeon's
                    // Name, the dungeon is removed.
                    DB_GuerillaDungeon.Row event_data = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
                    bool isRemove = event_data == null;
                    if(!isRemove)
                    {
                        isRemove = event_data.Idx != data.Name;
                    }
                    if(isRemove)
                    {
                        RM_Base rm = RM.DeleteDungeon(data.Idx);
                        rm.RequestSuccess();

                        continue;
                    }
                }

                if (data.GetDungeonType() == DungeonType.Event)
                {
                    // Same rule as the guerrilla case, checked against the active DB_EventDungeon
                    // event.
                    DB_EventDungeon.Row event_data = DB_EventDungeon.I.GetActiveEvent<DB_EventDungeon.Row>();
                    bool isRemove = event_data == null;
                    if(!isRemove)
                    {
                        isRemove = event_data.Idx != data.Name;
                    }
                    if(isRemove)
                    {
                        RM_Base rm = RM.DeleteDungeon(data.Idx);
                        rm.RequestSuccess();

                        continue;
                    }
                }

	            if(data.GetDungeonType() == DungeonType.OutpostDungeon)
	            {
	            	// Outpost dungeons are looked up by Name. A missing row, or a landmark outside
	            	// its running time, removes the dungeon.
	            	var row = DB_OutpostDungeon.I[data.Name];

	            	bool isRemove = row == null;
	            	if(!isRemove)
	            	{
	            		isRemove = !DB_OutpostDungeon.I.IsRunningTimeByDungeon(row.LandMarkID);
	            	}

	            	if(isRemove == true)
	            	{
	            		RM_Base rm = RM.DeleteDungeon(data.Idx);
	            		rm.RequestSuccess();
	            		continue;
	            	}
	            }

				// Only rows that passed every check above reach the table.
				TableMapping(DB_Dungeon.I, data);
            }
			#endregion
			#endregion
			return true;
		}
	}
}
