/*
 * Builds an enemy's HP, ATK, DEF and RES for a given level. GetData reads the enemy's EnemyType
 * from CT_EnemyInfos, then takes this table's row stored under the same MonsterID. Type 4 reads
 * fixed values from CT_RaidStatInfos for that enemy and level. Every other type derives each stat
 * from a D/M column pair through GetStatus, using the enemy's MaxLevel. Both paths return a new
 * Data object.
 */
namespace Dorvaria.Japan
{
	using System;
    using Mosframe;

    [xUnityObjectTableRow(typeof(CT_EnemyStatInfos.Row))]
	public class CT_EnemyStatInfos : CT_Base
	{
        public static CT_EnemyStatInfos I;

        //-------------------------------------------------------------
        public CT_EnemyStatInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                return ((Row)(base[Key]));
            }
        }

        //-------------------------------------------------------------
        public Data GetData(int MonsterID, int Level)
        {
            // Assumes both CT_EnemyInfos and this table hold a row under MonsterID. If GetValue
            // returns something other than a Row, the as cast turns it into null.
            CT_EnemyInfos.Row Monster_Data = CT_EnemyInfos.I[MonsterID];
            switch ((int)Monster_Data.EnemyType)
            {
                // Types 1 to 3 and any unlisted type all take the level-scaled path; only 4
                // differs.
                case 1: // 일반
                case 2:
                case 3:
                    {
                        Row stat_data = GetValue(MonsterID) as Row;
                        return stat_data.GetData(Level);
                    }
                case 4: // 레이드 보스
                    {
                        Row stat_data = GetValue(MonsterID) as Row;
                        // Passes MonsterID on so the raid lookup matches both the enemy and the
                        // level.
                        return stat_data.GetData(MonsterID, Level);
                    }
                default:
                    {
                        Row stat_data = GetValue(MonsterID) as Row;
                        return stat_data.GetData(Level);
                    }
            }
        }
        
        //-------------------------------------------------------------
        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt EnemyID;
            public xXorInt DHP;
            public xXorInt MHP;
            public xXorInt DATK;
            public xXorInt MATK;
            public xXorInt DDEF;
            public xXorInt MDEF;
            public xXorFloat DRES;
            public xXorFloat MRES;
            public xXorInt DExp;
            public xXorInt MExp;
            public xXorInt DKarma;
            public xXorInt MKarma;
            public xXorInt DCCoin;
            public xXorInt MCCoin;

            //-------------------------------------------------------------
            public Data GetData(int Level)
            {
                // The enemy's MaxLevel is read by this row's EnemyID and goes to GetStatus with
                // each D/M pair and the requested Level.
                CT_EnemyInfos.Row Monster_Data = CT_EnemyInfos.I[EnemyID];
                Data userData = new Data();
                userData.MonsterID = this.EnemyID;
                userData.Level = Level;
                // HP, ATK and DEF cast the GetStatus result to int, while RES keeps it for the
                // float field.
                userData.HP = (int)GetStatus(this.DHP, this.MHP, Monster_Data.MaxLevel, Level);
                userData.ATK = (int)GetStatus(this.DATK, this.MATK, Monster_Data.MaxLevel, Level);
                userData.DEF = (int)GetStatus(this.DDEF, this.MDEF, Monster_Data.MaxLevel, Level);
                userData.RES = GetStatus(this.DRES, this.MRES, Monster_Data.MaxLevel, Level);
                return userData;
            }

            //-------------------------------------------------------------
            public Data GetData(int MonsterID, int Level)
            {
                // Matches a raid row on both EnemyID and Lv, so each level needs its own row, and
                // no scaling is applied on this path.
                CT_RaidStatInfos.Row raidEnemyData = CT_RaidStatInfos.I.Find
                    <CT_RaidStatInfos.Row>(new string[] { "EnemyID", "Lv" }, new object[] { MonsterID, Level } );
                Data userData = new Data();
                // Filled from this row's EnemyID, not from the MonsterID argument.
                userData.MonsterID = this.EnemyID;
                userData.Level = Level;
                userData.HP = raidEnemyData.HP;
                userData.ATK = raidEnemyData.ATK;
                userData.DEF = raidEnemyData.DEF;
                userData.RES = raidEnemyData.RES;
                return userData;
            }
        }

        //-------------------------------------------------------------
        public class Data
        {
            /// <summary>
            /// Result of GetData: the requested level and the stats computed or read for it.
            /// </summary>
            public xXorInt MonsterID;
            public xXorInt Level;
            public xXorInt HP;
            public xXorInt ATK;
            public xXorInt DEF;
            public xXorFloat RES;
        }
	}
}
