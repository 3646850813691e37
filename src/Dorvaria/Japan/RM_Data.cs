/*
 * Turns server response rows into updates of the character and game tables, and collects what the
 * local player gained during one response so the totals can be read back afterwards.
 * OnResponseProcess swaps in an empty ChangedData before the base class handles the response.
 * DataMapping dispatches each row by Target, then Type, then Name, into the matching table. For
 * the local character (DB_Character.O), gains go through SetChangedData, decreases go to
 * AchievementManager, and the GetReward methods read ChangedData back by type. SetParams fills
 * outgoing input items, one per call.
 */
using Dorvaria.Japan;
using Mosframe;
using Mosframe.Linq;
using System;
using System.Collections.Generic;
using SSL;
using Table;
using static Table.Enumerations;
using UnityEngine;

namespace Dorvaria.Japan
{
	/// <summary> 
	/// 데이타 요청/응답 서비스 
	/// </summary>
	public class RM_Data : RM_Base
	{
		/// <summary>
		/// Entries recorded during the current response, in the order they were found. Each entry's
		/// No is set to the list's Count just before SetChangedData adds it, so No equals its
		/// position: the first is 0, the next 1. The list is replaced, not cleared, on each
		/// response.
		/// </summary>
		public List<UpdateCheckData> ChangedData = new List<UpdateCheckData>();
		public RM_Data():base()
		{
		}
		/// <summary>
		/// Appends the entry before starting the coroutine, so the coroutine started with this
		/// RM_Data already finds the entry in ChangedData. It is called once per recorded change,
		/// so one response can start several coroutines.
		/// </summary>
		public void SetChangedData(UpdateCheckData Data)
		{
			ChangedData.Add(Data);
			StartCoroutine(NetworkManager.I.CheckChangedData(this, Data));
		}

		/// <summary>
		/// Builds one inventory entry per Card record, in record order. Each is looked up by
		/// ValueInt1, which DataMapping sets to the mapped card's Idx, together with the account's
		/// MID. Returns an empty list when no card was recorded.
		/// </summary>
		public List<InventoryData> GetRewardCards()
		{
			List<InventoryData> invs = new List<InventoryData>();
			foreach(var v in ChangedData)
			{
				if (v.UpdateCheckType == UpdateCheckType.Card)
				{
					invs.Add(RO_Card.GetInventory(v.ValueInt1, (long)DB_Account.I.MID));
				}
			}
			return invs;
		}

		/// <summary>
		/// Looks up each Item record by ValueInt1, which DataMapping fills with the item ID, and
		/// returns its ItemData. The gained amount in ValueInt2 is not used here, and two gains of
		/// the same item give two entries.
		/// </summary>
		public List<ItemData> GetRewardItems()
		{
			List<ItemData> items = new List<ItemData>();
			List<UpdateCheckData> data = ChangedData.Where(i => i.UpdateCheckType == UpdateCheckType.Item).ToList();
			foreach (var v in data)
			{
				items.Add(RO_Item.GetItemFromID((int)v.ValueInt1).GetItemData());
			}
			
			return items;
		}

		/// <summary>
		/// Sums ValueInt1 over every Exp record: records of 30 and 20 give 50, and no records give
		/// 0. Exp records come both from the exp key in table mapping and from the "exp" view row.
		/// </summary>
		public long GetRewardExp()
		{
			long exp = ChangedData.Where(i => i.UpdateCheckType == UpdateCheckType.Exp).Sum(i => i.ValueInt1);
			return exp;
		}

		/// <summary>
		/// Sums Karma records the same way as GetRewardExp. DataMapping writes Karma records only
		/// for increases, so the result is never below zero.
		/// </summary>
		public long GetRewardKarma()
		{
			long karma = ChangedData.Where(i => i.UpdateCheckType == UpdateCheckType.Karma).Sum(i => i.ValueInt1);
			return karma;
		}

		/// <summary>
		/// Sums Fame records, which DataMapping writes only when fame rises.
		/// </summary>
		public long GetRewardFame()
		{
			long fame = ChangedData.Where(i => i.UpdateCheckType == UpdateCheckType.Fame).Sum(i => i.ValueInt1);
			return fame;
		}

		/// <summary>
		/// Sums CollectCoin records, which CheckCollectionCoin writes only for positive count
		/// changes.
		/// </summary>
		public long GetRewardCollectCoin()
		{
			long collectCoin = ChangedData.Where(i => i.UpdateCheckType == UpdateCheckType.CollectCoin).Sum(i => i.ValueInt1);
			return collectCoin;
		}

		/// <summary>
		/// Values of Row.Target that DataMapping switches on. GET is a null constant and has no
		/// case in that switch.
		/// </summary>
		public class TARGET
		{
			public const string GET = null;
			public const string DATA = "data";
			public const string MSG = "msg";
			public const string DEL = "del";
			public const string RANK = "rank";
			public const string VIEW = "view";
		}

		/// <summary>
		/// One response row. Target picks the handling branch, Type names the table and Name a key
		/// within it. Count and OldCount are the new and previous values whose difference
		/// DataMapping treats as the change.
		/// </summary>
		[Serializable]
		public class Row : RM_Base.Row
		{
			public int SubError;
			public int Operration;
			public string Target;
			public string Type;
			public string Name;
			public long Count;
			public long OldCount;
			public DateTime Created;
			public DateTime Modified;
			public string Attribute;
			public long FromMID;
			public string Content;
			public int Reward;
			public int Read;
			public long InfoIdx;
			public long Number;
			public long MID;
			public int State;
		}


		/// <summary>
		/// Writes one input item at InItemIndex and then advances the index, so successive calls
		/// fill consecutive items. Idx is set only when it converts to a value above zero. Type,
		/// Name, Value (as Count) and Attrib are set only when not null, and Attrib is turned into
		/// a string through xRemoteAttributes.
		/// </summary>
		public void SetParams(object Type, object Name, object Idx, object Value, DB_Base.Row.Attributes Attrib)
		{
			if (xConvert.ToInt64(Idx) > 0)
				Method.SetInItem(InItemIndex, "Idx", Idx);

			if (Type != null)
				Method.SetInItem(InItemIndex, "Type", Type);

			if (Name != null)
				Method.SetInItem(InItemIndex, "Name", Name);

			if (Value != null)
				Method.SetInItem(InItemIndex, "Count", Value);

			if (Attrib != null)
				Method.SetInItem(InItemIndex, "Attribute", (string)(xRemoteAttributes)Attrib);

			InItemIndex++;
		}

		/// <summary>
		/// 응답 수신 결과 테이블 처리
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
		{
			// Uses a new list rather than a Clear, so a list taken from an earlier response keeps
			// its entries, while the GetReward totals cover only this response.
			ChangedData = new List<UpdateCheckData>();
			// When the base class reports the response as handled, the result codes below are not
			// checked.
			if (base.OnResponseProcess(Method) == true)
				return true;

			// SUCCESS and any code without a case fall through to false; the three login-related
			// codes return true.
			switch (Method.ResultCode)
			{
				case RESULT.SUCCESS:
					break;
				case RESULT.NEED_LOGIN:
				case RESULT.A_IS_NOT_CONNECTED:
				case RESULT.NOT_LOGIN:
					return true;
			}

			return false;
		}

		#region Table Work

		/// <summary>
		/// 플레이어 테이블을 자동으로 매핑하는 함수
		/// 테이블 규약을 따른다
		/// </summary>
		protected virtual void DataMapping(Int64 MID, Row r)
		{
			// The row's MID picks its character. The checks against DB_Character.O below limit
			// ChangedData and achievement updates to the local character, while other characters
			// only get table updates.
			DB_Character.Row Chara = DB_Character.I[MID];

			switch (r.Target)
			{
				case TARGET.DATA:
				switch (r.Type)
				{
					case "tutorial": //tutorial
						xObject.Mapping(r, Chara.Tutorial);
						break;

					case DB_Character.NAME:
						switch (r.Name)
						{
							case DB_Character.KEYS.KI: //ki
								xObject.Mapping(r, Chara.Ki);
								// A drop is reported as a positive amount: Ki going from 10 to 7
								// gives change -3 and reports 3 under the key name. Gains in Ki
								// are not recorded.
								if(Chara == DB_Character.O)
								{
									int change = (int)(Chara.Ki.Value - Chara.Ki.OldValue);
									if (change < 0)
									{
										AchievementManager.I.SetAchievementState(AchievementFieldType.CharacterTypeCount, r.Name, -change);
									}	
								}
								break;

							case DB_Character.KEYS.EXP: //exp
								xObject.Mapping(r, Chara.Exp);
								// The Exp record is written without a sign check, so a zero or
								// negative difference also reaches ChangedData and GetRewardExp.
								if(Chara == DB_Character.O)
								{
									//경험치 업데이트 체크
									UpdateCheckData data = new UpdateCheckData();
									data.No = ChangedData.Count;
									data.UpdateCheckType = UpdateCheckType.Exp;
									data.ValueInt1 = (Chara.Exp.Value - Chara.Exp.OldValue);
									data.ValueInt2 = 0;
									data.ValueInt3 = 0;
									SetChangedData(data);
									
									// IsLevelUp gets the new exp total and the gain. When it
									// returns true, the new level as a string and the number of
									// levels gained go to the PlayerLevel achievement.
									if(CT_CharExpInfos.I.IsLevelUp((int)(Chara.Exp.Value), (int)(Chara.Exp.Value - Chara.Exp.OldValue)))
									{
										string numStr = CT_CharExpInfos.I.GetLevel((int)(Chara.Exp.Value)).ToString();
										int levelUpCount = CT_CharExpInfos.I.GetLevelUpCount((int)(Chara.Exp.Value), (int)(Chara.Exp.Value - Chara.Exp.OldValue));
										AchievementManager.I.SetAchievementState(AchievementFieldType.PlayerLevel, numStr, levelUpCount);
									}
								}
								break;

							case DB_Character.KEYS.CARDBOX: //cardbox
								xObject.Mapping(r, Chara.MaxCard);
								break;

							case DB_Character.KEYS.HOUSE: //houseid
								xObject.Mapping(r, Chara.House);
								break;

							case DB_Character.KEYS.KITIME: //kitime
								xObject.Mapping(r, Chara.KiTime);
								break;

							case DB_Character.KEYS.SOULTIME://soultime
								xObject.Mapping(r, Chara.SoulTime);
								break;

							case DB_Character.KEYS.HP://hp
								xObject.Mapping(r, Chara.HP);
								break;

							case DB_Character.KEYS.MMT://mmt
								xObject.Mapping(r, Chara.Momentum);
								break;

							case DB_Character.KEYS.SOULSTONE:// soulstone
								xObject.Mapping(r, Chara.SoulStone);
								// Gains become records; drops are reported to achievements. When
								// the previous count equalled DB_App's MaxSoulStone, charger 1
								// also gets SetTimeMax.
								if(Chara == DB_Character.O)
								{
									int change = (int)(Chara.SoulStone.Value - Chara.SoulStone.OldValue);
									if (change > 0)
									{
										UpdateCheckData data = new UpdateCheckData();
										data.No = ChangedData.Count;
										data.UpdateCheckType = UpdateCheckType.SoulStone;
										data.ValueInt1 = (Chara.SoulStone.Value - Chara.SoulStone.OldValue);
										data.ValueInt2 = 0;
										data.ValueInt3 = 0;
										SetChangedData(data);
									}
									else if(change < 0)
									{
										AchievementManager.I.SetAchievementState(AchievementFieldType.CharacterTypeCount, r.Name, -change);
										if (Chara.SoulStone.OldValue.Value == DB_App.I.MaxSoulStone.Value)
										{
											DB_Character.I._Cahrgers[1].SetTimeMax();
										}
									}
								}
								break;

							case DB_Character.KEYS.KARMA: // karma
								xObject.Mapping(r, Chara.Karma);
								// Gains become Karma records and drops are reported, as with
								// soulstone but with no charger step.
								if(Chara == DB_Character.O)
								{
									int change = (int)(Chara.Karma.Value - Chara.Karma.OldValue);
									if (change > 0)
									{
										UpdateCheckData data = new UpdateCheckData();
										data.No = ChangedData.Count;
										data.UpdateCheckType = UpdateCheckType.Karma;
										data.ValueInt1 = (Chara.Karma.Value - Chara.Karma.OldValue);
										data.ValueInt2 = 0;
										data.ValueInt3 = 0;
										SetChangedData(data);
									}
									else if(change < 0)
									{
										AchievementManager.I.SetAchievementState(AchievementFieldType.CharacterTypeCount, r.Name, -change);
									}
								}
								break;

							case DB_Character.KEYS.CASH: // cash
								// The cash key maps into FreeDina. Gains become Cash records and
								// drops are reported to achievements.
								xObject.Mapping(r, Chara.FreeDina);
								if(Chara == DB_Character.O)
								{
									int change = (int)(Chara.FreeDina.Value - Chara.FreeDina.OldValue);
									if (change > 0)
									{
										UpdateCheckData data = new UpdateCheckData();
										data.No = ChangedData.Count;
										data.UpdateCheckType = UpdateCheckType.Cash;
										data.ValueInt1 = (Chara.FreeDina.Value - Chara.FreeDina.OldValue);
										data.ValueInt2 = 0;
										data.ValueInt3 = 0;
										SetChangedData(data);
									}
									else if (change < 0)
									{
										AchievementManager.I.SetAchievementState(AchievementFieldType.CharacterTypeCount, r.Name, -change);
									}
								}	
								break;

							case DB_Character.KEYS.DINA: //dina
								// The dina key maps into ChargedDina. Only drops are reported, and
								// nothing reaches ChangedData.
								xObject.Mapping(r, Chara.ChargedDina);
								if(Chara == DB_Character.O)
								{
									int change = (int)(Chara.ChargedDina.Value - Chara.ChargedDina.OldValue);
									if (change < 0)
									{
										AchievementManager.I.SetAchievementState(AchievementFieldType.CharacterTypeCount, r.Name, -change);
									}	
								}
								break;

							case DB_Character.KEYS.FAME: // fame
								xObject.Mapping(r, Chara.Fame);
								if(Chara == DB_Character.O)
								{
									int change = (int)(Chara.Fame.Value - Chara.Fame.OldValue);
									if (change > 0)
									{
										//명성 업데이트 체크
										UpdateCheckData data = new UpdateCheckData();
										data.No = ChangedData.Count;
										data.UpdateCheckType = UpdateCheckType.Fame;
										data.ValueInt1 = (Chara.Fame.Value - Chara.Fame.OldValue);
										data.ValueInt2 = 0;
										data.ValueInt3 = 0;
										SetChangedData(data);
									}
									else if (change < 0)
									{
										AchievementManager.I.SetAchievementState(AchievementFieldType.CharacterTypeCount, r.Name, -change);
									}
								}
								break;

							case DB_Character.KEYS.HOLY://holy
								xObject.Mapping(r, Chara.Holy);
								break;

							case DB_Character.KEYS.TITLE: //title
								xObject.Mapping(r, Chara.Title);
								break;

							case DB_Character.KEYS.LEVEL: //level
								xObject.Mapping(r, Chara.Level);
								break;

							case DB_Character.KEYS.TROPHY: //trophy
								xObject.Mapping(r, Chara.TrophyExp);
								break;
							case DB_Character.KEYS.TITLE_EFFECT:
								xObject.Mapping(r, Chara.TitleEffect);
								break;
							case DB_Character.KEYS.DECK_EX:
								xObject.Mapping(r, Chara.DeckEx);
								break;

							case DB_Character.KEYS.CRAFT_SLOT:
								xObject.Mapping(r, Chara.CraftSlot);
								break;
							case DB_Character.KEYS.AP_TIME:
								xObject.Mapping(r, Chara.APTime);
								break;
							case DB_Character.KEYS.AP: //AP
								xObject.Mapping(r, Chara.AP);
								// Follows the soulstone pattern, comparing the previous value with
								// DB_App's MaxAP and resetting charger 2.
								if (Chara == DB_Character.O)
								{
									int change = (int)(Chara.AP.Value - Chara.AP.OldValue);
									if (change > 0)
									{
										UpdateCheckData data = new UpdateCheckData();
										data.No = ChangedData.Count;
										data.UpdateCheckType = UpdateCheckType.SoulStone;
										data.ValueInt1 = (Chara.AP.Value - Chara.AP.OldValue);
										data.ValueInt2 = 0;
										data.ValueInt3 = 0;
										SetChangedData(data);
									}
									else if(change < 0)
									{
										AchievementManager.I.SetAchievementState(AchievementFieldType.CharacterTypeCount, r.Name, -change);
										if (Chara.AP.OldValue.Value == DB_App.I.MaxAP.Value)
										{
											DB_Character.I._Cahrgers[2].SetTimeMax();
										}
									}
								}
								break;
						}
						break;

					case DB_Helper.NAME: //friend
						xObject.Mapping(r, Chara.Helper);
						break;

					case DB_Title.NAME: //title
						TableMapping(Chara.Titles, r, new RO_Title());
						break;

					case DB_Card.NAME: //card
						RO_Card d = new RO_Card();
						TableMapping(Chara.Cards, r, d);		
						// A card record is written whenever the character is local, regardless of
						// any change. It carries the Idx, CardID and rank read from the freshly
						// mapped RO_Card.
						if (Chara == DB_Character.O)
						{
							UpdateCheckData data = new UpdateCheckData();
							data.No = ChangedData.Count;
							data.UpdateCheckType = UpdateCheckType.Card;
							data.ValueInt1 = d.Idx;
							data.ValueInt2 = (int)d.CardID;
							data.ValueInt3 = (int)d.Attribute.Rank;
							SetChangedData(data);
						}
						break;

					case DB_Item.NAME: //item
						// Item rows are mapped only for the local character; rows for other
						// characters leave Items unchanged.
						if(Chara == DB_Character.O)
						{
						// An existing RO_Item with the row's Idx is mapped over in place; a new
						// one is created only when none exists.
						RO_Item v = RO_Item.GetItem(r.Idx);
						if (v == null)
						{
							v = new RO_Item();
							TableMapping(Chara.Items, r, v);
						}
						else
						{
							TableMapping(Chara.Items, r, v);
						}
						// Gains record the item ID and amount in ValueInt1 and ValueInt2. Drops
						// are reported to ItemTypeCount by Name, so going from 5 to 2 reports 3.
						int change = (int)(v.Value - v.OldValue);
						if(change > 0)
						{
							UpdateCheckData data = new UpdateCheckData();
							data.No = ChangedData.Count;
							data.UpdateCheckType = UpdateCheckType.Item;
							data.ValueInt1 = v.ID;
							data.ValueInt2 = (int)(v.Value - v.OldValue);
							data.ValueInt3 = 0;
							SetChangedData(data);
						}
						else if(change < 0)
						{
							AchievementManager.I.SetAchievementState(AchievementFieldType.ItemTypeCount, r.Name, -change);
						}

						ItemData itemData = v.GetItemData();
						// An item at zero or below, or expired, is removed locally and a delete
						// request is sent. If it is a Title material whose ItemBuffID matches the
						// equipped title, EquipTitle(0) is requested as well.
						if (v.Value <= 0 || SSLUtil.IsExpiredItem(itemData))
						{
							DB_Character.O.Items.Remove(v.Idx);
							RM.DelItem(v.Idx).RequestSuccess((rm) => { });
								
								CT_ItemInfos.Row ItemInfo = CT_ItemInfos.I[itemData.ItemID];
								if (ItemInfo != null && ItemInfo.MaterialType == MaterialType.Title)
								{
									if (DB_Character.O.Title.Value == ItemInfo.ItemBuffID.Value)
									{
										RM.EquipTitle(0).RequestSuccess();
									}
								}
							}
						}
						break;

					case DB_Deck.NAME: //deck
						switch (r.Name)
						{
							// The arena battle key maps into ArenaDeck. Any other name is a deck
							// row that goes into Decks, and local decks then run CheckChards.
							case DB_Arena.KEYS.BATTLE:
								xObject.Mapping(r, Chara.ArenaDeck);
								break;

							default:
								RO_Deck DeckRow = new RO_Deck();
								TableMapping(Chara.Decks, r, DeckRow);
								if (Chara == DB_Character.O)
								{
									DeckRow.CheckChards();
								}
								break;
						}
						break;

					case DB_IntegratedData.NAME: //integrateddata
						TableMapping(DB_IntegratedData.I, r, new DB_IntegratedData.Row());
						if(Chara == DB_Character.O)
						{
							// The achievement type comes from converting Name to the
							// integrated-data enum, and the amount is Count minus OldCount: 12
							// after 9 gives 3.
							AchievementManager.I.SetAchievementState(DB_IntegratedData.INTEGRATED_DATA_TYPE.ToEnum(r.Name), null, (int)(r.Count - r.OldCount));
						}
						break;

					case DB_GetCardArchive.NAME: // 카드 수집 기록
						DB_GetCardArchive.Row cval = new DB_GetCardArchive.Row();
						// Name holds the row key as a number, converted with xConvert.ToInt64 and
						// passed to TableMapping. The dungeon, monster and story archives below
						// use the same keying.
						TableMapping(DB_GetCardArchive.I, r, cval, xConvert.ToInt64(r.Name));
						if(Chara == DB_Character.O)
						{
							AchievementManager.I.SetAchievementState(AchievementFieldType.CardCount, (string)cval.CardID, (int)(r.Count - r.OldCount));
						}
						break;

					case DB_ClearDungeonArchive.NAME: //던전 진행 횟수
						DB_ClearDungeonArchive.Row dval = new DB_ClearDungeonArchive.Row();
						TableMapping(DB_ClearDungeonArchive.I, r, dval, xConvert.ToInt64(r.Name));

						//업적 상태 저장
						if(Chara == DB_Character.O)
						{
							AchievementManager.I.SetAchievementState(AchievementFieldType.DungeonID, (string)dval.DungeonID, (int)(r.Count - r.OldCount));
						}
						break;

					case DB_KillMonsterArchive.NAME:  //몹 처치 기록
						DB_KillMonsterArchive.Row mval = new DB_KillMonsterArchive.Row();
						TableMapping(DB_KillMonsterArchive.I, r, mval, xConvert.ToInt64(r.Name));

						//업적 상태 저장
						if(Chara == DB_Character.O)
						{
							AchievementManager.I.SetAchievementState(AchievementFieldType.EnemyCount, (string)mval.MonsterID, (int)(r.Count - r.OldCount));
						}
						break;

					case DB_OpenStoryArchive.NAME: //스토리 개방 기록
						DB_OpenStoryArchive.Row sval = new DB_OpenStoryArchive.Row();
						TableMapping(DB_OpenStoryArchive.I, r, sval, xConvert.ToInt64(r.Name));
						break;

					case DB_BuyGachaArchive.NAME: // 랜덤박스 구매 기록
						DB_BuyGachaArchive.Row gval = new DB_BuyGachaArchive.Row();
						// Unlike the archives above, gacha and shop rows are mapped without a key
						// argument.
						TableMapping(DB_BuyGachaArchive.I, r, gval);
					if(Chara == DB_Character.O)
					{
						AchievementManager.I.SetAchievementState(AchievementFieldType.RandBoxCount, gval.GachaType, (int)(r.Count - r.OldCount));
					}
						break;

					case DB_BuyGoodsArchive.NAME: // 상점 구매 기록
						DB_BuyGoodsArchive.Row gsval = new DB_BuyGoodsArchive.Row();
						TableMapping(DB_BuyGoodsArchive.I, r, gsval);
						if(Chara == DB_Character.O)
						{
							AchievementManager.I.SetAchievementState(AchievementFieldType.ShopCount, gsval.ShopType, (int)(r.Count - r.OldCount));
						}
						break;

					// Purchase transaction rows are accepted and ignored.
					case DB_CheckPurchaseTransaction.NAME:
						break;

					case DB_Charm.NAME:
						TableMapping(Chara.Charm, r, new RO_Charm());
						break;

					case DB_CraftSlot.NAME:
						TableMapping(Chara.CraftSlots, r, new RO_CraftSlot());
						break;
					case DB_BuyCraftArchive.NAME:
						DB_BuyCraftArchive.Row cafrt = new DB_BuyCraftArchive.Row();
						TableMapping(DB_BuyCraftArchive.I, r, cafrt);
						if (Chara == DB_Character.O)
						{
							AchievementManager.I.SetAchievementState(AchievementFieldType.CraftID, cafrt.CraftIndex, (int)(r.Count - r.OldCount));
						}
						break;
				}
				break;

				case TARGET.DEL:
						// Tables are tried in a fixed order, and the first one that removes Idx
						// ends the search. Only one table loses a row per DEL row, and a row found
						// in none is ignored.
						if (Chara.Titles.Remove(r.Idx) == true)
							break;

						if (Chara.Cards.Remove(r.Idx) == true)
							break;

						if (Chara.Items.Remove(r.Idx) == true)
							break;
						
						if (Chara.Decks.Remove(r.Idx) == true)
							break;

						if (DB_IntegratedData.I.Remove(r.Idx) == true)
							break;

						if (DB_GetCardArchive.I.Remove(r.Idx) == true)
							break;

						if (DB_ClearDungeonArchive.I.Remove(r.Idx) == true)
							break;

						if (DB_KillMonsterArchive.I.Remove(r.Idx) == true)
							break;

						if (DB_OpenStoryArchive.I.Remove(r.Idx) == true)
							break;

						if (DB_BuyGachaArchive.I.Remove(r.Idx) == true)
							break;

						if (DB_BuyGoodsArchive.I.Remove(r.Idx) == true)
							break;
                        if (DB_BuyCraftArchive.I.Remove(r.Idx) == true)
                            break;
                        break;

				case TARGET.MSG:
				// Each message row maps into the reward mail table.
				TableMapping(DB_RewardMail.I, r, new DB_RewardMail.Row());
				break;

				case TARGET.RANK:
				switch (r.Type)
				{
					case DB_ArenaMyRank.NAME:
						switch (r.Name)
						{
							case DB_ArenaMyRank.KEYS.ARENA:
								// Arena rank rows are skipped while no own-rank row exists, since
								// they map into DB_ArenaMyRank.O.
								if (DB_ArenaMyRank.O != null)
									TableMapping(DB_ArenaMyRank.I, r, DB_ArenaMyRank.O);
								break;
						}
						break;
					case DB_CollectionCoinRank.NAME:
								switch (r.Name)
								{
									case DB_CollectionCoinRank.KEYS.FIRST:
										// Both coin rank keys map into DB_CollectionCoinMyRank
										// under the account's MID, then CheckCollectionCoin
										// handles the change.
										TableMapping(DB_CollectionCoinMyRank.I, r, new DB_CollectionCoinRank.Row(), (Int64)DB_Account.I.MID);
										CheckCollectionCoin(r);
										break;
									case DB_CollectionCoinRank.KEYS.SECOND:
										TableMapping(DB_CollectionCoinMyRank.I, r, new DB_CollectionCoinRank.Row(), (Int64)DB_Account.I.MID);
										CheckCollectionCoin(r);
										break;
								}
						break;
				}
				break;

				case TARGET.VIEW:
				switch(r.Name)
				{
					case "exp":
					{
						// View rows touch no table. Only a positive exp difference is recorded:
						// 150 after 100 adds an Exp record of 50.
						Int64 diff = r.Count - r.OldCount;

						if(diff > 0)
						{
							UpdateCheckData data = new UpdateCheckData();
							data.No = ChangedData.Count;
							data.UpdateCheckType = UpdateCheckType.Exp;
							data.ValueInt1 = diff;
							data.ValueInt2 = 0;
							data.ValueInt3 = 0;
							SetChangedData(data);
						}
						break;
					}
				}
				break;
			}
		}

		/// <summary>
		/// Only positive changes become CollectCoin records, yet the achievement call always gets
		/// Count minus OldCount, including zero or negative values. The reward check coroutine then
		/// starts on DB_RewardCollectionCoinLog.I itself, after the achievement update.
		/// </summary>
		private void CheckCollectionCoin(Row r)
		{
			int change = (int)(r.Count - r.OldCount);
			if (change > 0)
			{
				UpdateCheckData data = new UpdateCheckData();
				data.No = ChangedData.Count;
				data.UpdateCheckType = UpdateCheckType.CollectCoin;
				data.ValueInt1 = (r.Count - r.OldCount);
				data.ValueInt2 = 0;
				data.ValueInt3 = 0;
				SetChangedData(data);
			}
			AchievementManager.I.SetAchievementState(AchievementFieldType.CollectionCoinCount, null, (int)(r.Count - r.OldCount));
			DB_RewardCollectionCoinLog.I.StartCoroutine(DB_RewardCollectionCoinLog.I.CheckCollectionCoinReward());
		}

		#endregion
	}
}
