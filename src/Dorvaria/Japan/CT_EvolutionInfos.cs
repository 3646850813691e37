namespace Dorvaria.Japan
{
	using System;
    using Mosframe;

    [xUnityObjectTableRow(typeof(CT_EvolutionInfos.Row))]
	public class CT_EvolutionInfos : CT_Base
	{
        //-------------------------------------------------------------
        // Instance
        public static CT_EvolutionInfos I;

        //-------------------------------------------------------------
        public CT_EvolutionInfos() { }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                // The first instance to wake stays as I.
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

        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt EvolutionID;
            /// <summary>
            /// Has no table link, while Material02 and Material03 link to the ItemlID column of
            /// CT_ItemInfos.
            /// </summary>
            public xXorInt Material01;
            public xXorInt Amount01;
            [xTableLink(typeof(CT_ItemInfos), "ItemlID")]
            public xXorInt Material02;
            public xXorInt Amount02;
            [xTableLink(typeof(CT_ItemInfos), "ItemlID")]
            public xXorInt Material03;
            public xXorInt Amount03;
            public xXorInt SpendKarma;
            [xLocalization]
            public string Description;
        }
	}
}
