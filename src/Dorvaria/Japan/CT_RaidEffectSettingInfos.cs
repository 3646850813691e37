/*
 * Holds raid effect settings. Each Row belongs to a raid enemy through RaidID and gives a
 * SocialEffect kind, localized names and description, cut and effect asset names, and a damage
 * range. Awake and the indexer follow the same singleton and typed-lookup pattern as the other
 * tables.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_RaidEffectSettingInfos.Row))]
    public class CT_RaidEffectSettingInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt         IDX;
            [xTableLink(typeof(CT_EnemyInfos), "EnemyID")]       
            public xXorInt         RaidID;
            public Table.Enumerations.SocialEffect SocialEffect;
            [xLocalization]
            public string          NameType;
            [xLocalization]
            public string          Name;
            [xLocalization]
            public string          Description;
            public string          SocialCut;
            public string          SkillEffect;
            /// <summary>
            /// Nothing here checks that MinDamage is at most MaxDamage.
            /// </summary>
            public xXorInt         MinDamage;
            public xXorInt         MaxDamage;        
                 
        }

        public static CT_RaidEffectSettingInfos I;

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
