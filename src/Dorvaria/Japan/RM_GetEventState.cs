/*
 * Fetches the current state of cached events and copies it onto the matching DB_Event rows.
 * SetParams fills one input item per call and advances InItemIndex. On success OnResponseProcess
 * finds each returned row's event by Idx and maps the row's fields onto it. For dairydata and
 * seasondata events it then asks AchievementManager to update.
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
	[xUnityObjectTableRow(typeof(RM_GetEventState.Row))]
	public class RM_GetEventState : RM_Base
	{
		// ==============================================================
		// Declaration
		// ==============================================================
		public static RM_GetEventState I = null;

		[Serializable]
		public class Row : DB_Base.Row
		{
			/// <summary>
			/// These extra state fields are carried by the response row and mapped onto the cached
			/// event row in OnResponseProcess.
			/// </summary>
			public int Reward;
			public int State;
			public int IsResult;
		}

		
		// ==============================================================
		// Class Declaration
		// ==============================================================
		public class CATEGORY
		{
			public const int IDX = 1;
			public const int TYPE_NAME  = 2;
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
		public RM_GetEventState CreateInstance()
		{		
			RM_GetEventState retval = (RM_GetEventState)CreateBaseInstance();
			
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
		public RM_GetEventState SetParams(object Category, object Idx, object Type = null, object Name = null)
		{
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

			// Only success reads rows; the listed error codes return true and codes not listed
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

			IEnumerator<KeyValuePair<long, object>> etor = GetEnumerator();
			while(etor.MoveNext())
			{
				Row targettbl = (Row)etor.Current.Value;
				DB_Event.Row tbl = DB_Event.GetRow(targettbl.Idx);
				// An unknown event index only raises a warning here; that row is skipped and the
				// other rows are still processed.
				if(tbl == null)
				{
					Warning ("(" + targettbl.Idx + ") 이벤트를 찾을 수 없다.");
				}
				else
				{
					// Mapping writes into the cached row itself, so the Type checked below is read
					// after the copy.
					xObject.Mapping(targettbl, tbl);
					switch (tbl.Type)
					{
						case "dairydata":
						case "seasondata":
							// The key is the event Idx offset by 100000000, computed as a long:
							// Idx 42 gives 100000042.
							AchievementManager.I.UpdateData(100000000L + tbl.Idx);
							break;
					}
				}
			}
			
			
			return true;
		}
		
	}
}
