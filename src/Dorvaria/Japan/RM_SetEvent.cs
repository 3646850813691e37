/*
 * Reports an event action to the server and applies the data it returns to the account.
 * CreateInstance registers two outputs on this component: a named output "Idx" and an auto-keyed
 * item list that GetEnumerator later yields as Row. SetParams sends everything as method-level
 * parameters. On success OnResponseProcess logs when the base Count is positive, then maps every
 * returned row under the current account MID.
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
	[xUnityObjectTableRow(typeof(RM_SetEvent.Row))]
	public class RM_SetEvent : RM_Data
	{
		// ==============================================================
		// Declaration
		// ==============================================================
		public static RM_SetEvent I = null;
		/// <summary>
		/// Matches the "Idx" output registered in CreateInstance. SetParams never assigns it, and
		/// it is the value the success log prints.
		/// </summary>
		public long Idx = 0;

		// ==============================================================
		// Class Declaration
		// ==============================================================
		public class CATEGORY
		{
			public const int IDX = 1;
			public const int TYPE_NAME = 2;
		}

		[Serializable]
		public class Row : RM_Data.Row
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
		public RM_SetEvent CreateInstance()
		{		
			RM_SetEvent retval = (RM_SetEvent)CreateBaseInstance();
			
			xRemoteMethod.OutObjectInfo item = new xRemoteMethod.OutObjectInfo();
			item.Object = retval.gameObject;
			item.Component = retval.GetType().Name;
			item.Name = "Idx";
			item.KeyName = string.Empty;
			item.SubName = string.Empty;
			item.ClearList = false;
			// This entry goes to OutObjects with an explicit Name and an empty KeyName, unlike the
			// auto-keyed OutObjectItems entry below.
			retval.Method.OutObjects.Add(item);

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
		public RM_SetEvent SetParams(int Category, long Idx, string Type, string Name, int AddCount, bool AcceptReward = true)
		{
			// Unlike the item-based requests, this one never touches InItemIndex; every value is a
			// method-level parameter.
			Method.SetInParam("Category", Category);
			Method.SetInParam("Idx", Idx);
			Method.SetInParam("Type", Type);
			Method.SetInParam("Name", Name);
			Method.SetInParam("Count", AddCount);
			// NoReward is the inverse of AcceptReward: true sends 0 and false sends 1.
			Method.SetInParam("NoReward", AcceptReward ? 0 : 1);

			return this;
		}

		// ==============================================================
		// Route Method
		// ==============================================================
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method) == true)
				return true;

			// The listed error codes return true without mapping any data; codes not listed return
			// false.
			switch (Method.ResultCode)
			{
				case RESULT_SUCCESS: break;

				case 10201:
				case ERROR_NO_SEARCH_DATA:
				case ERROR_DB_EXCEPTION:
				case ERROR_SERVER_MAINTENANCE:
				case 10215:
				case 10222:
				case ERROR_DELETED_USER:
					return true;

				default:
					return false;
			}

			// Count comes from the base class. The log prints the Idx field, not the Idx argument
			// passed to SetParams.
			if(base.Count > 0)
			{
				xDebug.Log((xUnityTag.FontColor("이벤트 보상을 받음 : EventIdx=" + Idx, "#ffffffff")));
			}

			IEnumerator<KeyValuePair<long, object>> etor = GetEnumerator();
			while(etor.MoveNext())
			{
				Row tbl = (Row)etor.Current.Value;
				// Every row is mapped under the MID that DB_Account holds when the response is
				// processed.
				DataMapping(DB_Account.I.MID, tbl);
			}
			
			
			return true;
		}
		
	}
}
