using System;
using Table;

namespace Dorvaria.Japan
{
    using Mosframe;

    [xUnityObjectTableRowAttribute(typeof(DB_BuyGoodsArchive.Row))]
    public class DB_BuyGoodsArchive : DB_Archive
    {
        public new const string NAME = ARCHIVE_TYPE.BUY_GOODS;
        public static DB_BuyGoodsArchive I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        new public DB_BuyGoodsArchive.Row this[long Key]
        {
            get
            {
                return (DB_BuyGoodsArchive.Row)(object)base[Key];
            }
        }

        public DB_BuyGoodsArchive.Row GetRow(string ShopType)
        {
            // Searches by the ShopType field value, not by the long key the indexer takes.
            return base.Find<DB_BuyGoodsArchive.Row>("ShopType", ShopType);
        }

        [Serializable]
		public class Row :DB_Archive.Row
        {
			[xFieldName("Name")] public string ShopType = string.Empty;
        }
    }
}
