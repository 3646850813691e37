namespace Dorvaria.Japan
{
	using System;
    using Mosframe;

    [xUnityObjectTableRow(typeof(CT_EnchantLuckyInfos.Row))]
	public class CT_EnchantLuckyInfos : CT_Base
	{
        public static CT_EnchantLuckyInfos I;

        //-------------------------------------------------------------
        public CT_EnchantLuckyInfos()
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

        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorInt EnchantLuckyID;
            public xXorInt ProbWeight;
            /// <summary>
            /// A float, unlike the integer weight beside it.
            /// </summary>
            public xXorFloat Value;
            public string Effect;
            public string Sound;
            [xLocalization]
            public string Description;
        }
	}
}
