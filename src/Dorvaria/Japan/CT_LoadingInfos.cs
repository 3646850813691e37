/*
 * Holds loading rows, each with an image name, an effect name and a localized description. Rows
 * are looked up by key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_LoadingInfos.Row))]
    public class CT_LoadingInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt Index;
            public string Image;
            public string Effect;
            [xLocalization]
            public string Description;
        }

        public static CT_LoadingInfos I;
        /// <summary>
        /// The first instance to run Awake becomes I. Later instances are ignored.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        public new Row this[long Key]
        {
            get
            {
                return (Row)base[Key];
            }
        }
    }
}
