/*
 * Holds card-multiplier event rows, each naming a multiplier type and carrying a list of per-card
 * entries. GetSeasonCards picks a row by its type string. GetSeasonCard ignores types and searches
 * every row's card list for a card id. Both static helpers read the instance I, which is set by
 * the first component to finish Awake.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_CardMultiple.Row))]
    public class DB_CardMultiple : DB_Event
    {
        //--------------------------------------------------
        public static DB_CardMultiple I;
        //--------------------------------------------------
        // Application Logic'
        //--------------------------------------------------
        public DB_CardMultiple.Row this[long Key]
        {
            // This is a direct cast, so a stored value of another type throws
            // InvalidCastException.
            get { return (DB_CardMultiple.Row)base[Key]; }
        }

        //--------------------------------------------------
        // Override
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public class MULTI_TYPE
        {
            /// <summary>
            /// These strings are compared with a row's MultiType, which is read from its Name
            /// column, when passed to GetSeasonCards.
            /// </summary>
            public const string SEASON = "season";
            public const string LOGIN = "login";
            public const string NORMAL = "normal";
        }

        public static DB_CardMultiple.Row GetSeasonCards(string MultiType)
        {
            // Only the first row with that MultiType is returned, and null when none matches.
            return DB_CardMultiple.I.Find<DB_CardMultiple.Row>("MultiType", MultiType);
        }

        public static DB_CardMultiple.Row.Attributes.CARDS GetSeasonCard(int cardID)
        {
            // Rows are scanned in enumeration order and each row's Cards in list order. If the
            // same card id sits in two rows, whichever comes first wins.
            foreach(KeyValuePair<long, object> Item in DB_CardMultiple.I)
            {
                DB_CardMultiple.Row data = Item.Value as DB_CardMultiple.Row;

                // 카드 배열 체크
                for (int i = 0; i < data.Attribute.Cards.Count; i++)
                {
                    // 카드의 아이디가 서로 다를경우 넘어간다.
                    if (data.Attribute.Cards[i].ID != cardID)
                        continue;

                    // 카드의 해당 번호와 배열과 비교후 배율을 가져온다.
                    return data.Attribute.Cards[i];
                }
            }

            // Reached only when no row lists the card.
            return null;
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Event.Row
        {
            [xFieldName("Name")]
            public string    MultiType = string.Empty;

            public DB_CardMultiple.Row.Attributes Attribute = new DB_CardMultiple.Row.Attributes(string.Empty);
            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                public List<CARDS> Cards = new List<CARDS>();

                public Attributes(string JsonString) : base(JsonString)
                {
                }
                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }

                [Serializable]
                public class CARDS : xRemoteAttributes
                {
                    /// <summary>
                    /// ID is linked to CardID in both the regular and the season card tables.
                    /// </summary>
                    [xTableLink(typeof(CT_CardInfos), "CardID")]
                    [xTableLink(typeof(CT_SeasonCardInfos), "CardID")]
                    public xXorInt ID = (int)0;
                    /// <summary>
                    /// Per-card multiplier, 0 by default.
                    /// </summary>
                    public xXorFloat Multi = (float)0;
                    public xXorInt  Ref = (xXorInt)string.Empty;
                    public bool IsPremium = false;

                    public CARDS(string JsonString) : base(JsonString)
                    {
                    }
                    public CARDS(xJsonData JsonData) : base(JsonData)
                    {
                    }
                }
            }
        }
    }
}
