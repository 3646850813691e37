/*
 * Lists skills by group: each row places a SkillID in a SkillGroupID with an OrderNum and tags it
 * with a BATTLE_PROCESS and a SKILL_DATA value. SkillID is declared as a link into three tables at
 * once: CT_SkillInfos, CT_ElementalSkillInfos and CT_ArtifactSkillInfos.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [Mosframe.xUnityObjectTableRow(typeof(CT_SkillListInfos.Row))]
    public class CT_SkillListInfos : CT_Base
    {
        public enum BATTLE_PROCESS
        {
            NONE = 0,
            PASSIVE = 1,
            ACTIVE = 2,
            COUNTER = 3,
        }
        /// <summary>
        /// SKILL_DATA has no zero member, so a Row whose SkillData was never set holds 0, which
        /// matches none of the named values.
        /// </summary>
        public enum SKILL_DATA
        {
            SKILL_INFO = 1,
            ARTIFACT_SKILL_INFO = 2,
            ELEMENTAL_SKILL_INFO = 3,
        }
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt Idx;
            public xXorInt SkillGroupID;
            public xXorInt OrderNum;
            public BATTLE_PROCESS BattleProcess;
            public SKILL_DATA SkillData;
            [Mosframe.xTableLink(typeof(CT_SkillInfos), "SkillID")]
            [Mosframe.xTableLink(typeof(CT_ElementalSkillInfos), "ElementalSkillID")]
            [Mosframe.xTableLink(typeof(CT_ArtifactSkillInfos), "ArtifactSkillID")]
            public xXorInt SkillID;
        }
        public static CT_SkillListInfos I;
        public CT_SkillListInfos()
        {
        }
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
        public new CT_SkillListInfos.Row this[long Key]
        {
            get { return (CT_SkillListInfos.Row)base[Key]; }
        }
    }
}
