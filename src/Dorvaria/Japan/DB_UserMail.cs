/*
 * User mail table with a static I, a typed indexer and mail-type codes. Its Row keeps
 * LastUpdateTime at the newest Created value. GetUserMsgDataList keeps mails of every type that
 * are less than seven days old and caps them at DB_App.I.MaxUserMails, sending server delete
 * requests for the mails it trims, then reverses the list. GetMessageRewardDataList returns only
 * unexpired friend-helper and mercenary mails, with no cap, no deletion and no reversal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
	//================================================
	// ユーザーメール
	//================================================ 
	
	[xUnityObjectTableRow( typeof(DB_UserMail.Row) )]
	public class DB_UserMail : DB_Mail
	{
		public static DB_UserMail I;
		public int		MsgCount;
		public int		UnReadCnt;

		
		// === UnityObjectTable == /
		protected override void Awake()
		{
			base.Awake();
			if(I == null)
				I = this;
		}
		new public DB_UserMail.Row this[ long Key ]{ get{ return (DB_UserMail.Row)base[ Key ]; } }
		
		
		public List<MessageData> GetUserMsgDataList()
		{
			List<MessageData> message = new List<MessageData>();
			List<long> deleteList = new List<long>();
			
			foreach(KeyValuePair<long, object> p in this)
			{
				var row = (DB_UserMail.Row)p.Value;
				
				MessageData data = row.GetMessageData();
				
				// A mail is kept while RegDate plus seven days is still later than
				// DB_Result.I.ServerTime.
				TimeSpan span = data.RegDate.AddDays(7) - DB_Result.I.ServerTime;
				
				if (span.TotalSeconds > 0)
				{
					message.Add(data);
				}

				// Whenever the count passes the cap, the earliest-added entry is removed and its
				// Idx is queued for deletion. With a cap of 3, a fourth kept mail pushes out the
				// first one.
				if(message.Count > DB_App.I.MaxUserMails.Value)
				{
					deleteList.Add(message[0].Idx);
					message.RemoveAt(0);
				}
			}
			
			for(int i = 0; i < deleteList.Count; i++)
			{
				// Delete requests go out only after enumeration, one per trimmed Idx.
				RM.DelMessage(deleteList[i]).RequestSuccess(null,true,0);
			}
			
			// Reversing puts the last enumerated row first.
			message.Reverse();
			
			return message;
		}
		
		
		public List<MessageData> GetMessageRewardDataList()
		{
			List<MessageData> message = new List<MessageData>();

			foreach(KeyValuePair<long, object> p in this)
			{
				var row = (DB_UserMail.Row)p.Value;
				
				MessageData data = row.GetMessageData();
				
				TimeSpan span = data.RegDate.AddDays(7) - DB_Result.I.ServerTime;
				
				if (span.TotalSeconds > 0)
				{
					// Only the FriendHelper and MERCENARY types count as reward-bearing here;
					// every other type is ignored even if it has not expired.
					if (row.MailType == MAIL_TYPE.FriendHelper || row.MailType == MAIL_TYPE.MERCENARY)
					{
						message.Add(data);
					}
				}
			}
			
			return message;
		}
		
		
		public class MAIL_TYPE
		{
			public const string Message		 = "text";
			public const string ACCEPT		 = "accept";
			public const string CANCEL		 = "del";
			public const string FriendHelper = "friendhelper";
			public const string MERCENARY	 = "mercenary";
		}
		// ==== Row ===== /
		[Serializable]
		public class Row : DB_Mail.Row
		{

			public Row(){}
			/// <summary>
			/// The setter takes effect only through a DB_UserMail.Row reference and needs
			/// DB_UserMail.I to be set first.
			/// </summary>
			new public DateTime   Created{ get{ return _Created;} set{ _Created=value; if(_Created > DB_UserMail.I.LastUpdateTime) DB_UserMail.I.LastUpdateTime = _Created;} }
		}
	}
}
