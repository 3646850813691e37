/*
 * Holds raid stat rows. Each row gives an enemy ID and level together with HP, ATK and DEF as
 * xXorInt, and RES as xXorFloat. Awake and the indexer follow the shared singleton and
 * typed-lookup pattern.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_RaidStatInfos.Row))]
    public class CT_RaidStatInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt               Idx;
            /// <summary>
            /// EnemyID carries no xTableLink, unlike the enemy columns in the other raid tables.
            /// </summary>
            public xXorInt               EnemyID;
            public xXorInt               Lv;
            public xXorInt               HP;
            public xXorInt               ATK;
            public xXorInt               DEF;
            public xXorFloat             RES;
                 
        }

        public static CT_RaidStatInfos I;

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }

        /* User Extended */
        public new Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }
    }
}
