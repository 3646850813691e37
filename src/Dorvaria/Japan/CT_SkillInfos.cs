using UnityEngine;
using static Table.Enumerations;
using Mosframe;

namespace Dorvaria.Japan
{
    [Mosframe.xUnityObjectTableRow(typeof(CT_SkillInfos.Row))]
    public class CT_SkillInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt SkillID;
            [Mosframe.xTableLink(typeof(CT_SkillDescription), "SkillType")]
            public SkillAffectType SkillType;
            public SkillType UseType;
            public string NameType;
            [Mosframe.xLocalization]
            public string Name;
            public string SkillText;
            public string CollectionNotice;
            public xXorInt SkillGrowType;
            public xXorInt Probe;
            public xXorInt Priority;
            [Mosframe.xTableLink(typeof(CT_LinkListInfos), "LinkListID")]
            public xXorInt LinkListID;
            [Mosframe.xTableLink(typeof(CT_SkillEffectInfos), "SkillEffectID")]
            public xXorInt SkillEffectID;
            /// <summary>
            /// SkillValue and BuffValue are stored unscaled; the description code multiplies them
            /// by 1, 100 or 0.1 depending on SkillType.
            /// </summary>
            public xXorFloat SkillValue;
            public xXorFloat BuffValue;
            public xXorInt Duration;
            public xXorFloat PvpValueRevision;
            public xXorInt DDMaxDmg;
            public xXorInt DotMaxDmg;
            public xXorInt BattleTarget;
            public xXorInt TurnCount;
            public string EffectColor;
            public xXorInt IconUpdateFlag;
        }
        public static CT_SkillInfos I;
        public CT_SkillInfos()
        {
        }
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
        public new CT_SkillInfos.Row this[long Key]
        {
            get { return (CT_SkillInfos.Row)base[Key]; }
        }
    }
}
