using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_LevelAdvantageInfos.Row))]
    public class CT_LevelAdvantageInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt Index;
            public xXorInt LevelGap;
            public xXorFloat AttackAdvantage;
            public xXorFloat DamageAdvantage;
            [xLocalization]
            public string Description;
        }

        public static CT_LevelAdvantageInfos I;
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Returns the base entry cast to Row, so callers get the typed fields without casting.
        /// </summary>
        public new Row this[long Key]
        {
            get
            {
                return (Row)base[Key];
            }
        }
    }

}
