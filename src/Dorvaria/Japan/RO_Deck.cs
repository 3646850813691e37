/*
 * Models a saved card deck: ten card-index slots (elemental, artifact, four main, four sub), a
 * leader reference and a cached total cost. Instance methods resolve those indices into cards or
 * inventory entries through RO_Card, for the owner given by MID or for the current account when
 * MID is 0, and sum stats or cost over the slots. Static helpers search the owner's deck
 * collection in DB_Character, for example by deck ID, by the type bit or by a contained card. The
 * slot-to-enum mapping used here is SSL.DeckSlotNum, and cost is cached in Attributes.Cost, so it
 * must be recomputed through SetCost after any slot changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mosframe;
using Table;

namespace Dorvaria.Japan
{
    [Serializable]
    public class RO_Deck : DB_Base.Row
    {
        /// <summary>
        /// Values for the Type field; GetLeader and GetBattle test Type with a bitwise AND against
        /// 1, so any Type with the low bit set qualifies.
        /// </summary>
        public class TYPE
        {
            public const int NORMAL = 0;
            public const int LEADER = 1;
            public const int BATTLE = 1;
        }

        [Serializable]
        public class Attributes : DB_Base.Row.Attributes
        {
            /// <summary>
            /// Every slot holds a card index, not a card ID; 0 is used as "empty", and CheckChards
            /// writes 0 into slots whose card can no longer be found.
            /// </summary>
            public xXorLong Elemental = 0;
            public xXorLong Artifact = 0;
            public xXorLong Leader = 0;
            public xXorLong Main1 = 0;
            public xXorLong Main2 = 0;
            public xXorLong Main3 = 0;
            public xXorLong Main4 = 0;
            public xXorLong Sub1 = 0;
            public xXorLong Sub2 = 0;
            public xXorLong Sub3 = 0;
            public xXorLong Sub4 = 0;
            /// <summary>
            /// Cached sum of the slot cards' costs, only as fresh as the last SetCost call.
            /// </summary>
            public xXorInt Cost = 0;

            public Attributes(string JsonString) : base(JsonString) {}
            public Attributes(xJsonData JsonData) : base(JsonData) {}

            /// <summary>
            /// Finds which slot holds the leader by comparing indices, checking main slots before
            /// sub slots. Example: Leader = 5 with Main3 = 5 returns MainSlot3. When Leader is 0 it
            /// matches the first empty slot in that order.
            /// </summary>
            public SSL.DeckSlotNum GetLeaderSlotNum()
            {
                if (this.Leader == this.Main1)
                    return SSL.DeckSlotNum.MainSlot1;
                if (this.Leader == this.Main2)
                    return SSL.DeckSlotNum.MainSlot2;
                if (this.Leader == this.Main3)
                    return SSL.DeckSlotNum.MainSlot3;
                if (this.Leader == this.Main4)
                    return SSL.DeckSlotNum.MainSlot4;

                if (this.Leader == this.Sub1)
                    return SSL.DeckSlotNum.SupportSlot1;
                if (this.Leader == this.Sub2)
                    return SSL.DeckSlotNum.SupportSlot2;
                if (this.Leader == this.Sub3)
                    return SSL.DeckSlotNum.SupportSlot3;
                if (this.Leader == this.Sub4)
                    return SSL.DeckSlotNum.SupportSlot4;

                // Reached when the leader index appears in none of the eight main or sub slots;
                // the elemental and artifact slots are never compared.
                return SSL.DeckSlotNum.None;
            }

        }

        [xFieldName("Name")]
        public xXorLong ID = 0;
        /// <summary>
        /// Read as a bit field by the static finders: (Type &amp; 1) &gt; 0 marks the deck that
        /// GetLeader returns.
        /// </summary>
        [xFieldName("Count")]
        public xXorLong Type = 0;
        public DateTime Created = DateTime.MinValue;
        public DateTime Modified = DateTime.MinValue;
        public Attributes Attribute = new Attributes(string.Empty);

        public RO_Deck() { }

        /// <summary>
        /// Runs the base validation, then checks the attribute block against the code tables; on
        /// failure it only raises an error message through rm and does not throw or stop the
        /// caller.
        /// </summary>
        public override void Validate(RM_Base rm)
        {
            base.Validate(rm);

            if (!xUnityObjectTable.ValidateObject(Attribute, TableManager.I.CodeTables))
            {
                rm.OpenErrorMessage(eResultCode.ERROR_LOCAL_DATA_INVALID);
            }
        }

        /// <summary>
        /// MID 0 stands for the logged-in account, the same defaulting rule used by most methods
        /// here.
        /// </summary>
        public RO_Card GetLeaderCard(long MID = 0)
        {
            if (MID == 0) 
            { 
                MID = DB_Account.I.MID; 
            }

            return RO_Card.GetCard(Attribute.Leader, MID);
        }

        public RO_Card GetElementalCard(long MID = 0)
        {
            if (MID == 0) 
            { 
                MID = DB_Account.I.MID; 
            }

            return RO_Card.GetCard(Attribute.Elemental, MID);
        }

        public RO_Card GetArtifectCard(long MID = 0)
        {
            if (MID == 0) 
            { 
                MID = DB_Account.I.MID; 
            }

            return RO_Card.GetCard(Attribute.Artifact, MID);
        }
		
        public SSL.DeckSlotNum GetLeaderCardSlot()
        {
            return Attribute.GetLeaderSlotNum();
        }

		/// <summary>
		/// Follows the elemental slot to its card, then to that card's CT_CardInfos row by CardID,
		/// and returns its HolyID; a missing card or table row gives None. Uses the current account
		/// because GetElementalCard is called without a MID.
		/// </summary>
		public Enumerations.HolyID GetHolyID()
		{
			var card = GetElementalCard();
			if (card == null)
				return Enumerations.HolyID.None;
				
            CT_CardInfos.Row lastActiveCard = CT_CardInfos.I[card.CardID];
			if (lastActiveCard == null)
				return Enumerations.HolyID.None;

            return lastActiveCard.HolyID;
        }

        /// <summary>
        /// Clears every slot whose index no longer resolves to a card for the current account, then
        /// recomputes Cost; clearing comes first so the new cost excludes the removed cards. The
        /// Leader field is not checked.
        /// </summary>
        public void CheckChards()
        {
            if (RO_Card.GetCard(Attribute.Elemental) == null) { Attribute.Elemental = 0; }
            if (RO_Card.GetCard(Attribute.Artifact) == null) { Attribute.Artifact = 0; }
            if (RO_Card.GetCard(Attribute.Main1) == null) { Attribute.Main1 = 0; }
            if (RO_Card.GetCard(Attribute.Main2) == null) { Attribute.Main2 = 0; }
            if (RO_Card.GetCard(Attribute.Main3) == null) { Attribute.Main3 = 0; }
            if (RO_Card.GetCard(Attribute.Main4) == null) { Attribute.Main4 = 0; }
            if (RO_Card.GetCard(Attribute.Sub1) == null) { Attribute.Sub1 = 0; }
            if (RO_Card.GetCard(Attribute.Sub2) == null) { Attribute.Sub2 = 0; }
            if (RO_Card.GetCard(Attribute.Sub3) == null) { Attribute.Sub3 = 0; }
            if (RO_Card.GetCard(Attribute.Sub4) == null) { Attribute.Sub4 = 0; }

            RO_Deck.SetCost(Attribute);
        }

        /// <summary>
        /// Builds a slot-to-inventory map for the ten deck slots, leaving out slots whose inventory
        /// lookup returns null, so the map can hold fewer than ten entries.
        /// </summary>
        public Dictionary<SSL.DeckSlotNum, InventoryData> GetInventorys(long MID = 0)
        {
            if (MID == 0)
            {
                MID = DB_Account.I.MID;
            }

            var ret = new Dictionary<SSL.DeckSlotNum, InventoryData>();

            InventoryData data = null;

            data = RO_Card.GetInventory(Attribute.Elemental, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.ElementalSlot] = data;

			data = RO_Card.GetInventory(Attribute.Artifact, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.ArtefactSlot] = data;

            data = RO_Card.GetInventory(Attribute.Main1, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.MainSlot1] = data;

            data = RO_Card.GetInventory(Attribute.Main2, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.MainSlot2] = data;

            data = RO_Card.GetInventory(Attribute.Main3, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.MainSlot3] = data;

            data = RO_Card.GetInventory(Attribute.Main4, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.MainSlot4] = data;

            data = RO_Card.GetInventory(Attribute.Sub1, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.SupportSlot1] = data;

            data = RO_Card.GetInventory(Attribute.Sub2, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.SupportSlot2] = data;

            data = RO_Card.GetInventory(Attribute.Sub3, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.SupportSlot3] = data;

            data = RO_Card.GetInventory(Attribute.Sub4, MID);
            if (null != data)
                ret[SSL.DeckSlotNum.SupportSlot4] = data;

            data = null;
            if (null != data)
                ret[SSL.DeckSlotNum.FriendElementalSlot] = data;

            data = null;
            if (null != data)
                ret[SSL.DeckSlotNum.FriendArtefactSlot] = data;

            data = null;
            if (null != data)
                ret[SSL.DeckSlotNum.AssistSlot] = data;

            // A helper counts only while within 30 minutes of its Modified time, measured against
            // server time. Example: modified 20 minutes before server time gives 600 remaining
            // seconds, so the friend elemental and artifact slots are added; after 30 minutes they
            // are left out.
            if (DB_Character.I[MID].Helper.HelperMID != 0)
            {
                var helper = DB_Character.I[MID].Helper;
                var endTime = helper.Modified.AddMinutes(30);
                if ((endTime - DB_Result.I.ServerTime).TotalSeconds > 0)
                {
                    ret[SSL.DeckSlotNum.FriendElementalSlot] 
                        = new InventoryData((int)helper.Attribute.ElementalID, (int)helper.Attribute.ElementalLevel, 0, true, DateTime.MinValue);

                    ret[SSL.DeckSlotNum.FriendArtefactSlot] 
                        = new InventoryData((int)helper.Attribute.ArtifactID, (int)helper.Attribute.ArtifactLevel, 0, true, DateTime.MinValue);
                }
            }

            return ret;
        }
        /// <summary>
        /// Unlike the instance overload, stores the lookup result for each key even when it is
        /// null, so the output has exactly the input's keys; a null input gives an empty map.
        /// </summary>
        public static Dictionary<SSL.DeckSlotNum, InventoryData> GetInventorys(Dictionary<SSL.DeckSlotNum, long> CardIdxs, long MID = 0)
        {
            if (MID == 0)
            {
                MID = DB_Account.I.MID;
            }

            var ret = new Dictionary<SSL.DeckSlotNum, InventoryData>();
            if (CardIdxs == null)
            {
                return ret;
            }

            foreach (var v in CardIdxs)
            {
                ret[v.Key] = RO_Card.GetInventory(v.Value, MID);
            }

            return ret;
        }

        /// <summary>
        /// Keys the result by card ID rather than slot, so two slots holding the same card ID
        /// collapse into one entry, the later one in enumeration order winning. Entries with no
        /// inventory or a CardID of 0 or less are dropped.
        /// </summary>
        public static Dictionary<int, InventoryData> GetCardIDListInDeck(Dictionary<SSL.DeckSlotNum, long> CardIdxs, long MID = 0)
        {
            if (MID == 0)
            {
                MID = DB_Account.I.MID;
            }

            var ret = new Dictionary<int, InventoryData>();

            foreach (var v in CardIdxs)
            {
                var tmp = RO_Card.GetInventory(v.Value, MID);
                if (tmp != null && tmp.CardID > 0)
                {
                    ret[tmp.CardID] = tmp;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the row's Idx of the deck with the given ID, or 0 when the owner has no such
        /// deck.
        /// </summary>
        public static long GetDeckIdx(int DeckID, long MID = 0)
        {
            RO_Deck row = GetDeck(DeckID, MID);
            if (row != null)
                return row.Idx;

            return 0;
        }

        public static RO_Deck GetDeck(int DeckID, long MID = 0)
        {
            if (MID == 0) { MID = DB_Account.I.MID; }

            // First deck whose ID equals DeckID in the collection's enumeration order; null when
            // none matches.
            return DB_Character.I[MID].Decks.Values.Where(p => p.ID == DeckID).FirstOrDefault();
        }

        public static RO_Deck GetLeader(long MID = 0)
        {
            if (MID == 0) { MID = DB_Account.I.MID; }

            // First deck with the low Type bit set; null when the owner has none.
            return DB_Character.I[MID].Decks.Values.Where(i => (i.Type & 1) > 0).FirstOrDefault();
        }

        public static RO_Deck GetBattle(long MID = 0)
        {
            if (MID == 0) { MID = DB_Account.I.MID; }

            // Same filter as GetLeader, so both return the same deck.
            return DB_Character.I[MID].Decks.Values.Where(i => (i.Type & 1) > 0).FirstOrDefault();
        }

        public static RO_Deck GetArena(long MID = 0)
        {
            if (MID == 0) { MID = DB_Account.I.MID; }

            // Takes whatever deck is at position 0 of the owner's collection, with no check on ID
            // or Type.
            return DB_Character.I[MID].Decks.GetValueByIndex(0);
        }

        /// <summary>
        /// Overwrites DeckAttrib.Cost with the sum of RO_Card.GetCost over all ten slots, including
        /// elemental and artifact, and returns that sum. Example: card costs 3, 2 and 4 in three
        /// filled slots, with the rest contributing 0, give 9.
        /// </summary>
        public static int SetCost(RO_Deck.Attributes DeckAttrib, long MID = 0)
        {
            if (MID == 0)
            {
                MID = DB_Account.I.MID;
            }

            DeckAttrib.Cost = 0;
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Elemental.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Artifact.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Main1.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Main2.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Main3.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Main4.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Sub1.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Sub2.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Sub3.Value, MID);
            DeckAttrib.Cost += RO_Card.GetCost(DeckAttrib.Sub4.Value, MID);
            return DeckAttrib.Cost;
        }

        /// <summary>
        /// Sums HP over the eight main and sub slots only; elemental and artifact cards do not
        /// count. pMID is passed to RO_Card.GetCard unchanged, without the 0-to-account defaulting
        /// used elsewhere.
        /// </summary>
        public int GetHP(long pMID = 0)
        {
            int nSumHP = 0;

            var Card = RO_Card.GetCard(Attribute.Main1, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }

            Card = RO_Card.GetCard(Attribute.Main2, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }

            Card = RO_Card.GetCard(Attribute.Main3, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }

            Card = RO_Card.GetCard(Attribute.Main4, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }

            Card = RO_Card.GetCard(Attribute.Sub1, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }

            Card = RO_Card.GetCard(Attribute.Sub2, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }

            Card = RO_Card.GetCard(Attribute.Sub3, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }

            Card = RO_Card.GetCard(Attribute.Sub4, pMID);
            if (Card != null)
            {
                nSumHP += Card.GetHP();
            }
			
			return nSumHP;
        }

        /// <summary>
        /// Same eight-slot sum as GetHP but for attack, and always looks cards up with GetCard's
        /// default owner.
        /// </summary>
        public int GetAttack()
        {
            int nSumAttack = 0;

            var Card = RO_Card.GetCard(Attribute.Main1);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            Card = RO_Card.GetCard(Attribute.Main2);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            Card = RO_Card.GetCard(Attribute.Main3);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            Card = RO_Card.GetCard(Attribute.Main4);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            Card = RO_Card.GetCard(Attribute.Sub1);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            Card = RO_Card.GetCard(Attribute.Sub2);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            Card = RO_Card.GetCard(Attribute.Sub3);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            Card = RO_Card.GetCard(Attribute.Sub4);
            if (Card != null)
            {
                nSumAttack += Card.GetAttack();
            }

            return nSumAttack;
        }

        /// <summary>
        /// Treats the leader deck as usable only when it has an elemental card and at least one of
        /// the four main slots is filled; sub slots are not considered.
        /// </summary>
        public static bool CheckLeaderDeck()
        {
            var row = RO_Deck.GetLeader();
            if (row.Attribute.Elemental == 0)
            {
                return false;
            }

            if (row.Attribute.Main1 == 0 && row.Attribute.Main2 == 0 && row.Attribute.Main3 == 0 && row.Attribute.Main4 == 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Lists the owner's decks that contain the given card index in any slot; a deck is added
        /// once per matching slot, so it can appear more than once. Passing 0 matches every empty
        /// slot.
        /// </summary>
        public static List<RO_Deck> GetDecksFromCardIdx(long CardIdx, long MID = 0)
        {
            if (MID == 0) { MID = DB_Account.I.MID; }

            var Decks = new List<RO_Deck>();

            foreach (var v in DB_Character.I[MID].Decks.Values)
            {
                if (v.Attribute.Artifact == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Elemental == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Main1 == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Main2 == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Main3 == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Main4 == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Sub1 == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Sub2 == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Sub3 == CardIdx)
                {
                    Decks.Add(v);
                }
                if (v.Attribute.Sub4 == CardIdx)
                {
                    Decks.Add(v);
                }
            }

            return Decks;
        }

        /// <summary>
        /// Keeps the requested card IDs that appear in the leader deck's inventory map, including
        /// any active friend slots. Output follows input order, and an ID is added once for each
        /// slot holding it.
        /// </summary>
        public static List<int> GetMixCardList(List<int> CardIDs)
        {
            var ret = new List<int>();
            var invens = GetLeader().GetInventorys();
            for(int i = 0; i < CardIDs.Count; i++)
            {
                foreach(var ii in invens)
                {
                    if (ii.Value.CardID == CardIDs[i])
                        ret.Add(CardIDs[i]);
                }
            }
            return ret;
        }
        /// <summary>
        /// Same matching as the int overload, taking the IDs from each CARDS entry's ID.
        /// </summary>
        public static List<int> GetMixCardList(List<DB_CardMultiple.Row.Attributes.CARDS> CardIDs)
        {
            var ret = new List<int>();
            var invens = GetLeader().GetInventorys();
            for (int i = 0; i < CardIDs.Count; i++)
            {
                foreach (var ii in invens)
                {
                    if (ii.Value.CardID == CardIDs[i].ID)
                        ret.Add((int)CardIDs[i].ID);
                }
            }
            return ret;
        }
    }
}
