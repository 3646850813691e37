/*
 * Holds the per-character rows of the character table and derives summary data from them. Each row
 * bundles currencies, timers, level and experience values with the character's card, item, title,
 * deck and craft-slot collections. The first DB_Character to wake becomes the static I. O reads
 * the row keyed by the signed-in account's MID, so Awake must have run and DB_Account must hold a
 * MID before either is used. Row methods read the experience, item and title tables to build
 * main-stat and bonus-stat snapshots. GetCurrExpInfo maps the total experience of O onto its
 * experience table row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mosframe;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class DB_Character : DB_Base
    {
        /// <summary>
        /// Hides the base NAME, so lookups by type use the character type string from DB_Data.
        /// </summary>
        public new const string NAME = DB_Data.TYPE.CHARACTER;
        /// <summary>Row names of the character type (DB_Data.NAME holds the same strings).</summary>
        public new class KEYS
        {
            public const string KI = DB_Data.NAME.KI, EXP = DB_Data.NAME.EXP, CARDBOX = DB_Data.NAME.CARDBOX, HOUSE = DB_Data.NAME.HOUSE;
            public const string KITIME = DB_Data.NAME.KI_TIME, SOULTIME = DB_Data.NAME.SOUL_TIME, HP = DB_Data.NAME.HP, MMT = DB_Data.NAME.MOMENTUM;
            /// <summary>
            /// CASH names the free currency and DINA the charged one. GetCharacterRefMainData
            /// follows the same pairing by copying FreeDina into Cash and ChargedDina into Dina.
            /// </summary>
            public const string SOULSTONE = DB_Data.NAME.SOUL, KARMA = DB_Data.NAME.KARMA, CASH = DB_Data.NAME.FREE_DINA, DINA = DB_Data.NAME.CHARGED_DINA;
            public const string FAME = DB_Data.NAME.FAME, HOLY = DB_Data.NAME.HOLY, TITLE = DB_Data.NAME.TITLE, LEVEL = DB_Data.NAME.LEVEL;
            public const string TROPHY = DB_Data.NAME.TROPHY, TITLE_EFFECT = DB_Data.NAME.TITLE_EFFECT, DECK_EX = DB_Data.NAME.DECK;
            public const string CRAFT_SLOT = DB_Data.NAME.CRAFTSLOT, AP_TIME = DB_Data.NAME.AP_TIME, AP = DB_Data.NAME.AP;
        }
        /// <summary>
        /// Awake sets this to the first instance that wakes. O, and the Row helpers that go through
        /// O, depend on it.
        /// </summary>
        public static DB_Character I;

        /// <summary>
        /// One character's data. Each RO_Data field holds one named value, and the keyed
        /// collections hold owned objects under the key noted on each.
        /// </summary>
        public class Row : DB_Base.Row
        {
            public RO_Data Tutorial = new RO_Data();
            public RO_Data Ki               = new RO_Data();    // 현재 기력
            public RO_Data KiTime           = new RO_Data();    // 기력 업데이트 시간
            public RO_Data Exp              = new RO_Data();    // 총 경험치
            public RO_Data MaxCard          = new RO_Data();    // 최대 카드 소유수
            public RO_Data House            = new RO_Data();    // 집(SSL.HouseID)
            public RO_Data HP               = new RO_Data();
            public RO_Data Momentum         = new RO_Data();
            public RO_Data Karma            = new RO_Data();
            public RO_Data FreeDina         = new RO_Data();
            public RO_Data ChargedDina      = new RO_Data();
            public RO_Data Fame             = new RO_Data();    // 명성
            public RO_Data Holy             = new RO_Data();
            public RO_Data Title            = new RO_Data();    // 현재 유저 타이틀
            public RO_Data Level            = new RO_Data();    // 캐릭터 레벨
            public RO_Data DeckEx           = new RO_Data();    // 덱 각종 정보들
            public RO_Data SoulStone        = new RO_Data();    // 소울스톤
            public RO_Data SoulTime         = new RO_Data();    // 소울스톤 업데이트 시간
            public RO_Data AP               = new RO_Data();    // 저주의 반지
            public RO_Data APTime           = new RO_Data();    // 저주의 반지 업데이트 시간
            public RO_Data CraftSlot        = new RO_Data();
            public RO_Helper Helper         = new RO_Helper();              // 도우미
            public RO_TrophyExp TrophyExp   = new RO_TrophyExp();           // 클리어목록

            public RO_TitleEffect TitleEffect = new RO_TitleEffect();

            public xIndexDictionary<long, RO_Card>          Cards   = new xIndexDictionary<long, RO_Card>();            // Key 카드 MID
            public xIndexDictionary<long, RO_Item>          Items   = new xIndexDictionary<long, RO_Item>();            // Key 아이템 테이블 ID
            public xIndexDictionary<long, RO_Title>         Titles  = new xIndexDictionary<long, RO_Title>();           // Key TitleInfos ID
            public xIndexDictionary<long, RO_Deck>          Decks   = new xIndexDictionary<long, RO_Deck>();            // Key DeckInfos ID
            public RO_ArenaDeck                             ArenaDeck = new RO_ArenaDeck();                             // 아레나 전용 덱
            public xIndexDictionary<long, RO_Mercenary>     Mercenary = new xIndexDictionary<long, RO_Mercenary>();     // Key 용병 MID
            public xIndexDictionary<long, RO_Charm>         Charm = new xIndexDictionary<long, RO_Charm>();             // Key 참 MID
            public xIndexDictionary<long, RO_CraftSlot>     CraftSlots = new xIndexDictionary<long, RO_CraftSlot>();    // Key 제작슬롯 Index

            /// <summary>
            /// The MID passed in is stored as the row's Idx.
            /// </summary>
            public Row(long MID)
            {
                this.Idx = MID;
            }

            /// <summary>The character value with this data name ("ki", "soultime", ...), or null.</summary>
            public new RO_Data this[string Name]
            {
                // The as cast gives null when the entry under this name is not an RO_Data, so
                // callers should check the result.
                get { return base[Name] as RO_Data; }
            }

            /// <summary>
            /// Builds the main-screen snapshot from this row's currency and progress values. The
            /// experience table row is looked up by the level of O, the account's own row, not by
            /// this row's Level.
            /// </summary>
            public CharacterRefMainData GetCharacterRefMainData()
            {
                var data = new CharacterRefMainData();
                var info = CT_CharExpInfos.I[DB_Character.O.Level.Value];

                data.Lv             = (int)Level.Value;
                data.Exp            = Exp.Value;
                data.Ki             = (int)Ki.Value;
                data.Dina           = ChargedDina.Value;
                data.Cash           = FreeDina.Value;
                data.Karma          = Karma.Value;
                data.Fame           = Fame.Value;

                // When there is no rank info, the collected coin count falls back to 0 instead of
                // reading from a null.
                var myRank = DB_CollectionCoinRank.GetMyRankInfo();
                if (myRank != null)
                    data.CollectCoin    = (int)myRank.Count;
                else
                    data.CollectCoin    = 0;

                // Extra card capacity above the level's base inventory. For example, MaxCard 120
                // with a table CardInven of 100 gives 20. The result goes negative if MaxCard is
                // below the table value.
                data.AddCardInven   = (int)MaxCard.Value - info.CardInven;
                // Both times are left at DateTime.MinValue; nothing here derives them from KiTime.
                data.KiRecoveryTime = DateTime.MinValue;
                data.UpdateTime = DateTime.MinValue;

                return data;
            }

            /// <summary>
            /// Sums bonus stats in three layers. The equipped title effect is the base, then every
            /// owned title item in the item table adds to it, then each trophy from TrophyExp adds
            /// to it.
            /// </summary>
            public CharacterRefStatData GetCharacterRefStatData()
            {
                var data = new CharacterRefStatData();
                data.AddTitleHP         = TitleEffect.Attribute.HPInt;
                data.AddTitleHPFloat    = TitleEffect.Attribute.HPFloat;
                data.AddTitleATK        = TitleEffect.Attribute.AtkInt;
                data.AddTitleATKFloat   = TitleEffect.Attribute.AtkFloat;
                data.AddTitleDEF        = TitleEffect.Attribute.Def;
                data.AddTitleCPFloat    = TitleEffect.Attribute.Cp;
                data.AddTitleEVAFloat =  TitleEffect.Attribute.Eva;

                var tableItems = CT_ItemInfos.I.GetEnumerator();
                while (tableItems.MoveNext())
                {
                    // 아이템 타입이 칭호이면 캐릭터 베이스 스탯에 더해준다.
                    // 스탯이 0이 아니면 더해준다.
                    var itemInfo = tableItems.Current.Value as CT_ItemInfos.Row;
                    // Only items of the title material type with a positive owned count add their
                    // title's stats. The zero checks below only skip additions of zero and do not
                    // change the sums.
                    if (itemInfo.MaterialType == MaterialType.Title && 0 < RO_Item.GetItemCount(itemInfo.ItemlID))
                    {
                        var titleInfo = CT_TitleInfos.I[itemInfo.ItemBuffID];
                        if (titleInfo.HPInt != 0)       data.AddTitleHP += titleInfo.HPInt;
                        if (titleInfo.HPFloat != 0)     data.AddTitleHPFloat += titleInfo.HPFloat;
                        if (titleInfo.ATKInt != 0)      data.AddTitleATK += titleInfo.ATKInt;
                        if (titleInfo.ATKFloat != 0)    data.AddTitleATKFloat += titleInfo.ATKFloat;
                        if (titleInfo.DEF != 0)         data.AddTitleDEF += titleInfo.DEF;
                        if (titleInfo.CP != 0)          data.AddTitleCPFloat += titleInfo.CP;
                        if (titleInfo.EVA != 0)         data.AddTitleEVAFloat += titleInfo.EVA;
                    }
                }

                // Uses TrophyExp's reference trophy data, not the active data that
                // GetCharacterRefTrophyData returns.
                var refTrophys = TrophyExp.GetCharacterRefTrophyData();
                var tableTropies = refTrophys.GetEnumerator();
                while (tableTropies.MoveNext())
                {
                    var trophyInfo = tableTropies.Current.Value.TrophyInfoR;
                    if (trophyInfo.HP != 0) data.AddTrophyHPFloat += trophyInfo.HP;
                    if (trophyInfo.ATK != 0) data.AddTrophyATKFloat += trophyInfo.ATK;
                    if (trophyInfo.DEF != 0) data.AddTrophyDEF += trophyInfo.DEF;
                    if (trophyInfo.CP != 0) data.AddTrophyCPFloat += trophyInfo.CP;
                    if (trophyInfo.EVA != 0) data.AddTrophyEVAFloat += trophyInfo.EVA;
                }

                return data;
            }

            public CharacterRefTrophyData GetCharacterRefTrophyData()
            {
                return TrophyExp.GetActiveData();
            }

            public SSL.HouseID GetHouseID()
            {
                // The stored number is narrowed to int and cast to SSL.HouseID. C# allows a number
                // with no named enum member, so it is not validated here.
                return (SSL.HouseID)(int)this.House.Value.Value;
            }

            public int GetTotalKi()
            {
                // Total ki comes from the experience table for this row's level, not from the
                // stored Ki value.
                return CT_CharExpInfos.I.GetTotalKi((int)this.Level.Value);
            }

            /// <summary>
            /// Lists the positive remaining craft times for the slots of O, the account's row, not
            /// this row. Slots with CraftIndex 0 are skipped. The method returns null, never an
            /// empty list, when O is missing or no slot has time left.
            /// </summary>
            public List<int> GetCraftRemainingTime()
            {
                if (DB_Character.O == null) return null;

                List<int> list = new List<int>();
                var enumerator = DB_Character.O.CraftSlots.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    RO_CraftSlot slot = enumerator.Current.Value;
                    if (slot.CraftIndex == 0) continue;

                    int time = slot.GetRemainingTime();
                    if (time > 0)
                    {
                        list.Add(time);
                    }
                }

                if (0 < list.Count)
                    return list;

                return null;
            }
        }

        public Row this[long Key] { 
            get { return base[Key] as Row; }
            set { base[Key] = value; }
        }

        /// <summary>
        /// Looks up the account's own character by DB_Account.I.MID, so both singletons must be
        /// set. The indexer's as cast gives null when the stored entry is not a Row.
        /// </summary>
        public static Row O { get { return I[DB_Account.I.MID]; } }

        public Charger[] _Cahrgers;

        /// <summary>
        /// Later instances still run the base setup but do not replace I.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Scans the experience table in enumeration order for the row whose range, from TotalExp
        /// up to but not including TotalExp + NextExp, holds O's total experience. For example, a
        /// row with TotalExp 100 and NextExp 50 matches 100 to 149, and 150 falls to the next row.
        /// When no row matches, the last row enumerated is returned, or null if the table is empty.
        /// </summary>
        public static CT_CharExpInfos.Row GetCurrExpInfo()
        {
            long totalExp = O.Exp.Value;

            CT_CharExpInfos.Row currInfo = null;
            var enumerator = CT_CharExpInfos.I.Table.GetEnumerator();
            while(enumerator.MoveNext())
            {
                CT_CharExpInfos.Row info = enumerator.Current.Value as CT_CharExpInfos.Row;
                if (info.TotalExp.Value <= totalExp &&
                    totalExp < info.TotalExp.Value + info.NextExp.Value)
                    return info;

                currInfo = info;
            }

            return currInfo;
        }
    }
}
