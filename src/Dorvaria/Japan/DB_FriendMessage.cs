using System;
using System.Collections.Generic;
using Mosframe.Linq;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_FriendMessage : DB_Message
	{
		public static DB_FriendMessage I = null;

		public class FRIEND_MSG_TYPE
		{
			public const string REQUEST		= "request";
		}

		[Serializable]
		public new class Row : DB_Message.Row
		{
			[xFieldName("Name")]			public string 	FriendMsgType 	= String.Empty;

			public DateTime Created { set { this._Created = value; if(this._Created > DB_FriendMessage.I.LastUpdateTime) DB_FriendMessage.I.LastUpdateTime = this._Created; } get { return this._Created; } }

			public FriendRequestData GetFriendRequestData()
			{
				// Non-request messages yield null, which the table-level GetFriendRequestData
				// skips.
				if(this.FriendMsgType != FRIEND_MSG_TYPE.REQUEST) 
					return null;

				var data = new FriendRequestData();
				data.FromGID = (long)this.FromMID;

				// The sender's profile comes from DB_User.I indexed by FromMID. The two counts
				// pair the sender's friend total with the app-wide cap.
				var friend = DB_User.I[this.FromMID];
				data.FromLv = friend.Attribute.Level;
				data.FromNickName = friend.NickName;
				data.FriendLastLoginDate = friend.LastLogin;
				data.FriendIntroduction = friend.Attribute.Greeting;
				data.FromCheckCount = friend.Attribute.Friends;
				data.FromArtefactID = friend.Attribute.AID;
				data.FromCheckMaxCount = DB_App.I.MaxFriends;
				data.FromLeaderCardID = friend.Attribute.CardID;

				return data;
			}
		}

		public int MsgCount;

		protected override void Awake()
		{
			base.Awake();
			if(I == null) 
				I = this;
		}

		public new Row this[long Key]
		{
			get { return base[Key] as Row; }
		}

		public List<Row> GetRequestFriends()
		{
			// Each value is cast to Row both to filter on FriendMsgType and to build the returned
			// list.
			return this.Table.Where(KeyPair => ((Row)KeyPair.Value).FriendMsgType == FRIEND_MSG_TYPE.REQUEST).Select(KeyPair => (Row)KeyPair.Value).ToList();
		}

		public Dictionary<long,FriendRequestData> GetFriendRequestData()
		{
			var dic = new Dictionary<long,FriendRequestData>();
			var friends = GetRequestFriends();
			foreach(var friend in friends)
			{
				var req = friend.GetFriendRequestData();
				// Results are keyed by sender, so two requests from one sender leave only the
				// later one in enumeration order.
				if(req != null)
					dic[req.FromGID] = req;
			}

			return dic;
		}

		/// <summary>
		/// Returns the first message whose sender matches, in table enumeration order, or null when
		/// none does.
		/// </summary>
		public Row GetMessageFromMID(long MID)
		{
			foreach(var keyPair in this)
			{
				Row message = (Row)keyPair.Value;
				if(message.FromMID == MID)
				{
					return message;
				}
			}
			return null;
		}
	}
}
