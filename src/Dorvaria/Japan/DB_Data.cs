/*
 * Converts reward descriptions sent by the server, a type string plus a name string, into client
 * reward categories and numeric data IDs. It also formats a count of seconds as localized text.
 * The TYPE and NAME constants are the strings those conversions compare against. DB_ClosedRaid's
 * result builders call both converters for each reward they fill in. Row extends RO_Data with five
 * extra integer attributes.
 */
using UnityEngine;
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Data.Row))]
    public class DB_Data : DB_Base
    {
        /// <summary>
        /// Type strings are compared case-sensitively in the switches below, so incoming values
        /// must match these constants exactly.
        /// </summary>
        public new class TYPE
        {
            public const string CHARACTER	= "character";	// 캐릭터
            public const string TUTORIAL	= "tutorial";	// 튜토리얼
            public const string TITLE		= "title";		// 칭호
            public const string CARD		= "card";		// 카드
            public const string ITEM		= "item";		// 아이템
            public const string DECK		= "deck";		// 덱
            public const string INTEGRATED_DATA     = "integrateddata"; // 통합
            public const string TRIGGER     = "Triger"; // 트리거
            public const string ARCHIVE     = "Archive";    // 아카이브
            public const string HELPER      = "friend"; // 프렌드 시스템
            public const string EQUIP_SLOT      = "slot"; // 착용중
            public const string CASH = "cash";  // 캐시(아이템)
            public const string COLLECTIONCOIN = "rankcoin";    // 주화
            public const string CRAFTSLOT = "craftslot";    // 주문서 슬롯
        }

        /// <summary>
        /// Incoming names are lowercased before matching, so a constant used in those switches must
        /// itself be lowercase to ever match.
        /// </summary>
        public new class NAME 
        {
            public const string SAVE        = "save";		// 이어하기 스테이지 번호
            public const string KI			= "ki";			// 기(능력치)
            public const string EXP			= "exp";		// 경험치
            public const string CARDBOX     = "cardbox";    // 카드박스
            public const string HOUSE       = "houseid";    // 하우스 아이디
            public const string KI_TIME     = "kitime";     // 기 시간
            public const string HP			= "hp";			// 체력
            public const string MOMENTUM    = "mmt";		// 활력
            public const string KARMA       = "karma";      // 카르마
            /// <summary>
            /// The free and charged dina names both convert to the same reward type and the same
            /// data ID below.
            /// </summary>
            public const string FREE_DINA   = "cash";       // 유료 재화 : 시크릿 다이아
            public const string CHARGED_DINA= "dina";       // 유료 재화 : 다이아
            public const string FAME        = "fame";       // 명성
            public const string HOLY        = "holy";       // Player 홀리스피릿
            public const string TITLE       = "title";      // 칭호
            public const string LEVEL       = "level";      // 레벨
            public const string TROPHY      = "trophy";     // 트로피
            public const string HELPER      = "helper";     // 프렌드 포인트
            public const string TITLE_EFFECT = "titleeffect";   // 칭호 이펙트
            public const string DECK        = "deck";   // 배치
            public const string SOUL        = "soulstone";  // 소울스톤
            public const string SOUL_TIME   = "soultime";   // 소울스톤 시간
            public const string CRAFTSLOT       = "craftslot";  // 인게임 주문서 슬롯
            public const string AP          = "ap";   // ap
            public const string AP_TIME     = "aptime";  // ap 시간
            public const string ARENA_DECK  = "battle"; // 아레나 덱
        }

        [Serializable]
        public class Row : RO_Data
        {
            [Serializable]
            public class Attributes : RO_Data.Attributes
            {
                [xFieldName((int)enProps.Exp)]
                public xXorInt Exp1 = 0;
                [xFieldName((int)enProps.MaxExp)]
                public xXorInt Exp2 = 0;
                [xFieldName((int)enProps.DMaxExp)]
                public xXorInt Exp3 = 0;
                [xFieldName((int)enProps.KAvatar)]
                public xXorInt Exp4 = 0;
                [xFieldName((int)enProps.CarFriend)]
                public xXorInt Exp5 = 0;


                /// <summary>
                /// Both constructors only forward JSON text, or already parsed JSON data, to the
                /// base.
                /// </summary>
                public Attributes(string JsonString) : base(JsonString)
                {
                }

                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }
            }
        }

        /// <summary>
        /// 타입과 이름을 검사해서 재화 타입으로 변경
        /// </summary>
        public static Table.Enumerations.RewardType GetRewardType(string ServerItemType, string ServerItemName)
        {
            // Only the character type looks at the name, after lowercasing it. Exp, karma, fame
            // and the two dina names give a category. Any other character name, such as cardbox or
            // soulstone, breaks out and returns None. Card and item types map directly whatever
            // the name is, and unknown types return None. For the character type the name must not
            // be null, because ToLower is called on it.
            switch (ServerItemType)
            {
                case TYPE.CHARACTER:

                        switch (ServerItemName.ToLower())
                        {
                            case NAME.EXP:
                                return global::Table.Enumerations.RewardType.Exp;
                            case NAME.KARMA:
                                return global::Table.Enumerations.RewardType.Karma;
                            case NAME.CHARGED_DINA:
                            case NAME.FREE_DINA:
                                return global::Table.Enumerations.RewardType.Cash;
                            case NAME.FAME:
                                return global::Table.Enumerations.RewardType.Fame;
                        }

                        break;
                case TYPE.CARD:
                    return global::Table.Enumerations.RewardType.Card;
                case TYPE.ITEM:
                    return global::Table.Enumerations.RewardType.Item;
            }

            return global::Table.Enumerations.RewardType.None;
        }

        public static int GetDataID(string ServerItemType, string ServerItemName)
        {
            // Uses the same type switch as GetRewardType. Character names map to fixed IDs, and
            // both dina names share one ID. Cardbox and soulstone get IDs here even though
            // GetRewardType returns None for them. Card and item names are converted to integers
            // with 0 passed as the default, so type "card" with name "1234" gives 1234. Anything
            // else returns 0.
            switch (ServerItemType)
            {
                case TYPE.CHARACTER:
                    {
                        switch (ServerItemName.ToLower())
                        {
                            case NAME.EXP:
                                return 1190001;
                            case NAME.KARMA:
                                return 1160001;
                            case NAME.CHARGED_DINA:
                            case NAME.FREE_DINA:
                                return 1150001;
                            case NAME.FAME:
                                return 1180001;
                            case NAME.CARDBOX:
                                return 1040001;
                            case NAME.SOUL:
                                return 1130001;
                        }
                    }
                    break;
                case TYPE.CARD:
                    return Mosframe.xConvert.ToInt32(ServerItemName, 0);
                case TYPE.ITEM:
                    return Mosframe.xConvert.ToInt32(ServerItemName, 0);
            }

            return 0;
        }

        /// <summary>
        /// Converts the seconds to ticks and then to a TimeSpan, and shows only the largest whole
        /// unit. One day or more shows whole days; otherwise one hour or more shows whole hours;
        /// otherwise whole minutes. Example: 90000 seconds is 25 hours, with TotalDays about 1.04,
        /// so 1 day is shown. 5400 seconds shows 1 hour, and 59 seconds shows 0 minutes.
        /// </summary>
        public static string GetDuration(long second)
        {

            long eTeStamp = second * TimeSpan.TicksPerSecond;
            System.TimeSpan time = new TimeSpan(eTeStamp);
            if (time.TotalDays >= 1)
            {
                return string.Format(Localization.Get("PE0822"), time.Days);
            }
            else if (time.TotalHours >= 1)
            {
                return string.Format(Localization.Get("PE0823"), time.Hours);
            }
            else
            {
                return string.Format(Localization.Get("PE0824"), time.Minutes);
            }
        }
    }
}
