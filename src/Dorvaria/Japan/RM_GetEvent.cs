/*
 * Requests event definitions from the server and spreads each returned row into the cache table
 * for its type. SetParams stores ClearList on the instance and fills the request;
 * OnResponseProcess reads that stored flag later. On success the rows are walked in two passes.
 * When ClearList is set, the first pass clears the DB_Event table of each returned type. The
 * second pass maps every row into its table and stamps that table's LastUpdateTime with the server
 * time, and a few types get a follow-up step after mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;


namespace Dorvaria.Japan
{
	// ==============================================================
	// Class Attribute
	// ==============================================================
	[xUnityObjectTableRow(typeof(RM_GetEvent.Row))]
	public class RM_GetEvent : RM_Base
	{
		// ==============================================================
		// Declaration
		// ==============================================================
		public static RM_GetEvent I = null;

		/// <summary>
		/// Set by SetParams and read by OnResponseProcess to decide whether per-type event tables
		/// are cleared before new rows are mapped. It is separate from the ClearList on the output
		/// info, which CreateInstance sets to false.
		/// </summary>
		public bool ClearList = false;
		
		// ==============================================================
		// Class Declaration
		// ==============================================================
		public class CATEGORY
		{
			public const int ALL  = 1;
			public const int TYPE = 2;
			public const int TYPE_NAME = 3;
			public const int TIME = 4;
		}

		public class Row : DB_Event.Row
		{
			public string Name = string.Empty;
			public string Content = string.Empty;
			public string ContentType = string.Empty;
			public string Use = string.Empty;
			public string State = string.Empty;
			public string Attribute = string.Empty;
		}

		// ==============================================================
		// Base Method
		// ==============================================================
		protected override void Awake()
		{
			base.Awake();
			if (I == null)
			{
				I = this;
			}
		}
		
		// ==============================================================
		// Create Method
		// ==============================================================
		public RM_GetEvent CreateInstance()
		{		
			RM_GetEvent retval = (RM_GetEvent)CreateBaseInstance();
			
			xRemoteMethod.OutObjectInfo objinfo = new xRemoteMethod.OutObjectInfo();
			objinfo.Object = retval.gameObject;
			objinfo.Component = retval.GetType().Name;
			objinfo.Name = string.Empty;
			objinfo.AutoKey = true;
			objinfo.SubName = string.Empty;
			objinfo.ClearList = false;
			retval.Method.OutObjectItems.Add(objinfo);

			return retval;
		}
		
		// ==============================================================
		// Set Method
		// ==============================================================
		public RM_GetEvent SetParams(object Category, object Type = null, object Name = null, object RequestTime = null, bool ClearList = false)
		{
			this.ClearList = ClearList;

			// Category is sent as a method-level parameter, while Type and Name go into the
			// current input item; a null Type or Name is passed on as it is.
			Method.SetInParam("Category", Category);
			Method.SetInItem(InItemIndex, "Type", Type);
			Method.SetInItem(InItemIndex, "Name", Name);
			// Only whether RequestTime is null matters; its value is ignored. The time sent is
			// DB_Message's last update time shifted by DB_Result.I.DiffTime: 10:00 with a DiffTime
			// of +5 minutes sends 10:05. If there is no last update time, DateTime.MinValue is
			// sent unshifted.
			if(RequestTime != null)
			{
				DateTime TimeInfo = DateTime.MinValue;
				DateTime Time = DB_Message.GetLastUpdateTime();
				if(Time != DateTime.MinValue)
				{
					TimeInfo = Time + DB_Result.I.DiffTime;
				}
				Method.SetInItem(InItemIndex, "RequestTime", xTime.TimeToStringM(TimeInfo));
			}
			InItemIndex++;

			return this;
		}

		// ==============================================================
		// Route Method
		// ==============================================================
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method) == true)
				return true;

			switch (Method.ResultCode)
			{
				case RESULT_SUCCESS: break;

				case ERROR_NO_SEARCH_DATA:
				case ERROR_DB_EXCEPTION:
				case ERROR_SERVER_MAINTENANCE:
				case ERROR_DELETED_USER:
				case 10201:
					return true;

				default:
					return false;
			}

			// Clearing runs as its own pass before any mapping, so a type named by several rows is
			// emptied before any of its rows are added, not between them. Types that have no table
			// are skipped.
			if(ClearList == true)
			{
				IEnumerator<KeyValuePair<long, object>> etor = GetEnumerator();
				while(etor.MoveNext())
				{
					Row tbl = (Row)etor.Current.Value;
					DB_Event eventCache = DB_Event.GetTable(tbl.Type);
					if(eventCache != null)
					{
						eventCache.Clear();
					}
				}
			}

			IEnumerator<KeyValuePair<long, object>> etor2 = GetEnumerator();
			while(etor2.MoveNext())
			{
				Row tbl = (Row)etor2.Current.Value;
				// Active and the section start and end times are set on the row before
				// TableMapping, so they are already in place when the row is mapped into its
				// table.
				tbl.Active = tbl.IsActive;
				tbl.GetDateTimes(out tbl.SectionStartTime, out tbl.SectionEndTime);	
				// Each known Type maps into one table and records the server time as that table's
				// last update. Unknown types are skipped without error.
				switch(tbl.Type)
				{
					case "lobbybanner":
						TableMapping(DB_LobbyBanner.I, tbl);
						DB_LobbyBanner.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "gatchabanner":
						TableMapping(DB_GachaBanner.I, tbl);
						DB_GachaBanner.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "friendbanner":
						TableMapping(DB_FriendBanner.I, tbl);
						DB_FriendBanner.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "EventDungeon":
						TableMapping(DB_EventDungeon.I, tbl);
						DB_EventDungeon.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "ArenaDungeon":
						TableMapping(DB_ArenaDungeon.I, tbl);
						DB_ArenaDungeon.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "DayDungeon":
						TableMapping(DB_WeekDailyDungeon.I, tbl);
						DB_WeekDailyDungeon.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "GuerillaDungeon":
						TableMapping(DB_GuerillaDungeon.I, tbl);
						DB_GuerillaDungeon.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "dairydata":
						TableMapping(DB_DailyAchievement.I, tbl);
						DB_DailyAchievement.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "seasondata":
						TableMapping(DB_SeasonAchievement.I, tbl);
						DB_SeasonAchievement.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "dairybuff":
						TableMapping(DB_WeekDailyBuff.I, tbl);
						DB_WeekDailyBuff.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "event":
						TableMapping(DB_EnchantBuff.I, tbl);
						DB_EnchantBuff.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "login":
						TableMapping(DB_LoginReward.I, tbl);
						DB_LoginReward.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "friendhelper":
						TableMapping(DB_HelperReward.I, tbl);
						DB_HelperReward.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "raid":
						TableMapping(DB_RaidInfo.I, tbl);
						DB_RaidInfo.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "balance":
						TableMapping(DB_Balance.I, tbl);
						DB_Balance.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "season":
						TableMapping(DB_Season.I, tbl);
						DB_Season.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "SeasonImage":
						TableMapping(DB_SeasonImage.I, tbl);
						DB_SeasonImage.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "cardmultiple":
						TableMapping(DB_CardMultiple.I, tbl);
						DB_CardMultiple.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "luckyevent":
						TableMapping(DB_Lucky.I, tbl);
						DB_Lucky.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "hottime":
						TableMapping(DB_HotTime.I, tbl);

						// For a hottime row with ResultType 2 and IsResult true, a further
						// RM.SetEvent request is sent right after mapping, with the row's Idx and
						// flag 0x01.
						if(tbl.ResultType == 2 && tbl.IsResult == true)
						{
							RM.SetEvent(tbl.Idx, 0x01).RequestSuccess(null, true, 0.0f);
						}

						DB_HotTime.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					// Notification rows are split by Name into four tables, but all of them stamp
					// DB_Notice's LastUpdateTime. An unrecognised Name maps nothing.
					case "noti":
						switch (tbl.Name)
						{
							case "popup":
								TableMapping(DB_PopupNotification.I, tbl);
								DB_Notice.I.LastUpdateTime = DB_Result.I.ServerTime;
								break;
							case "top":
								TableMapping(DB_TopNotification.I, tbl);
								DB_Notice.I.LastUpdateTime = DB_Result.I.ServerTime;
								break;
							case "bottom":
								TableMapping(DB_BottomNotification.I, tbl);
								DB_Notice.I.LastUpdateTime = DB_Result.I.ServerTime;
								break;
							case "web":
								TableMapping(DB_WebNotification.I, tbl);
								DB_Notice.I.LastUpdateTime = DB_Result.I.ServerTime;
								break;
							default:
								break;
						}
						break;
					case "outpostreward":
						// Name is parsed as a long and passed as the extra mapping argument. A
						// non-numeric Name makes long.Parse throw a FormatException, and the
						// remaining rows are not processed.
						TableMapping(DB_OutpostMyBuff.I, tbl, null, long.Parse(tbl.Name));
						DB_OutpostMyBuff.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "outpost":
						TableMapping(DB_OutpostBuffInfo.I, tbl, null, long.Parse(tbl.Name));
						DB_OutpostBuffInfo.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					// Recharge rows are routed by Name; an unrecognised Name maps nothing.
					case "recharge":
						switch (tbl.Name)
						{
							case "ki":
								TableMapping(DB_ChargeKi.I, tbl);
								DB_ChargeKi.I.LastUpdateTime = DB_Result.I.ServerTime;
								break;
							case "soulstone":
								TableMapping(DB_ChargeSoul.I, tbl);
								DB_ChargeSoul.I.LastUpdateTime = DB_Result.I.ServerTime;
								break;
							case "ap":
								TableMapping(DB_ChargeAp.I, tbl);
								DB_ChargeAp.I.LastUpdateTime = DB_Result.I.ServerTime;
								break;
							default:
								break;
						}
						break;
					case "register":
						TableMapping(DB_Register.I, tbl);
						DB_Register.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					// newmember and backmember rows both go into DB_UserReward.
					case "newmember":
						TableMapping(DB_UserReward.I, tbl);
						DB_UserReward.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "backmember":
						TableMapping(DB_UserReward.I, tbl);
						DB_UserReward.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					case "OutpostDungeon":
						TableMapping(DB_OutpostDungeon.I, tbl);
						DB_OutpostDungeon.I.LastUpdateTime = DB_Result.I.ServerTime;
						break;
					default:
						break;
				}
				// This second switch runs after mapping because it indexes the tables by the row's
				// Idx, which needs the entry TableMapping has just written. Image downloading
				// starts once for every SeasonImage row.
				switch (tbl.Type)
				{
					case "dairydata":
						DB_DailyAchievement.I[tbl.Idx].SetAchievementInfoTable(DB_DailyAchievement.I);
						break;
					case "seasondata":
						DB_SeasonAchievement.I[tbl.Idx].SetAchievementInfoTable(DB_SeasonAchievement.I);
						break;
					case "SeasonImage":
						DB_SeasonImage.I.ImageDownloading();
						break;
					default:
						break;
				}
			}
			
			return true;
		}
	}
}
