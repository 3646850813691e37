/*
 * Enters a dungeon on the server and makes the answer the current local dungeon. CreateInstance
 * binds the response to this component itself. OnResponseProcess then reads Idx, Type, DungeonID,
 * Step, MaxStep, State and Avoid from its own fields. It first drops any stored dungeon of the
 * same Type that differs from the answer. It then updates or creates the row at Idx, sets
 * DB_Dungeon.I.InDungeon and records the last dungeon type.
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

	[xUnityObjectTableRowAttribute(typeof(RM_Base.Row))]
	public class RM_InDungeon : RM_Base
	{
		#region ● 싱글톤
		public static RM_InDungeon I;											// 싱글톤 인스턴스

		public long Idx;                // 장소 정보 테이블 아이디
		public string Type;             // 장소의 종류(스토리, 길드, 1인)
		public long DungeonID;          // 지정된 던전 아이디
		public int Step;                // 다음에 등장하는 적의 키
		public int MaxStep;             // 해당 던전의 총 스탭수
		public int State;           // 1: 캐릭터들이 던젼에 들어간 상태
		public int Avoid;				// 1: 파티원들의 회피율 작동중
		public long Name;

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
		public RM_InDungeon CreateInstance()
		{
			RM_InDungeon rm = CreateBaseInstance() as RM_InDungeon;

			xRemoteMethod.OutObjectInfo dataInfo = new xRemoteMethod.OutObjectInfo();
			dataInfo.Object = rm.gameObject;
			dataInfo.Component = rm.GetType().Name;
			dataInfo.Name = string.Empty;
			dataInfo.KeyName = string.Empty;
			dataInfo.SubName = string.Empty;
			dataInfo.ClearList = false;
			rm.Method.OutObjects.Add(dataInfo);
			return rm;
		}
		#endregion

		#region ● 요청 파라메터
		/// <summary>
		/// EnemyMID is sent only when it is positive, so the default 0 leaves it out of the
		/// request.
		/// </summary>
		public RM_InDungeon SetParams(string Type, int DungeonID, long EnemyMID = 0L)
		{
			Method.SetInParam("Type", Type, true);
			Method.SetInParam("DungeonID", DungeonID, true);
			if(EnemyMID > 0)
				Method.SetInParam("EnemyMID", EnemyMID, true);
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
				case 10212:
				case 10222:
				case 20001:
					return true;

				default: return false;
			}
			DB_Dungeon.Row row = DB_Dungeon.I.GetDungeon(Type);
			if(row != null)
			{
				// DungeonID가 다르면 이전에 진행하던 건 삭제해줌.
				if(row.DungeonID != DungeonID ||
					(row.DungeonID == DungeonID && row.Idx != Idx))
				{
					DB_Battle.Row battle = DB_Battle.I.Find<DB_Battle.Row>("DungeonIdx", row.Idx);
					if(battle != null)
						DB_Battle.I.Remove(battle.Idx);
					DB_Dungeon.I.Remove(row.Idx);
					LocalDataManager.I.DelDungeonRewardList(row.Idx);
				}
			}
			#region ● 서버에서 데이터를 수신한 경우
			// Reuses the row already stored at Idx, or creates and registers a new one with that
			// Idx. The received fields are then copied onto it.
			DB_Dungeon.Row row2 = (DB_Dungeon.Row)DB_Dungeon.I.GetValue(Idx);
			if(row2 == null)
			{
				row2 = new DB_Dungeon.Row();
				DB_Dungeon.I.SetValue(Idx, row2);
				row2.Idx = Idx;
			}
			row2.Type = Type;
			row2.DungeonID = DungeonID;
			row2.Step = Step;
			row2.MaxStep = MaxStep;
			row2.State = State;
			row2.Avoid = Avoid;
			DB_Dungeon.I.InDungeon = row2;

            // Only these four Type strings update lastDungeonType; any other value leaves the
            // previous type in place.
            switch (Type)
            {
                case "Dungeon": sslProcess.I.dataLocal.lastDungeonType = DungeonType.Dungeon; break;
                case "Day": sslProcess.I.dataLocal.lastDungeonType = DungeonType.DayDungeon; break;
                case "Event": sslProcess.I.dataLocal.lastDungeonType = DungeonType.Event; break;
                case "Outpost": sslProcess.I.dataLocal.lastDungeonType = DungeonType.OutpostDungeon; break;
            }
			#endregion

			return true;
		}
	}
}
