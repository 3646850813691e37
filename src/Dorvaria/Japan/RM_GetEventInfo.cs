/*
 * Fetches reward details for events and attaches them to events already cached in DB_Event, so
 * those events must be loaded first. SetParams fills one input item per call. On success
 * OnResponseProcess looks up each row's event by EventIdx and appends a copy of the row to that
 * event's RewardInfos.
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
	[xUnityObjectTableRow(typeof(RM_GetEventInfo.Row))]
	public class RM_GetEventInfo : RM_Base
	{
		// ==============================================================
		// Declaration
		// ==============================================================
		public static RM_GetEventInfo I = null;

		// ==============================================================
		// Class Declaration
		// ==============================================================
		public class CATEGORY
		{
			public const int IDX = 1;
			public const int TYPE_NAME  = 2;
		}

		[Serializable]
		public class Row : DB_Event.Row.EventRewardInfo
		{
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
		public RM_GetEventInfo CreateInstance()
		{		
			RM_GetEventInfo retval = (RM_GetEventInfo)CreateBaseInstance();
			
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
		public RM_GetEventInfo SetParams(object Category, object Idx, object Type = null, object Name = null)
		{
			// Each call writes one item at InItemIndex and advances the index, so several events
			// can be queried in one request.
			Method.SetInItem(InItemIndex, "Category", Category);
			Method.SetInItem(InItemIndex, "Idx", Idx);
			Method.SetInItem(InItemIndex, "Type", Type);
			Method.SetInItem(InItemIndex, "Name", Name);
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

			// The listed error codes return true without touching any event; codes not listed
			// return false.
			switch (Method.ResultCode)
			{
				case RESULT_SUCCESS: break;

				case ERROR_NO_SEARCH_DATA:
				case ERROR_DB_EXCEPTION:
				case ERROR_SERVER_MAINTENANCE:
				case ERROR_DELETED_USER:
					return true;

				default:
					return false;
			}

			// i counts attached rows across the whole response, not per event. Rows for events 5,
			// 5 and 7 get 0, 1 and 2; if event 5 is missing, the row for 7 gets 0.
			int i = 0;
			IEnumerator<KeyValuePair<long, object>> etor = GetEnumerator();
			while(etor.MoveNext())
			{
				Row targettbl = (Row)etor.Current.Value;
				DB_Event.Row tbl = DB_Event.GetRow(targettbl.EventIdx);
				if(tbl == null)
				{
					// A missing event is logged, and its row is dropped without advancing i.
					Error("(" + targettbl.EventIdx + ") 이벤트를 찾을 수 없다.");
				}
				else
				{
					// The row is copied into a fresh EventRewardInfo, so the event holds a plain
					// reward object rather than the response row. It is appended to the rewards
					// the event already holds.
					DB_Event.Row.EventRewardInfo newtbl = new DB_Event.Row.EventRewardInfo();
					xObject.Mapping(targettbl, newtbl);
					tbl.RewardInfos.Add(newtbl);
					newtbl.SetRewardInfoTable(i);
					i++;
				}
			}
			
			
			return true;
		}
	}
}
