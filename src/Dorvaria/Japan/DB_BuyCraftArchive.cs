using System;
using Table;

namespace Dorvaria.Japan
{
    using Mosframe;

    [xUnityObjectTableRowAttribute(typeof(DB_BuyCraftArchive.Row))]
    public class DB_BuyCraftArchive : DB_Archive
    {
        public new const string NAME = ARCHIVE_TYPE.BUY_CRAFT;
        public static DB_BuyCraftArchive I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        new public DB_BuyCraftArchive.Row this[long Key]
        {
            get
            {
                // The cast goes through object; a stored row of any other type makes it throw.
                return (DB_BuyCraftArchive.Row)(object)base[Key];
            }
        }

        [Serializable]
		public class Row : DB_Archive.Row
        {
			[xFieldName("Name")] public string CraftIndex = string.Empty;
        }
    }
}
