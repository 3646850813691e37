/*
 * Describes the house table. Its rows carry a house ID, localized texts, and the names of the
 * icons, images and effects shown for each house. HOUSE_ID gives named constants 1 to 3, and rows
 * are reached through the typed indexer of the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_HouseInfos.Row))]
    public class CT_HouseInfos : CT_Base
    {
        /// <summary>
        /// Plain int constants. Nothing in this class checks that the table holds rows with these
        /// IDs.
        /// </summary>
        public class HOUSE_ID
        {
            public const int House1 = 1;
            public const int House2 = 2;
            public const int House3 = 3;
        }

        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt HouseID;
            [xLocalization]
            public string Name;
            [xLocalization]
            public string Copy;
            [xLocalization]
            public string description;
            public string HouseIcon;
            public string ImageBig;
            public string ImageSmall;
            public string LobyFlag;
            public string LobyScore;
            public string Encounter;
            public string SkillCut;
        }

        public static CT_HouseInfos I;
        /// <summary>
        /// The first instance to run Awake becomes I. Later instances do not replace it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Returns the base entry for Key cast to Row.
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
