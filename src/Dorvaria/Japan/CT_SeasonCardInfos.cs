/*
 * Holds season card settings. Each Row links a card from CT_CardInfos to a float multiplier and to
 * cut, icon and effect asset names. Awake keeps the first instance in the static I, and the
 * indexer casts each base lookup to Row.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_SeasonCardInfos.Row))]
    public class CT_SeasonCardInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            [xTableLink(typeof(CT_CardInfos), "CardID")]        
            public xXorInt               CardID;
            public xXorFloat             SeasonMultiple;
            public string          SeasonCut;
            public string          SeasonIcon;
            public string          SeasonEffect;
        }

        public static CT_SeasonCardInfos I;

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
