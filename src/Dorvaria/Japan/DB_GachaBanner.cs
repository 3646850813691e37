/*
 * Declares the gacha banner table, a DB_Banner subclass whose rows add a ViewType plus attributes
 * for two slots and a list position. Each slot is an id paired with a price step, read from
 * compact JSON keys such as 1idx and 2step. The first instance through Awake becomes I, and rows
 * are fetched by key through the casting indexer.
 */
using System;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_GachaBanner.Row))]
    public class DB_GachaBanner : DB_Banner
    {
        //--------------------------------------------------
        public static DB_GachaBanner   I;
        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first, and only the first instance to wake becomes I.
            if (DB_GachaBanner.I == null)
                DB_GachaBanner.I = this;
        }
        
        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_GachaBanner.Row this[long Key]
        {
            // This is a direct cast, so a stored value of another type throws
            // InvalidCastException.
            get { return (DB_GachaBanner.Row)base[Key]; }
        }

        public class VIEW_TYPE
        {
            public const string Primium     = "primium";
            public const string CubePrimium = "cprimium";
            public const string Karma       = "karma";
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Banner.Row
        {
            /// <summary>
            /// ViewType is read from the Name column.
            /// </summary>
            [xFieldName("Name")]    
            public string ViewType = string.Empty;
            
            public DB_GachaBanner.Row.Attributes   Attribute = new DB_GachaBanner.Row.Attributes(string.Empty);
            [Serializable]
            public class Attributes : DB_Banner.Row.Attributes
            {
                /// <summary>
                /// 첫번쨰 구좌 아이디
                /// </summary>
                [xFieldName("1idx")]
                public xXorLong FirstIdx = (long)0;
                /// <summary>
                /// 첫번쨰 구좌 가격단계
                /// </summary>
                [xFieldName("1step")]
                public xXorInt FirstStep = (int)0;
                /// <summary>
                /// 두번쨰 구좌 아이디
                /// </summary>
                [xFieldName("2idx")]
                public xXorLong SecondIdx = (long)0;
                /// <summary>
                /// 두번쨰 구좌 가격단계
                /// </summary>
                [xFieldName("2step")]
                public xXorInt SecondStep = (int)0;
                /// <summary>
                /// 목록에서의 순서 숫자가 낮을수록 앞
                /// </summary>
                [xFieldName("order")]
                public xXorInt Order = (int)0;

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
