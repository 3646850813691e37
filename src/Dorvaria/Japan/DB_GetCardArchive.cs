using System;
using System.Collections.Generic;
using SSL;
using Table;

namespace Dorvaria.Japan
{
    using Mosframe;

    [xUnityObjectTableRowAttribute(typeof(DB_GetCardArchive.Row))]
    public class DB_GetCardArchive : DB_Archive
    {
        public new const string NAME = ARCHIVE_TYPE.GET_CARD;
        public static DB_GetCardArchive I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        new public DB_GetCardArchive.Row this[long Key]
        {
            get
            {
                return (DB_GetCardArchive.Row)(object)base[Key];
            }
        }

        public List<UpdateCheckData> GetUpdateCardData()
        {
            // Produces one entry per row in enumeration order, so an empty archive returns an
            // empty list.
            List<UpdateCheckData> UpdateDatas = new List<UpdateCheckData>();;

            foreach (KeyValuePair<long, object> tPair in this)
            {
                DB_GetCardArchive.Row row = (DB_GetCardArchive.Row)tPair.Value;
                UpdateDatas.Add(row.GetUpdateCardData());
            }
            return UpdateDatas;
        }

        public void UpdateAlbum(Dictionary<int, bool> Album)
        {
            foreach (KeyValuePair<long, object> tPair in this)
            {
                DB_GetCardArchive.Row row = (DB_GetCardArchive.Row)tPair.Value;
                // Indexer assignment adds missing card IDs and sets existing ones to true. Entries
                // for cards not in the archive are left as they were and are never reset to false.
                Album[row.CardID] = true;
            }
        }

        [Serializable]
        public class Row : DB_Archive.Row
        {
			[xFieldName("Name")] public xXorInt		CardID				= 0;	//!< 카드 ID

			public Attributes Attribute = new Attributes(string.Empty);			//!< 용병컬렉션 정보(최대강화, 최대초월)

            public UpdateCheckData GetUpdateCardData()
            {
                // Only ValueInt2 carries data, the card ID; No and the other two value slots are
                // zero.
                UpdateCheckData tUpdateData = new UpdateCheckData();
                tUpdateData.No                 = 0;
				tUpdateData.UpdateCheckType    = SSL.UpdateCheckType.Card;
                tUpdateData.ValueInt1          = 0;
                tUpdateData.ValueInt2          = this.CardID;
                tUpdateData.ValueInt3          = 0;

                return tUpdateData;
            }

            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                /// <summary>
                /// Both values are parsed from the row's JSON attribute through the base
                /// constructors below.
                /// </summary>
                public xXorInt MaxLevel = 0;
                public xXorInt MaxRank = 0;

                public Attributes(string JsonString)
                    : base(JsonString)
                {

                }

                public Attributes(xJsonData JsonData)
                    : base(JsonData)
                {

                }
            }
        }
    }
}
