using System;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Balance.Row))]
    public class DB_Balance : DB_Event
    {
        //--------------------------------------------------
        public static DB_Balance I;
        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first, then only the first instance to wake becomes I.
            if (I == null)
                I = this;
        }
        //--------------------------------------------------

        //--------------------------------------------------
        public class BALANCE_ID
        {
            /// <summary>
            /// Ids matched against each row's BalanceID. The same value also becomes the record's
            /// PlayerID, so PLAYER gives PlayerID 100.
            /// </summary>
            public const int PLAYER = 100;
            public const int MONSTER = 200;
            public const int RAIDBOSS = 300;
        }


        public class DESC_TYPE
        {
            public const string TEXT = "text";
        }


        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_Balance.Row this[long Key]
        {
            // This is a direct cast, so a stored value of another type throws
            // InvalidCastException.
            get { return (DB_Balance.Row)base[Key]; }
        }

        public static Table.PlayerInfos.Record GetPlayerInfo()
        {
            // Shortcut for id 100. The raid boss and monster getters differ only in the id they
            // pass.
            return GetPlayerInfo(DB_Balance.BALANCE_ID.PLAYER);
        }

        public static Table.PlayerInfos.Record GetRaidBossInfo()
        {
            return GetPlayerInfo(DB_Balance.BALANCE_ID.RAIDBOSS);
        }

        public static Table.PlayerInfos.Record GetMonsterInfo()
        {
            return GetPlayerInfo(DB_Balance.BALANCE_ID.MONSTER);
        }

        public static Table.PlayerInfos.Record GetPlayerInfo(int BalanceID)
        {
            // Find returns the first row whose BalanceID equals the argument. With no match there
            // is no row and no record, only null.
            DB_Balance.Row balance = DB_Balance.I.Find<DB_Balance.Row>("BalanceID", BalanceID);

            if (balance == null)
                return null;

            Table.PlayerInfos.Record record = new Table.PlayerInfos.Record();
            record.PlayerID = BalanceID;
            // Name comes from xObject.ConstName applied to the BALANCE_ID constants and the row's
            // id, not from any text in the row.
            record.Name = xObject.ConstName<DB_Balance.BALANCE_ID>(balance.BalanceID);
            // Stats are copied one to one. SkillRate, DescType and State have no record field here
            // and are dropped.
            record.HP = balance.Attribute.HP;
            record.ATK = balance.Attribute.Attack;
            record.DEF = balance.Attribute.Defence;
            record.CP = balance.Attribute.Critical;
            record.CIA = balance.Attribute.CriticalDamage;
            record.RES = balance.Attribute.Resistance;
            record.MMT = balance.Attribute.Momentum;
            record.MLL = balance.Attribute.MaxLevelLimit;
            // Description comes from the row's Content column (Desc), not from the attribute bag.
            record.Description = balance.Desc;
            record.EVA = balance.Attribute.EVA;
            record.MaxDEF = balance.Attribute.MaxDEF;
            record.MaxEVA = balance.Attribute.MaxEVA;

            return record;
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Event.Row
        {
            /// <summary>
            /// BalanceID is read from the Name column, so a Find on "BalanceID" compares against
            /// that column's values.
            /// </summary>
            [xFieldName("Name")]
            public xXorInt BalanceID = (int)0;
            [xFieldName("ContentType")]
            public string DescType = string.Empty;
            
            [xFieldName("Content")]
            public string Desc = string.Empty;
            [xFieldName("State")]
            public xXorInt State = (int)0;

            public Row.Attributes Attribute = new Row.Attributes(string.Empty);
            
            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                [xFieldName("hp")]
                public xXorInt HP = (int)0;                                     // 체력

                /// <summary>
                /// Critical, critical damage, resistance and skill rate are floats. HP, defence,
                /// attack, momentum and the level cap are ints.
                /// </summary>
                [xFieldName("cp")]
                public xXorFloat Critical = (float)0.0f;                        // 크리티컬

                [xFieldName("def")]
                public xXorInt Defence = (int)0;                                // 방어력

                [xFieldName("atk")]
                public xXorInt Attack = (int)0;                                 // 공격력

                [xFieldName("cia")]
                public xXorFloat CriticalDamage = (float)0.0f;                  // 크리티컬 데미지

                [xFieldName("res")]
                public xXorFloat Resistance = (float)0.0f;                      // 저항력 

                [xFieldName("sr")]
                public xXorFloat SkillRate = (float)0.0f;                       // 스킬 확률 

                [xFieldName("mmt")]
                public xXorInt Momentum = (int)0;                               // 기동력

                [xFieldName("mll")]
                public xXorInt MaxLevelLimit = (int)0;

                /// <summary>
                /// These three carry no xFieldName mapping, unlike the lowercase keys above, and
                /// all default to 0.
                /// </summary>
                public xXorInt MaxDEF = (int)0;
                public xXorFloat EVA = (float)0.0f;
                public xXorFloat MaxEVA = (float)0.0f;

                public Attributes(string JsonString) : base(JsonString)
                {
                }
                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }
            }
        }
    }
  
}
