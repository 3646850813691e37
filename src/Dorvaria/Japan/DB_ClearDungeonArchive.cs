using System;
using System.Collections.Generic;
using Table;

namespace Dorvaria.Japan
{
    using Mosframe;

    [xUnityObjectTableRowAttribute(typeof(DB_ClearDungeonArchive.Row))]
    public class DB_ClearDungeonArchive : DB_Archive
    {
        public new const string NAME = ARCHIVE_TYPE.CLEAR_DUNGEON;
        public static DB_ClearDungeonArchive I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null) I = this;
        }

        new public DB_ClearDungeonArchive.Row this[long Key]
        {
            get
            {
                return (DB_ClearDungeonArchive.Row)(object)base[Key];
            }
        }

        public bool IsClear(int DungeonID)
        {
            // Tests the archive key, not the DungeonID field that TotalCountClearLandmark
            // searches.
            return ContainsKey(DungeonID);
        }

        /// <summary>
        /// Only overwrites entries whose keys the caller already put in the dictionary. No key is
        /// added, and a dungeon without a row keeps its caller-set value. The scan stops once the
        /// number of matches reaches the dictionary's size. For example, {101:0,102:0} with rows
        /// 101 (Count 3) and 102 (Count 1) becomes {101:3,102:1}, and the loop breaks after the
        /// second match.
        /// </summary>
        public void GetClearCounts(ref Dictionary<int, int> retDungeonClearList)
        {
            int cnt = 0;
            foreach (KeyValuePair<long, object> tPair in this)
            {
                DB_ClearDungeonArchive.Row row = (DB_ClearDungeonArchive.Row)tPair.Value;
                if (retDungeonClearList.ContainsKey((int)row.DungeonID))
                {
                    retDungeonClearList[(int)row.DungeonID] = (int)row.Count;
                    if (retDungeonClearList.Count <= (++cnt))
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true only when every dungeon listed under the landmark has a key here, so an
        /// empty lookup result also gives true.
        /// </summary>
        bool IsClearLandmark(int LandMarkID)
        {
            List<CT_DungeonInfos.Row> rows = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", LandMarkID);

            foreach (CT_DungeonInfos.Row tCtRow in rows)
            {
                if (ContainsKey(tCtRow.DungeonID) == false)
                    return false;
            }

            return true;
        }                      

        public int TotalCountClearLandmark(int LandMarkID)
        {
            int nTotalCount = 0;
            List<CT_DungeonInfos.Row> rows = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", LandMarkID);

            foreach (CT_DungeonInfos.Row tCtRow in rows)
            {
                DB_ClearDungeonArchive.Row tRow = DB_ClearDungeonArchive.I.Find<DB_ClearDungeonArchive.Row>("DungeonID", tCtRow.DungeonID);
                if (tRow == null)
                    continue;
                nTotalCount += (int)tRow.Count.Value;
            }
            return nTotalCount;
        }

        [Serializable]
        public class Row : DB_Archive.Row
        {
			[xFieldName("Name")] public xXorInt 	DungeonID	= 0;	//!< 스테이지 ID
        }
    }
}
