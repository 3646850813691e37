/*
 * Requests the gacha list from the server and writes the reply straight into DB_Gacha, keyed by
 * Idx. CreateInstance records the table's previous update time and the current server time.
 * SetParams sends that previous time only when it holds a real date. A successful reply then
 * stamps the table with the recorded server time, so the next request carries this request's time.
 */
using System;


using UnityEngine;
using UnityEngine.UI;

using Mosframe;


namespace Dorvaria.Japan
{
	[xUnityObjectTableRowAttribute( typeof( Row ) )]
	public class RM_GetGacha : RM_Base
	{
		public static RM_GetGacha I;

		private DateTime requestServerTime;


		protected override void Awake()
		{
			base.Awake();
			if( I == null ) I = this;
		}

		public RM_GetGacha CreateInstance()
		{
			RM_GetGacha rm = (RM_GetGacha)CreateBaseInstance( null );

			// The previous update time is kept for this request, and the table's time is advanced
			// to the server time of the request once the response succeeds.
			rm.LastUpdateTime  = DB_Gacha.I.LastUpdateTime;
			rm.requestServerTime = DB_Result.I.ServerTime;

			// 한 번의 요청으로 복수의 리스트를 서버에게 요청 한다.
			xRemoteMethod.OutObjectInfo ooi;
			ooi                = new xRemoteMethod.OutObjectInfo();
			// The reply's item list is routed to DB_Gacha's own component rather than to this
			// request object, with Idx as the key.
			ooi.Object         = DB_Gacha.I.gameObject;
			ooi.Component      = DB_Gacha.I.GetType().Name;
			ooi.Name           = String.Empty;
			ooi.KeyName        = "Idx";
			ooi.SubName        = String.Empty;
			ooi.ClearList      = false;

			rm.Method.OutObjectItems.Add( ooi );

			return rm;
		}


		#region SetParam Methods.

		public class CATEGORY
		{
			public const int ALL = 0;
			public const int TYPE = 1;
			public const int TYPE_NAME = 2;
		}

		public RM_GetGacha SetParams( object Category, object Type, object Name )
		{
			string lastupdate = xTime.TimeToStringM( LastUpdateTime );

			// A default DateTime has year 1 and fails this check, so a table that has never been
			// updated sends no Latesttime at all; the formatted string is built either way.
			if( LastUpdateTime.Year > 2000 )
			{
				Method.SetInParam( "Latesttime", lastupdate,true );
			}

			Method.SetInItem( InItemIndex, "Category", Category );
			
			return (RM_GetGacha)SetInItems(Type, Name, 0);
		}

		#endregion SetParam Methods.


		#region DB Mapping.

		[System.Serializable]
		public class Row : DB_Gacha.Row
		{
			public Row ()
			{
			}
		}

		protected override bool OnResponseProcess( xRemoteMethod Method )
		{
			if( base.OnResponseProcess( Method ))
			{
				return true;
			}

			switch( Method.ResultCode )
			{
			case xErrorCode.Succeed :
				DB_Gacha.I.LastUpdateTime = requestServerTime;
				break;

			case xErrorCode.AuthenticationFail :
			case xErrorCode.InitializeFail :
			case xErrorCode.InvalidRequest :
			case xErrorCode.ListCount_Over :
				return true;

			default :
				return false;
			}

			return true;
		}

		#endregion
	}
}
