/*
 * Sends a friend request to the server and reports per-row failures. CreateInstance makes a base
 * instance and registers its game object and component as an auto-keyed output-item target, and
 * GetEnumerator later yields the response rows as Row. SetParams fills the current input item and
 * advances InItemIndex, so it can be called once per request item. OnResponseProcess lets the base
 * class handle the response first and returns true for the listed result codes. On success it
 * shows an error message for each row whose SubError is in the listed set.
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
	[xUnityObjectTableRow(typeof(RM_AskFriend.Row))]
	public class RM_AskFriend : RM_Base
	{
		// ==============================================================
		// Declaration
		// ==============================================================
		public static RM_AskFriend I = null;

		// ==============================================================
		// Class Declaration
		// ==============================================================
		public class CATEGORY
		{
			public const int MID  = 1;
			public const int NAME = 2;
			public const int ACCOUNTID = 3;
		}

		[Serializable]
		public class Row : RM_Base.Row
		{
			/// <summary>
			/// Per-row result code from the server. OnResponseProcess shows a message only for
			/// 10212 to 10215 and 10201, so 0 or any other value shows nothing.
			/// </summary>
			public int SubError = 0;
			public long MID = 0;
		}

		// ==============================================================
		// Base Method
		// ==============================================================
		protected override void Awake()
		{
			base.Awake();
			// Only the first instance to wake is kept in I; later instances leave it unchanged.
			if (I == null)
			{
				I = this;
			}
		}
		
		// ==============================================================
		// Create Method
		// ==============================================================
		public RM_AskFriend CreateInstance()
		{		
			RM_AskFriend retval = (RM_AskFriend)CreateBaseInstance();
			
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
		public RM_AskFriend SetParams(long MID, string Nickname, string Message)
		{
			// MID takes precedence over Nickname: SetParams(5, "Ann", null) sends Category MID
			// with MID 5 and ignores the name. With MID 0 and an empty nickname no Category is set
			// at all, and the item gets only Content, if any.
			if (MID > 0)
			{
				Method.SetInItem(InItemIndex, "Category", CATEGORY.MID);
				Method.SetInItem(InItemIndex, "MID", MID);
			}
			else if (!string.IsNullOrEmpty(Nickname))
			{
				Method.SetInItem(InItemIndex, "Category", CATEGORY.NAME);
				Method.SetInItem(InItemIndex, "Name", Nickname);
			}

			if (!string.IsNullOrEmpty(Message))
			{
				Method.SetInItem(InItemIndex, "Content", Message);
			}

			// The index advances after every call, even one that set nothing, so the next call
			// writes a fresh item instead of overwriting this one.
			InItemIndex++;

			return this;
		}

		// ==============================================================
		// Route Method
		// ==============================================================
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			// If the base class already handled the response, nothing more is done here.
			if (base.OnResponseProcess(Method) == true)
				return true;

			switch (Method.ResultCode)
			{
				case 10212:
				case 10213:
				case 10214:
				case 10215:
				case ERROR_NO_SEARCH_DATA:
				case ERROR_DB_EXCEPTION:
				case ERROR_SERVER_MAINTENANCE:
				case 10201:
					return true;

				// Only success falls through to the row loop. The listed error codes return true
				// without reading any rows, and codes not listed return false.
				case RESULT_SUCCESS: break;
				default:
					return false;
			}

			string strMsg = string.Empty;

			IEnumerator<KeyValuePair<long, object>> etor = GetEnumerator();
			while(etor.MoveNext())
			{
				Row targettbl = (Row)etor.Current.Value;

				switch (targettbl.SubError)
				{
					case 10212:
					case 10213:
					case 10214:
					case 10215:
					case 10201:
						OpenErrorMessage(targettbl.SubError);
						break;
				}
			}

			return true;
		}
	}
}
