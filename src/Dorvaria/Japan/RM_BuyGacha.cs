/*
 * Sends a gacha purchase request and applies its result to local tables. A caller builds a request
 * object with CreateInstance and fills it with SetParams. OnResponseProcess then runs on the
 * reply. On success it updates the purchased gacha row in DB_Gacha, keyed by the returned IDX, and
 * maps every returned row onto the current account. BoxID is kept on the object as well as sent.
 */
using System;
using System.Collections.Generic;
using LitJson;

using UnityEngine;
using UnityEngine.UI;

using Mosframe;


namespace Dorvaria.Japan
{
	[xUnityObjectTableRowAttribute( typeof( Row ) )]
	public class RM_BuyGacha : RM_Data
	{
		#region Custom Code


		public class CATEGORY
		{
			public const int IDX = 1;
			public const int TYPE_NAME = 2;
		}

		#endregion

		public static RM_BuyGacha I;

		// Response Out-Parameters
		public xXorLong IDX = 0;
		public xXorLong FeverTime = 0;
		public string BoxID = String.Empty;

		protected override void Awake()
		{
			base.Awake();
			// Only the first instance to wake becomes the shared I; later instances leave it
			// unchanged.
			if( I == null ) I = this;
		}

		public RM_BuyGacha CreateInstance()
		{
			RM_BuyGacha rm = (RM_BuyGacha)CreateBaseInstance( null );

			xRemoteMethod.OutObjectInfo ooi;
			ooi                = new xRemoteMethod.OutObjectInfo();
			ooi.Object         = rm.gameObject;
			ooi.Component      = rm.GetType().Name;
			ooi.Name           = String.Empty;
			ooi.KeyName        = string.Empty;
			ooi.SubName        = String.Empty;
			ooi.ClearList      = false;

			rm.Method.OutObjects.Add( ooi );

			xRemoteMethod.OutObjectInfo oooi;
			oooi               = new xRemoteMethod.OutObjectInfo();
			oooi.Object        = rm.gameObject;
			oooi.Component     = rm.GetType().Name;
			oooi.Name          = String.Empty;
			oooi.AutoKey       = true;
			oooi.SubName       = String.Empty;
			oooi.ClearList     = true;
			rm.Method.OutObjectItems.Add( oooi );

			return rm;
		}


		public RM_BuyGacha SetParams(object Category, object Type, object Name, object Idx, string BoxID )
		{
			Method.SetInParam( "Category", Category, true );
			Method.SetInParam( "Type", Type, true );
			Method.SetInParam( "Name", Name, true );
			Method.SetInParam( "Idx", Idx, true );
			Method.SetInParam( "BoxID", BoxID, true );
			this.BoxID = BoxID;
			return this;
		}

		protected override bool OnResponseProcess( xRemoteMethod Method )
		{
			// When the base handler reports the reply as handled, none of the code below runs.
			if( base.OnResponseProcess( Method ))
			{
				return true;
			}

			switch( Method.ResultCode )
			{
			case xErrorCode.Succeed :
			{
				// A FeverTime of exactly 1 leaves the DB_Gacha row untouched. Any other value,
				// including 0, is copied to the row at IDX and raises its LimitBuy by one, so two
				// successful buys with FeverTime 0 raise LimitBuy by 2.
				if( FeverTime != 1 )
				{
					DB_Gacha.Row oGacha;
					oGacha            = DB_Gacha.I[ IDX ];
					oGacha.FeverTime = FeverTime;
					oGacha.LimitBuy++;
				}



				foreach( KeyValuePair<long,object> oRow in this ){
					var row = (Row)oRow.Value;
					DataMapping( DB_Account.I.MID, row );
				}
			}
				break;

			case xErrorCode.AuthenticationFail :
			case xErrorCode.DB_Error_Nodata :
			case xErrorCode.InitializeFail :
			case xErrorCode.InvalidRequest :
			case xErrorCode.Not_GoldGachaFever :
			case xErrorCode.NotEnoughDiaForJoin:
			case xErrorCode.Event_BuyCountExceeds:
			case xErrorCode.NotEnoughGold:
			case xErrorCode.NotMinCashBuyCountEvent:
				// These failure codes return true, the same value as success, but skip every table
				// update; any unlisted code falls to the default and returns false.
				return true;

			default :
				return false;
			}

			return true;
		}

		[System.Serializable]
		public class Row : RM_Data.Row
		{
		}
	}
}
