/*
 * Redeems a coupon code and applies the returned data to the account. CreateInstance registers an
 * auto-keyed output-item list on this component, and SetParams sends the code as a single
 * method-level parameter. OnResponseProcess lets the base class handle the response first and
 * returns true for the listed error codes without touching data. On success it maps every returned
 * row under the current account MID.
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
	[xUnityObjectTableRow(typeof(RM_UseCoupon.Row))]
	public class RM_UseCoupon : RM_Data
	{
		// ==============================================================
		// Declaration
		// ==============================================================
		public static RM_UseCoupon I = null;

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
		public RM_UseCoupon CreateInstance()
		{		
			RM_UseCoupon retval = (RM_UseCoupon)CreateBaseInstance();
			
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
		public RM_UseCoupon SetParams(object Code)
		{
			// Code is typed as object and sent as given; nothing here checks it for null or empty.
			Method.SetInParam("Code", Code);

			return this;
		}

		// ==============================================================
		// Route Method
		// ==============================================================
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method) == true)
				return true;

			// The listed codes all return true and apply nothing. Only success reaches the mapping
			// loop, and codes not listed return false.
			switch (Method.ResultCode)
			{
				case 10212:
				case 10213:
				case 10214:
				case 10215:

				case 10201:
				case 10202:
				case ERROR_NO_SEARCH_DATA:
				case ERROR_DB_EXCEPTION:
				case ERROR_SERVER_MAINTENANCE:
				case 10222:

				case 20021:
					return true;

				case RESULT_SUCCESS: break;
				default:
					return false;
			}

			IEnumerator<KeyValuePair<long, object>> etor = GetEnumerator();
			while(etor.MoveNext())
			{
				Row tbl = (Row)etor.Current.Value;
				// DB_Account.I.MID is read when the response is processed, so rows go to whichever
				// account is current at that moment.
				DataMapping(DB_Account.I.MID, tbl);
			}
			
			
			return true;
		}
	}
}
