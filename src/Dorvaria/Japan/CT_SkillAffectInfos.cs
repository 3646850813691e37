/*
 * Holds skill affect rows, each with a deck count and a float value range given by MinValue and
 * MaxValue, and nothing here checks that the range is ordered. Awake and the typed indexer follow
 * the same pattern as the other tables.
 */
using Mosframe;
using static Table.Enumerations;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_SkillAffectInfos.Row))]
    public class CT_SkillAffectInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt               DeckCnt;
            public xXorFloat             MinValue;
            public xXorFloat             MaxValue;        
                 
        }

        public static CT_SkillAffectInfos I;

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
