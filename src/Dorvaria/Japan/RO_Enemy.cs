/*
 * Holds one enemy in a dungeon encounter: its card-table ID, level, type (boss or follower
 * position) and current and maximum HP. Create fills in the HP values from the enemy tables, and
 * the other methods turn the enemy into inventory, monster or cost values by looking its ID up in
 * CT_EnemyInfos and CT_CardInfos.
 */
using System;
using Mosframe;
using Table;

namespace Dorvaria.Japan
{
    [Serializable]
    public class RO_Enemy : DB_Base.Row
    {
        /// <summary>
        /// Slot roles inside an encounter: 0 is the boss, 1 to 4 are followers.
        /// </summary>
        public class TYPE
        {
            public const int BOSS = 0;
            public const int FOLLOWER1 = 1;
            public const int FOLLOWER2 = 2;
            public const int FOLLOWER3 = 3;
            public const int FOLLOWER4 = 4;
        }
        
        public xXorLong MID = 0;
        [xFieldName("InfoIdx")]
        public xXorLong DungeonIdx = 0;
        /// <summary>
        /// Compared with TYPE.BOSS in GetMonsterData; because the default is 0, an enemy whose Type
        /// is never set counts as the boss.
        /// </summary>
        public xXorInt Type = 0;
        public xXorLong ID = 0;
        public xXorInt Level = 0;
        public xXorInt HP = 0;
        public xXorInt MaxHP = 0;
        public DateTime Created = DateTime.MinValue;
        public DateTime Modified = DateTime.MinValue;
        public Attributes Attribute = new Attributes(string.Empty);

        public RO_Enemy() { }

        /// <summary>
        /// ID and Level must be set first: MaxHP is reset and then computed by CT_Base.GetStatus
        /// from the stat row's DHP and MHP, the enemy's MaxLevel and the current Level.
        /// </summary>
        public void Create()
        {
            MaxHP = 0;

            CT_EnemyInfos.Row lpRow = CT_EnemyInfos.I[ID];
            CT_EnemyStatInfos.Row lpCTStat = CT_EnemyStatInfos.I[ID];

            MaxHP += (int)CT_Base.GetStatus(lpCTStat.DHP, lpCTStat.MHP, lpRow.MaxLevel, Level);

            // Starts the enemy at full health; any earlier HP value is replaced.
            HP = MaxHP;
        }

        public InventoryData GetInventory()
        {
            return new InventoryData((int)ID, (int)Level, 1, true, -1L, 0, DateTime.MinValue, true, 0L);
        }


        public CT_EnemyInfos.Row GetMonsterInfo()
        {
            CT_EnemyInfos.Row ret = CT_EnemyInfos.I[ID];
            return ret;
        }
        public MonsterData GetMonsterData()
        {
            // Passes true as the boss flag only when Type equals TYPE.BOSS.
            return new MonsterData((int)ID, (int)Level, Type == RO_Enemy.TYPE.BOSS);
        }
        /// <summary>
        /// Follows the enemy row's CardID into CT_CardInfos to read the card's Cost.
        /// </summary>
        public int GetCost()
        {
            return (int)CT_CardInfos.I[CT_EnemyInfos.I[ID].CardID].Cost;
        }
    }
}
