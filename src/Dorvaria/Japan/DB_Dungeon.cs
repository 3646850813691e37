using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;
using Mosframe.Linq;
using static Table.Enumerations;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class DB_Dungeon : DB_Base
    {
        public static DB_Dungeon I;

        /// <summary>
        /// The as cast gives null when the entry under the key is not a Row.
        /// </summary>
        public Row this[long Key] { get { return base[Key] as Row; } }
        public Row InDungeon { get; set; }

        public class TYPE
        {
            public const string GENERAL = "Dungeon";
            public const string ARENA   = "Arena";
            public const string WEEK_DAILY = "Day";
            public const string EVENT = "Event";
            public const string OUTPOST = "Outpost";
            public const string GUERILLA = "Guillria";
        }

        /// <summary>
        /// Numbers used in the State field. GetDungeonState casts that field straight to
        /// DungeonState without checking it against these values.
        /// </summary>
        public class STATE
        {
            public const int OUT        = 0;
            public const int EXPLORE    = 1;
            public const int BATTLE     = 2;
            public const int REWARD     = 3;
        }

        [System.Serializable]
        public class Row : DB_Base.Row
        {
            public string       Type        = string.Empty;
            public xXorInt      DungeonID   = (xXorInt)0;
            public xXorInt      Step        = (xXorInt)0;
            public xXorInt      MaxStep     = (xXorInt)0;
            public xXorInt      State       = (xXorInt)0;
            public xXorInt      Avoid       = (xXorInt)0; // 현재 회피 스텝 카운트 보여주기용
            public DateTime     Created     = DateTime.MinValue;
            public xXorLong     Name        = (xXorLong)0;  //던전 명칭(몬스터 레벨 산출 용도)

            /// <summary>
            /// The switch matches the stored string exactly, so any unknown or empty Type maps to
            /// DungeonType.None.
            /// </summary>
            public DungeonType GetDungeonType()
            {
                switch (Type)
                {
                    case TYPE.GENERAL: return DungeonType.Dungeon;
                    case TYPE.ARENA: return DungeonType.Arena;
                    case TYPE.WEEK_DAILY: return DungeonType.DayDungeon;
                    case TYPE.EVENT: return DungeonType.Event;
                    case TYPE.OUTPOST: return DungeonType.OutpostDungeon;
                    case TYPE.GUERILLA: return DungeonType.Guerrilla;
                    default: return DungeonType.None;
                }
            }

            public DungeonState GetDungeonState()
            {
                // A plain cast, so a State number with no DungeonState member passes through
                // unchanged.
                return (DungeonState)(int)State;
            }

            public DungeonData GetDungeonData()
            {
                DungeonData data = new DungeonData();

                data.DungeonIDX = this.Idx;
                data.DungeonID = DungeonID;
                data.RoomNo = Step;
                data.MaxRoomNo = MaxStep;
                data.AvoidCount = Avoid;
                // EndTime is the local time at the moment of the call, not a stored value.
                data.EndTime = DateTime.Now;
                data.State = GetDungeonState();

                // Repeats the mapping of GetDungeonType; keep the two switches in step when a type
                // is added.
                switch (Type)
                {
                    case TYPE.GENERAL:      data.DungeonType = DungeonType.Dungeon;        break;
                    case TYPE.OUTPOST:      data.DungeonType = DungeonType.OutpostDungeon; break;
                    case TYPE.WEEK_DAILY:   data.DungeonType = DungeonType.DayDungeon;     break;
                    case TYPE.ARENA:        data.DungeonType = DungeonType.Arena;          break;
                    case TYPE.EVENT:        data.DungeonType = DungeonType.Event;          break;
                    case TYPE.GUERILLA:     data.DungeonType = DungeonType.Guerrilla;      break;
                    default:                data.DungeonType = DungeonType.None;           break;
                }
                
                // LandMarkID is filled only when the dungeon table has a row for this DungeonID;
                // otherwise it keeps DungeonData's default.
                var dungeonTableInfo = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("DungeonID", DungeonID);
                if (null != dungeonTableInfo)
                    data.LandMarkID = (int)dungeonTableInfo.LandMarkID;

                return data;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Converts every row and keys the result by its DungeonType, so rows whose Type string is
        /// unknown are keyed under DungeonType.None.
        /// </summary>
        public Dictionary<DungeonType, DungeonData> GetDungeonData()
        {
            return (Table as IEnumerable<KeyValuePair<long, object>>).Select(i => (i.Value as Row).GetDungeonData()).ToDictionary(i => i.DungeonType, i => i);
        }

        public Row GetDungeon(string DungeonType)
        {
            // Compares the raw Type string, so callers pass a TYPE constant. It searches
            // DB_Dungeon.I rather than this instance and returns the first matching row, or the
            // default null when none matches.
            return (DB_Dungeon.I.Table as IEnumerable<KeyValuePair<long, object>>).Where(a => (a.Value as Row).Type == DungeonType).Select(a => a.Value as Row).FirstOrDefault();
        }

        /// <summary>
        /// Returns false only when a run of the given type exists on a different DungeonID and its
        /// Step is not 0. For example, a Dungeon run on ID 5 at step 2 gives true for ID 5 and
        /// false for ID 7. At step 0 it gives true for both.
        /// </summary>
        public bool CheckDungeonLast(int DungeonID, DungeonType DungeonType)
        {
            var dungeon = (DB_Dungeon.I.Table as IEnumerable<KeyValuePair<long, object>>).Where(a => (a.Value as Row).GetDungeonType() == DungeonType).Select(a => a.Value as Row).FirstOrDefault();
            if (null == dungeon)
                return true;

            if (dungeon.DungeonID == DungeonID) // 마지막으로 보던 던전
                return true;

            if (dungeon.Step == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Inverse of Row.GetDungeonType; DungeonType.None or any other unlisted value gives an
        /// empty string.
        /// </summary>
        public static string GetDungeonType(DungeonType Type)
        {
            switch (Type)
            {
                case DungeonType.Dungeon:           return TYPE.GENERAL;
                case DungeonType.DayDungeon:        return TYPE.WEEK_DAILY;
                case DungeonType.Event:             return TYPE.EVENT;
                case DungeonType.Guerrilla:         return TYPE.GUERILLA;
                case DungeonType.Arena:             return TYPE.ARENA;
                case DungeonType.OutpostDungeon:    return TYPE.OUTPOST;
            }

            return string.Empty;
        }
    }
}
