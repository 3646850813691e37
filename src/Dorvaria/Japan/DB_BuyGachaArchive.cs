using System;
using Table;

namespace Dorvaria.Japan
{
    using Mosframe;

    [xUnityObjectTableRowAttribute(typeof(DB_BuyGachaArchive.Row))]
    public class DB_BuyGachaArchive : DB_Archive
    {
        public new const string NAME = ARCHIVE_TYPE.BUY_GACHA;
        public static DB_BuyGachaArchive I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        new public DB_BuyGachaArchive.Row this[long Key]
        {
            get
            {
                return (DB_BuyGachaArchive.Row)(object)base[Key];
            }
        }

        public DB_BuyGachaArchive.Row GetRow(string GachaType)
        {
            // Searches by the GachaType field value, not by the long key the indexer takes.
            return base.Find<DB_BuyGachaArchive.Row>("GachaType", GachaType);
        }

        [Serializable]
		public class Row :DB_Archive.Row
        {
			[xFieldName("Name")] public string GachaType = string.Empty;
        }
    }
}
