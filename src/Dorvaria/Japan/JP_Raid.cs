/*
 * Remote-method components for raids and outposts. Each class keeps a static first-awakened
 * instance and makes a fresh request object through CreateInstance. Parameters are filled with
 * chained SetParams calls, and the reply is handled in OnResponseProcess, where the base handler
 * and then a result-code filter decide whether reply rows are mapped into local tables.
 * RM_CreateRaid chains RM_GetRaid and RM_GetRaidMemberState after success and holds back the
 * caller's callback until both finish. RM_GetRaid groups loaded raid rows by host and port, then
 * queries RM_GetRaidState one server after another through GetRaidState before running the held
 * callback.
 */
namespace Dorvaria.Japan
{
	using System.Collections.Generic;
	using System.Xml.Serialization;

	using UnityEngine;
	using UnityEngine.UI;

	using Mosframe;


	/// <summary>
	/// 리모트 메소드 : 레이드를 생성합니다.
	/// </summary>
	[xUnityObjectTableRow(typeof(RM_CreateRaid.Row))]
	public class RM_CreateRaid : RM_Data
	{
		/// <summary>
		/// Shared entry point used as RM_CreateRaid.I.CreateInstance(), the way the chained
		/// requests below use the other classes.
		/// </summary>
		public static RM_CreateRaid I;

		/// <summary>
		/// Values sent as the "Policy" parameter in SetParams.
		/// </summary>
		public new class POLISY
		{
			/// <summary>
			/// 공개 대기방
			/// </summary>
			public const int	OPEN = 1;
			/// <summary>
			/// 친구초대 대기방
			/// </summary>
			public const int FRIEND = 2;
			/// <summary>
			/// CLOSE is the only policy that makes SetParams append the house friends' MIDs as
			/// items.
			/// </summary>
			public const int CLOSE = 3;
		};
		
		/// <summary>
		/// Adds no fields; it is the row type named by this class's table-row attribute and is what
		/// reply rows are cast to in OnResponseProcess.
		/// </summary>
		[System.Serializable]
		public class Row : RM_Data.Row
		{
		}

		/// <summary>
		/// 레이드이벤트의 인덱스입니다
		/// </summary>
		[xFieldName("RoomIdx")]
		public long RaidIdx;
		/// <summary>
		/// 레이드타입입니다
		/// </summary>
		public string RaidType = string.Empty;

		protected override void Awake()
		{
			base.Awake();

			// Only the first instance to awaken becomes I; later instances leave it unchanged.
			if(I == null)
				I = this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 인스턴스를 생성합니다
		/// </summary>
		public new RM_CreateRaid CreateInstance()
		{
			var Result = (RM_CreateRaid)base.CreateBaseInstance(null);

			// The output name "RoomIdx" matches the xFieldName given to RaidIdx, which
			// OnResponseProcess later reads as the created room's index.
			Result.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = "RoomIdx", KeyName = string.Empty, SubName = string.Empty, ClearList = false });
			// Unlike RM_GetRaid and RM_GetOutpostResult, ClearList is false here.
			Result.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = false });

			return Result;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 전송 파라매터 값을 설정합니다
		/// </summary>
		public RM_CreateRaid SetParams(string RaidType, int[] MixCardIDs, int Policy)
		{
			// An attribute object built from an empty string, sent below as the "Attribute"
			// parameter after a string conversion.
			DB_Raid.Row.ClientAttributes Attr = new DB_Raid.Row.ClientAttributes(string.Empty);
			var Info = DB_RaidInfo.I.Find<DB_RaidInfo.Row>("RaidType", RaidType);

			// With no raid info for the type, the method returns before setting any parameter or
			// RaidType, so a request sent afterwards carries none of these values.
			if(Info == null)
				return this;

			this.RaidType = RaidType;

			// The leader of battle deck 0 picks the card whose CardID is sent as PortraitID.
			var Deck = RO_Deck.GetBattle(0);
			var MyCard = DB_Character.O.Cards[Deck.Attribute.Leader.Value];
			
			// Raid creation goes to the raid server rather than the default host; host raid1 and
			// port 7000 give "raid1:7000".
			Method.HostName = (string)DB_RaidServer.I.Host + ":" + (ushort)DB_RaidServer.I.Port;
			Method.SetInParam("EventIdx", Info.Idx);
			Method.SetInParam("Name", DB_User.I[DB_Account.I.MID].NickName);
			Method.SetInParam("PortraitID", (string)MyCard.CardID);
			Method.SetInParam("HolyID", (int)RO_Deck.GetLeader(0).GetHolyID());
			Method.SetInParam("HouseID", (string)DB_Character.O.House.Value);
			Method.SetInParam("Attribute", (string)Attr);
			Method.SetInParam("Step", 0);

			// Each mix card takes its own item slot; if InItemIndex starts at 0, ids {5, 9} fill
			// slots 0 and 1, and any friend MIDs continue from slot 2.
			foreach(int Item in MixCardIDs) // 추가한 MixCard
			{
				Method.SetInItem(InItemIndex, "MixCardID", Item);
				InItemIndex++;
			}

			Method.SetInParam("Policy", Policy);

			if(Policy == POLISY.CLOSE)
			{
				// Only a closed room sends its invite list, taken from the house friends.
				List<DB_BaseFriend.Row> FriendList = DB_Friend.I.GetHouseFriends();

				for(int Index = 0; Index < FriendList.Count; Index++)
				{
					// Item key "FrendMID" is sent exactly as written.
					Method.SetInItem(InItemIndex, "FrendMID", (string)FriendList[Index].MID );
					InItemIndex++;
				}
			}

			return this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 서버수신처리 이벤트입니다
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			// When the base handler has already dealt with the reply, nothing here runs.
			if(base.OnResponseProcess(Method))
				return true;

			// Listed failure codes end handling with true and no mapping; unlisted codes return
			// false; only SUCCESS falls through to the mapping below.
			switch(Method.ResultCode)
			{
				case RES_RESULT_CODE.SUCCESS:
					break;
				case RES_RESULT_CODE.INVALID_AUTH_KEY:
				case RES_RESULT_CODE.INVALID_APP_ID:
				case RES_RESULT_CODE.INVALID_APP_KEY:
				case RES_RESULT_CODE.NOT_FOUND_USER:
				case RES_RESULT_CODE.NOT_FOUND_WORK:
				case RES_RESULT_CODE.NOT_ENOUGH_STAMINA:
				case RES_RESULT_CODE.NOT_ENOUGH_SOUL:
				case RES_RESULT_CODE.NOT_ENOUGH_CONTENTS_TIME:
				case RES_RESULT_CODE.ALREADY_COMPLETED:
				case RES_RESULT_CODE.NOT_ENOUGH_MY_CARD:
				case RES_RESULT_CODE.NOT_ENOUGH_FRIEND_CARD:
				case RES_RESULT_CODE.INVALID_PARAM:
				case RES_RESULT_CODE.BANNED_ACCOUNT:
				case RES_RESULT_CODE.INVALID_SERVER:
					return true;
				default:
					return false;
			}

			// Reply rows are mapped under the current account's MID.
			foreach(var Row in this)
				DataMapping(DB_Account.I.MID, (Row)Row.Value);

			// The caller's callback is taken out of the method and held in TempDele; it is invoked
			// only inside the last follow-up callback below.
			var TempDele = (System.Action<RM_Base>)Method.OnRecvActionParam;
			Method.OnRecvActionParam	= null;

			// Loads page 0 with 10 entries of created raids of this type, so the new room is in
			// the created table before it is looked up by index.
			RM_GetRaid.I.CreateInstance().SetParams(RM_GetRaid.CATEGORY.CREATE, RaidType, 0, 10).RequestSuccess((rm) =>
			{
				// RaidIdx is this instance's value, set from the create reply.
				DB_Raid.InRaidIdx			= RaidIdx;
				DB_Raid.IsPlayRaid			= true;

				// "social" uses the created social table; every other raid type uses the created
				// outpost table.
				if(RaidType == "social")
					DB_Raid.InRaid				= DB_CreatedSocialRaid.I;
				else
					DB_Raid.InRaid				= DB_CreatedOutpostRaid.I;
				// The room goes with the in-raid flag: RaidUpdater's sync reads it from the next frame on.
				global::SSL.Battle.RaidStaticData.SetRaidDate((DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx]);

				// The member-state request starts only after the raid list succeeds, and TempDele
				// gets this create instance, not rm2.
				RM_GetRaidMemberState.I.CreateInstance().SetParams().RequestSuccess((rm2) =>
				{
					if(TempDele != null)
						TempDele(this);

				}, true);
			}, true);

			return true;
		}
	}
	/// <summary>
	/// 리모트 메소드 : 레이드 결과를 요구합니다.
	/// </summary>
	[xUnityObjectTableRow(typeof(RM_GetOutpostResult.Row))]
	public class RM_GetOutpostResult : RM_Base
	{
		/// <summary>
		/// Shared entry point, set by the first instance to awaken.
		/// </summary>
		public static RM_GetOutpostResult I;

		/// <summary>
		/// Only ID makes SetParams send LandMarkID items; ALL sends the category alone.
		/// </summary>
		public new class CATEGORY
		{
			/// <summary>
			/// 모든 결과를 가져옵니다
			/// </summary>
			public const int ALL = 1;
			/// <summary>
			/// 지정된 아이디의 결과를 가져옵니다
			/// </summary>
			public const int ID = 2;
		};

		/// <summary>
		/// Derives from DB_OutpostReward.Row, so reply rows can be mapped straight into that table.
		/// </summary>
		[System.Serializable]
		public class Row : DB_OutpostReward.Row
		{
		}

		protected override void Awake()
		{
			base.Awake();

			if(I == null)
				I = this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 인스턴스를 생성합니다
		/// </summary>
		public new RM_GetOutpostResult CreateInstance()
		{
			var Result = (RM_GetOutpostResult)base.CreateBaseInstance(null);

			Result.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, KeyName = string.Empty, SubName = string.Empty, ClearList = false });
			Result.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = true });

			return Result;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 전송 파라매터 값을 설정합니다
		/// </summary>
		public RM_GetOutpostResult SetParams(int Category, int[] LandmarkID = null)
		{
			this.Method.SetInParam("Category", Category);
			
			// ID with a null array sends only the category, just as ALL does.
			if(Category == CATEGORY.ID && LandmarkID != null)
			{
				for(int Index = 0; Index < LandmarkID.Length; ++Index)
				{
					Method.SetInItem(InItemIndex, "LandMarkID", LandmarkID[Index]);
					InItemIndex++;
				}
			}

			return this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 서버수신처리 이벤트입니다
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if(base.OnResponseProcess(Method))
				return true;

			switch(Method.ResultCode)
			{
				case RES_RESULT_CODE.SUCCESS:
					break;
				case RES_RESULT_CODE.INVALID_APP_ID:
				case RES_RESULT_CODE.INVALID_APP_KEY:
				case RES_RESULT_CODE.NOT_FOUND_USER:
				case RES_RESULT_CODE.NOT_FOUND_REWARD:
				case RES_RESULT_CODE.INVALID_PARAM:
				case RES_RESULT_CODE.BANNED_ACCOUNT:
					return true;
				default:
					return false;
			}

			foreach(var Row in this)
			{
				Row RowValue = (Row)Row.Value;

				// Each reward row is keyed by its RaidName converted to long.
				TableMapping(DB_OutpostReward.I, RowValue, null, (long)RowValue.RaidName);
			}

			// Records when the reward table was last refreshed, using server time from the result
			// table.
			DB_OutpostReward.I.LastUpdateTime = DB_Result.I.ServerTime;

			return true;
		}
	}

	/// <summary>
	/// 리모트 메소드 : 해당 레이드 정보를 조회합니다.
	/// </summary>
	[xUnityObjectTableRow(typeof(RM_GetOutpostState.Row))]
	public class RM_GetOutpostState : RM_Base
	{
		public static RM_GetOutpostState I;

		/// <summary>
		/// Here ALL is 0, unlike RM_GetOutpostResult where ALL is 1; RAIDIDX sends EventIdx items
		/// and LANDMARKID sends RaidName items.
		/// </summary>
		public new class CATEGORY
		{
			/// <summary>
			/// Idx참조없이 해당 이벤트에 있는 전체 결과를 가져옵니다.
			/// </summary>
			public const int ALL = 0;
			/// <summary>
			/// 레이드정보Idx
			/// </summary>
			public const int RAIDIDX = 1;
			/// <summary>
			/// 거점 유닛의 Idx
			/// </summary>
			public const int LANDMARKID = 2;
		};

		[System.Serializable]
		public class Row : DB_OutpostState.Row
		{
		}

		protected override void Awake()
		{
			base.Awake();

			if(I == null)
				I = this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 인스턴스를 생성합니다
		/// </summary>
		public new RM_GetOutpostState CreateInstance()
		{
			var Result = (RM_GetOutpostState)base.CreateBaseInstance(null);

			Result.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, KeyName = string.Empty, SubName = string.Empty, ClearList = false });
			Result.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = false });

			return Result;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 전송 파라매터 값을 설정합니다
		/// </summary>
		public RM_GetOutpostState SetParams(int Category, long[] EventIdx = null, string[] RaidName = null)
		{
			Method.SetInParam("Category", Category);
			
			// The branches exclude each other; ALL, or a null array for the chosen category, sends
			// the category alone.
			if(Category == CATEGORY.RAIDIDX && EventIdx != null)
			{
				for(int Index = 0; Index < EventIdx.Length; ++Index)
				{
					Method.SetInItem(InItemIndex, "EventIdx", EventIdx[Index]);
					InItemIndex++;
				}
			}
			else if(Category == CATEGORY.LANDMARKID && RaidName != null)
			{
				for(int Index = 0; Index < RaidName.Length; ++Index)
				{
					Method.SetInItem(InItemIndex, "RaidName", RaidName[Index]);
					InItemIndex++;
				}
			}

			return this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 서버수신처리 이벤트입니다
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if(base.OnResponseProcess(Method))
				return true;

			switch(Method.ResultCode)
			{
				case RES_RESULT_CODE.SUCCESS:
					break;
				case RES_RESULT_CODE.INVALID_APP_ID:
				case RES_RESULT_CODE.INVALID_APP_KEY:
				case RES_RESULT_CODE.NOT_FOUND_USER:
				case RES_RESULT_CODE.NOT_FOUND_RAID:
				case RES_RESULT_CODE.INVALID_PARAM:
				case RES_RESULT_CODE.BANNED_ACCOUNT:
					return true;
				default:
					return false;
			}

			foreach(var Row in this)
			{
				Row RowValue = Row.Value as Row;

				// State rows are keyed by RaidName converted to long, as reward rows are.
				TableMapping(DB_OutpostState.I, RowValue, null, (long)RowValue.RaidName);
			}
			
			// Marks when the state table was last refreshed, in server time.
			DB_OutpostState.I.LastUpdateTime = DB_Result.I.ServerTime;

			return true;
		}
	}

	/// <summary>
	/// 리모트 메소드 : 레이드를 요구합니다.
	/// </summary>
	[xUnityObjectTableRow(typeof(RM_GetRaid.Row))]
	public class RM_GetRaid : RM_Base
	{
		public static RM_GetRaid I;

		/// <summary>
		/// Inherits the raid state constants and renames them; RAIDIDX = 4 is added for single-room
		/// queries, and the switches in OnResponseProcess compare Category with these.
		/// </summary>
		public new class CATEGORY : DB_Raid.RAID_STATE
		{
			/// <summary>
			/// 레이드인덱스에 해당되는 정보만 가져옴
			/// </summary>
			public const int RAIDIDX = 4;
			public const int CREATE = CREATED;
			public const int OPENEDRAID = OPENED;
			public const int CLOSERAID = CLOSED;
		};

		[System.Serializable]
		public class Row : DB_Raid.Row
		{
		}

		/// <summary>
		/// 정보 요구 카테고리입니다
		/// </summary>
		public int Category;
		/// <summary>
		/// 레이드이벤트의 인덱스입니다
		/// </summary>
		[xFieldName("RoomIdx")]
		public long RaidIdx;
		/// <summary>
		/// 레이드타입입니다
		/// </summary>
		public string RaidType = string.Empty;
		/// <summary>
		/// 레이드의 총 개수입니다
		/// </summary>
		public xXorInt RaidCount = 0;

		protected override void Awake()
		{
			base.Awake();

			if(I == null)
				I = this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 인스턴스를 생성합니다
		/// </summary>
		public new RM_GetRaid CreateInstance()
		{
			var Result = (RM_GetRaid)base.CreateBaseInstance(null);

			// "RaidCount" is the output name for the reply's total count, copied onto social
			// tables in OnResponseProcess.
			Result.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = "RaidCount", KeyName = string.Empty, SubName = string.Empty, ClearList = false });
			Result.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object = Result.gameObject, Component = Result.GetType().Name, Name = string.Empty, AutoKey = true, SubName = string.Empty, ClearList = true });

			return Result;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 전송 파라매터 값을 설정합니다
		/// </summary>
		public RM_GetRaid SetParams(int Category, string RaidType, int PageIndex = 0, int PageSize = 10, long RaidIdx = 0)
		{
			// Stored on the instance because OnResponseProcess reads Category and RaidType to pick
			// the target table.
			this.Category	= Category;
			this.RaidType	= RaidType;
			this.RaidIdx	= RaidIdx;

			var Info = DB_RaidInfo.I.Find<DB_RaidInfo.Row>("RaidType", RaidType);

			// When no info exists the error is logged and no parameters are set, but the stored
			// fields above are already updated.
			if(Info != null)
			{
				Method.SetInParam("Category", Category);
				Method.SetInParam("EventIdx", Info.Idx);

				// A single-room query sends RoomIdx instead of paging values.
				if(this.Category == CATEGORY.RAIDIDX)
					Method.SetInParam("RoomIdx", RaidIdx);
				else
				{
					// Position is the row offset; PageIndex 2 with PageSize 10 gives 20.
					Method.SetInParam("Position", (PageIndex * PageSize));
					Method.SetInParam("Limit", PageSize);
				}
			}
			else
			{
				xDebug.LogError("레이드이벤트 정보를 찾을 수 없습니다. RaidType=" + RaidType);
			}
			return this;
		}

		/// <summary>
		/// 이 송수신 인스턴스의 서버수신처리 이벤트입니다
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if(base.OnResponseProcess(Method))
				return true;

			switch(Method.ResultCode)
			{
				case RES_RESULT_CODE.SUCCESS:
					break;
				case RES_RESULT_CODE.INVALID_APP_ID:
				case RES_RESULT_CODE.INVALID_APP_KEY:
				case RES_RESULT_CODE.NOT_FOUND_USER:
				case RES_RESULT_CODE.NOT_FOUND_RAID:
				case RES_RESULT_CODE.INVALID_PARAM:
				case RES_RESULT_CODE.BANNED_ACCOUNT:
					return true;
				default:
					return false;
			}

			// Raid stays null for RAIDIDX, which no later step uses.
			DB_Raid Raid = null;
			// "social" has its own tables; every other type goes to the outpost tables.
			switch(RaidType)
			{
				case "social":
				{
					switch (Category)
					{
						// Created and opened social tables are cleared before refilling; the
						// closed one is not.
						case CATEGORY.CREATE	:
							Raid = DB_CreatedSocialRaid.I;
							Raid.Clear();
							foreach(var Item in this)
							{
								Row Row				= (Row)Item.Value;
								Raid.SetRow<DB_Raid.Row>(Row.Idx, Row);
								// The count is copied only inside the loop, so an empty reply
								// leaves the table's previous count.
								Raid.RaidCount	= RaidCount;
							}
							break;
						case CATEGORY.OPENEDRAID:
							Raid = DB_OpenedSocialRaid.I;
							Raid.Clear();
							foreach(var Item in this)
							{
								Row Row				= (Row)Item.Value;
								Raid.SetRow<DB_Raid.Row>(Row.Idx, Row);
								Raid.RaidCount	= RaidCount;
							}
							break;
						case CATEGORY.CLOSERAID:
							Raid = DB_ClosedSocialRaid.I;
							foreach(var Item in this)
							{
								Row Row				= (Row)Item.Value;
								// Closed raids are stored with the closed-raid row type.
								Raid.SetRow<DB_ClosedRaid.Row>(Row.Idx, Row);
								Raid.RaidCount	= RaidCount;
							}
							break;
						case CATEGORY.RAIDIDX:
							break;
					}
				} break;
				// Outpost tables are neither cleared nor given RaidCount.
				default:
				{
					switch(Category)
					{
						case CATEGORY.CREATE	:
							Raid = DB_CreatedOutpostRaid.I;
							foreach(var Item in this)
							{
								Row Row = (Row)Item.Value;
								DB_CreatedOutpostRaid.I.SetRow<DB_Raid.Row>(Row.Idx, Row);
							}
							break;
						case CATEGORY.OPENEDRAID:
							Raid = DB_OpenedOutpostRaid.I;
							foreach(var Item in this)
							{
								Row Row = (Row)Item.Value;
								DB_OpenedOutpostRaid.I.SetRow<DB_Raid.Row>(Row.Idx, Row);
							}
							break;
						case CATEGORY.CLOSERAID:
							Raid = DB_ClosedOutpostRaid.I;
							foreach(var Item in this)
							{
								Row Row = (Row)Item.Value;
								DB_ClosedOutpostRaid.I.SetRow<DB_ClosedRaid.Row>(Row.Idx, Row);
							}
							break;
						case CATEGORY.RAIDIDX:
							break;
					}
				} break;
			}
			
			// Only created and opened lists go on to per-server state queries.
			switch(Category)
			{
				case CATEGORY.CREATE	:
				case CATEGORY.OPENEDRAID:
				{
					// Groups rows by "Host:Port"; three rooms on two servers give two keys.
					var EventIdxs = new Dictionary<string, List<DB_Raid.Row>>();

					// This walks the whole target table, not just this reply's rows, so uncleared
					// outpost tables also bring their earlier rows.
					foreach(var Item in Raid)
					{
						DB_Raid.Row Row	= (DB_Raid.Row)Item.Value;
						string Key = Row.Host + ":" + Row.Port;
						List<DB_Raid.Row> Idxs = null;

						EventIdxs.TryGetValue(Key, out Idxs);

						if(Idxs == null)
						{
							Idxs		= new List<DB_Raid.Row>();
							EventIdxs[Key]	= Idxs;
						}

						Idxs.Add(Row);
					}

					// With no rows, the callback is not taken out and no state query is made.
					if(EventIdxs.Count > 0)
					{
						// Held until every server's state request has finished.
						var TempDele = (System.Action<RM_Base>)Method.OnRecvActionParam;
						Method.OnRecvActionParam = null;

						GetRaidState(Raid, EventIdxs.GetEnumerator(), TempDele);
					}
				}
				break;
				case CATEGORY.CLOSERAID:
				case CATEGORY.RAIDIDX:
				break;
			}
			
			return true;
		}

		/// <summary>
		/// The enumerator is a struct passed by value; each call advances its own copy and passes
		/// that copy on from the request callback, so servers are visited in order and each request
		/// starts only after the previous one completes.
		/// </summary>
		private void GetRaidState(DB_Raid Raid, Dictionary<string, List<DB_Raid.Row>>.Enumerator Enumerator, System.Action<RM_Base> OnAction)
		{
			if(Enumerator.MoveNext())
			{
				// One RM_GetRaidState request per server, sent to that server's host key.
				var RM = RM_GetRaidState.I.CreateInstance();
					RM.Method.HostName = Enumerator.Current.Key;

				var Enumer = Enumerator.Current.Value.GetEnumerator();
				while(Enumer.MoveNext())
				{
					// SetParams runs once per room on the same request, adding each room's
					// EventIdx and Idx, and results map into the given table.
					RM.MappingTarget = Raid;
					RM.SetParams(Enumer.Current.EventIdx, Enumer.Current.Idx);
				}
				
				// The next server is queried from this completion callback; when none remain,
				// OnAction gets this RM_GetRaid instance.
				RM.Request(rm1 =>
				{
					GetRaidState(Raid, Enumerator, OnAction);

				}, true);
			}
			else if(OnAction != null)
				OnAction(this);
		}
	}
}
