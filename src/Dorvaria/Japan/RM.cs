/*
 * Static helpers that build server request objects for accounts, characters, cards, items, decks,
 * mail, events, friends, shops, gacha, dungeons, raids, rankings, logs and crafting. They also
 * call Clear and ClearCache on DB_ singletons. Each builder takes a request type's singleton I,
 * calls CreateInstance, and then calls SetParams. The arguments mix caller values with fixed code
 * numbers, table names, and values read from cached state such as DB_Account.I.MID, DB_Character.O
 * and DB_Result.I.ServerTime. Batch builders call SetParams several times on one instance and
 * return that instance, and ranking builders often set MappingTarget first. A few builders return
 * null instead of an instance, so callers must check the result before using it.
 */
using Table;
using Mosframe;
using System;
using System.Linq;
using System.Threading;
using static Table.Enumerations;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Linq;
using LitJson;
using Mosframe.Linq;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Derives from RM_Base but declares only static members, so callers use it as a namespace of
    /// request builders rather than as an object with state.
    /// </summary>
    public class RM : RM_Base
    {
        public RM()
        {
        }

        public static void ClearCaches()
        {
            // FindObjectsOfType returns only active loaded objects by default, so DB_Base
            // components on inactive objects are skipped here.
            foreach (DB_Base I in UnityEngine.Object.FindObjectsOfType<DB_Base>())
            {
                // Only ClearCache runs in this loop; unlike the per-table helpers below, Clear is
                // never called here, so rows held by each table are not touched by this method.
                I.ClearCache();
            }
        }
        public static void ClearMessageCache()
        {
            // Runs the user-mail pair before the reward-mail pair; each helper performs its own
            // Clear and ClearCache, so both mail tables get both calls from this single entry
            // point.
            RM.ClearUserMailCache();
            RM.ClearRewardMailCache();

        }
        public static void ClearUserMailCache()
        {
            // Clear runs before ClearCache here and in every helper below it; keep the two calls
            // together so no table is left with only one of them applied.
            DB_UserMail.I.Clear();
            DB_UserMail.I.ClearCache();
        }

        public static void ClearRewardMailCache()
        {
            DB_RewardMail.I.Clear();
            DB_RewardMail.I.ClearCache();
        }

        public static void ClearBuyGachaArchiveCache()
        {
            DB_BuyGachaArchive.I.Clear();
            DB_BuyGachaArchive.I.ClearCache();
        }

        public static void ClearBuyGoodsArchiveCache()
        {
            DB_BuyGoodsArchive.I.Clear();
            DB_BuyGoodsArchive.I.ClearCache();
        }

        public static void ClearClearDungeonArchiveCache()
        {
            // Same Clear-then-ClearCache pair as the mail helpers, applied to the clear-dungeon
            // archive singleton; each archive helper touches exactly one table.
            DB_ClearDungeonArchive.I.Clear();
            DB_ClearDungeonArchive.I.ClearCache();
        }

        public static void ClearGetCardArchiveCache()
        {
            DB_GetCardArchive.I.Clear();
            DB_GetCardArchive.I.ClearCache();
        }

        public static void ClearKillMonsterArchiveCache()
        {
            DB_KillMonsterArchive.I.Clear();
            DB_KillMonsterArchive.I.ClearCache();
        }

        public static void ClearOpenStoryArchiveCache()
        {
            DB_OpenStoryArchive.I.Clear();
            DB_OpenStoryArchive.I.ClearCache();
        }

        public static void ClearClosedSoicalRaid() {
            // This is the same table that GetLastClosedRaidMemberInfo and GetClosedRaidMemberInfo
            // pass as the target for social member-info requests.
            DB_ClosedSocialRaid.I.Clear();
            DB_ClosedSocialRaid.I.ClearCache();
        }

        public static void ClearClosedOutpost() {
            // This is the outpost counterpart used as the fallback target by the closed raid
            // member-info builders.
            DB_ClosedOutpostRaid.I.Clear();
            DB_ClosedOutpostRaid.I.ClearCache();
        }


        //***************************************************
        // 계정요청 API
        //***************************************************

        public static RM_Base GetApp()
        {
            return RM_GetApp.I.CreateInstance().SetParams();
        }

        public static RM_Base Register(object AccountID, object NickName) {
            // AccountID and NickName are typed object and forwarded without conversion, so any
            // formatting is left to RM_Register.
            return RM_Register.I.CreateInstance().SetParams(AccountID, NickName);
        }

        public static RM_Base Unregister()
        {
            return RM_Unregister.I.CreateInstance().SetParams();
        }

        public static RM_Base Login(object AccountID) {
            // Only the account ID is passed; Logout and Unregister pass nothing, so any identity
            // they need must come from elsewhere.
            return RM_Login.I.CreateInstance().SetParams(AccountID);
        }

        public static RM_Base Logout() {
            return RM_Logout.I.CreateInstance().SetParams();
        }

        public static RM_Base SetAccount(string Email, string Passward) {
            return RM_SetAccount.I.CreateInstance().SetParams(Email, Passward);
        }

        public static RM_Base AccountMerge(string AccountID, string Nickname, string Passward) {
            // Reads DB_Account.I.AccountType at build time and puts it ahead of the caller's
            // values. The currently cached account type is therefore the one sent, whereas
            // AccountLoginMerge takes the type from its caller.
            return RM_AccountMerge.I.CreateInstance().SetParams(DB_Account.I.AccountType, AccountID, Nickname, Passward);
        }

        public static RM_Base AccountLoginMerge(int AccountType, string AccountID) {
            return RM_AccountLoginMerge.I.CreateInstance().SetParams(AccountType, AccountID);
        }

        //***************************************************
        // 유저데이터 API
        //***************************************************

        public static RM_Base GetUser(long MID, string NickName = null) {
            // NickName defaults to null, so a lookup by MID alone sends a null second argument.
            return RM_GetUser.I.CreateInstance().SetParams(MID, NickName);
        }

        public static RM_Base GetUsers(long[] MIDs) {
            // Creates one instance and calls SetParams once per MID on it, each with a null
            // nickname. The method then returns that instance rather than creating one request per
            // user.
            var Instance = RM_GetUser.I.CreateInstance();
            foreach (var MID in MIDs) {
                Instance.SetParams(MID, null);
            }
            // With an empty array no SetParams call is made and the bare instance is returned; a
            // null array throws when foreach starts.
            return Instance;
        }

        public static RM_Base SetUser(string Greeting = "") {
            // The default Greeting lets callers build the request without supplying text; the
            // value is forwarded unchanged.
            return RM_SetUser.I.CreateInstance().SetParams(Greeting);
        }

        public static RM_Base GetPush(long MID = 0) {
            // MID defaults to 0 and is forwarded as given; no substitution with DB_Account.I.MID
            // happens here.
            return RM_GetPush.I.CreateInstance().SetParams(MID);
        }

        public static RM_Base SetPush(string PushID) {
            return RM_SetPush.I.CreateInstance().SetParams(PushID);
        }

        public static RM_Base GetDevice() {
            return RM_GetDevice.I.CreateInstance().SetParams();
        }

        public static RM_Base SetDevice(string Type, string Attribute) {
            // Type and Attribute are passed straight through; there is no local validation of
            // either string.
            return RM_SetDevice.I.CreateInstance().SetParams(Type, Attribute);
        }

        public static RM_Base GetTutorial() {
            // Uses the same five-argument form as GetCharacter, but with code 3, a named entry
            // ("tutorial", "save") and the index taken from DB_Character.O.Tutorial. The cached
            // own character must therefore be loaded before this is called.
            return RM_GetData.I.CreateInstance().SetParams(DB_Account.I.MID, (int)3, "tutorial", "save", DB_Character.O.Tutorial.Idx);
        }

        public static RM_Base SetTutorial(object Mode, object Value) {
            // The write counterpart of GetTutorial: the same table name, entry name and index,
            // with Mode and Value chosen by the caller.
            return RM_SetData.I.CreateInstance().SetParams(Mode, "tutorial", "save", DB_Character.O.Tutorial.Idx, Value);
        }

        public static RM_Base SyncData() {
            // Sends the account MID with the second to fourth arguments null and 0 last. Compared
            // with GetCharacter, the code and table name are left unset.
            return RM_GetData.I.CreateInstance().SetParams(DB_Account.I.MID, null, null, null, 0);
        }

        public static RM_Base GetCharacter(long MID = 0) {
            // MID defaults to 0 here, while most other own-account reads fill in DB_Account.I.MID
            // themselves.
            return RM_GetData.I.CreateInstance().SetParams(MID, (int)2, "character", null, 0);
        }

        public static RM_Base SetHouse(object HouseID) {
            // Unlike the setters below, the mode is fixed at 11 rather than taken from the caller.
            // The index comes from DB_Character.O.House, so the cached own character must exist.
            return RM_SetData.I.CreateInstance().SetParams(11, "character", "houseid", DB_Character.O.House.Idx, HouseID);
        }

        public static RM_Base SetHP(object Mode, object Value) {
            // SetHP through SetFame all share one shape: the caller's Mode, the "character" table,
            // a field name, the index of the matching DB_Character.O field, and the caller's
            // Value.
            return RM_SetData.I.CreateInstance().SetParams(Mode, "character", "hp", DB_Character.O.HP.Idx, Value);
        }

        public static RM_Base SetMomentum(object Mode, object Value) {
            return RM_SetData.I.CreateInstance().SetParams(Mode, "character", "mmt", DB_Character.O.Momentum.Idx, Value);
        }

        public static RM_Base SetExp(object Mode, object Value) {
            return RM_SetData.I.CreateInstance().SetParams(Mode, "character", "exp", DB_Character.O.Exp.Idx, Value);
        }

        public static RM_Base SetLevel(object Mode, object Value)
        {
            return RM_SetData.I.CreateInstance().SetParams(Mode, "character", "level", DB_Character.O.Level.Idx, Value);
        }

        public static RM_Base SetKarma(object Mode, object Value) {
            return RM_SetData.I.CreateInstance().SetParams(Mode, "character", "karma", DB_Character.O.Karma.Idx, Value);
        }

        public static RM_Base SetFame(object Mode, object Value) {
            return RM_SetData.I.CreateInstance().SetParams(Mode, "character", "fame", DB_Character.O.Fame.Idx, Value);
        }
        public static RM_Base SetHoly( int Value) {
            // Goes through RM_SetHoly with a single int rather than through RM_SetData, so no mode
            // or field index is involved.
            return RM_SetHoly.I.CreateInstance().SetParams(Value);
        }
        public static RM_Base SetKi(object Mode, object Value) {
            // Puts two entries on one RM_SetData instance, so the Ki value and its timestamp are
            // built together.
            var Instance = RM_SetData.I.CreateInstance();
            Instance.SetParams(Mode, "character", "ki", DB_Character.O.Ki.Idx, Value);
            // The second entry always uses code 11 and stores, as a long, the TotalSeconds of the
            // span that xTime.DateTimeToTimeSpan derives from DB_Result.I.ServerTime. The cast
            // truncates any fractional seconds, for example 12.9 becomes 12.
            return Instance.SetParams(11, "character", "kitime", DB_Character.O.KiTime.Idx, (long)xTime.DateTimeToTimeSpan(DB_Result.I.ServerTime).TotalSeconds);
        }

        public static RM_Base SetCharge(RO_Data Data, RO_Data Time, int Value) {
            var Instance = RM_SetData.I.CreateInstance();
            // Addresses both entries through the caller's RO_Data objects instead of fixed names.
            // Value is written with code 12 and the time entry with code 11.
            Instance.SetParams(12, Data.Type, Data.Name, Data.Idx, Value);
            // The time entry gets the same truncated server-time seconds as SetKi, so SetKi and
            // SetCharge stamp their time entries with the same calculation.
            return Instance.SetParams(11, Time.Type, Time.Name, Time.Idx, (long)xTime.DateTimeToTimeSpan(DB_Result.I.ServerTime).TotalSeconds);
        }

        public static RM_Base InitCharge(RO_Data Data, RO_Data Time) {
            var Instance = RM_SetData.I.CreateInstance();
            // Both entries use code 2 and send back each RO_Data's own current Value rather than a
            // caller-supplied number.
            Instance.SetParams(2, Data.Type, Data.Name, Data.Idx, Data.Value);
            return Instance.SetParams(2, Time.Type, Time.Name, Time.Idx, Time.Value);
        }

        public static RM_Base SetMaxCard(object Mode, object Value) {
            // The "cardbox" field written here is DB_Character.O.MaxCard, the same value AddCard
            // compares the card count against.
            return RM_SetData.I.CreateInstance().SetParams(Mode, "character", "cardbox", DB_Character.O.MaxCard.Idx, Value);
        }

        public static RM_Base SetTrophy(object TrophyID) {
            return RM_SetTrophy.I.CreateInstance().SetParams(TrophyID);
        }

        public static RM_Base SetAchievement(int AchievementID) {
            return RM_SetAchievement.I.CreateInstance().SetParams(AchievementID);
        }

        public static RM_Base SetCollection(int CollectionID) {
            return RM_SetCollection.I.CreateInstance().SetParams(CollectionID);
        }

        public static RM_Base SetCollectionCoin(object CollecionCoinID) {
            return RM_SetCollectionCoin.I.CreateInstance().SetParams(CollecionCoinID);
        }

        public static RM_Base CompleteQuest(object QuestID) {
            // Builds an RM_SetQuest request from the quest ID alone; the ID is forwarded as an
            // object.
            return RM_SetQuest.I.CreateInstance().SetParams(QuestID);
        }

        public static RM_Base LevelUp()
        {
            // Goes through RM_SetLevel with no parameters; SetLevel above is the different builder
            // that writes the level field through RM_SetData.
            return RM_SetLevel.I.CreateInstance().SetParams();
        }

        //***************************************************
        // 카드관련 API
        //***************************************************

        public static RM_Base GetCardList(long MID = 0) {
            // Looks up the character by MID in the cached DB_Character table; a null row only
            // means nothing is registered for clearing.
            DB_Character.Row Row = DB_Character.I[MID];

            var Instance = RM_GetData.I.CreateInstance();
            if (Row != null) {
                // When the character is cached, its Cards table is added to ClearTables on this
                // instance. When it is not cached, the request is still built, just with an empty
                // ClearTables.
                Instance.ClearTables.Add(DB_Character.I[MID].Cards);
            }
            return Instance.SetParams(MID, (int)2, "card", null, 0);
        }

        public static RM_Base GetCard(long MID, params long[] CardIdxs) {
            var Instance = RM_GetData.I.CreateInstance();
            foreach (long CardIdx in CardIdxs) {
                // Indexes of zero or below are skipped, so GetCard(mid, 0, 15, -3) adds one entry,
                // for 15. If every index is skipped, the instance is returned with no entries.
                if (CardIdx <= 0) continue;
                // Each remaining index becomes its own entry with code 4, all on the same
                // instance.
                Instance.SetParams(MID, (int)4, null, null, CardIdx);
            }
            return Instance;
        }

        public static RM_Base AddCard(object CardID, object Rank) {
            // With 100 cards and MaxCard.Value of 100 the check fails and null is returned, so
            // callers must handle a null result.
            if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value) {
                xDebug.LogError("카드인벤토리 용량 오버 : DB_Character.O.Cards.Table.Count(" + DB_Character.O.Cards.Count + ") >= DB_Character.O.CardInven.Value(" + (DB_Character.O.MaxCard.Value) + ")");
                return null;
            }
            // Starts from Attributes built from an empty string, then sets Rank from the caller
            // and fixes Lock and Exp at 0 for the new card.
            RO_Card.Attributes Attribute = new RO_Card.Attributes(string.Empty);
            // A Rank that xConvert cannot turn into an int uses the 0 passed as its second
            // argument.
            Attribute.Rank = xConvert.ToInt32(Rank, 0);
            Attribute.Lock = 0;
            Attribute.Exp = 0;
            // Code 2 with CardID and index 0, because the new card has no index yet. The 1 and the
            // Attribute object follow.
            return RM_SetData.I.CreateInstance().SetParams(2, "card", CardID, 0, 1, Attribute);
        }

        public static RM_Base DelCard(object Idx) {
            var Instance = RM_SetData.I.CreateInstance();
            // A null Idx means delete every card: one code-4 entry is added per key in the own
            // character's cached Cards table.
            if (Idx == null) {
                // Reads the keys at build time, so cards added to the cache afterwards are not
                // included in this request.
                foreach (long CardIdx in DB_Character.O.Cards.Keys) {
                    Instance.SetParams(4, "card", null, CardIdx, null);
                }
            }
            else {
                // A non-null Idx produces exactly one delete entry, with the same code and table
                // as the loop above.
                Instance.SetParams(4, "card", null, Idx, null);
            }
            return Instance;
        }

        public static RM_Base SetCardLevel(object Mode, object Idx, object Level) {
            // Both Mode and Level come from the caller; the table-level name slot stays null and
            // the card is addressed by Idx.
            return RM_SetData.I.CreateInstance().SetParams(Mode, "card", null, Idx, Level);
        }
        public static RM_Base SetCardAttrib(object Idx, object Rank ,object Exp ,object Lock)
        {
            // Builds a full Attributes object from converted caller values. Exp is converted to
            // Int64 while Rank and Lock go to Int32, each with 0 as the second xConvert argument.
            RO_Card.Attributes Attribute = new RO_Card.Attributes(string.Empty);
            Attribute.Rank = xConvert.ToInt32(Rank, 0);
            Attribute.Exp = xConvert.ToInt64(Exp, 0);
            Attribute.Lock = xConvert.ToInt32(Lock,0);
            // Code 21 sends the attributes object with a null value slot, so only the attribute
            // data is carried for this card.
            return RM_SetData.I.CreateInstance().SetParams(21, "card", null, Idx, null, Attribute);
        }

        public static RM_Base SellCard(long[] CardIdxs) {
            // Sends the whole index array with code 1 in one entry, unlike DelCard, which adds one
            // entry per index.
            return RM_SellCard.I.CreateInstance().SetParams(1, CardIdxs);
        }

        public static RM_Base EnchantCard(long CardIdx, object[] MtrlCardIdxs) {
            // The material indexes are object[] rather than long[], so their conversion is left to
            // RM_EnchantCard.
            return RM_EnchantCard.I.CreateInstance().SetParams(CardIdx, MtrlCardIdxs);
        }

        public static RM_Base EvolutionCardByCard(long CardIdx, long MtrlCardIdx) {
            // The first argument distinguishes the material source: 1 with a card index here, 2
            // with an item index below, and 3 with no material index at all.
            return RM_EvolutionCard.I.CreateInstance().SetParams(1, CardIdx, MtrlCardIdx);
        }

        public static RM_Base EvolutionCardByItem(long CardIdx, long MtrlItemIdx) {
            return RM_EvolutionCard.I.CreateInstance().SetParams(2, CardIdx, MtrlItemIdx);
        }

        public static RM_Base EvolutionCardByMtrl(long CardIdx) {
            // Only the target card index is sent with code 3; no material index accompanies it.
            return RM_EvolutionCard.I.CreateInstance().SetParams(3, CardIdx);
        }

        //***************************************************
        // 아이템관련 API
        //***************************************************

        public static RM_Base GetItemList() {
            var Instance = RM_GetData.I.CreateInstance();
            // Always clears the own character's Items table, because the request is always for
            // DB_Account.I.MID; GetCardList, by contrast, takes any MID.
            Instance.ClearTables.Add(DB_Character.O.Items);
            return Instance.SetParams(DB_Account.I.MID, (int)2, "item", null, 0);
        }

        /// <summary>
        /// The return type is RM_SetData, so a caller can pass the result back in as Instance and
        /// add another item to the same request.
        /// </summary>
        public static RM_SetData AddItem(object ItemID, object Count, RM_SetData Instance = null) {
            if (Instance == null) Instance = RM_SetData.I.CreateInstance();
            // Code 12 with ItemID and index 0, since the item is named by ID rather than by an
            // existing index.
            return Instance.SetParams(12, "item", ItemID, 0, Count);
        }

        public static RM_Base DelItem(object Idx) {
            var Instance = RM_SetData.I.CreateInstance();
            // As in DelCard, a null Idx produces one code-4 entry per key in the cached Items
            // table, read at build time.
            if (Idx == null) {
                foreach (long ItemIdx in DB_Character.O.Items.Keys) {
                    Instance.SetParams(4, "item", null, ItemIdx, null);
                }
            }
            else {
                Instance.SetParams(4, "item", null, Idx, null);
            }
            return Instance;
        }

        public static RM_Base SetItemCount(object Mode, object Idx, object Count) {
            // Mode, index and count are all caller values; the item is addressed by index with a
            // null ID slot.
            return RM_SetData.I.CreateInstance().SetParams(Mode, "item", null, Idx, Count);
        }

        public static RM_Base UseItem(object ItemIDX, object ItemCount) {
            // UseItem and SellItem share RM_UseItem and differ only in the first code, 0X2 here
            // and 0X1 in SellItem.
            return RM_UseItem.I.CreateInstance().SetParams(0X2, ItemIDX, ItemCount);
        }

        public static RM_Base SellItem(object ItemIDX, object ItemCount) {
            return RM_UseItem.I.CreateInstance().SetParams(0X1, ItemIDX, ItemCount);
        }

        //아이템장착
        public static RM_Base EquipItem(object SlotIndex, object ItemIdx) {
            // Equip and unequip share RM_EquipItem. Code 1 carries an item index, while code 2
            // sends null for it.
            return RM_EquipItem.I.CreateInstance().SetParams(1, SlotIndex, ItemIdx);
        }
        //아이템 탈착
        public static RM_Base UnequipItem(object SlotIndex) {
            return RM_EquipItem.I.CreateInstance().SetParams(2, SlotIndex, null);
        }
        //아이템 장착정보 받아오기
        public static RM_Base GetequipItem() {
            // Reads the "slot" table for the own account with code 2, the same read form used for
            // the character and card lists.
            return RM_GetData.I.CreateInstance().SetParams(DB_Account.I.MID, (int)2, "slot", null, 0);
        }


        //***************************************************
        // 게임관련 API
        //***************************************************

        //컬렉션 랭킹 리스트 가져오기
        public static RM_Base GetCollectionCoin(string CoinType = "ALL") {
            // Code 3 with null position and limit and the own MID in the last slot. The overload
            // below uses code 1 with an explicit page instead.
            return RM_GetRank.I.CreateInstance().SetParams((int)3, "COIN", CoinType, null, null, DB_Account.I.MID);
        }
        public static RM_Base GetCollectionCoin(string CoinType, int Pos, int Limit) {
            // Uses the caller's position and limit, and still sends the own MID last.
            return RM_GetRank.I.CreateInstance().SetParams(1, "COIN", CoinType, Pos, Limit, DB_Account.I.MID);
        }





        //덱 리스트 받아오기
        public static RM_Base GetDeckList(long MID) {
            var Instance = RM_GetData.I.CreateInstance();
            // Uses ContainsKey rather than a null row check; an uncached MID simply skips
            // registering the Decks table for clearing.
            if (DB_Character.I.ContainsKey(MID)) {
                Instance.ClearTables.Add(DB_Character.I[MID].Decks);
            }
            return Instance.SetParams(MID, (int)2, "deck", null, 0);
        }
        //덱 만들기
        public static RM_Base SetDeck(int DeckID, int Type, RO_Deck.Attributes Attrib) {
            // Code 1 with the deck ID and index 0; Type goes in the value slot and Attrib follows.
            return RM_SetData.I.CreateInstance().SetParams(1, "deck", DeckID, 0, Type, Attrib);
        }

        public static RM_Base SetLeaderDeck(object DeckID) {
            // Finds the current leader and the target deck through RO_Deck with 0 as the second
            // argument. An unparsable DeckID is converted to 0 before the lookup.
            RO_Deck Leader = RO_Deck.GetLeader(0);
            RO_Deck Set = RO_Deck.GetDeck(xConvert.ToInt32(DeckID, 0), 0);

            var Instance = RM_SetData.I.CreateInstance();
            // Nothing is added when the target is already the leader or when no deck matches, so
            // the returned instance can carry no entries.
            if (Leader != Set && Set != null) {
                if (Leader != null) {
                    // Clears bit 1 on the current leader before setting it on the new deck, so
                    // only one deck holds the flag. The cleared value is computed from the old
                    // leader's own Type. For example, an old Type of 3 writes 2 to the old leader.
                    Instance.SetParams(11, "deck", DeckID, Leader.Idx, (Leader.Type & ~1));
                }
                // Setting bit 1 keeps the target's other Type bits, so a Type of 2 is sent as 3
                // and a Type that already has bit 1 is sent unchanged.
                Instance.SetParams(11, "deck", DeckID, Set.Idx, (Set.Type | 1));
            }
            return Instance;
        }
        //덱 세팅
        public static RM_Base SetBattleDeck(object DeckID) {
            // Same flow as SetLeaderDeck, but the current holder is found with RO_Deck.GetBattle.
            RO_Deck Battle = RO_Deck.GetBattle(0);
            RO_Deck Set = RO_Deck.GetDeck(xConvert.ToInt32(DeckID, 0), 0);

            var Instance = RM_SetData.I.CreateInstance();
            // The same deck, or a missing one, yields an instance with no entries.
            if (Battle != Set && Set != null) {
                if (Battle != null) {
                    // Clears bit 1 on the old battle deck; for example, a Type of 5 is sent as 4.
                    Instance.SetParams(11, "deck", DeckID, Battle.Idx, (Battle.Type & ~1));
                }
                // Both entries go on one instance, so the clear and the set are built as one
                // request.
                Instance.SetParams(11, "deck", DeckID, Set.Idx, (Set.Type | 1));
            }
            return Instance;
        }
        //덱 리더카드 교체
        public static RM_Base SetDeckLeaderCard(object DeckID, object LeaderCardID) {
            // Assigns the new leader onto the cached deck's Attribute before the request is built.
            // LeaderCardID is converted to UInt64 with 0 as the second argument.
            RO_Deck Set = RO_Deck.GetDeck(xConvert.ToInt32(DeckID, 0), 0);
            Set.Attribute.Leader = xConvert.ToUInt64(LeaderCardID, 0);
            // Code 21 sends the whole Attribute object for the deck's index with a null value
            // slot, the same form SetCardAttrib uses for cards.
            return RM_SetData.I.CreateInstance().SetParams(21, "deck", DeckID, Set.Idx, null, Set.Attribute);
        }
        //덱 제거
        public static RM_Base DelDeck(object DeckID) {
            // Converts the deck ID to the deck's index through RO_Deck.GetDeckIdx, because deletes
            // are addressed by index.
            return RM_SetData.I.CreateInstance().SetParams(4, "deck", null, RO_Deck.GetDeckIdx(xConvert.ToInt32(DeckID), 0), null);
        }

        public static RM_Base DelAllDeck()
        {
            var Instance = RM_SetData.I.CreateInstance();
            // One code-4 entry per key of the own character's cached Decks table; an empty table
            // yields an instance with no entries.
            foreach (long Idx in DB_Character.O.Decks.Keys)
            {
                Instance.SetParams(4, "deck", null, Idx, null);
            }
            return Instance;
        }


        //대전상대덱 받아오기
        public static RM_Base GetArenaDeck() {
            // Reads the "battle" entry of the "deck" table for the own account, the entry
            // SetArenaDeck writes.
            return RM_GetData.I.CreateInstance().SetParams(DB_Account.I.MID, (int)2, "deck", "battle", 0);
        }
        public static RM_Base SetArenaDeck(object DeckID, object HP) {
            // Looks up the local deck by ID to copy its attributes into the arena deck.
            RO_Deck Set = RO_Deck.GetDeck(xConvert.ToInt32(DeckID, 0), 0);
            return RM_SetData.I.CreateInstance()
                .SetParams(1, "deck", "battle", 0, HP, new RO_ArenaDeck.Attributes(Set.Attribute.ToString()));
        }

        //***************************************************
        // 우편획득 API
        //***************************************************
        public static RM_Base GetMessageCount() {
            // Uses 0 for both the second and third arguments with a null type.
            return RM_GetMessage.I.CreateInstance().SetParams(null, 0, 0);
        }
        public static RM_Base GetMessageCount(string type, int mode) {
            // Idx에 0을 전송하면 Count를 반환함.
            return RM_GetMessage.I.CreateInstance().SetParams(type, 0, 0, mode);
        }
        public static RM_Base GetMessageList() {
            // Requests with a null type, 0, a fixed 50, 0 and true; the overload below lets the
            // caller choose type, page index and page size.
            return RM_GetMessage.I.CreateInstance().SetParams(null, 0, 50, 0, true);
        }

        public static RM_Base GetMessageList(string type, int pageIndex, int pageSize) {
            return RM_GetMessage.I.CreateInstance().SetParams(type, pageIndex, pageSize);
        }

        public static RM_Base SendUserMail(long MID, string Message) {
            // Requires the recipient to already be in the cached DB_User table; the MID sent is
            // read back from that row.
            DB_User.Row User = DB_User.I[MID];
            return RM_SendMessage.I.CreateInstance().SetParams(User.MID, Message);
        }
        public static RM_Base ReadMessage(object Idx) {
            // Read, delete and receipt share RM_SetMessage and differ only in the first code: 1, 2
            // and 3.
            return RM_SetMessage.I.CreateInstance().SetParams(1, Idx);
        }
        public static RM_Base DelMessage(object Idx) {
            return RM_SetMessage.I.CreateInstance().SetParams(2, Idx);
        }
        public static RM_Base ReceiptMessageItem(object Idx) {
            return RM_SetMessage.I.CreateInstance().SetParams(3, Idx);
        }
        public static RM_Base ReceiptRewardMailItems() {
            // Gathers reward mail plus certain user mail into one receipt request, newest first,
            // with at most 50 entries.
            var Instance = RM_SetMessage.I.CreateInstance();

            // 중복 데이타를 최종적으로 가벼운 객체로 설정하기위한 인스턴스
            List<DB_Mail.Row> CheckRows = new List<DB_Mail.Row>();

            // ##1 RewardMail 설정
            var RewardMails = DB_RewardMail.I.GetEnumerator();
            while (RewardMails.MoveNext()) CheckRows.Add(RewardMails.Current.Value as DB_Mail.Row);

            // ##2 UserMail 설정
            var UserMails = DB_UserMail.I.GetEnumerator();
            // Walks every cached user mail but keeps only rows whose MailType is exactly
            // "friendhelper" or "mercenary"; other user mail is not received here.
            while (UserMails.MoveNext()) {
                var UserMail = UserMails.Current.Value as DB_UserMail.Row;
                if (UserMail.MailType.Equals("friendhelper") || UserMail.MailType.Equals("mercenary")) {
                    CheckRows.Add(UserMail);
                }
            }

            //** 최신순으로 정렬
            // 원래는 발송시간으로 해야 하지만 폰이랑 서버랑 않 맞을수도 있으니 일단은 서버에서 보내는 idx로 체크
            if (CheckRows.Count > 1) {
                // Sorts by Idx from high to low, so rows with Idx 5, 9 and 7 end up as 9, 7, 5.
                CheckRows.Sort((r1, r2) => { return r1.Idx < r2.Idx ? +1 : -1; });
            }

            // Caps the batch at 50, so with 60 candidate rows only the 50 with the highest Idx are
            // added and the rest stay for a later call.
            int MaxCount = Mathf.Min(CheckRows.Count, 50);
            for (int i = 0; i < MaxCount; ++i) {
                // Each kept row becomes a code-3 entry on the same instance, the same code
                // ReceiptMessageItem uses for a single message.
                Instance.SetParams(3, CheckRows[i].Idx);
            }
            return Instance;
        }

        public static RM_Base GetMessageInfo(object Idx) {
            // Looks up one message by Idx through RM_GetMessageInfo; the index is forwarded as an
            // object.
            return RM_GetMessageInfo.I.CreateInstance().SetParams(Idx);
        }

        public static RM_Base ReceiptRewardMailItems(long[] Idxs) {
            var Instance = RM_SetMessage.I.CreateInstance();
            // Adds one code-3 entry per index, in array order, with no cap and no sorting, unlike
            // the parameterless overload.
            for(int i=0;i<Idxs.Length;++i) {
                Instance.SetParams(3, Idxs[i]);
            }
            return Instance;
        }

        public static RM_Base DelMessages(long[] Idxs) {
            var Instance = RM_SetMessage.I.CreateInstance();
            // Adds one code-2 entry per index, the same code DelMessage uses for a single message.
            for(int i=0;i<Idxs.Length;++i) {
                Instance.SetParams(2, Idxs[i]);
            }
            return Instance;
        }

        //***************************************************
        // 이벤트 API
        //***************************************************
        public static RM_Base GetAllEventList() {
            // Code 1 takes no type, while code 2 in the two builders below filters by type.
            return RM_GetEvent.I.CreateInstance().SetParams(1);
        }

        public static RM_Base GetEventList(object Type) {
            return RM_GetEvent.I.CreateInstance().SetParams(2, Type);
        }

        public static RM_Base GetEventLists(params object[] Types) {
            // One code-2 entry per type on a single instance; calling with no arguments returns an
            // instance with no entries.
            var Instance = RM_GetEvent.I.CreateInstance();
            foreach (object Type in Types) {
                Instance.SetParams(2, Type);
            }
            return Instance;
        }

        public static RM_Base GetNewEventList() {
            // Code 4 with DB_Event.GetLastUpdateTime(), so only what the local event data has not
            // yet seen is asked for.
            return RM_GetEvent.I.CreateInstance().SetParams(4, null, null, DB_Event.GetLastUpdateTime(), false);
        }

        public static RM_Base GetNotification(object Type, object Name) {
            // Uses the same code 2 as GetEventList, adding a Name and passing null and false after
            // it.
            return RM_GetEvent.I.CreateInstance().SetParams(2, Type, Name, null, false);
        }

        public static RM_Base SetEvent(long Idx, int AddCount) {
            // AddCount is forwarded as the last value, after two null slots.
            return RM_SetEvent.I.CreateInstance().SetParams(1, Idx, null, null, AddCount);
        }

        public static RM_Base GetEventInfo(object Idx) {
            // Event info and event state each use their own request type with code 1 and the event
            // index.
            return RM_GetEventInfo.I.CreateInstance().SetParams(1, Idx);
        }

        public static RM_Base GetEventState(object Idx) {
            return RM_GetEventState.I.CreateInstance().SetParams(1, Idx);
        }

        //쿠폰사용
        public static RM_Base UseCoupon(object Code) {
            // The coupon code is forwarded as an object with no local checking.
            return RM_UseCoupon.I.CreateInstance().SetParams(Code);
        }




        //인앱리뷰
        public static RM_Base SetMaketReview() {
            // Returns null without building any request, so callers must handle a null result.
            return null;
        }


        //호칭 리스트 가져오기
        public static RM_Base GetTitleList(long MID) {
            var Instance = RM_GetData.I.CreateInstance();
            // As in GetDeckList, the cached Titles table is registered for clearing only when the
            // MID is present in DB_Character.
            if (DB_Character.I.ContainsKey(MID)) {
                Instance.ClearTables.Add(DB_Character.I[MID].Titles);
            }
            return Instance.SetParams(MID, (int)2, "title", null, 0);
        }

        //호칭 장착하기
        public static RM_Base EquipTitle(int TitleID) {
            return RM_SetData.I.CreateInstance()
                .SetParams(11, "character", "title", DB_Character.O.Title.Idx, TitleID);
        }


        //***************************************************
        // 친구 요청 API
        //***************************************************

        public static RM_Base GetFriendList() {
            return RM_GetFriend.I.CreateInstance().SetParams();
        }

        public static RM_Base AskFriend(long MID, string Nickname = null, string Message = null) {
            // Nickname and Message default to null and are forwarded unchanged.
            return RM_AskFriend.I.CreateInstance().SetParams(MID, Nickname, Message);
        }

        public static RM_Base AcceptFriend(params long[] MessageIdxs) {
            // Accepting a friend reuses the message receipt code 3, one entry per message index,
            // all on the same instance.
            var Instance = RM_SetMessage.I.CreateInstance();
            foreach (long MessageIdx in MessageIdxs)
                Instance.SetParams(3, MessageIdx);
            return Instance;
        }

        public static RM_Base CancelFriend(params long[] MessageIdxs) {
            // Cancelling reuses the message delete code 2, so it builds the same entries as
            // DelMessages.
            var Instance = RM_SetMessage.I.CreateInstance();
            foreach (long MessageIdx in MessageIdxs)
                Instance.SetParams(2, MessageIdx);
            return Instance;
        }

        public static RM_Base DeleteFriend(long MID, string Message = null) {
            // Removes a friend by MID through RM_DelFriend; the optional Message defaults to null.
            return RM_DelFriend.I.CreateInstance().SetParams(MID, Message);
        }

        public static RM_Base GetHelperInfo() {
            // Reads the "helper" entry of the "friend" table for the own account with code 3.
            return RM_GetData.I.CreateInstance().SetParams(DB_Account.I.MID, (int)3, "friend", "helper", 0);
        }

        public static RM_Base UseHelper(long MID) {
            // Using a helper and taking its reward share RM_SetHelper, with codes 1 and 2 and the
            // helper's MID.
            return RM_SetHelper.I.CreateInstance().SetParams(1, MID);
        }

        public static RM_Base GetHelperReward(long MID) {
            return RM_SetHelper.I.CreateInstance().SetParams(2, MID);
        }

        public static RM_Base GetHelperList() {
            // Takes no parameters; the helper list is requested through RM_GetHelper rather than
            // through the "friend" table read above.
            return RM_GetHelper.I.CreateInstance().SetParams();
        }

        public static RM_Base GetRecommendFriend() {
            // Builds the recommendation as a ranking read: code 22 on RANK/ARENA with 10 and 10,
            // and null where other rank reads put the MID.
            return RM_GetRank.I.CreateInstance().SetParams((int)22, "RANK", "ARENA", 10, 10, null);
        }

        public static RM_Base GetRecommendFriendList(int UserCount = 0) {
            // UserCount defaults to 0 and is sent with code 1.
            return RM_SearchFriend.I.CreateInstance().SetParams(1, UserCount);
        }

        public static RM_Base SetMercenary(long MID, int CardID, int CardLevel, int CardRank) {
            // Sends the card's ID, level and rank as plain ints together with the owner's MID.
            return RM_SetMercenary.I.CreateInstance().SetParams(MID, CardID, CardLevel, CardRank);
        }

        public static RM_Base GetMercenary() {
            // Takes no parameters; the mercenary is requested through RM_GetMercenary.
            return RM_GetMercenary.I.CreateInstance().SetParams();
        }

        //***************************************************
        // 상점관련 API
        //***************************************************

        public static RM_Base GetCashShopList() {
            // Each shop builder passes the same shop name to CreateInstance and to SetParams; keep
            // the two strings identical when adding a shop.
            return RM_GetShop.I.CreateInstance("CashShop").SetParams(1, "CashShop");
        }

        public static RM_Base GetItemShopList() {
            return RM_GetShop.I.CreateInstance("ItemShop").SetParams(1, "ItemShop");
        }

        public static RM_Base GetBoxShopList() {
            return RM_GetShop.I.CreateInstance("BoxShop").SetParams(1, "BoxShop");
        }

        public static RM_Base GetPopShopList() {
            // This name is lowercase, unlike the other fixed shop names; it is passed exactly as
            // written.
            return RM_GetShop.I.CreateInstance("popshop").SetParams(1, "popshop");
        }
        public static RM_Base GetPlusOperShopList() {
            return RM_GetShop.I.CreateInstance("PlusOperShop").SetParams(1, "PlusOperShop");
        }

        public static RM_Base GetShopList(string Type) {
            // Generic form of the shop builders above: the caller's Type is used for both the
            // instance and the parameters.
            return RM_GetShop.I.CreateInstance(Type).SetParams(1, Type);
        }

        public static RM_Base GetPackageInfo(long ItemIdx) {
            var Instance = RM_GetShopInfo.I.CreateInstance();
            // TargetIdx is set on the instance before SetParams, and the same ItemIdx is also sent
            // with code 4.
            Instance.TargetIdx = ItemIdx;
            Instance.SetParams(4, ItemIdx);
            return Instance;
        }

        public static RM_Base BuyCashItem(long ItemIdx, string Purchase, string Signature) {
            // Code 1 with 0 for the shop slot, then the item index and the purchase data and
            // signature.
            return RM_BuyShop.I.CreateInstance().SetParams(1, 0, ItemIdx, Purchase, Signature);
        }

        // 소모성 상품일 경우 
        public static RM_Base ConsumeCashItem(string Code, string Purchase, string Signature) {
            // Same code as BuyCashItem, but with a product code instead of an index and a trailing
            // true.
            return RM_BuyShop.I.CreateInstance().SetParams(1, 0, Code, Purchase, Signature, true);
        }

        public static RM_Base BuyPointItem(int Shops, long ItemIdx) {
            // Code 2 with no purchase data; the last argument is built as MID, a colon, and the
            // server time text. An MID of 1001 gives "1001:" followed by xTime.TimeToString's
            // output.
            return RM_BuyShop.I.CreateInstance().SetParams(2, Shops, ItemIdx, null, DB_Account.I.MID + ":" + xTime.TimeToString(DB_Result.I.ServerTime));
        }

        public static RM_Base GetPurchase(int Pos, int Limit) {
            // The code given to CreateInstance matches the first SetParams code: 2 here and 1 in
            // GetDivision.
            return RM_GetPurchase.I.CreateInstance((int)2).SetParams(2, Pos, Limit);
        }

        public static RM_Base GetDivision(int Pos, int Limit) {
            return RM_GetPurchase.I.CreateInstance((int)1).SetParams(1, Pos, Limit);
        }

        //***************************************************
        // 가챠 API
        //***************************************************

        public static RM_Base GetGachaList() {
            // Code 0 sends no gacha type, while code 1 in the overload below filters by GachaType.
            return RM_GetGacha.I.CreateInstance().SetParams(0, null, null);
        }

        public static RM_Base GetGachaList(string GachaType)
        {
            return RM_GetGacha.I.CreateInstance().SetParams(1, GachaType, null);
        }

        public static RM_Base BuyGacha(object GachaIdx, string BoxID)
        {
            // Code 1 with two null slots, then the gacha index and the BoxID.
            return RM_BuyGacha.I.CreateInstance().SetParams(1, null, null, GachaIdx, BoxID);
        }

        //***************************************************
        // 던전 API
        //***************************************************

        public static RM_Base GetDungeonList() {
            // Code 1 lists all dungeons. The builders below use code 2 with a category string.
            return RM_GetDungeon.I.CreateInstance().SetParams((int)1, null, null);
        }

        public static RM_Base GetGeneralDungeonList() {
            return RM_GetDungeon.I.CreateInstance().SetParams((int)2, "Dungeon", null);
        }

        public static RM_Base GetArenaDungeonList() {
            return RM_GetDungeon.I.CreateInstance().SetParams((int)2, "Arena", null);
        }

        public static RM_Base GetDayDungeonList() {
            return RM_GetDungeon.I.CreateInstance().SetParams((int)2, "Day", null);
        }

        public static RM_Base GetEventDungeonList() {
            return RM_GetDungeon.I.CreateInstance().SetParams((int)2, "Event", null);
        }

        public static RM_Base GetOutpostDungeonList() {
            return RM_GetDungeon.I.CreateInstance().SetParams((int)2, "Outpost", null);
        }

        public static RM_Base GetGuerillaDungeonList() {
            // The category string is spelled "Guillria", and InGuerillaDungeon uses the same
            // spelling; both must stay in step.
            return RM_GetDungeon.I.CreateInstance().SetParams((int)2, "Guillria", null);
        }

        public static RM_Base InDungeon(DungeonType Type, int DungeonID, long EnemyMID = 0) {
            // Converts the enum to its string through DB_Dungeon.GetDungeonType. The string
            // overload below forwards its text unchanged.
            return RM_InDungeon.I.CreateInstance().SetParams(DB_Dungeon.GetDungeonType(Type), DungeonID, EnemyMID);
        }
        public static RM_Base InDungeon(string Type, int DungeonID, long EnemyMID = 0) {
            return RM_InDungeon.I.CreateInstance().SetParams(Type, DungeonID, EnemyMID);
        }

        public static RM_Base InGeneralDungeon(int DungeonID) {
            // The fixed-type entry builders pass 0 as the enemy MID, except InArenaDungeon, which
            // takes one from the caller.
            return RM_InDungeon.I.CreateInstance().SetParams("Dungeon", DungeonID, 0);
        }

        public static RM_Base InArenaDungeon(int DungeonID, long EnemyMID) {
            return RM_InDungeon.I.CreateInstance().SetParams("Arena", DungeonID, EnemyMID);
        }

        public static RM_Base InWeekDailyDungeon(int DungeonID) {
            return RM_InDungeon.I.CreateInstance().SetParams("Day", DungeonID, 0);
        }

        public static RM_Base InEventDungeon(int DungeonID) {
            return RM_InDungeon.I.CreateInstance().SetParams("Event", DungeonID, 0);
        }

        public static RM_Base InOutpostDungeon(int DungeonID) {
            return RM_InDungeon.I.CreateInstance().SetParams("Outpost", DungeonID, 0);
        }

        public static RM_Base InGuerillaDungeon(int DungeonID) {
            return RM_InDungeon.I.CreateInstance().SetParams("Guillria", DungeonID, 0);
        }

        public static RM_Base ExploreDungeon() {
            // Takes no parameters; exploring the current dungeon goes through RM_ExploreDungeon.
            return RM_ExploreDungeon.I.CreateInstance().SetParams();
        }

        public static RM_Base OutDungeon() {
            // Leaving a normal dungeon uses code 0X2; OutArenaDungeon and SelectDungeonReward use
            // 0X1.
            return RM_OutDungeon.I.CreateInstance().SetParams(0X2, null, null);
        }
        public static RM_Base DeleteDungeon(long dungeonIdx) {
            // Same code and nulls as OutDungeon, plus the dungeon index as a fourth argument.
            return RM_OutDungeon.I.CreateInstance().SetParams(0X2, null, null, dungeonIdx);
        }

        public static RM_Base OutArenaDungeon() {
            return RM_OutDungeon.I.CreateInstance().SetParams(0X1, null, null);
        }

        public static RM_Base SelectDungeonReward(object SelectCount, object OrderNum) {
            // Shares code 0X1 with OutArenaDungeon, but fills the two slots that OutArenaDungeon
            // leaves null.
            return RM_OutDungeon.I.CreateInstance().SetParams(0X1, SelectCount, OrderNum);
        }

        public static RM_Base SetRewardMiniGame(int GameIdx) {
            // Code 1 with the mini-game index through RM_ResultGame.
            return RM_ResultGame.I.CreateInstance().SetParams(1, GameIdx);
        }

        public static RM_Base GetBattle(long dungeonIdx = 0) {
            // The dungeon index defaults to 0 and is forwarded unchanged.
            return RM_GetBattle.I.CreateInstance().SetParams(dungeonIdx);
        }

        public static RM_Base BattleStart(int UseKi, int EnemyMaxHP, int ElementalID, int ElementalLV) {
            // All four values are plain ints forwarded in order to RM_StartBattle.
            return RM_StartBattle.I.CreateInstance().SetParams(UseKi, EnemyMaxHP, ElementalID, ElementalLV);
        }

        public static RM_Base BattleWin(int MyAtkHpSum, int EnemyAtkHpSum) {
            // Win, lose and avoid share RM_EndBattle with codes 1, 2 and 3. A win sends 0 for the
            // enemy HP, and an avoid sends null for both HP sums.
            return RM_EndBattle.I.CreateInstance().SetParams(1, 0, MyAtkHpSum, EnemyAtkHpSum);
        }

        public static RM_Base BattleLose(int EnemyHP, int MyAtkHpSum, int EnemyAtkHpSum) {
            return RM_EndBattle.I.CreateInstance().SetParams(2, EnemyHP, MyAtkHpSum, EnemyAtkHpSum);
        }

        public static RM_Base BattleAvoid() {
            return RM_EndBattle.I.CreateInstance().SetParams(3, 0, null, null);
        }

        //***************************************************
        // 레이드 API
        //***************************************************

        public static RM_Base GetRaidServer() {
            // Takes no parameters; the raid server is requested through RM_GetRaidServer.
            return RM_GetRaidServer.I.CreateInstance().SetParams();
        }

        public static RM_Base GetRaidList(int Category, string RaidType, int pageIndex = 0, int pageSize = 10) {
            // The caller picks the category code; the page index defaults to 0 and the page size
            // to 10, and a 0 ends the argument list.
            return RM_GetRaid.I.CreateInstance().SetParams(Category, RaidType, pageIndex, pageSize, 0);
        }
        public static RM_Base GetCreatedRaidList(string RaidType) {
            // Created, opened and closed lists use codes 3, 1 and 2 with only the raid type.
            return RM_GetRaid.I.CreateInstance().SetParams(3, RaidType);
        }
        public static RM_Base GetOpenedRaidList(string RaidType) {
            return RM_GetRaid.I.CreateInstance().SetParams(1, RaidType);
        }

        public static RM_Base GetClosedRaidList(string RaidType) {
            return RM_GetRaid.I.CreateInstance().SetParams(2, RaidType);
        }
        public static RM_Base GetLastClosedRaid() {
            var Instance = RM_GetRaid.I.CreateInstance();

            // Reads the current raid from the static battle data. A null value is logged, with
            // DB_Raid.InRaidIdx included in the message.
            var ri = global::SSL.Battle.RaidStaticData.CurRaidData;
            if (ri == null) {
                xDebug.LogError("마지막 종료된 레이드 찾기 실패 : DB_Raid.LastRaidIdx=" + DB_Raid.InRaidIdx);
            }
            // The raid type is taken from the cached DB_RaidInfo entry for the raid's EventIdx,
            // not from the static data.
            var rii = DB_RaidInfo.I[ri.EventIdx];
            // Code 2 with that raid type, 0 and 1.
            return Instance.SetParams(2, rii.RaidType, 0, 1);
        }
        public static RM_Base GetLastClosedRaidMemberInfo() {

            var Instance = RM_GetRaidMemberInfo.I.CreateInstance();
            var ri = global::SSL.Battle.RaidStaticData.CurRaidData;
            if (ri == null) {
                xDebug.LogError("마지막 종료된 레이드 찾기 실패 : DB_Raid.LastRaidIdx=" + DB_Raid.InRaidIdx);
            }
            else {
                // Only a Social raid type selects the closed social table; any other type falls
                // through to the closed outpost table below.
                if (ri.GetRaidType() == RaidType.Social) {
                    return Instance.SetParams(DB_ClosedSocialRaid.I, ri.EventIdx, ri.Idx);
                }
            }
            return Instance.SetParams(DB_ClosedOutpostRaid.I, ri.EventIdx, ri.Idx);
        }

        public static RM_Base GetClosedRaidMemberInfo(string RaidType, long EventIdx, long RaidIdx) {
            
            // The comparison is exact and case-sensitive, so only "social" selects the social
            // table and every other string uses the outpost table.
            if (RaidType == "social") {
                return RM_GetRaidMemberInfo.I.CreateInstance().SetParams(DB_ClosedSocialRaid.I, EventIdx, RaidIdx);
            }
            return RM_GetRaidMemberInfo.I.CreateInstance().SetParams(DB_ClosedOutpostRaid.I, EventIdx, RaidIdx);
        }
        public static RM_Base GetOpenedRaidMemberInfo(string RaidType, long EventIdx, long RaidIdx) {
            
            // Same selection rule as GetClosedRaidMemberInfo, but with the opened-raid tables.
            if (RaidType == "social") {
                return RM_GetRaidMemberInfo.I.CreateInstance().SetParams(DB_OpenedSocialRaid.I, EventIdx, RaidIdx);
            }
            return RM_GetRaidMemberInfo.I.CreateInstance().SetParams(DB_OpenedOutpostRaid.I, EventIdx, RaidIdx);
        }
        public static RM_Base GetRaid(string RaidType, long RaidIdx) {
            // Code 4 addresses a single raid by index, with 0 for both paging slots.
            return RM_GetRaid.I.CreateInstance().SetParams((int)4, RaidType, 0, 0, RaidIdx);
        }
        public static RM_Base CreateRaid(string RaidType, int[] MixCardIDs, int Policy = 2) {
            // Policy defaults to 2 and is forwarded with the mixed card IDs.
            return RM_CreateRaid.I.CreateInstance().SetParams(RaidType, MixCardIDs, Policy);
        }
        public static RM_Base InRaid(string RaidType, long RaidIdx, int[] MixCardIDs) {
            return RM_InRaid.I.CreateInstance().SetParams(RaidType, RaidIdx, MixCardIDs);
        }
        public static void OutRaid() {
            // Resets only the local raid state and returns nothing; no request is built.
            DB_Raid.InRaid = null;
            DB_Raid.InRaidIdx = 0;
        }

        //  레이드 보스 공격
        public static RM_Base SetRaidAttack(long Damage) {
            // Attack, message, death and heal share RM_SetRaid with codes 1, 2, 4 and 8; death
            // sends the code alone.
            return RM_SetRaid.I.CreateInstance().SetParams(1, Damage);
        }

        // 레이드 보스 응원
        public static RM_Base SetRaidMessage(string Message) {
            return RM_SetRaid.I.CreateInstance().SetParams(2, Message);
        }

        // 레이드 사망
        public static RM_Base SetRaidDeath() {
            return RM_SetRaid.I.CreateInstance().SetParams(4);
        }

        // 레이드 보스 회복량
        public static RM_Base SetRaidBossHeal(long HealValue) {
            return RM_SetRaid.I.CreateInstance().SetParams(8, HealValue);
        }



        public static RM_Base GetRaidMatchInfo(long eventIdx) {

            // Asks for match information for one event index through RM_RaidMatch.
            return RM_RaidMatch.I.CreateInstance().SetParams(eventIdx);
        }



        //************************************************

        //  전초기지전

        //***************************************************


        // 전초기지 랭킹 점령 상황 모두 가져오기
        public static RM_Base GetOutpostStateAll() {
            // Code 0 requests everything, code 1 filters by event indexes, and code 2 filters by
            // raid names; the unused filter slot is null.
            return RM_GetOutpostState.I.CreateInstance().SetParams(0, null, null);
        }

        // 전초기지 점령 상황 가져오기
        public static RM_Base GetOutpostState(long[] EventIdx) {
            return RM_GetOutpostState.I.CreateInstance().SetParams(1, EventIdx, null);
        }

        // 전초기지 점령 상황 가져오기(이벤트 이름으로)
        public static RM_Base GetOutpostState(string[] RaidName) {
            return RM_GetOutpostState.I.CreateInstance().SetParams(2, null, RaidName);
        }

        // 전초기지 점수 정산 가지고 모든 전투 상황 가져오기
        public static RM_Base GetOutpostResultAll() {
            // Code 1 requests every result, and code 2 below narrows it to the given landmark IDs.
            return RM_GetOutpostResult.I.CreateInstance().SetParams(1);
        }

        // 전초기지 점수 정산 상황 가져오기
        public static RM_Base GetOutpostResult(int[] LandMarkID) {
            return RM_GetOutpostResult.I.CreateInstance().SetParams(2, LandMarkID);
        }

        //***************************************************
        // 아레나 API
        //***************************************************

        public static RM_Base GetArenaEnemys() {
            var Instance = RM_GetArenaEnemys.I.CreateInstance();
            // MappingTarget names the table the result belongs to and is assigned before
            // SetParams, as in the rank builders below.
            Instance.MappingTarget = DB_ArenaMatchingRank.I;
            Instance.SetParams();
            return Instance;
        }

        public static RM_Base GetArenaTopRankList() {
            var Instance = RM_GetRank.I.CreateInstance();
            Instance.MappingTarget = DB_ArenaTopRank.I;
            // Starts at position 0 and uses DB_App.I.ArenaTopRanks.Value as the limit, so the page
            // size follows app data.
            Instance.SetParams(1, "RANK", "ARENA", 0, DB_App.I.ArenaTopRanks.Value);
            return Instance;
        }

        public static RM_Base GetArenaMyRank() {
            var Instance = RM_GetRank.I.CreateInstance();
            Instance.MappingTarget = DB_ArenaMyRank.I;
            // Code 3 with null position and limit and the own MID; the result maps to
            // DB_ArenaMyRank.
            Instance.SetParams(3, "RANK", "ARENA", null, null, DB_Account.I.MID);
            return Instance;
        }

        public static RM_Base GetArenaMyRankList() {
            var Instance = RM_GetRank.I.CreateInstance();
            // Reads the cached own-rank row to centre the page on the player.
            DB_ArenaRank.Row MyRow = DB_ArenaMyRank.O;
            Instance.MappingTarget = DB_ArenaOtherRank.I;

            // The start position is the player's rank minus the around-count. For example, rank 25
            // with ArenaMyAroundRanks of 5 gives 20. Without a cached row, position 0 is used.
            int MyAroundColumns = MyRow != null ? (int)MyRow.Rank.Value - DB_App.I.ArenaMyAroundRanks.Value : 0;
            // The around-count is used again as the limit, so with the example above the page
            // holds 5 rows starting at 20.
            Instance.SetParams(1, "RANK", "ARENA", MyAroundColumns, DB_App.I.ArenaMyAroundRanks.Value);
            return Instance;
        }

        public static RM_Base SetArenaRankScore(object Score) {
            // Writes the score with code 1 to the fixed RANK/ARENA pair.
            return RM_SetRank.I.CreateInstance().SetParams(1, "RANK", "ARENA", Score);
        }

        public static RM_Base SetArenaPoint(object Score, string attr) {
            // The type and name come from the cached DB_ArenaRankInfo row instead of fixed
            // strings, and attr is appended after the score.
            return RM_SetRank.I.CreateInstance().SetParams(1, DB_ArenaRankInfo.O.Type, DB_ArenaRankInfo.O.Name, Score, attr);
        }

        public static RM_Base GetArenaRankReward() {
            // Reads the reward for the fixed RANK/ARENA pair.
            return RM_GetRankReward.I.CreateInstance().SetParams("RANK", "ARENA");
        }

        public static RM_Base GetRankNextPage(int position, int limit = 7) {
            var Instance = RM_GetRank.I.CreateInstance();
            // Maps into the same table as GetArenaMyRankList, but starts at the caller's position.
            // The page size comes from DB_App.I.ArenaMyAroundRanks.
            Instance.MappingTarget = DB_ArenaOtherRank.I;

            Instance.SetParams(1, "RANK", "ARENA", position, DB_App.I.ArenaMyAroundRanks.Value);
            return Instance;
        }

        public static RM_Base GetArenaRankInfo() {
            // The name "ARENA" is passed to both CreateInstance and SetParams, with code 1 and
            // null last.
            return RM_GetRankInfo.I.CreateInstance("ARENA").SetParams(1, "ARENA", null);
        }

        //***************************************************
        // 컬렉션 코인 랭킹 관련
        //***************************************************

        //컬렉션 랭킹 리스트 가져오기
        public static RM_Base GetCoinTopRankList(string Name) {
            var Instance = RM_GetRank.I.CreateInstance();
            // Picks the result table by name. A name other than "ALL", "FIRST" or "SECOND" leaves
            // MappingTarget as CreateInstance set it.
            switch (Name) {
                case "ALL":
                    Instance.MappingTarget = DB_CollectionCoinAllRank.I;
                    break;
                case "FIRST":
                    Instance.MappingTarget = DB_CollectionCoinFirstRank.I;
                    break;
                case "SECOND":
                    Instance.MappingTarget = DB_CollectionCoinSecondRank.I;
                    break;
            }
            // Starts at position 0, with DB_App.I.CoinTopRanks.Value as the limit.
            Instance.SetParams(1, "COIN", Name, 0, DB_App.I.CoinTopRanks.Value);
            return Instance;
        }

        //컬렉션 랭킹 내 순위 가져오기
        public static RM_Base GetCoinMyRank(string Name) {
            var Instance = RM_GetRank.I.CreateInstance();
            switch (Name) {
                case "ALL":
                    Instance.MappingTarget = DB_CollectionCoinAllRank.I;
                    break;
                case "FIRST":
                    Instance.MappingTarget = DB_CollectionCoinFirstRank.I;
                    break;
                case "SECOND":
                    Instance.MappingTarget = DB_CollectionCoinSecondRank.I;
                    break;
            }
            // Code 3 with null position and limit and the own MID, mapped into the same table the
            // switch above picked.
            Instance.SetParams(3, "COIN", Name, null, null, DB_Account.I.MID);
            return Instance;
        }

        //컬렉션 랭킹 내 순위 주변 사람보기
        public static RM_Base GetCoinMyRankList(string Name, int UpRank, int DownRank) {
            var Instance = RM_GetRank.I.CreateInstance();
            DB_CollectionCoinRank.Row MyRow = null;
            // Besides picking the result table, each case reads the matching cached own-rank row
            // into MyRow.
            switch (Name) {
                case "ALL":
                    MyRow = DB_CollectionCoinAllRank.O;
                    Instance.MappingTarget = DB_CollectionCoinAllRank.I;
                    break;
                case "FIRST":
                    MyRow = DB_CollectionCoinFirstRank.O;
                    Instance.MappingTarget = DB_CollectionCoinFirstRank.I;
                    break;
                case "SECOND":
                    MyRow = DB_CollectionCoinSecondRank.O;
                    Instance.MappingTarget = DB_CollectionCoinSecondRank.I;
                    break;
            }
            // UpRank and DownRank come from the caller in the position and limit slots.
            Instance.SetParams(1, "COIN", Name, UpRank, DownRank);
            return Instance;
        }

        public static RM_Base GetCollectionCoinRankInfo(string Type,string Name) {
            // The caller's Type is used for both the instance and the parameters, with code 2 and
            // the Name.
            return RM_GetRankInfo.I.CreateInstance(Type).SetParams(2, Type, Name);
        }

        //***************************************************
        // 전초기지 랭킹 관련
        //***************************************************

        //전초기지 랭킹 리스트 가져오기
        public static RM_Base GetOutpostTopRankList(string type, int Name) {
            var Instance = RM_GetRank.I.CreateInstance();
            // The integer Name chooses among three outpost rank tables. Any other value leaves
            // MappingTarget as CreateInstance set it.
            switch (Name) {
                case 1:
                    Instance.MappingTarget = DB_OutpostRank1.I;
                    break;
                case 2:
                    Instance.MappingTarget = DB_OutpostRank2.I;
                    break;
                case 3:
                    Instance.MappingTarget = DB_OutpostRank3.I;
                    break;
            }
            // The page size reuses DB_App.I.CoinTopRanks.Value, the same limit as the coin top
            // list.
            Instance.SetParams(1, type, Name, 0, DB_App.I.CoinTopRanks.Value);
            return Instance;
        }

        //전초기지 랭킹 내 순위 가져오기
        public static RM_Base GetOutpostMyRank(string type, int Name) {
            var Instance = RM_GetRank.I.CreateInstance();
            switch (Name) {
                case 1:
                    Instance.MappingTarget = DB_OutpostRank1.I;
                    break;
                case 2:
                    Instance.MappingTarget = DB_OutpostRank2.I;
                    break;
                case 3:
                    Instance.MappingTarget = DB_OutpostRank3.I;
                    break;
            }
            // Code 3 with null position and limit and the own MID, like the arena and coin
            // own-rank reads.
            Instance.SetParams(3, type, Name, null, null, DB_Account.I.MID);
            return Instance;
        }

        //전초기지 랭킹 내 순위 주변 사람보기
        public static RM_Base GetOutpostMyRankList(string type, int Name, int UpRank, int DownRank) {
            var Instance = RM_GetRank.I.CreateInstance();
            switch (Name) {
                case 1:
                    Instance.MappingTarget = DB_OutpostRank1.I;
                    break;
                case 2:
                    Instance.MappingTarget = DB_OutpostRank2.I;
                    break;
                case 3:
                    Instance.MappingTarget = DB_OutpostRank3.I;
                    break;
            }
            // The caller's UpRank and DownRank fill the position and limit slots directly.
            Instance.SetParams(1, type, Name, UpRank, DownRank);
            return Instance;
        }

        public static RM_Base GetOutpostRankReward(string Type) {
            // Code 2 with the caller's Type and a fixed 1.
            return RM_GetRankInfo.I.CreateInstance(Type).SetParams(2, Type, 1);
        }

        //***************************************************
        // 통합 DB API
        //***************************************************

        public static RM_Base GetIntegratedDataList() {
            var Instance = RM_GetData.I.CreateInstance();
            // The cast is explicit, so Table must really be an xIndexDictionary<long, object> or
            // an InvalidCastException is thrown before any request exists.
            Instance.ClearTables.Add((Mosframe.xIndexDictionary<long, object>)DB_IntegratedData.I.Table);
            return Instance.SetParams(DB_Account.I.MID, (int)2, "integrateddata", null, 0);
        }

        public static RM_Base GetIntegratedData(object Type, RM_GetData rm = null) {
            // A caller can pass an existing RM_GetData to add this read to it; otherwise a new
            // instance is created.
            if (rm == null) {
                rm = RM_GetData.I.CreateInstance();
            }
            // Code 3 reads one type from "integrateddata" for the own account, while
            // GetIntegratedDataList uses code 2 for the whole table.
            return rm.SetParams(DB_Account.I.MID, (int)3, "integrateddata", Type, 0);
        }

        public static RM_Base SetTrigger(object Mode, object Idx, object Count) {
            // The table name is spelled "Triger" and must match exactly as written.
            return RM_SetData.I.CreateInstance().SetParams(Mode, "Triger", null, Idx, Count);
        }

        public static RM_Base GetArchiveList(params string[] Types) {
            var Instance = RM_GetData.I.CreateInstance();
            // One code-2 read per type for the own account on a single instance; no types means no
            // entries.
            foreach (string Type in Types) {
                Instance.SetParams(DB_Account.I.MID, (int)2, Type, null, 0);
            }
            return Instance;
        }
        //***************************************************
        // 로그 API
        //***************************************************
        public static RM_Base GetClearQuestLog(string QuestID = null) {
            // Each log builder names its log, passes an optional ID, and reads from position 0
            // with a limit of 10000.
            return RM_GetLog.I.CreateInstance().SetParams("clearquest", QuestID, null, 0, 10000);
        }

        public static RM_Base GetClearCollectionLog(string CollectionID = null) {
            // The log name is "clearcollectiont" exactly as written.
            return RM_GetLog.I.CreateInstance().SetParams("clearcollectiont", CollectionID, null, 0, 10000);
        }

        public static RM_Base GetClearAchievementLog(string AchievID = null) {
            return RM_GetLog.I.CreateInstance().SetParams("clearachievement", AchievID, null, 0, 10000);
        }

        public static RM_Base GetClearTitleLog(string TitleID = null) {
            return RM_GetLog.I.CreateInstance().SetParams("cleartitle", TitleID, null, 0, 10000);
        }

        public static RM_Base GetResultEventLog() {
            return RM_GetLog.I.CreateInstance().SetParams("eventresult", null, null, 0, 10000);
        }

        public static RM_Base GetRewardEventLog() {
            return RM_GetLog.I.CreateInstance().SetParams("eventreward", null, null, 0, 10000);
        }

        public static RM_Base GetRequestFriendLog() {
            return RM_GetLog.I.CreateInstance().SetParams("requestfriend", null, null, 0, 10000);
        }

        public static RM_Base GetDinaLog(int Pos, int Limit) {
            // The only log read with a caller-chosen position and limit, used here for the
            // "setdata" log.
            return RM_GetLog.I.CreateInstance().SetParams("setdata", null, null, Pos, Limit);
        }

        public static RM_Base GetCollectionCoinLog() {
            // Filters the coin log by the coin ID of the current cached season, read through
            // DB_Season.O.
            return RM_GetLog.I.CreateInstance().SetParams("collectioncoin", DB_Season.O.Attribute.CoinID, null, 0, 10000);
        }


        //***************************************************
        // 로그삭제 API
        //***************************************************
        public static RM_Base DelEventLog(long Idx) {
            // A call with one long argument resolves to this overload, which builds a single
            // code-1 entry with no server version check.
            return RM_DelLog.I.CreateInstance().SetParams(1, Idx);
        }

        public static RM_Base DelEventLog(params long[] Idx) {
            // The batch form runs only when DB_App.I.ServerVer is at least the version built by
            // xVersion.ToVersion. Otherwise it returns null, so callers must handle null.
            if (DB_App.I.ServerVer >= xVersion.ToVersion(0, 8, 10, 0)) {
                var Instance = RM_DelLog.I.CreateInstance();
                for (int i = 0; i < Idx.Length; ++i) {
                    // Adds one code-1 entry per index on a single instance; an empty array returns
                    // an instance with no entries.
                    Instance.SetParams(1, Idx[i]);
                }
                return Instance;
            }
            return null;
        }

        //***************************************************
        // 제조 API
        //***************************************************
        // 제조데이터를 한번에 모두 받아오는 경우
        public static RM_Base GetCraftListALL() {
            // Code 0 requests every craft slot, while code 1 below requests only the given slot
            // indexes.
            return RM_GetCraft.I.CreateInstance().SetParams(0);
        }
        // 제조데이터를 슬롯번호를 이용해서 받아오는 경우
        public static RM_Base GetCraftSlotIdx(int[] SlotIdx) {
            return RM_GetCraft.I.CreateInstance().SetParams(1, SlotIdx);
        }

        // 제조 시작하기
        // dataidx의 jason타입은 Deckdata.Create.dataidx의 jason타입을 참고할 것
        // 호출 시 Log Table에 Insert되는 정보 - Entense(카드idx,dataidx(jason), 사용 재료) Reward(크래프트 ID)
        public static RM_Base SetCraftItem(int Slot, long Craft, int[] Material, long[] DataIdx) {
            // Slot, craft ID, materials and data indexes are forwarded in that order with no local
            // checks.
            return RM_SetCraft.I.CreateInstance().SetParams(Slot, Craft, Material, DataIdx);
        }

        // 제조 종료하기
        public static RM_Base CompleteCraft(int Slot) {
            // Finishing and finishing immediately share RM_ResultCraft with codes 0 and 1 and the
            // slot number.
            return RM_ResultCraft.I.CreateInstance().SetParams(0, Slot);
        }

        // 제조 즉시 완료하기
        public static RM_Base ImmediateCraft(int Slot) {
            // Same request type and slot as CompleteCraft; only the leading code differs.
            return RM_ResultCraft.I.CreateInstance().SetParams(1, Slot);
        }
    }
}
