namespace Dorvaria.Japan
{
    using System;
    using Mosframe;
    using UnityEngine;
    using LitJson;
    using UnityEngine.UI;
    using UnityEngine.Events;

    //===========================================================================
    /// <summary> 
    /// DB_Table<DB_Table.Row> Table; -->로우 객체에 대한 테이블
    /// DB_Table.Row Row;
    /// 로우 읽기전용 속성은 public 접근 속성, string 또는 long형태
    /// 로우 포함 속성은   public 접근 속성, DB_Table.ColumnList 형태의 속성만 설정 가능
    /// </summary>
    public partial class RM_Base
    {
        /// <summary>
        /// The new keyword hides DB_Base.Row, so inside RM_Base the name Row resolves to this type.
        /// </summary>
        [Serializable]
        public new class Row : DB_Base.Row
        {
            [Serializable]
            public new class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// Both constructors only pass the JSON through to the base Attributes.
                /// </summary>
                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { } 
            }
        }
    }
}
