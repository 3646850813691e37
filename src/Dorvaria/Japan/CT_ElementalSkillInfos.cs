namespace Dorvaria.Japan
{
	using System;
    using Mosframe;
    using static Table.Enumerations;

    [xUnityObjectTableRow(typeof(CT_ElementalSkillInfos.Row))]
	public class CT_ElementalSkillInfos : CT_Base
	{
        public static CT_ElementalSkillInfos I;

        //-------------------------------------------------------------
        public CT_ElementalSkillInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                // Later instances leave the first one in I.
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                // Typed access: the base result is cast to this Row.
                return ((Row)(base[Key]));
            }
        }

        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt IDX;
            /// <summary>
            /// Linked to the SkillID column of CT_SkillListInfos.
            /// </summary>
            [xTableLink(typeof(CT_SkillListInfos), "SkillID")]
            public xXorInt ElementalSkillID;
            public xXorInt Level;
            public xXorInt AddSkillRate;
            [xLocalization]
            public string RateDescription;
            [xLocalization]
            public string Name;
            public ElementalSkillType ElementalSkillType;
            public string Image;
            [xLocalization]
            public string Description;
            public SkillValueType SkillValueType;
            public xXorInt Value;
        }
	}
}
