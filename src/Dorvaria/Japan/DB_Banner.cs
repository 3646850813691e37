/*
 * Banner event rows whose URL is read from the Content field, with Width and Height attributes for
 * the banner's size.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    //! @class DB_Banner
    public class DB_Banner : DB_Event
    {
        [Serializable]
        public new class Row : DB_Event.Row
        {
            [xFieldName("Content")]
            public string URL = string.Empty;               //기획 요청사항 - LayoutOutpost.UpdateBanner 참조

            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                [xFieldName("Width")]
                public xXorInt Width = 0;

                [xFieldName("Height")]
                public xXorInt Height = 0;

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
            }
        }

        public DB_Banner()
        {
        }
    }
}
