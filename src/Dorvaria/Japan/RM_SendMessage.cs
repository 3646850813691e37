/*
 * Sends a plain text user message to one member. SetParams fixes Type to "user" and Name to "text"
 * and takes only the recipient and the content. A successful reply changes no local table.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Mosframe;


namespace Dorvaria.Japan
{
	[xUnityObjectTableRowAttribute( typeof( RM_Base.Row ) )]
	public class RM_SendMessage : RM_Base
	{
		public static RM_SendMessage I;


		protected override void Awake()
		{
			base.Awake();
			if( I == null ) I = this;
		}

		public RM_SendMessage CreateInstance()
		{
			RM_SendMessage rm = (RM_SendMessage)CreateBaseInstance( null );

			xRemoteMethod.OutObjectInfo ooi;
			ooi                = new xRemoteMethod.OutObjectInfo();
			ooi.Object         = rm.gameObject;
			ooi.Component      = rm.GetType().Name;
			ooi.Name           = String.Empty;
			ooi.KeyName        = string.Empty;
			ooi.SubName        = String.Empty;
			ooi.ClearList      = false;

			// Only a single-object descriptor is registered here; unlike the other message
			// requests, no item descriptor is added.
			rm.Method.OutObjects.Add( ooi );

			return rm;
		}


		#region SetParam Methods.


		public RM_SendMessage SetParams( object ToMID, object Content )
		{
			Method.SetInParam( "ToMID", ToMID, true );
			Method.SetInParam( "Type", "user", true );
			Method.SetInParam( "Name", "text", true );
			Method.SetInParam( "Content", Content, true );

			return this;
		}


		#endregion SetParam Methods.


		#region DB Mapping.

		protected override bool OnResponseProcess( xRemoteMethod Method )
		{
			if( base.OnResponseProcess( Method ))
			{
				return true;
			}

			switch( Method.ResultCode )
			{
			case xErrorCode.Succeed :
				break;

			case xErrorCode.AuthenticationFail :
			case xErrorCode.InitializeFail :
			case xErrorCode.InvalidRequest :
			// NotFriend is among the codes that return true, the same value as success, while any
			// unlisted code returns false.
			case xErrorCode.NotFriend :
			case xErrorCode.DB_Error_Nodata :
				return true;

			default :
				return false;
			}

			return true;
		}

		#endregion
	}
}
