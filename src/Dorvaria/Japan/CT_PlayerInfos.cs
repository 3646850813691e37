/*
 * Defines player stat rows: integer HP, ATK, DEF, MMT and MLL, float CP, CIA, RES and SR, and a
 * localized name and description. Rows are looked up by key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_PlayerInfos.Row))]
    public class CT_PlayerInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt PlayerID;
            [xLocalization]
            public string Name;
            public xXorInt HP;
            public xXorInt ATK;
            public xXorInt DEF;
            public xXorFloat CP;
            public xXorFloat CIA;
            public xXorFloat RES;
            public xXorFloat SR;
            public xXorInt MMT;
            public xXorInt MLL;
            [xLocalization]
            public string Description;
        }

    /// <summary>
    /// The shared instance, filled by the first Awake. It is null until then, and a later instance
    /// does not replace it.
    /// </summary>
    public static CT_PlayerInfos I;
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Casts the base entry for Key to Row.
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
