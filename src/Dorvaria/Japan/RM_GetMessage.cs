/*
 * Fetches a page of messages and sorts each returned row by its Type into the matching local
 * table: notices, reward mail, user mail or friend messages. SetParams records the page size and
 * builds the request, optionally asking only for messages after the newest one held locally. On
 * success OnResponseProcess maps the rows and issues side requests tied to particular row names.
 * It then sends at most one follow-up count or raid-list request per kind of row seen. The count
 * requests hand back an RM_GetMessage whose MsgCount is read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Mosframe;


namespace Dorvaria.Japan
{
	[xUnityObjectTableRowAttribute( typeof( Row ) )]
	public class RM_GetMessage : RM_Base
	{
		#region Custom Code

		public const int GET_LIMIT = 50;
		public const int GET_MIN = 50;
		public const int RECV_LIMIT = 50;
		public const int RECV_MIN = 50;

		public const int FRI_LIMIT = 30;

		public class CATEGORY
		{
			public const int MSG = 1;
		}

		public class MODE
		{
			public const int ALL = 0;
			public const int UNREAD = 1;
		}
		
		#endregion

		public static RM_GetMessage I;

		/// <summary>
		/// Page size from the last SetParams call; a value of 0 makes a successful reply return
		/// before any row is processed.
		/// </summary>
		public int Limit = 0;
		public int Category = 0;

		// Response Out-Parameters

		[xFieldName("Count")]
		public xXorInt MsgCount = 0;

		protected override void Awake()
		{
			base.Awake();
			if( I == null ) I = this;
		}

		public RM_GetMessage CreateInstance()
		{
			RM_GetMessage rm = (RM_GetMessage)CreateBaseInstance( null );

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

		public RM_GetMessage SetParams( string type, int pageIndex, int PageSize, int mode = 0, bool useLastTime = true )
		{
			Limit = PageSize;
			
			Method.SetInParam( "Category", CATEGORY.MSG, true );
			if( type != null ) Method.SetInParam( "Type", type, true );
			Method.SetInParam( "Position", pageIndex, true );
			Method.SetInParam( "Read", mode, true );
			Method.SetInParam( "Limit", Limit, true );

			if( useLastTime )
			{
				DateTime after = DateTime.MinValue;

				DateTime lastTime = DB_Message.GetLastUpdateTime();
                // Without a stored last time, AfterTime is sent as DateTime.MinValue. Otherwise it
                // is shifted by DB_Result.I.DiffTime, so a last time of 12:00:00 with a DiffTime
                // of +3 seconds sends 12:00:03.
                if (lastTime != DateTime.MinValue)
                {
                    after = lastTime + DB_Result.I.DiffTime;
                }

				Method.SetInParam( "AfterTime", xTime.TimeToStringM( after ), true );
			}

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
					if( Limit == 0 )
					{
						// 레이아웃에서 개별적으로 요청하기 위한 임시방침

						return true;
					}


					bool isReward = false;
					bool isUser = false;
					bool isCoin = false;
					bool isNotice = false;

					// Each row is handled by its Type; rows of any other Type are neither mapped
					// nor counted.
					foreach(KeyValuePair<long,object> O in this)
					{
						Row iRow = (Row)O.Value;

						switch( iRow.Type )
						{
						case "notice":
						{
							switch( iRow.Name )
							{
							case "social" :
								{
									sslProcess.I.Layer.GetDialogAgent().Noti.AddBottomNotice( iRow );
									isNotice = true;
								}
								break;

							case "outpost" :
							case "card" :
								// do nothing
								break;
							}
							
							// Every notice row is copied into DB_Notice, whatever its Name.
							TableMapping( DB_Notice.I, iRow, new DB_Notice.Row() );
						}
							break;
						case "reward":
						{
							TableMapping(DB_RewardMail.I, iRow, new DB_RewardMail.Row());

							switch( iRow.Name )
							{
							    case "social" :
							        RM.GetIntegratedData( "SocialraidClearCount", null ).RequestSuccess( delegate (RM_Base rm)
							        {
							            AchievementManager.I.CheckNotice();
							        }, true);
							        break;
							    case "outpost" :
							        RM.GetIntegratedData( "ArrvialClearCount", null ).RequestSuccess( delegate (RM_Base rm)
							        {
							            AchievementManager.I.CheckNotice();
							        }, true);
							        break;
							    case "arena" :
							        RM.GetIntegratedData( "arena1", null ).RequestSuccess( delegate (RM_Base rm)
							        {
							            AchievementManager.I.CheckNotice();
							        }, true);
							        break;
							    case "coin" :
							        RM_GetData rmAllCoin = null;

							        // Each call is handed the object returned by the one before,
							        // and the three keys then share a single RequestSuccess on the
							        // last returned object.
							        rmAllCoin = (RM_GetData)RM.GetIntegratedData( "allcoin1", rmAllCoin );
							        rmAllCoin = (RM_GetData)RM.GetIntegratedData( "allcoin2", rmAllCoin );
							        rmAllCoin = (RM_GetData)RM.GetIntegratedData( "allcoin3", rmAllCoin );


							        rmAllCoin.RequestSuccess( delegate (RM_Base rm)
							        {
							            AchievementManager.I.CheckNotice();
							        }, true );
							        
							        break;
							}

							isReward = true;
						}
							break;
						case "user" :
						{
							TableMapping( DB_UserMail.I, iRow, new DB_UserMail.Row());

							switch( iRow.Name )
							{
							case "del" :
								// A "del" user mail drops its sender from the local friend table,
								// if the sender is there.
								if( DB_Friend.I.ContainsKey( iRow.FromMID )) DB_Friend.I.Remove( iRow.FromMID );
								break;
							}

							isUser = true;
						}
							break;
						case "friend":
						{
							// A sender already in DB_Friend has the message deleted on the server
							// and skipped by continue. Such a message never reaches
							// DB_FriendMessage and never sets isCoin.
							if( !DB_Friend.I.ContainsKey( iRow.FromMID ))
							{
								base.TableMapping( DB_FriendMessage.I, iRow );
							}
							else
							{
								//친구목록에 있으면 해당메시지 삭제 요청					
								RM.DelMessage( iRow.Idx ).RequestSuccess( delegate( RM_Base rm ) {} );
								continue;
							}

							List< DB_FriendMessage.Row > findRow = DB_FriendMessage.I.Finds<DB_FriendMessage.Row>( "FromMID", iRow.FromMID );

							// After mapping, more than one stored message from this sender gets
							// this message deleted on the server. isCoin is set only when the
							// count is at most one. For example, a second message from the same
							// FromMID gives a count of 2 and is deleted without setting isCoin.
							if( findRow.Count > 1 )
							{
								RM.DelMessage( iRow.Idx ).RequestSuccess( null );
							}
							else
							{
								isCoin = true;
							}
						}
							break;
						}
					}

					
					// The flags collapse any number of rows of one kind into a single request, so
					// ten reward rows still trigger only one unread-reward count.
					if( isReward )
					{
						RM.GetMessageCount( DB_Message.TYPE.REWARD, MODE.UNREAD ).RequestSuccess( ( m )=>
						{
							DB_RewardMail.I.UnReadCnt = ((RM_GetMessage)m).MsgCount;
						});
					}
					if( isUser )
					{
						RM.GetMessageCount( DB_Message.TYPE.USER, MODE.UNREAD ).RequestSuccess( ( m )=>
						{
							DB_UserMail.I.UnReadCnt = ((RM_GetMessage)m).MsgCount;
						});
					}
					if( isCoin )
					{
						RM.GetMessageCount( DB_Message.TYPE.FRIEND, MODE.ALL ).RequestSuccess( ( m )=>
						{
							DB_FriendMessage.I.MsgCount = ((RM_GetMessage)m).MsgCount;
						});
					}
					if( isNotice )
					{
                        // The banner coroutine is started on this component, so it is bound to
                        // this object's lifetime. It starts only when the current layout unit is a
                        // layoutMain.
                        RM.GetRaidList( 1, "social", 0, 10 ).RequestSuccess( delegate( RM_Base rm )
						{
                            layoutMain layoutmain = sslProcess.I.Layer.CurrentLayoutUnit as layoutMain;

                            if (layoutmain != null)
                            {
                                base.StartCoroutine(layoutmain.CreateRaidBanner());
                            }
						});
					}
			}
				break;

			case xErrorCode.AuthenticationFail :
			case xErrorCode.InitializeFail :
			case xErrorCode.InvalidRequest :
			case xErrorCode.DB_Error_Nodata :
				return true;

			default :
				return false;
			}

			return true;
		}

		/// <summary>
		/// Shape of one message row in the reply. Attribute is built either from a JSON string or
		/// from parsed JSON through the base Attributes constructors.
		/// </summary>
		public class Row : DB_Base.Row
		{
			public string Name = string.Empty;
			public string Type = string.Empty;
			public xXorLong FromMID = 0;
			public string Content = string.Empty;
			public string Read = string.Empty;
			public xXorInt Reward = 0;
			public Attributes Attribute = new Attributes( string.Empty );
			public DateTime Created = DateTime.MinValue;

			[System.Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				public long EventIdx;
				public long RoomIdx;
				public long CardId;

				public Attributes( string JsonString ) : base( JsonString )
				{
				}

				public Attributes( xJsonData JsonData ) : base( JsonData )
				{
				}
			}
		}
	}
}
