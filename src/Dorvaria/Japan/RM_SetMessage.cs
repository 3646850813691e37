/*
 * Applies read, delete or accept actions to stored messages in one batched request. Each SetParams
 * call adds one item with a Category and a message Idx. The reply carries one row per item with
 * its own SubError, and OnResponseProcess updates or removes the matching DB_Message row for each.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Mosframe;


namespace Dorvaria.Japan
{
	[xUnityObjectTableRowAttribute( typeof( Row ) )]
	public class RM_SetMessage : RM_Data
	{
		public static RM_SetMessage I;

		protected override void Awake()
		{
			base.Awake();
			if( I == null ) I = this;
		}

		public RM_SetMessage CreateInstance()
		{
			RM_SetMessage rm = (RM_SetMessage)CreateBaseInstance( null );

			xRemoteMethod.OutObjectInfo ooi;
			ooi                = new xRemoteMethod.OutObjectInfo();
			ooi.Object         = rm.gameObject;
			ooi.Component      = rm.GetType().Name;
			ooi.Name           = String.Empty;
			ooi.KeyName        = "Idx";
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

		public class CATEGORY
		{
			public const int READ = 1;
			public const int DEL = 2;
			public const int ACCEPT = 3;
		}

		/// <summary>
		/// MsgIdx and Category tell which message and which action each reply row answers.
		/// </summary>
		[System.Serializable]
		public class Row : RM_Data.Row
		{
			public long MsgIdx;
			public int Category;
		}

		public RM_SetMessage SetParams( object Category, object Idx )
		{
			// Both values share the current item index, so they form one item; advancing the index
			// afterwards makes the next call start a new item.
			Method.SetInItem( InItemIndex, "Category", Category );
			Method.SetInItem( InItemIndex, "Idx", Idx );
			
			InItemIndex++;

			return this;
		}

		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			if (base.OnResponseProcess(Method))
			{
				return true;
			}

			switch (Method.ResultCode)
			{
				case xErrorCode.Succeed:
					{
						List<long> accepted = new List<long>();
						foreach (KeyValuePair<long, object> KVP in this)
						{
							Row item = (Row)KVP.Value;

							// Each item is judged by its own SubError, so one reply can mix
							// successes and failures; SubErrors not listed below are ignored.
							switch (item.SubError)
							{
								case 10215:
								{
									DB_Message.RemoveRow(item.MsgIdx);
								}
								break;

								case xErrorCode.Succeed:
								{
									DB_Message.Row message = DB_Message.GetRow(item.MsgIdx);

									// This break leaves the SubError switch, so the loop moves on
									// to the next item.
									if (message == null)
									{
										this.Error("메시지를 못찾음 ( Category=" + item.Category + ",Idx=" + item.MsgIdx + ")");
										break;
									}

									// A successful item whose Category is none of the three
									// constants changes nothing.
									switch (item.Category)
									{
									case CATEGORY.READ:
										message.Read = DB_Message.READ.READ;
										break;
									case CATEGORY.DEL:
										DB_Message.RemoveRow(item.MsgIdx);
										break;
									case CATEGORY.ACCEPT:
										// Accepting maps the returned reward data onto the current
										// account. The server no longer holds the message, so its
										// row goes once every row of the reply is mapped.
										DataMapping( DB_Account.I.MID, item );
										accepted.Add( item.MsgIdx );
										break;
									}
								}
								break;

								case 10201:
								case 10211:
								case 10212:
								case 10213:
								case 20001:
									{
										// These sub-errors are only logged, and the local message
										// row is kept.
										this.Log("Error : " + item.SubError);
									}
									break;
							}
						}
						accepted.ForEach( DB_Message.RemoveRow );
					}
					break;

				case xErrorCode.AuthenticationFail:
				case xErrorCode.DB_Error_Nodata:
				case xErrorCode.InitializeFail:
				case xErrorCode.InvalidRequest:
					return true;

				default:
					return false;
			}
			return true;
		}

	}
}
