/*
 * Computes summary combat stats for a deck, formats stat and cost comparisons, and builds
 * recommended decks from the player's card inventory. Deck stats come from building a battle actor
 * (`SSL.Battle.DeckActor`, the friend variant or `EncounterActor_User`) and copying its current
 * and base values into a `DeckStat`. The recommendation methods gather cards from `RO_Card`,
 * remove duplicate card IDs and sort them with the comparers defined here. They then fill slots
 * greedily under the cost cap that `CT_CharExpInfos` gives for the character's level. Everything
 * is static, and results go back through `ref` parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using Table;
using SSL;
using Dorvaria.Japan;
public class DeckUtil : MonoBehaviour
{
	/// <summary>
	/// Plain stat snapshot: `_HP` through `_EVA` hold the deck's current values, and the `_inc*`
	/// fields hold gains over base values. `GetDeckStat` sets only some of the `_inc*` fields; the
	/// rest keep their default of 0.
	/// </summary>
	public struct DeckStat
	{
		public int _HP;
		public int _ATK;
		public int _COST;
		
		public int _DEF;
		public float _SR;
		public float _CR;
		public float _RES;
		public float _EVA;
		
		public int _incHpValue;
		public int _incAtkValue;
		public int _incDefValue;
		public int _incCrValue;
		public int _incResValue;

		public float _incHpRate;
		public float _incAtkRate;
		public float _incDefRate;
		public float _incCrRate;
		public float _incResRate;
		public float _incSkillRate;
		public float _incEvaRate;
		
	}
	
	/// <summary>
	/// Builds an actor from a slot-to-inventory-index map with no leader data and returns its stats
	/// through `retStat`.
	/// </summary>
	public static void GetDeckStatsByIDeck(ref DeckStat retStat, Dictionary<DeckSlotNum, long> deckList)
    {
		InventoryData invenLeaderData = null;
		
		SSL.Battle.DeckActor deckActor = new SSL.Battle.DeckActor(deckList, invenLeaderData);
		
		retStat = GetDeckStat(deckActor);
	}
	
	/// <summary>
	/// Same as the map overload, but the stats come from a friend's deck.
	/// </summary>
	public static void GetDeckStatsByIDeck(ref DeckStat retStat, FriendDetailData friend)
	{
		SSL.Battle.DeckActor deckActor = new SSL.Battle.DeckActor_Friend(friend);
		
		retStat = GetDeckStat(deckActor);
	}

	private static DeckStat GetDeckStat(SSL.Battle.DeckActor deck)
	{
		// The HP and ATK increases are ratios against the base value, with 0 replaced by 1 to
		// avoid dividing by zero: `Hp` 1000 and `MaxHp` 1200 give (1200-1000)/1000 = 0.2. The
		// other `_inc*` fields hold raw differences, not ratios.
		return new DeckStat()
		{
			_HP = deck.MaxHp,
			_ATK = deck.CurAtk,
			_DEF = deck.CurDp,
			_CR = deck.CurCp,
			_RES = deck.CurRes,
			_EVA = deck.CurEva,
			_SR = deck.CurSr,
			_COST = deck.Cost,
			
			_incHpRate = (float)(deck.MaxHp - deck.Hp) / (float)((deck.Hp!=0)?deck.Hp:1),
			_incAtkRate = (float)(deck.CurAtk - deck.Atk) / (float)((deck.Atk!=0)?deck.Atk:1),
			_incDefValue = (int)(deck.CurDp - deck.Dp),
			_incCrRate = (float)(deck.CurCp - deck.Cp),
			_incResRate = (float)(deck.CurRes - deck.Res),
			_incEvaRate = (float)(deck.CurEva - deck.Eva),
			_incSkillRate = (float)(deck.CurSr - deck.Sr)
		};
	}

	/// <summary>
	/// Besides returning stats, this may write back into `battleData`.
	/// </summary>
	public static void GetDeckStatsByIDeck(ref DeckStat retStat, BattleData battleData)
    {
		SSL.Battle.EncounterActor deckActor = new SSL.Battle.EncounterActor_User(battleData);
		
		retStat = GetDeckStat(deckActor);
		// Both PVP totals at -1 mark them as not yet set, so both are seeded with the deck's max
		// HP; any other value leaves them untouched.
		if(battleData.PVP_TotalMonsterHP == -1 && battleData.PVP_TotalMonsterMaxHP == -1)
		{
			battleData.PVP_TotalMonsterHP = retStat._HP;
			battleData.PVP_TotalMonsterMaxHP = retStat._HP;
		}
	}

	/// <summary>
	/// Same mapping as the `DeckActor` overload, applied to an encounter actor.
	/// </summary>
	private static DeckStat GetDeckStat(SSL.Battle.EncounterActor deck)
	{
		return new DeckStat()
		{
			_HP = deck.MaxHp,
			_ATK = deck.CurAtk,
			_DEF = deck.CurDp,
			_CR = deck.CurCp,
			_RES = deck.CurRes,
			_EVA = deck.CurEva,
			_SR = deck.CurSr,
			_COST = deck.Cost,
			
			_incHpRate = (float)(deck.MaxHp - deck.Hp) / (float)((deck.Hp!=0)?deck.Hp:1),
			_incAtkRate = (float)(deck.CurAtk - deck.Atk) / (float)((deck.Atk!=0)?deck.Atk:1),
			_incDefValue = (int)(deck.CurDp - deck.Dp),
			_incCrRate = (float)(deck.CurCp - deck.Cp),
			_incResRate = (float)(deck.CurRes - deck.Res),
			_incEvaRate = (float)(deck.CurEva - deck.Eva),
			_incSkillRate = (float)(deck.CurSr - deck.Sr)
		};
	}
	
	/// <summary>
	/// Collects the leader deck's occupied slots into an index map. Without friend data it computes
	/// the player's own deck stats; with friend data it computes the friend's deck instead.
	/// </summary>
	public static void GetDeckStats(ref DeckStat retStat, FriendDetailData data = null)
	{
		Dictionary<DeckSlotNum, long> deckInvens = new Dictionary<DeckSlotNum, long>();

		Dictionary<DeckSlotNum, InventoryData> mainData = RO_Deck.GetLeader().GetInventorys();

		// Walks the slot enum from `ElementalSlot` up to the fourth support slot, so this relies
		// on those slots being numbered in that order.
		for(SSL.DeckSlotNum i = DeckSlotNum.ElementalSlot; i <= DeckSlotNum.SupportSlotFirst + 3; i++)
		{
			if(mainData.ContainsKey(i))
			{
				InventoryData inven = mainData[i];
				if(inven != null)
				{
					deckInvens.Add(i, mainData[i].Idx);
				}
			}
		}
		if(data == null)
		{
			GetDeckStatsByIDeck(ref retStat, deckInvens);
		}
		else
		{
			GetDeckStatsByIDeck(ref retStat, data);
		}
		deckInvens.Clear();deckInvens = null;
	}

	/// <summary>
	/// Returns the character level that unlocks slot `deckNum`, found by matching the table's
	/// 1-based `DeckSlot` against `deckNum`+1.
	/// </summary>
	public static int GetDeckSlotActivationLevel(int deckNum)
	{
		foreach(KeyValuePair<long, object> pair in CT_CharExpInfos.I)
		{
			CT_CharExpInfos.Row row = (CT_CharExpInfos.Row)pair.Value;
			// The first matching row in enumeration order wins.
			if(row.DeckSlot == deckNum + 1) return (int)row.Lv;
		}
		
		// The event card slot has no level row, so it reports `int.MaxValue`, a level that is
		// never reached. Any other unmatched slot returns 0.
		if(deckNum == (int)DeckSlotNum.EventCardSlot)
			return int.MaxValue;
		
		return 0;
	}
	
	/// <summary>
	/// Formats `total` together with its change from `prevTotal`, drawing a green up arrow or a red
	/// down arrow in colour markup closed by `[-]`.
	/// </summary>
	public static string ConvertToCompareString(int total, int prevTotal, string postPix = "")
	{
		// `int.MinValue` means there is no previous value to compare against. In that case, or
		// when the value is unchanged, the number prints without grouping and skips
		// `NetUtil.CheckingTextString`. Example: 1500 against 1200 gives "1,500
		// [00FF00](▲300)[-]".
		if(prevTotal == int.MinValue || total == prevTotal) 
			return string.Format("{0}{1}", total, postPix);
		else if(total > prevTotal) 
			return NetUtil.CheckingTextString(string.Format("{0:#,###0}{1} [00FF00]({2}{3:#,###0})[-]", total, postPix, "▲",total-prevTotal));
		else 
			return NetUtil.CheckingTextString(string.Format("{0:#,###0}{1} [FF0000]({2}{3:#,###0})[-]", total, postPix, "▼",prevTotal-total));
	}
	
	/// <summary>
	/// Like `ConvertToCompareString`, but prints "total / maxCost" and paints the total red
	/// whenever it exceeds the cap.
	/// </summary>
	public static string ConvertToCompareStringForCost(int maxCost, int total, int prevTotal)
	{
		if(prevTotal == int.MinValue || total == prevTotal) 
			return NetUtil.CheckingTextString(string.Format("{0:#,###0} / {1:#,###0}", total, maxCost));
		else if(total > prevTotal)
		{
			// The colour of the change depends only on its direction; the red total marks going
			// over the cap.
			if(total > maxCost)
				return NetUtil.CheckingTextString(string.Format("[FF0000]{0:#,###0}[-] / {1:#,###0} [00FF00]({2}{3:#,###0})[-]", total, maxCost, "▲",total-prevTotal));
			else 
				return NetUtil.CheckingTextString(string.Format("{0:#,###0} / {1:#,###0} [00FF00]({2}{3:#,###0})[-]", total, maxCost, "▲",total-prevTotal));
		}
		else
		{
			if(total > maxCost)
				return NetUtil.CheckingTextString(string.Format("[FF0000]{0:#,###0}[-] / {1:#,###0} [FF0000]({2}{3:#,###0})[-]", total, maxCost, "▼",prevTotal-total));
			else 
				return NetUtil.CheckingTextString(string.Format("{0:#,###0} / {1:#,###0} [FF0000]({2}{3:#,###0})[-]", total, maxCost, "▼",prevTotal-total));
		}
	}
	
	/// <summary>
	/// Linear scan of the card inventory by `Idx`; an index that is not found yields false.
	/// </summary>
	public static bool IsMaxRank(int idx)
	{
		InventoryData data = null;

		foreach(InventoryData temp in RO_Card.GetInventorys().Values)
		{
			data = temp;
			if(idx == data.Idx)
			{
				return IsMaxRank(data);
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// A missing table row counts as not max rank. `invenData` itself must not be null.
	/// </summary>
	public static bool IsMaxRank(InventoryData invenData)
	{
		CT_CardInfos.Row card_row = CT_CardInfos.I[invenData.CardID];
		
		if(card_row != null && card_row.MaxRank == invenData.Rank)
		{
			return true;
		}
		
		return false;
	}
	
	public static bool IsMaxLevel(int idx)
	{
		InventoryData data = null;

		foreach(InventoryData temp in RO_Card.GetInventorys().Values)
		{
			data = temp;
			if(idx == data.Idx)
			{
				return IsMaxLevel(data);
			}
		}

		return false;
	}
	
	/// <summary>
	/// Null data or a missing table row gives false.
	/// </summary>
	public static bool IsMaxLevel(InventoryData invenData)
	{
		if(invenData == null) return false;
		
		CT_CardInfos.Row card_row = CT_CardInfos.I[invenData.CardID];
		if(card_row == null) return false;

		// Artifacts and elementals use a table flag instead of a level; without the flag they fall
		// through to the main/support check, fail it, and return false.
		if(card_row.ItemType == Table.Enumerations.ItemType.Artifact || card_row.ItemType == Table.Enumerations.ItemType.Elemental)
		{
			if(card_row.MaxLevelFlag)
			{
				return true;
			}
		}
		// Main and support cards are at max when their level equals the table's `MaxLevel`. Every
		// other item type returns false.
		if(card_row.ItemType == Table.Enumerations.ItemType.Main || card_row.ItemType == Table.Enumerations.ItemType.Support)
		{
			if(card_row.MaxLevel == invenData.Lv)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Reports whether the inventory entry sits in any deck, checking deck numbers 0 through 4
	/// inclusive and skipping null decks.
	/// </summary>
	public static bool IsInDeck(long invenIdx)
	{
		int NUM_OF_DECKS = 4;
		
		for(int i=0; i<=NUM_OF_DECKS; ++i)
		{
			if(RO_Deck.GetDeck(i) == null) continue;
			else
			{
				Dictionary<DeckSlotNum,InventoryData> cardList = RO_Deck.GetDeck(i).GetInventorys();
				foreach(InventoryData data in cardList.Values) 
				{
					if(data.Idx == invenIdx)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Comparer for `List.Sort` that puts the highest HP+ATK first and breaks ties by higher
	/// `CardID` first.
	/// </summary>
	public static int Compare_ATK_ADD_HP(InventoryData data1, InventoryData data2)
	{
		if((data1.GetHP + data1.GetATK) > (data2.GetHP + data2.GetATK))
		{
			return -1;
		}
		if((data1.GetHP + data1.GetATK) < (data2.GetHP + data2.GetATK))
		{
			return 1;
		}
		if(data1.CardID > data2.CardID)
		{
			return -1;
		}
		if(data1.CardID < data2.CardID)
		{
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Sorts by grade, then tier, then card ID, each in descending order. Both cards need table
	/// rows, or the property access fails.
	/// </summary>
	public static int Compare_Grade_Tier_ID(InventoryData data1, InventoryData data2)
	{
		CT_CardInfos.Row card_row1 = CT_CardInfos.I[data1.CardID];
		CT_CardInfos.Row card_row2 = CT_CardInfos.I[data2.CardID];
		
		if(card_row1.Grade > card_row2.Grade)
		{
			return -1;
		}
		if(card_row1.Grade < card_row2.Grade)
		{
			return 1;
		}
		if(card_row1.Tier > card_row2.Tier)
		{
			return -1;
		}
		if(card_row1.Tier < card_row2.Tier)
		{
			return 1;
		}
		if(card_row1.CardID > card_row2.CardID)
		{
			return -1;
		}
		if(card_row1.CardID < card_row2.CardID)
		{
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Sorts by grade descending, then level descending. Full ties return 0, so `List.Sort` may
	/// leave those cards in any order.
	/// </summary>
	public static int Compare_Grade_Level(InventoryData data1, InventoryData data2)
	{
		CT_CardInfos.Row card_row1 = CT_CardInfos.I[data1.CardID];
		CT_CardInfos.Row card_row2 = CT_CardInfos.I[data2.CardID];
		
		if(card_row1.Grade > card_row2.Grade)
		{
			return -1;
		}
		if(card_row1.Grade < card_row2.Grade)
		{
			return 1;
		}
		if(data1.Lv > data2.Lv)
		{
			return -1;
		}
		if(data1.Lv < data2.Lv)
		{
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Cards are in the same family when their IDs agree in every digit but the last: 1234 and 1239
	/// both give 123, so they match.
	/// </summary>
	public static bool IsFamilyCard(int targetCardID, int compareCardID)
	{
		if((targetCardID/10) == (compareCardID/10))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Builds a recommended deck around one elemental card, using only cards that share its
	/// `HolyID`. `returnCardList` must not already hold the slots added here, because
	/// `Dictionary.Add` throws on a duplicate key.
	/// </summary>
	public static void SetHolyRecommendedDeck(ref Dictionary<DeckSlotNum, InventoryData> returnCardList, ref DeckSlotNum newLeaderSlot, long elemInvenIdx)
	{
		// The elemental must belong to the character; otherwise nothing is added.
		if(false == DB_Character.O.Cards.ContainsKey(elemInvenIdx)) return;
		
		int maxCost = 0;
		// The cost cap comes from the character's current level. A missing row or a cap of 0 or
		// less adds nothing.
		CT_CharExpInfos.Row charExpRow = CT_CharExpInfos.I[DB_Character.O.Level.Value];
		if(charExpRow != null)
		{
			maxCost = (int)charExpRow.TotalCost;
		}
		if(0 >= maxCost) 
			return;
		
		InventoryData elementalData = DB_Character.O.Cards[elemInvenIdx].GetInventory();
		if(elementalData == null) return;
		CT_CardInfos.Row elementalRow = CT_CardInfos.I[elementalData.CardID];
		if(elementalRow == null) return;
		
		List<InventoryData> mainInvenList = new List<InventoryData>();
		List<InventoryData> supportInvenList = new List<InventoryData>();
		List<InventoryData> artefactInvenList = new List<InventoryData>();
		
		InventoryData invenData = null;
		CT_CardInfos.Row cardRow = null;
		
		// Buckets matching cards by type, keeping only the first inventory entry of each exact
		// `CardID` for main and support.
		foreach(KeyValuePair<long, InventoryData> inven in RO_Card.GetInventorys())
		{
			invenData = inven.Value;
			
			cardRow = CT_CardInfos.I[invenData.CardID];
			if(cardRow == null) continue;
			
			// Cards whose `HolyID` differs from the elemental's are dropped before the type check.
			if(elementalRow.HolyID != cardRow.HolyID) continue;
			
			if(Table.Enumerations.ItemType.Main == invenData.GetItemType)
			{
				bool sameFamily = false;
				for(int i=0; i<mainInvenList.Count; ++i)
				{
					if(mainInvenList[i].CardID == invenData.CardID)
					{
						sameFamily = true;
						break;
					}
				}
				if(false == sameFamily)
					mainInvenList.Add(invenData);
			}
			else if(Table.Enumerations.ItemType.Support == invenData.GetItemType)
			{
				bool sameFamily = false;
				for(int i=0; i<supportInvenList.Count; ++i)
				{
					if(supportInvenList[i].CardID == invenData.CardID)
					{
						sameFamily = true;
						break;
					}
				}
				if(false == sameFamily)
					supportInvenList.Add(invenData);
			}
			else if(Table.Enumerations.ItemType.Elemental == invenData.GetItemType)
			{
				continue;
			}
			else if(Table.Enumerations.ItemType.Artifact == invenData.GetItemType)
			{
				artefactInvenList.Add(invenData);
			}
		}
		
		////////////////////Artefact////////////////////
		bool sameElementalHolyArtefact = true; 
		// When no artifact matches the elemental's holy ID, every artifact is taken instead, and
		// that list is later sorted by grade and level rather than by grade, tier and ID.
		if(0 >= artefactInvenList.Count) 
		{
			sameElementalHolyArtefact = false;
			foreach(KeyValuePair<long, InventoryData> inven in RO_Card.GetInventorys())
			{
				invenData = inven.Value;
				cardRow = CT_CardInfos.I[invenData.CardID];
				if(cardRow == null || Table.Enumerations.ItemType.Artifact != invenData.GetItemType) continue;
				artefactInvenList.Add(invenData);
			}
		}
		
		if(0 >= mainInvenList.Count && 0 >= supportInvenList.Count) 
			return;
		
		// The sorts put the strongest candidates first, so the greedy fill below tries them first.
		mainInvenList.Sort(Compare_Grade_Level);
		supportInvenList.Sort(Compare_Grade_Level);
		if(false == sameElementalHolyArtefact)
		{
			artefactInvenList.Sort(Compare_Grade_Level);
		}
		else
		{
			artefactInvenList.Sort(Compare_Grade_Tier_ID);
		}
		// The elemental and the top artifact occupy two of the 10 slots before the cost loop
		// starts; their cost is not added to `costSum`.
		returnCardList.Add(DeckSlotNum.ElementalSlot, elementalData);
		if(0 < artefactInvenList.Count)
		{
			returnCardList.Add(DeckSlotNum.ArtefactSlot, artefactInvenList[0]);
		}
		
		int costSum = 0;
		int mainCountIndex = 0;  int mainRegisterIndex = 0;
		int supportCountIndex = 0;  int supportRegisterIndex = 0;
		bool selectLeader = false;
		int maxCardListSize = 10;
		int maxMaincCardListSize = 4;
		int maxSupportCardListSize = 4;
		
		bool isFullMain = false, isFullSupport = false;
		
		// Each pass adds at most one main card and one support card, up to 4 of each, until 10
		// cards are placed, the cap is reached, or both sides are exhausted.
		while((maxCardListSize > returnCardList.Count) && (maxCost > costSum))
		{
			if(maxMaincCardListSize > mainRegisterIndex && mainCountIndex < mainInvenList.Count)
			{
				// Scanning resumes at `mainCountIndex`, so a candidate skipped once is never
				// retried.
				for(int j=mainCountIndex; j<mainInvenList.Count; ++j)
				{
					// The index advances for every candidate examined, including rejected ones.
					mainCountIndex ++;
					bool sameFamily = false;
					foreach(InventoryData temp in returnCardList.Values)
					{
						// Family is checked against every card already placed, the elemental and
						// artifact included.
						if(DeckUtil.IsFamilyCard(mainInvenList[j].CardID, temp.CardID)) 
						{
							sameFamily = true;
							break;
						}
					}
					if(false == sameFamily)
					{
						// A candidate is skipped if it would push the total past the cap: with a
						// cap of 50 and 45 used, a card costing 6 (total 51) is passed over.
						if(maxCost >= (costSum + mainInvenList[j].GetCost))
						{
							returnCardList.Add((DeckSlotNum)(mainRegisterIndex+(int)DeckSlotNum.LeaderSlot), mainInvenList[j]);
							costSum += mainInvenList[j].GetCost;
							// The leader becomes the first placed card that is not time-limited.
							// Main cards are tried before support in each pass; if every placed
							// card is time-limited, `newLeaderSlot` is left unchanged.
							if(false == selectLeader && false == SSLUtil.IsTimeLimitCard(mainInvenList[j]))
							{
								newLeaderSlot = (DeckSlotNum)((int)DeckSlotNum.LeaderSlot + mainRegisterIndex);
								selectLeader = true;
							}
							mainRegisterIndex ++;
							break;
						}
					}
				}
			}
			else
			{
				// Set only when a pass begins with the main cap reached or its candidates used up.
				// A pass that scans the rest without placing a card sets it on the next pass.
				isFullMain = true;
			}
			if(maxSupportCardListSize > supportRegisterIndex && supportCountIndex < supportInvenList.Count)
			{
				for(int j=supportCountIndex; j<supportInvenList.Count; ++j)
				{
					supportCountIndex ++;
					bool sameFamily = false;
					foreach(InventoryData temp in returnCardList.Values)
					{
						if(DeckUtil.IsFamilyCard(supportInvenList[j].CardID, temp.CardID)) 
						{
							sameFamily = true;
							break;
						}
					}
					if(false == sameFamily)
					{
						if(maxCost >= (costSum + supportInvenList[j].GetCost))
						{
							returnCardList.Add((DeckSlotNum)(supportRegisterIndex+(int)DeckSlotNum.SupportSlotFirst), supportInvenList[j]);
							costSum += supportInvenList[j].GetCost;
							if(false == selectLeader && false == SSLUtil.IsTimeLimitCard(supportInvenList[j]))
							{
								newLeaderSlot = (DeckSlotNum)((int)DeckSlotNum.SupportSlotFirst + supportRegisterIndex);
								selectLeader = true;
							}
							supportRegisterIndex ++;
							break;
						}
					}
				}
			}
			else
			{
				isFullSupport = true;
			}
			
			// Stops once neither side can contribute; otherwise each pass advances at least one
			// scan index, so the loop ends.
			if(false != isFullMain && false != isFullSupport)
				break;
		}
		mainInvenList.Clear();mainInvenList = null;
		supportInvenList.Clear();supportInvenList = null;
		artefactInvenList.Clear();artefactInvenList = null;
	}
	
	/// <summary>
	/// Builds a recommended deck from the whole inventory, with the same greedy fill as
	/// `SetHolyRecommendedDeck` but no holy filter, and picks the best elemental itself.
	/// </summary>
	public static void SetRecommendedDeck(ref Dictionary<DeckSlotNum, InventoryData> returnCardList, ref DeckSlotNum newLeaderSlot)
	{
		int maxCost = 0;
		CT_CharExpInfos.Row charExpRow = CT_CharExpInfos.I[DB_Character.O.Level.Value];
		if(charExpRow != null)
		{
			maxCost = (int)charExpRow.TotalCost;
		}
		if(0 >= maxCost) 
			return;
		
		List<InventoryData> mainInvenList = new List<InventoryData>();
		List<InventoryData> supportInvenList = new List<InventoryData>();
		List<InventoryData> elementalInvenList = new List<InventoryData>();
		List<InventoryData> artefactInvenList = new List<InventoryData>();
		
		InventoryData invenData = null;
		
		foreach(KeyValuePair<long, InventoryData> inven in RO_Card.GetInventorys())
		{
			invenData = inven.Value;
			
			if(Table.Enumerations.ItemType.Main == invenData.GetItemType)
			{
				bool sameFamily = false;
				for(int i=0; i<mainInvenList.Count; ++i)
				{
					if(mainInvenList[i].CardID == invenData.CardID)
					{
						sameFamily = true;
						break;
					}
				}
				if(false == sameFamily)
					mainInvenList.Add(invenData);
			}
			else if(Table.Enumerations.ItemType.Support == invenData.GetItemType)
			{
				bool sameFamily = false;
				for(int i=0; i<supportInvenList.Count; ++i)
				{
					if(supportInvenList[i].CardID == invenData.CardID)
					{
						sameFamily = true;
						break;
					}
				}
				if(false == sameFamily)
					supportInvenList.Add(invenData);
			}
			else if(Table.Enumerations.ItemType.Elemental == invenData.GetItemType)
			{
				elementalInvenList.Add(invenData);
			}
			else if(Table.Enumerations.ItemType.Artifact == invenData.GetItemType)
			{
				artefactInvenList.Add(invenData);
			}
		}
		
		// Needs at least one elemental and at least one main or support card; otherwise
		// `returnCardList` is left untouched.
		if(0 >= elementalInvenList.Count || 
			(0 >= mainInvenList.Count && 0 >= supportInvenList.Count)) 
			return;
		
		// Main and support are ranked by raw HP+ATK here, while the elemental and artifact are
		// ranked by grade, tier and ID.
		mainInvenList.Sort(Compare_ATK_ADD_HP);
		supportInvenList.Sort(Compare_ATK_ADD_HP);
		elementalInvenList.Sort(Compare_Grade_Tier_ID);
		artefactInvenList.Sort(Compare_Grade_Tier_ID);
		if(0 < elementalInvenList.Count)
		{
			returnCardList.Add(DeckSlotNum.ElementalSlot, elementalInvenList[0]);
		}
		if(0 < artefactInvenList.Count)
		{
			returnCardList.Add(DeckSlotNum.ArtefactSlot, artefactInvenList[0]);
		}
		
		int costSum = 0;
		int mainCountIndex = 0;  int mainRegisterIndex = 0;
		int supportCountIndex = 0;  int supportRegisterIndex = 0;
		bool selectLeader = false;
		int maxCardListSize = 10;
		int maxMaincCardListSize = 4;
		int maxSupportCardListSize = 4;
		
		bool isFullMain = false, isFullSupport = false;
		
		// Same fill rules as in `SetHolyRecommendedDeck`: one main then one support per pass,
		// family and cost checks, and at most 4 of each.
		while((maxCardListSize > returnCardList.Count) && (maxCost > costSum))
		{
			if(maxMaincCardListSize > mainRegisterIndex && mainCountIndex < mainInvenList.Count)
			{
				for(int j=mainCountIndex; j<mainInvenList.Count; ++j)
				{
					mainCountIndex ++;
					bool sameFamily = false;
					foreach(InventoryData temp in returnCardList.Values)
					{
						if(DeckUtil.IsFamilyCard(mainInvenList[j].CardID, temp.CardID)) 
						{
							sameFamily = true;
							break;
						}
					}
					if(false == sameFamily)
					{
						if(maxCost >= (costSum + mainInvenList[j].GetCost))
						{
							returnCardList.Add((DeckSlotNum)(mainRegisterIndex+(int)DeckSlotNum.LeaderSlot), mainInvenList[j]);
							costSum += mainInvenList[j].GetCost;
							if(false == selectLeader && false == SSLUtil.IsTimeLimitCard(mainInvenList[j]))
							{
								newLeaderSlot = (DeckSlotNum)((int)DeckSlotNum.LeaderSlot + mainRegisterIndex);
								selectLeader = true;
							}
							mainRegisterIndex ++;
							break;
						}
					}
				}
			}
			else
			{
				isFullMain = true;
			}
			if(maxSupportCardListSize > supportRegisterIndex && supportCountIndex < supportInvenList.Count)
			{
				for(int j=supportCountIndex; j<supportInvenList.Count; ++j)
				{
					supportCountIndex ++;
					bool sameFamily = false;
					foreach(InventoryData temp in returnCardList.Values)
					{
						if(DeckUtil.IsFamilyCard(supportInvenList[j].CardID, temp.CardID)) 
						{
							sameFamily = true;
							break;
						}
					}
					if(false == sameFamily)
					{
						if(maxCost >= (costSum + supportInvenList[j].GetCost))
						{
							returnCardList.Add((DeckSlotNum)(supportRegisterIndex+(int)DeckSlotNum.SupportSlotFirst), supportInvenList[j]);
							costSum += supportInvenList[j].GetCost;
							if(false == selectLeader && false == SSLUtil.IsTimeLimitCard(supportInvenList[j]))
							{
								newLeaderSlot = (DeckSlotNum)((int)DeckSlotNum.SupportSlotFirst + supportRegisterIndex);
								selectLeader = true;
							}
							supportRegisterIndex ++;
							break;
						}
					}
				}
			}
			else
			{
				isFullSupport = true;
			}
			
			if(false != isFullMain && false != isFullSupport)
				break;
		}
		mainInvenList.Clear();mainInvenList = null;
		supportInvenList.Clear();supportInvenList = null;
		elementalInvenList.Clear();elementalInvenList = null;
		artefactInvenList.Clear();artefactInvenList = null;
	}
}
