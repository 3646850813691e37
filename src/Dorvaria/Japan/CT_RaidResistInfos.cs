/*
 * Holds raid resist sets. Each Row, keyed by ResistID, names a CT_SkillInfos skill for freeze,
 * blind, silence, chaos and charm resistance. CT_RaidBossInfos.ResistID points into this table.
 * Awake and the indexer follow the shared singleton and typed-lookup pattern.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_RaidResistInfos.Row))]
    public class CT_RaidResistInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt         ResistID;
            /// <summary>
            /// There are five skill columns, with none matching the Default resist texts in
            /// CT_RaidBossInfos.
            /// </summary>
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]       
            public xXorInt         FreezResSkillID;
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]       
            public xXorInt         BlindResSkillID;
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]       
            public xXorInt         SilenceResSkillID;       
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]       
            public xXorInt         ChaosResSkillID;
            [xTableLink(typeof(CT_SkillInfos), "SkillID")]       
            public xXorInt         CharmResSkillID;


        }

        public static CT_RaidResistInfos I;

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
