/*
 * Turns stored mail rows into MessageData objects. DB_Mail.GetMessageData walks every row in the
 * table and has each Row build its own MessageData, collecting the results by message Idx.
 * Row.GetMessageData fills in the sender in one of two ways. Mail from the fixed manager ID gets a
 * sub-type and localized subject chosen by MailType; other mail takes its sender details from
 * DB_User. It then folds each attached ItemInfo into the message's reward list, merging repeats of
 * the same reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	public class DB_Mail : DB_Message
	{
		public class FIXED_MID
		{
			/// <summary>
			/// Sender ID that marks mail from the game operator. Row.GetMessageData gives such mail
			/// the sender name GM and picks its subject from MailType instead of looking the sender
			/// up in DB_User.
			/// </summary>
			public const long MANAGER = 1000;
		}

		/// <summary>
		/// Every value in the table must be a DB_Mail.Row, because each one is cast directly. If
		/// two rows produce the same Idx, only the later one is kept in the result.
		/// </summary>
		public Dictionary<long, MessageData> GetMessageData()
		{
			Dictionary<long, MessageData> rm = new Dictionary<long, MessageData>();

			foreach (KeyValuePair<long, object> pair in this)
			{
				Row tmp = (Row)pair.Value;
				MessageData md = tmp.GetMessageData();
				rm[md.Idx] = md;
			}
			return rm;
		}

		[Serializable]
		public new class Row : DB_Message.Row
		{
			[xFieldName("Name")]
			public string MailType = string.Empty;

			/// <summary>
			/// The recipient GID is always the current account's MID, not a value stored on the
			/// row.
			/// </summary>
			public MessageData GetMessageData()
			{
				MessageData rm = new MessageData();
				rm.Idx = Idx;
				rm.GID = DB_Account.I.MID;
				rm.FromGID = FromMID;
				rm.MessageType = 0;
				rm.MessageSubType = SSL.MessageSubType.None;
				rm.RegDate = _Created;
				// Default subject, which only manager mail replaces below.
				rm.Subject = "Mail";
				rm.Content = Content;
				rm.IsRead = Read;
				rm.RewardCount = Reward;
	

				// Set FromAccount Information
				if (FromMID == DB_Mail.FIXED_MID.MANAGER)
				{
					rm.FromNickName = "GM";
					rm.FromLv = 1;
					rm.FromLeaderCardID = 0;
					// Several keys share one sub-type but each has its own subject key; for
					// example, gatcha, shop and hottime all map to Tina_Reward. An unlisted or
					// empty MailType falls to default, which matches the system case.
					switch (MailType)
					{
						case "social":
							rm.MessageSubType = SSL.MessageSubType.Khali_Raid;
							rm.Subject = Localization.Get("PE0790");
							break;
						case "outpost":
							rm.MessageSubType = SSL.MessageSubType.Khali_OutPost;
							rm.Subject = Localization.Get("PE0791");
							break;
						case "arena":
							rm.MessageSubType = SSL.MessageSubType.Khali_Arena;
							rm.Subject = Localization.Get("PE0792");
							break;
						case "coin":
							rm.MessageSubType = SSL.MessageSubType.Tina_CollectCoin;
							rm.Subject = Localization.Get("PE0793");
							break;
						case "system":
							rm.MessageSubType = SSL.MessageSubType.Tina_GM;
							rm.Subject = Localization.Get("PE0794");
							break;
						case "achievement":
							rm.MessageSubType = SSL.MessageSubType.Marie_Achivement;
							rm.Subject = Localization.Get("PE0795");
							break;
						case "quest":
							rm.MessageSubType = SSL.MessageSubType.Marie_Quest;
							rm.Subject = Localization.Get("PE0796");
							break;
						case "collection":
							rm.MessageSubType = SSL.MessageSubType.Tina_CollectCoin;
							rm.Subject = Localization.Get("PE0797");
							break;
						case "levelup":
							rm.MessageSubType = SSL.MessageSubType.Tina_LevelupReward;
							rm.Subject = Localization.Get("PE0798");
							break;
						case "gatcha":
							rm.MessageSubType = SSL.MessageSubType.Tina_Reward;
							rm.Subject = Localization.Get("PE0799");
							break;
						case "shop":
							rm.MessageSubType = SSL.MessageSubType.Tina_Reward;
							rm.Subject = Localization.Get("PE0800");
							break;
						case "coupon":
							rm.MessageSubType = SSL.MessageSubType.Tina_CouponReward;
							rm.Subject = Localization.Get("PE0801");
							break;
						case "hottime":
							rm.MessageSubType = SSL.MessageSubType.Tina_Reward;
							rm.Subject = Localization.Get("PE0802");
							break;
						case "login":
							rm.MessageSubType = SSL.MessageSubType.Tina_LoginReward;
							rm.Subject = Localization.Get("PE0803");
							break;
						case "join":
							rm.MessageSubType = SSL.MessageSubType.Tina_Reward;
							rm.Subject = Localization.Get("PE0804");
							break;
						case "introducer":
							rm.MessageSubType = SSL.MessageSubType.Tina_Reward;
							rm.Subject = Localization.Get("PE0805");
							break;
						case "nominator":
							rm.MessageSubType = SSL.MessageSubType.Tina_Reward;
							rm.Subject = Localization.Get("PE0806");
							break;
						default:
							rm.MessageSubType = SSL.MessageSubType.Tina_GM;
							rm.Subject = Localization.Get("PE0794");
							break;
					}
				}
				else
				{
					// A sender missing from DB_User still produces a message, shown as Unknown at
					// level 1 with leader card 0.
					DB_User.Row Account = DB_User.I[FromMID];

					if (Account == null)
					{
						rm.FromNickName = "Unknown";
						rm.FromLv = 1;
						rm.FromLeaderCardID = 0;
					}
					else
					{
						rm.FromNickName = Account.NickName;
						rm.FromLv = Account.Attribute.Level;
						rm.FromLeaderCardID = Account.Attribute.CardID;
					}
				}

				// Set RewardInformation
				foreach (ItemInfo ii in ItemInfos)
				{
					// A fresh reward is built for each ItemInfo, and merging into rm.rewardList
					// happens after the switch.
					MessageRewardData md = new MessageRewardData();
					switch (ii.Type)
					{
						case "character":
							// A character reward whose Name is not one of these five leaves md as
							// it was constructed.
							switch (ii.Name)
							{
								case "exp":
									md.m_RewardType = global::Table.Enumerations.RewardType.Exp;
									md.m_Value += ii.Count;
									break;

								case "karma":
									md.m_RewardType = global::Table.Enumerations.RewardType.Karma;
									md.m_Value += ii.Count;
									break;

								case "cash":
									md.m_RewardType = global::Table.Enumerations.RewardType.Cash;
									md.m_Value += ii.Count;
									break;

								case "dina":
									md.m_RewardType = global::Table.Enumerations.RewardType.Dina;
									md.m_Value += ii.Count;
									break;

								case "fame":
									md.m_RewardType = global::Table.Enumerations.RewardType.Fame;
									md.m_Value += ii.Count;
									break;
							}
							break;

						case "card":
							md.m_RewardType = global::Table.Enumerations.RewardType.Card;
							md.m_RefID = xConvert.ToInt32(ii.Name,0);
							// A card entry counts as one in m_Value, while its Count goes to
							// m_Value2. When a repeated card is merged below, only m_Value is
							// added, so two entries of card 12 give m_Value 2 and keep the first
							// entry's m_Value2.
							md.m_Value++;
							md.m_Value2 = ii.Count;
							break;

						case "item":
							md.m_RewardType = global::Table.Enumerations.RewardType.Item;
							md.m_RefID = xConvert.ToInt32(ii.Name,0);
							md.m_Value += ii.Count;
							break;

						case "rankcoin":
							md.m_RewardType = global::Table.Enumerations.RewardType.CollectCoin;
							// The coin ID comes from whichever season is active each time this
							// method runs, and the reward is then merged by its enum key, not by
							// RefID.
							DB_Season.Row season = DB_Season.I.GetActiveEvent<DB_Season.Row>();
							md.m_RefID = season.Attribute.CoinID;
							md.m_Value += ii.Count;
							break;
                        
					}

					// Cards and items are keyed by RefID and kind (RefID * 16 + kind, a key that no
					// other kind's key below takes) so repeats add up, for example item 7 twice with
					// counts 3 and 4 gives one entry of 7; a card and an item with the same RefID
					// stay apart.
					if (md.m_RewardType == global::Table.Enumerations.RewardType.Card || md.m_RewardType == global::Table.Enumerations.RewardType.Item)
					{
						int refKey = md.m_RefID * 16 + (int)md.m_RewardType;
						if (rm.rewardList.ContainsKey(refKey))
						{
							rm.rewardList[refKey].m_Value += md.m_Value;
						}
						else
						{
							rm.rewardList.Add(refKey, md);
						}
					}
					else
					{
						// Other rewards are keyed by their enum value, so a second entry of the
						// same kind in one mail adds to the first.
						if (rm.rewardList.ContainsKey((int)md.m_RewardType))
						{
							rm.rewardList[(int)md.m_RewardType].m_Value += md.m_Value;
						}
						else
						{
							rm.rewardList.Add((int)md.m_RewardType, md);
						}
					}
				}
				return rm;
			}
		}
	}
}
