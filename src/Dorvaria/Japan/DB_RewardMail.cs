/*
 * Reward mail table with a static I, a typed indexer and mail-type codes. Its Row keeps
 * LastUpdateTime at the newest Created value. GetRewardMessageDataList turns the stored rows into
 * display data and drops mails more than seven days old by server time. It caps the list at
 * DB_App.I.MaxRewardMails by removing entries from the front and sending a server delete request
 * for each one it removes. Finally it reverses the list so that the last enumerated row comes
 * first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mosframe;

namespace Dorvaria.Japan
{
	//================================================
	// システムメール
	//================================================ 
	
	[xUnityObjectTableRow( typeof(DB_RewardMail.Row) )]
	public class DB_RewardMail : DB_Mail
	{
		public static DB_RewardMail I;
		public int		MsgCount;
		public int		UnReadCnt;
		
		
		// === UnityObjectTable == /
		protected override void Awake()
		{
			base.Awake();
			if(I == null)
				I = this;
		}
		new public DB_RewardMail.Row this[ long Key ]{ get{ return (DB_RewardMail.Row)base[ Key ]; } }	
		public class MAIL_TYPE
		{
			public const string	 SOCIAL_RAID = "social";
			public const string	 OUTPOST_RAID = "outpost";
			public const string	 ARENA		  = "arena";
			public const string	 COIN		  = "coin";		
			public const string	 SYSTEM		  = "system";
			public const string	 ACHIEVEMENT  = "achievement";
			public const string	 QUEST		  = "quest";
			public const string  COLLECTION   = "collection";
			public const string  LEVELUP	  = "levelup";
			public const string  GATCHA	  	  = "gatcha";
			public const string  SHOP	  	  = "shop";
			public const string  COUPON	  	  = "coupon";
			public const string  HOTTIME	  = "hottime";
			public const string  LOGIN		  = "login";
			public const string  JOIN		  = "join";
			public const string  INTRODUCER	  = "introducer";
			public const string NOMINATOR	  = "nominator";
		}
		// ==== Row ===== /
		[Serializable]
		public class Row : DB_Mail.Row
		{
			public Row(){}
			/// <summary>
			/// The setter works only through a DB_RewardMail.Row reference and needs
			/// DB_RewardMail.I to be set already.
			/// </summary>
			new public DateTime   Created{ get{ return _Created;} set{ _Created=value; if(_Created > DB_RewardMail.I.LastUpdateTime) DB_RewardMail.I.LastUpdateTime = _Created;} }
		}
		
		public List<MessageData> GetRewardMessageDataList()
		{
			List<MessageData> message = new List<MessageData>();
			List<long> deleteList = new List<long>();
			
			// Rows are visited in the table's own enumeration order, so "front of the list" means
			// earliest enumerated.
			foreach(KeyValuePair<long, object> p in this)
			{
				var row = (DB_RewardMail.Row)p.Value;
				
				MessageData data = row.GetMessageData();
				
				// A mail is shown while RegDate plus seven days is still after server time. For
				// example, RegDate on the 1st at 10:00 and server time on the 8th at 09:00 leave
				// one hour, so the mail is kept; at 10:00 on the 8th the span is zero and the mail
				// is skipped.
				TimeSpan span = data.RegDate.AddDays(7) - DB_Result.I.ServerTime;
				
				if (span.TotalSeconds > 0)
				{
					message.Add(data);
				}
				
				// The cap is checked after each row. With a maximum of 2 and fresh mails A, B and
				// C, adding C makes the count 3, so A's Idx goes to deleteList and the list
				// becomes B, C. Expired mails are skipped here but not deleted.
				if(message.Count > DB_App.I.MaxRewardMails.Value)
				{
					deleteList.Add(message[0].Idx);
					message.RemoveAt(0);
				}
			}
			
			for(int i = 0; i < deleteList.Count; i++)
			{
				// One delete request is sent per trimmed Idx after the loop; the trimmed mails are
				// already gone from the returned list whatever the request's result.
				RM.DelMessage(deleteList[i]).RequestSuccess(null,true,0);
			}
			
			message.Reverse();
			
			return message;
		}
	}
	
	
	
}
