/*
 * Row for one card owned by a character: card ID, level and rank, lock and experience attributes.
 * Its static helpers look cards up in DB_Character.I[MID].Cards, with an MID of 0 standing for
 * DB_Account.I.MID, and combine them with the CT_CardInfos and CT_CardStatInfos tables to get
 * stats, cost, inventory views and selectable card lists. A locked card, or one that
 * RO_Deck.GetDecksFromCardIdx finds in a deck, is left out of the material and selection lists.
 * GetEleBuffKiDecCombat reads DB_Character.O instead and turns elemental skill values into a
 * multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;
using Mosframe.Linq;
using Table;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
	[Serializable]
	public class RO_Card : DB_Base.Row
	{
		[xFieldName("Name")]
		[xTableLink(typeof(CT_CardInfos), "CardID")]
		public xXorInt	CardID 	= 0; //キャラクタマスタテーブルのindex+ユニークID
		[xFieldName("Count")]
		public xXorLong	Level 	= 0;
		public RO_Card.Attributes Attribute = new RO_Card.Attributes(string.Empty);
		public DateTime Created = DateTime.MinValue;
		public DateTime Modified = DateTime.MinValue;
		public DateTime ExpireTime = DateTime.MinValue; // 再生成可能日時
		public xXorInt	RenewCount = 0;					// 再生成回数	
		
		public override void   Validate   ( RM_Base rm )
		{
			base.Validate( rm );
			// The base validation runs first; if the attributes then fail the check against the
			// code tables, error 200 is raised through rm.
			if( xUnityObjectTable.ValidateObject(Attribute, TableManager.I.CodeTables, 0)==false )  rm.OpenErrorMessage(200);
		}
		
		public RO_Card(){}
		
		public int GetHP()
		{
			// The level cap comes from the card table. The base stat DHP and the growth value MHP
			// fall back to 0 when the card has no stat row, and CT_Base.GetStatus combines them
			// with the current Level.
			int MaxLevel = (int)CT_CardInfos.I[CardID].MaxLevel;
			int HP = CT_CardStatInfos.I[CardID]==null? 0:(int)CT_CardStatInfos.I[CardID].DHP;
			int GrowType = CT_CardStatInfos.I[CardID]==null? 0:(int)CT_CardStatInfos.I[CardID].MHP;
			return (int)CT_Base.GetStatus( HP, GrowType, MaxLevel, Level );
		}
		
		public int GetAttack()
		{
			// Same path as GetHP, using DATK as the base value and MATK as the growth value.
			int MaxLevel = (int)CT_CardInfos.I[CardID].MaxLevel;
			int Attack = CT_CardStatInfos.I[CardID]==null? 0:(int)CT_CardStatInfos.I[CardID].DATK;
			int GrowType = CT_CardStatInfos.I[CardID]==null? 0:(int)CT_CardStatInfos.I[CardID].MATK;
			return (int)CT_Base.GetStatus( Attack, GrowType, MaxLevel, Level );
		}

		public static RO_Card GetCard(long Idx, long MID = 0)
		{
			// An MID of 0 means the logged-in account; this rule holds for every helper below.
			if (MID == 0) MID = DB_Account.I.MID;
			RO_Card result = null;
			// TryGetValue leaves result null when the character owns no card with that Idx.
			DB_Character.I[MID].Cards.TryGetValue(Idx, out result);
			return result;
		}
		
		public static RO_Card GetCardFromCardID(int CardID, long MID = 0)
		{
			if (MID == 0) MID = DB_Account.I.MID;
			RO_Card result = null;

			// The loop has no break, so when several owned cards share the CardID, the last one in
			// enumeration order is returned.
			foreach (var row in DB_Character.I[MID].Cards)
			{
				if (row.Value.CardID.Value == CardID)
				{
					result = row.Value;
				}
			}
			return result;
		}
		
		public static List<RO_Card> GetCards(CardItemType CardType, long MID = 0)
		{
			if (MID == 0) MID = DB_Account.I.MID;
			List<RO_Card> list = new List<RO_Card>();
			
			// For each card definition of the requested ItemType, every owned card with that
			// CardID is added. The list follows definition order first, then owned order.
			foreach(CT_CardInfos.Row cardRow in CT_CardInfos.I.Finds<CT_CardInfos.Row>("ItemType", (int)CardType))
			{
				var user = DB_Character.I[MID];
				foreach (RO_Card ro_card in user.Cards.Finds("CardID", cardRow.CardID))
				{
					list.Add(ro_card);
				}
			}
			return list;
		}
		
		public CT_CardInfos.Row GetCardInfo()
		{
			return CT_CardInfos.I[(long)this.CardID];
		}
		
		public static int GetCost(long Idx, long MID = 0)
		{
			if (MID == 0) MID = DB_Account.I.MID;
			
			try
			{
				// Index 0 costs 0.
				if (Idx == 0)
				{
					return 0;
				}
				
				// An unknown Idx also costs 0, and the catch below turns any exception in this
				// block into 0; a failure while resolving MID above the try is not caught.
				RO_Card card = GetCard(Idx, MID);
				
				if (card == null)
				{
					return 0;
				}
				
				CT_CardInfos.Row row = CT_CardInfos.I[card.CardID];
				
				return (int)row.Cost;
			}
			catch
			{
				return 0;
			}
		}
		
		public InventoryData GetInventory(long MID = 0)
		{
			if (MID == 0) MID = DB_Account.I.MID;
			// The lock flag is true when Lock is above 0, and the in-deck flag is true when any
			// deck holds this card's Idx.
			return new InventoryData(
			   (int)this.CardID, 
			   (int)this.Level,
			   (int)this.Attribute.Rank,
			   this.Attribute.Lock > 0,
			   this.Idx,
			   (int)this.Attribute.Exp,
			   this.Created,
			   RO_Deck.GetDecksFromCardIdx(this.Idx).Count > 0,
			   MID);
		}
		
		public static Dictionary<long, InventoryData> GetInventorys(long MID = 0)
		{
			if (MID == 0) MID = DB_Account.I.MID;
			Dictionary<long, InventoryData> results = new Dictionary<long, InventoryData>();

			foreach (var row in DB_Character.I[MID].Cards)
			{  
				InventoryData data = row.Value.GetInventory(MID);
				
				// Entries are keyed by the Cards dictionary key and not by the row's Idx field.
				results[row.Key] = data;
			}
			return results;
		}
		
		public static InventoryData GetInventory(long Idx, long MID)
		{
			// An Idx of 0 or less returns null before MID is resolved; unlike the instance
			// overload, MID has no default here.
			if (Idx <= 0) return null;
			if (MID == 0) MID = DB_Account.I.MID;
			RO_Card card = GetCard(Idx, MID);
			if (card == null)
			{
				return null;
			}
			return card.GetInventory(MID);
		}
		
		public static List<RO_Card> GetEvolutionMtrlCards(List<int> CardID, long EvolutionIdx, long MID = 0)
		{
			if (MID == 0) MID = DB_Account.I.MID;
			var resultCards = new List<RO_Card>();
			
			foreach(var row in DB_Character.I[MID].Cards.Values)
			{ 
				// Material candidates must match one of the given CardIDs, must not be the card
				// being evolved, must be unlocked and must not sit in any deck.
				if(!CardID.Contains((int)row.CardID))
				{
					continue;
				}
				
				if (row.Idx == EvolutionIdx)
				{
					continue;
				}
				
				if (row.Attribute.Lock > 0)
				{
					continue;
				}
				
				List<RO_Deck> decks =  RO_Deck.GetDecksFromCardIdx(row.Idx);
				if (decks != null && decks.Count > 0)
				{
					continue;
				}
				
				
				resultCards.Add(row);
			}
			
			return resultCards;
		}
		
		public static List<RO_Card> GetSelectableCards(long TargetCardIdx = 0, long MID = 0)
		{
			if (MID == 0) MID = DB_Account.I.MID;
			var resultCards = new List<RO_Card>();
			
			foreach(var row in DB_Character.I[MID].Cards.Values)
			{
				if (row.Idx == TargetCardIdx)
				{
					continue;
				}
				
				// Artifact and elemental cards are never selectable, and the target card, locked
				// cards and deck members are skipped as well.
				if (row.GetCardInfo().ItemType == ItemType.Artifact || row.GetCardInfo().ItemType == ItemType.Elemental)
				{
					continue;
				}

				if (row.Attribute.Lock > 0)
				{
					continue;
				}
				
				List<RO_Deck> decks =  RO_Deck.GetDecksFromCardIdx(row.Idx);
				if (decks != null && decks.Count > 0)
				{
					continue;
				}
				
				
				resultCards.Add(row);
			}

			
			// The filtered list is ordered by Level and then by Rank through the Mosframe.Linq
			// query operators before ToList copies it out.
			var query=resultCards.AsQueryable();
			
			if(query != null)
			{
				query = query.OrderBy(p => p.Level.Value);
				query = query.OrderBy(p => p.Attribute.Rank.Value);
			}
			
			return query.ToList<RO_Card>();
		}
		
		public static float GetEleBuffKiDecCombat(long cardIdx)
		{
			// The card and any helper elemental are read from DB_Character.O, not from a character
			// chosen by MID.
			var myCardId    = DB_Character.O.Cards[cardIdx].CardID;
			var myCardInfo  = CT_CardInfos.I[myCardId];
			var mySkillInfo = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", myCardInfo.GeneralSkillID);
			var myEleSkill  = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", mySkillInfo.SkillID);
			
			int value = 0;
			// Only elemental skills of type KiSubCombat add to the reduction.
			if (myEleSkill.ElementalSkillType == ElementalSkillType.KiSubCombat)
			{
				value += myEleSkill.Value;
			}
			
			// The helper counts only when a Helper object exists and its HelperMID is nonzero.
			if (DB_Character.O.Helper != null && DB_Character.O.Helper.HelperMID != 0)
			{
				var helperCardId    = DB_Character.O.Helper.Attribute.ElementalID;
				var helperCardInfo  = CT_CardInfos.I[helperCardId];
				var helperSkillInfo = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", helperCardInfo.GeneralSkillID);
				var helperEleSkill  = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", helperSkillInfo.SkillID);

				if (helperEleSkill.ElementalSkillType == ElementalSkillType.KiSubCombat)
				{
					value += helperEleSkill.Value;
				}
			}

			// Each point of value removes one percent. For example, a card value of 10 and a
			// helper value of 5 give 1 - 0.15 = 0.85. The sum is not clamped, so a total above 100
			// gives a value below zero.
			return 1 - (value * 0.01f);
		}
		
		[Serializable]
		public class Attributes : DB_Base.Row.Attributes
		{
			public xXorInt Rank	= 0;
			/// <summary>
			/// The filters above treat any Lock value greater than 0 as locked.
			/// </summary>
			public xXorInt Lock	= 0;
			public xXorLong Exp = 0;
			
			public Attributes(string JsonString):base(JsonString){}
			public Attributes(xJsonData JsonData):base(JsonData){}
		}

		
	}
}
