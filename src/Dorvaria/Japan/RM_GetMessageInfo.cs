/*
 * Loads the item details of one or more messages already held in DB_Message. Each SetParams call
 * adds one message Idx as a new request item, so several messages can go out in one request. On
 * success, every referenced message has its ItemInfos list replaced by the rows returned for it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Mosframe;


namespace Dorvaria.Japan
{
	[xUnityObjectTableRowAttribute( typeof( Row ) )]
	public class RM_GetMessageInfo : RM_Base
	{
		public static RM_GetMessageInfo I;

		protected override void Awake()
		{
			base.Awake();
			if( I == null ) I = this;
		}

		public RM_GetMessageInfo CreateInstance()
		{
			RM_GetMessageInfo rm = (RM_GetMessageInfo)CreateBaseInstance( null );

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
			oooi.ClearList     = false;
			rm.Method.OutObjectItems.Add( oooi );

			return rm;
		}

		public RM_GetMessageInfo SetParams( object Idx )
		{
			// Writing at InItemIndex and then advancing it keeps each Idx in its own item slot.
			Method.SetInItem( InItemIndex, "Idx", Idx );
			InItemIndex++;

			return this;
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
			{
				// 기존 아이템들 지우고 다시 저장
				foreach( KeyValuePair<long,object> KVP in this )
				{
					Row row			= (Row)KVP.Value;
					DB_Message.Row o = DB_Message.GetRow( row.Idx );
					if( o == null ){
						Error( "(" + row.Idx + ") 메시지를 찾을 수 없다." );
						continue;
					}

					o.ItemInfos.Clear();
				}

				foreach( KeyValuePair<long, object> KVP in this )
				{
					Row row	= (Row)KVP.Value;
					DB_Message.Row o = DB_Message.GetRow( row.Idx );
					if( o == null ) continue;

					// Only the four listed types receive items; a message of any other type keeps
					// the empty list left by the first pass.
					switch( o.Type )
					{
					case DB_Message.TYPE.NOTICE :
						{
							DB_Message.Row.ItemInfo mi = new DB_Message.Row.ItemInfo();
							xObject.Mapping( row, mi );
							o.ItemInfos.Add( mi );
						}
						break;
					case DB_Message.TYPE.REWARD :
						{
							DB_Message.Row.ItemInfo mi = new DB_Message.Row.ItemInfo();
							xObject.Mapping( row, mi );
							o.ItemInfos.Add( mi );
						}
						break;
					case DB_Message.TYPE.USER :
						{
							DB_Message.Row.ItemInfo mi = new DB_Message.Row.ItemInfo();
							xObject.Mapping( row, mi );
							o.ItemInfos.Add( mi );
						}
						break;
					case DB_Message.TYPE.FRIEND :
						{
							DB_Message.Row.ItemInfo mi = new DB_Message.Row.ItemInfo();
							xObject.Mapping( row, mi );
							o.ItemInfos.Add( mi );
						}
						break;
					}
				}
			}
				break;

			case xErrorCode.AuthenticationFail :
			case 10202 :
			case xErrorCode.InitializeFail :
			case xErrorCode.InvalidRequest :
				return true;

			default :
				return false;
			}

			return true;
		}

		/// <summary>
		/// Row derives from ItemInfo, so xObject.Mapping can copy a reply row onto a fresh
		/// ItemInfo.
		/// </summary>
		[System.Serializable]
		public class Row : DB_Message.Row.ItemInfo
		{
		}
	}
}
