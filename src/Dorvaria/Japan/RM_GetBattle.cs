/*
 * Requests one dungeon's battle from the server and rebuilds its local DB_Battle entry. Call
 * CreateInstance first, then SetParams on the returned instance. The response fills the Battle
 * member and this component's row items. OnResponseProcess then turns them into one DB_Battle row
 * that holds its enemy members.
 */
namespace Dorvaria.Japan
{
	using System;
	using System.Collections.Generic;
	using Mosframe;
	using Dorvaria.Japan;

	[xUnityObjectTableRowAttribute(typeof(RM_GetBattle.Row))]
	public class RM_GetBattle : RM_Base
	{
		public class CATEGORY
		{
			public const int IDX = 1;						// Idx 조건 검색
		}
		#region ● 싱글톤
		public static RM_GetBattle I;											// 싱글톤 인스턴스

		[Serializable]
		public class Row : RO_Enemy
		{
		}

		/// <summary>
		/// Receives the response's battle record. CreateInstance binds it by the name "Battle", and
		/// OnResponseProcess reads its DungeonIdx and Idx.
		/// </summary>
		public BattleRow	Battle = new BattleRow();
		[Serializable]
		public class BattleRow : DB_Battle.Row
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
		public RM_GetBattle CreateInstance()
		{
			RM_GetBattle rm = CreateBaseInstance() as RM_GetBattle;

			xRemoteMethod.OutObjectInfo dataInfo = new xRemoteMethod.OutObjectInfo();
			dataInfo.Object = rm.gameObject;
			dataInfo.Component = rm.GetType().Name;
			dataInfo.Name = "Battle";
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
		/// Always sends category IDX. The DungeonIdx argument is used only when
		/// DB_Dungeon.I.InDungeon is null; otherwise the current dungeon's Idx is sent.
		/// </summary>
		public RM_GetBattle SetParams(long DungeonIdx)
		{
			Method.SetInParam("Category", CATEGORY.IDX, true);

			// 던전에 들어간 상태
			if(DB_Dungeon.I.InDungeon != null)
				Method.SetInParam("Idx", DB_Dungeon.I.InDungeon.Idx, true);
			// 소탕하기 버튼 클릭
			else
				Method.SetInParam("Idx", DungeonIdx, true);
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

			// The listed codes end handling with true and leave DB_Battle untouched. Any other
			// nonzero code returns false, and only 0 goes on to rebuild the data.
			switch(Method.ResultCode)
			{
				case 0: break;
				case 10001:
				case 10010:
				case 10020:
				case 10201:
				case 10212:
					return true;

				default: return false;
			}
			// 데이터 정리
			DB_Battle.Row row1 = DB_Battle.I.Find<DB_Battle.Row>("DungeonIdx", Battle.DungeonIdx);
			if(row1 != null)
				DB_Battle.I.Remove(row1.Idx);
			TableMapping(DB_Battle.I, Battle);
			DB_Battle.Row row = DB_Battle.I[Battle.Idx];
			foreach(KeyValuePair<long, object> pair in this)
			{
				Row data = (Row)pair.Value;
				// Each received enemy row is mapped into the battle's Members, with a fresh
				// RO_Enemy passed for each row.
				TableMapping(row.Members, data, new RO_Enemy());
			}
			// If MaxHP is still 0 after mapping, the row builds its members itself through
			// CreateMembers.
			if(row.MaxHP == 0)
				row.CreateMembers();
			return true;
		}
	}
}
