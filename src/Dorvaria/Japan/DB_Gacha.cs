/*
 * Describes gacha entries as rows whose Attribute block is parsed from JSON into nested classes.
 * Those classes cover the title and NPC, fever effects, a banner, card and probability lists, and
 * a box of positioned items. Each nested class passes either a JSON string or parsed JSON data to
 * its xRemoteAttributes base. Every field starts from an empty string, zero, MinValue or an empty
 * list. The first instance to wake becomes I, the indexer returns rows by key, and GetSaleOFF
 * reads the fever effects of a given row.
 */
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class DB_Gacha : DB_Base
    {
        public static DB_Gacha I;

        public class TYPE
        {
            /// <summary>
            /// Type strings compared exactly as written.
            /// </summary>
            public const string PRIMIUM = "primium";
            public const string TUTORIAL = "tutorial";
        }

        [System.Serializable]
        public class Row : DB_Base.Row
        {
            [System.Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                [System.Serializable]
                public class ATTR_INFO : xRemoteAttributes
                {
                    public string Title = string.Empty;
                    public string Npc = string.Empty;

                    public ATTR_INFO(string JsonString)
                        : base(JsonString)
                    { }

                    public ATTR_INFO(xJsonData JsonData)
                        : base(JsonData)
                    { }
                }

                /// <summary>
                /// One fever bonus. ID selects its kind, and Value carries its setting as text,
                /// which GetSaleOFF returns without parsing.
                /// </summary>
                [System.Serializable]
                public class FEVER_EFFECT_INFO : xRemoteAttributes
                {
                    public xXorInt ID = 0;  //가챠 시어터 가차 횟수 감소 열거형 (TableDevelopMent.BenefitType.GachaCost}
                    public string Value = string.Empty;

                    public FEVER_EFFECT_INFO(string JsonString)
                        : base(JsonString)
                    { }

                    public FEVER_EFFECT_INFO(xJsonData JsonData)
                        : base(JsonData)
                    { }
                }

                [System.Serializable]
                public class BANNER_INFO : xRemoteAttributes
                {
                    public string URL = string.Empty;
                    public xXorInt Order = 0; // 프리미엄 가챠 리스트 순서대로 보여주기 위함
                    public xXorInt Width = 0;
                    public xXorInt Height = 0;

                    public BANNER_INFO(string JsonString)
                        : base(JsonString)
                    { }

                    public BANNER_INFO(xJsonData JsonData)
                        : base(JsonData)
                    { }
                }

                /// <summary>
                /// Cards and CLists share the CARD_INFO shape. Probs pairs a display name with a
                /// probability kept as text rather than a number.
                /// </summary>
                [System.Serializable]
                public class PROB_INFO : xRemoteAttributes
                {
                    [System.Serializable]
                    public class CARD_INFO : xRemoteAttributes
                    {
                        public xXorInt CardID = 0;
                        public xXorInt Order = 0; // 배너리스트 순서에서 쓰인다.

                        public CARD_INFO(string JsonString) : base(JsonString) { }
                        public CARD_INFO(xJsonData JsonData) : base(JsonData) { }
                    }

                    [System.Serializable]
                    public class DESC_INFO : xRemoteAttributes
                    {
                        public string Name = string.Empty;
                        public string Prob = string.Empty;

                        public DESC_INFO(string JsonString) : base(JsonString) { }
                        public DESC_INFO(xJsonData JsonData) : base(JsonData) { }
                    }

                    public List<CARD_INFO> Cards = new List<CARD_INFO>();
                    public List<CARD_INFO> CLists = new List<CARD_INFO>();
                    public List<DESC_INFO> Probs = new List<DESC_INFO>();


                    public PROB_INFO(string JsonString)
                        : base(JsonString)
                    { }

                    public PROB_INFO(xJsonData JsonData)
                        : base(JsonData)
                    { }
                }

                [System.Serializable]
                public class BOX_INFO : xRemoteAttributes
                {
                    [System.Serializable]
                    public class ITEM_INFO : xRemoteAttributes
                    {
                        /// <summary>
                        /// Counts, price and box ID use xXorInt, while flags such as FeverBox and
                        /// LimitBox stay as strings as read from JSON.
                        /// </summary>
                        public xXorInt BoxID = 0;
                        public string BoxType = string.Empty;
                        public string Position = string.Empty;
                        public string FeverBox = string.Empty;
                        public string LimitBox = string.Empty;
                        public string ItemType = string.Empty;
                        public string ItemName = string.Empty;
                        public xXorInt Price = 0;
                        public xXorInt Count = 0;
                        public xXorInt SCount = 0;
                        public xXorInt Use = 0;
                        public string Desc = string.Empty;


                        public ITEM_INFO(string JsonString) : base(JsonString) { }
                        public ITEM_INFO(xJsonData JsonData) : base(JsonData) { }
                    }

                    /// <summary>
                    /// xFieldName ties these fields to the JSON keys "1" to "4" and "6"; no field
                    /// here is mapped to a key "5".
                    /// </summary>
                    [xFieldName("1")]
                    public ITEM_INFO Pos1 = new ITEM_INFO(string.Empty);
                    [xFieldName("2")]
                    public ITEM_INFO Pos2 = new ITEM_INFO(string.Empty);
                    [xFieldName("3")]
                    public ITEM_INFO Pos3 = new ITEM_INFO(string.Empty);
                    [xFieldName("4")]
                    public ITEM_INFO Pos4 = new ITEM_INFO(string.Empty);
                    [xFieldName("6")]
                    public ITEM_INFO Pos6 = new ITEM_INFO(string.Empty);


                    public BOX_INFO(string JsonString) : base(JsonString) { }
                    public BOX_INFO(xJsonData JsonData) : base(JsonData) { }
                }

        
                /// <summary>
                /// Each block starts from an empty JSON string or an empty list until real
                /// attribute data is given.
                /// </summary>
                public ATTR_INFO Attr                                                   = new ATTR_INFO(string.Empty);
                public List<FEVER_EFFECT_INFO> Fevereffects                             = new List<FEVER_EFFECT_INFO>();
                public BANNER_INFO Banner                                               = new BANNER_INFO(string.Empty);
                public PROB_INFO ProbInfo                                               = new PROB_INFO(string.Empty);
                public BOX_INFO Boxs                                                    = new BOX_INFO(string.Empty);




                public Attributes(string JsonString)
                    : base(JsonString)
                { }

                public Attributes(xJsonData JsonData)
                    : base(JsonData)
                { }                
            }

            public xXorInt      AppIdx      = (xXorInt)0;
            public string       Type        = string.Empty;
            public string       Name        = string.Empty;
            /// <summary>
            /// Both dates hold DateTime.MinValue until set.
            /// </summary>
            public System.DateTime   Date_Start  = System.DateTime.MinValue;
            public System.DateTime   Date_End    = System.DateTime.MinValue;
            public xXorInt      State       = (xXorInt)0;
            public Attributes   Attribute   = new Attributes(string.Empty);

            public xXorLong     FeverTime   = (xXorLong)0;

            public xXorInt      LimitBuy    = (xXorInt)0;
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// The as cast gives null when the entry under the key is not a Row.
        /// </summary>
        public Row this[long Key]
        {
            get { return base[Key] as Row; }
        }

        /// <summary>
        /// Scans the fever effects in list order and returns the Value text of the first one whose
        /// ID is 1. If there is no such effect, or the list is empty, the result is an empty
        /// string. The row must be non-null because its Attribute is read directly.
        /// </summary>
        public string GetSaleOFF(Row row)
        {
            string saleoff = string.Empty;

            for (int i = 0; i < row.Attribute.Fevereffects.Count; ++i)
            {
                if (row.Attribute.Fevereffects[i].ID == 1)
                {
                    saleoff = row.Attribute.Fevereffects[i].Value;
                    break;
                }
            }

            return saleoff;
        }
    }
}
