using System;
using Table;

namespace Dorvaria.Japan
{
    using Mosframe;

    /// <summary>
    /// Records of defeated monsters, with one row for each MonsterID stored in the Name column.
    /// </summary>
    [xUnityObjectTableRowAttribute(typeof(DB_KillMonsterArchive.Row))]
    public class DB_KillMonsterArchive : DB_Archive
    {
        public new const string NAME = ARCHIVE_TYPE.KILL_MONSTER;
        public static DB_KillMonsterArchive I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        new public DB_KillMonsterArchive.Row this[long Key]
        {
            get
            {
                return (DB_KillMonsterArchive.Row)(object)base[Key];
            }
        }

        [Serializable]
		public class Row : DB_Archive.Row
        {
			[xFieldName("Name")] public xXorInt		MonsterID			= 0;	//!< 몬스터 ID
        }
    }
}
