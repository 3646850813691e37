/*
 * Holds user rows keyed by MID and turns them into friend data records. O resolves the signed-in
 * account's own row through DB_Account.I.MID. GetUser scans for a nickname, and
 * GetRequestFriendData wraps the match into FriendCommonData built from the row's cached
 * attributes alone. GetFriendDetailData instead gathers live values from the character, deck,
 * card, title and trophy tables for the same MID. Those tables must already hold rows for that
 * MID, because the detail path dereferences each lookup directly.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_User.Row))]
    public class DB_User : DB_Base
    {
        //--------------------------------------------------
        public static DB_User    I;

        //--------------------------------------------------
        // Application Logic'
        //--------------------------------------------------
        public static DB_User.Row O
        {
            // Uses the typed indexer with the account's MID as key, so a value of another type
            // throws InvalidCastException.
            get { return DB_User.I[DB_Account.I.MID]; }
        }

        //--------------------------------------------------
        // Override
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (DB_User.I == null)
                DB_User.I = this;
        }

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_User.Row this[long Key]
        {
            get { return (DB_User.Row)base[Key]; }
        }

        /// <summary>
        /// 닉네임으로 검색한다.
        /// </summary>
        public DB_User.Row GetUser(string Nickname)
        {
            // A linear scan in enumeration order. string.Equals is ordinal and case-sensitive, so
            // "Alice" does not match "alice", and the first of duplicate nicknames wins.
            foreach (KeyValuePair<long, object> Item in this)
            {
                DB_User.Row row = Item.Value as DB_User.Row;
                if (row.NickName.Equals(Nickname))
                    return row;
            }
            return null;
        }

        public FriendCommonData GetRequestFriendData(string NickName)
        {
            DB_User.Row row = this.GetUser(NickName);
            if (row == null)
                return null;

            // Null also comes back when the found user has no leader card; see GetFriendData.
            return row.GetFriendData();
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Base.Row
        {
            public xXorLong MID = (long)0;
            [xFieldName("Name")]
            public string NickName = string.Empty;
            public DB_User.Row.Attributes Attribute = new DB_User.Row.Attributes(string.Empty);
            public DateTime LastLogin = DateTime.MinValue;

            /// <summary>
            /// IsArena picks the arena deck instead of the leader deck; everything else is gathered
            /// the same way.
            /// </summary>
            public FriendDetailData GetFriendDetailData(bool IsArena = false)
            {
                FriendDetailData row = new FriendDetailData(); ;
                row.FriendGID = MID;
                row.NickName = NickName;
                row.UpdateTime = LastLogin;
                row.Introduction = Attribute.Greeting;
                row.HolyID = Attribute.HolyID;
                row.FriendCount = Attribute.Friends;

                // The cap comes from DB_App.I, not from the user row.
                row.FriendMaxCount = DB_App.I.MaxFriends;
                row.TitleID = Attribute.TitleID;

                // Level, exp, Ki and house come from the character row for this MID, while
                // GetFriendData takes its level from the user's cached attributes.
                DB_Character.Row character = DB_Character.I[MID];
                row.Lv = character.Level.Value;
                row.Exp = character.Exp.Value;
                row.Ki = character.Ki.Value;
                row.HouseID = character.House.Value;
                // An explicit long-to-int cast keeps the low 32 bits in an unchecked context. For
                // example, MID 4294967301 gives 5.
                row.PlayerID = (int)MID;

                RO_Deck deck;
                if (IsArena)
                    deck = RO_Deck.GetArena(MID);
                else
                    deck = RO_Deck.GetLeader(MID);

                // The deck id value is cast straight to SSL.DeckSlotNum.
                row.LeaderDeckSlotNum = (SSL.DeckSlotNum)(int)deck.ID.Value;

                row.Deck_Friend = deck.GetInventorys(MID);
                // The elemental slot is read without a ContainsKey check, so the deck's inventory
                // must hold it. Only the artefact slot is optional, falling back to 0.
                row.ElementalID = row.Deck_Friend[SSL.DeckSlotNum.ElementalSlot].CardID;
                if (row.Deck_Friend.ContainsKey(SSL.DeckSlotNum.ArtefactSlot))
                    row.ArtefactID = row.Deck_Friend[SSL.DeckSlotNum.ArtefactSlot].CardID;
                else
                    row.ArtefactID = 0;

                RO_Card card = RO_Card.GetCard(deck.Attribute.Leader, MID);
                // A nonzero cached CardID takes the id from RO_Card.GetCard. Zero takes it from
                // the inventory entry of the deck's leader.
                if (this.Attribute.CardID != 0)
                    row.LeaderCardID = card.CardID;
                else
                    row.LeaderCardID = RO_Card.GetInventory(deck.Attribute.Leader, MID).CardID;

                // Title bonuses are added onto the new object's starting values, and the int and
                // float parts are kept in separate fields.
                row.AddTitleHP += character.TitleEffect.Attribute.HPInt;
                row.AddTitleHPFloat += character.TitleEffect.Attribute.HPFloat;
                row.AddTitleATK += character.TitleEffect.Attribute.AtkInt;
                row.AddTitleATKFloat += character.TitleEffect.Attribute.AtkFloat;
                row.AddTitleDEF += character.TitleEffect.Attribute.Def;
                row.AddTitleCPFloat += character.TitleEffect.Attribute.Cp;
                row.AddTitleEVAFloat += character.TitleEffect.Attribute.Eva;

                // For each trophy, the stored exp becomes a level, and the row matching both
                // TrophyID and TrophyLv supplies the bonus. For example, two trophies with HP 0.05
                // and 0.10 raise AddTrophyHPFloat by 0.15. That row is dereferenced directly, so
                // every reachable id and level pair needs one.
                foreach(int TrophyID in CT_TrophyInfos.TROPHY_ID.GetIDs())
                {
                    int TrophyLv = CT_TrophyLevelInfos.I.GetLevel(character.TrophyExp.GetExp(TrophyID));
                    CT_TrophyInfos.Row TrophyRow = CT_TrophyInfos.I.Find<CT_TrophyInfos.Row>(new string[] { "TrophyID", "TrophyLv" }, new object[] { TrophyID, TrophyLv });
                    row.AddTrophyHPFloat += TrophyRow.HP;
                    row.AddTrophyATKFloat += TrophyRow.ATK;
                    row.AddTrophyDEF += TrophyRow.DEF;
                    row.AddTrophyCPFloat += TrophyRow.CP;
                    row.AddTrophyEVAFloat += TrophyRow.EVA;
                }

                return row;
            }

            /// <summary>
            /// Built only from the row's cached fields. Helper and mercenary times are reset to
            /// DateTime.MinValue and IsReward to 0.
            /// </summary>
            public FriendCommonData GetFriendData()
            {
                FriendCommonData row = new FriendCommonData();
                row.FriendGID = MID;
                row.SearchFriendGID = MID;
                row.FriendLv = Attribute.Level;
                row.FriendNickName = NickName;
                row.FriendIntroduction = Attribute.Greeting;
                row.FriendCheckCount = Attribute.Friends;
                row.FriendCheckMaxCount = DB_App.I.MaxFriends;
                row.FriendLeaderCardID = Attribute.CardID;
                row.FriendLeaderCardRank = Attribute.LRank;
                row.FriendLeaderCardLv = Attribute.LLevel;
                row.FriendElementalCardID = Attribute.EID;
                row.FriendArtefactCardID = Attribute.AID;
                row.FriendLastLoginDate = LastLogin;
                row.HelperTime = DateTime.MinValue;
                row.IsReward = 0;
                row.MercenaryTime = DateTime.MinValue;

                // Users with no leader card (CardID 0) yield null rather than a partial record.
                if (row.FriendLeaderCardID == 0)
                    return null;

                return row;
            }

            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// Cached summary values used by GetFriendData. They default to 0 or empty, and
                /// IsReview defaults to true.
                /// </summary>
                public xXorInt Level = (int)0;
                public xXorInt CardID = (int)0;
                public xXorInt HouseID = (int)0;
                public xXorInt HolyID = (int)0;
                public string Greeting = string.Empty;
                public xXorInt Friends = (int)0;
                public bool IsReview = true;
                public xXorInt EID = (int)0;
                public xXorInt AID = (int)0;
                public xXorInt LLevel = (int)0;
                public xXorInt LRank = (int)0;
                public xXorInt TitleID = (int)0;
                public Attributes(string JsonString) : base(JsonString)
                {
                }
                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }
            }
        }
    }
    
}
