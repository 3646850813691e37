/*
 * Holds season rows as a component table. Flat columns give the season id, description type and
 * text, and a state. A JSON attribute block carries ten numbered card ids with matching
 * multipliers, plus the season's type, coin, win bonus and per-match adjustments. The first
 * instance to wake becomes the static I, and O returns the row at index 0 of that instance, so
 * callers treat the first stored row as the current season.
 */
using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Season.Row))]
    public class DB_Season : DB_Event
    {
        [Serializable]
        new public class Row : DB_Event.Row
        {
            [xFieldName("Name")]
            public xXorInt SeasonID = 0;
            [xFieldName("ContentType")]
            public string DescType = string.Empty;
            [xFieldName("Content")]
            public string Desc = string.Empty;
            [xFieldName("State")]
            public xXorInt State = 0;

            public Attributes Attribute = new Attributes(string.Empty);
            [Serializable]
            new public class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// Each SCardIDn pairs with the SCardMulitn of the same number, ten pairs in all,
                /// so SCardID3 and SCardMulit3 share the label shown beside them.
                /// </summary>
                public xXorInt SCardID1 = 0; // 실버상자
                public xXorInt SCardID2 = 0; // 골드상자                
                public xXorInt SCardID3 = 0; // 동
                public xXorInt SCardID4 = 0; // 철                
                public xXorInt SCardID5 = 0; // 강철
                public xXorInt SCardID6 = 0; // 미스릴
                public xXorInt SCardID7 = 0; // 오리하르콘
                public xXorInt SCardID8 = 0; // 아다만타이트
                public xXorInt SCardID9 = 0; // 혼돈의파편
                public xXorInt SCardID10 = 0; // 유지비용
                public xXorInt SCardMulit1 = 0; // 실버상자
                public xXorInt SCardMulit2 = 0; // 골드상자                
                public xXorInt SCardMulit3 = 0; // 동
                public xXorInt SCardMulit4 = 0; // 철                
                public xXorInt SCardMulit5 = 0; // 강철
                public xXorInt SCardMulit6 = 0; // 미스릴
                public xXorInt SCardMulit7 = 0; // 오리하르콘
                public xXorInt SCardMulit8 = 0; // 아다만타이트
                public xXorInt SCardMulit9 = 0; // 혼돈의파편
                public xXorInt SCardMulit10 = 0; // 유지비용
                public xXorInt Type = 0; // 시즌 타입(1:TDM, 2:CDM)
                public xXorInt CoinID = 0; // 시즌전에 필요한 재화 타입
                public xXorInt WinAddScale = 0; // 승리보너스재료
                public xXorInt MaxWinCnt = 0; // 승리보너스상한
                public xXorInt DefaultDivision = 0; // 기본계급
                public xXorInt MiniFame = 0; // 승패시 재명예 상승또는 하락
                public xXorInt MiniKarma = 0; // 승패시 재카르마 상승또는 하락
                public xXorInt MiniExp = 0; // 승패시 숙련도 상승또는 하락값

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
            }
        }

        /// <summary>Season types (Row.Attribute.Type): the first and second collection-coin rankings.</summary>
        public class Type
        {
            public const int JAPAN_COINRANK_FIRST = 1;
            public const int JAPAN_COINRANK_SECOND = 2;
        }

        public class DESC_TYPE
        {
            /// <summary>
            /// DescType value marking the description as plain text content.
            /// </summary>
            public const string TEXT = "text";
        }

        public static DB_Season I;
        new public Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }

        /// <summary>
        /// Reads through the static I, so it needs a woken instance; the value at index 0 is cast
        /// to Row, which throws if it is of another type.
        /// </summary>
        public static new Row O
        {
            get
            {
                return (Row)I.GetValueByIndex(0);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }
    }
}
