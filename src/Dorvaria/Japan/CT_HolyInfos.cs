/*
 * Defines the holy table. Each Row pairs a HolyID with a localized name and description, the names
 * of image and effect assets, and float and int bonus values. Rows are looked up through the typed
 * indexer on the shared instance I, which the first Awake assigns.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_HolyInfos.Row))]
    public class CT_HolyInfos : CT_Base
    {
        public static CT_HolyInfos I;

        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public Table.Enumerations.HolyID HolyID;
            [xLocalization]
            public string Name;
            [xLocalization]
            public string Description;
            public string Info;
            public string HolyCard;
            public string HolyMark;
            public string HolyImage;
            public string HolyStar;
            public string HolyStarDisable;
            /// <summary>
            /// AddAtkAtom, SubAtkAtom and AddHpAtom are each tagged with xTableLink back to this
            /// same table's HolyID column. Each one is followed by its own float value: AAValue,
            /// SAValue and AHValue.
            /// </summary>
            [xTableLink(typeof(CT_HolyInfos), "HolyID")]
            public Table.Enumerations.HolyID AddAtkAtom;
            public xXorFloat AAValue;
            [xTableLink(typeof(CT_HolyInfos), "HolyID")]
            public Table.Enumerations.HolyID SubAtkAtom;
            public xXorFloat SAValue;
            [xTableLink(typeof(CT_HolyInfos), "HolyID")]
            public Table.Enumerations.HolyID AddHpAtom;
            public xXorFloat AHValue;
            public xXorInt SameHolyCnt;
            public xXorFloat SameHolyValue;
            public xXorInt MainCnt;
            public xXorFloat MainValue;
            public xXorInt SupportCnt;
            public xXorFloat SupportValue;
            public System.String SameHolyEffect;
            /// <summary>
            /// Tagged with xTableLink naming CT_RewardInfos and its RewardlID column. CardID below
            /// is tagged the same way with CT_CardInfos and CardID.
            /// </summary>
            [xTableLink(typeof(CT_RewardInfos), "RewardlID")]
            public xXorInt RewardID;
            [xTableLink(typeof(CT_CardInfos), "CardID")]
            public xXorInt CardID;
            public System.String DeckEffect;
            public System.String ThumbnailEffect;
            public System.String CardEffect;
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Hides the base indexer with a typed one that casts the base entry for Key to Row. A null
        /// entry stays null, and an entry of another type throws InvalidCastException.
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
