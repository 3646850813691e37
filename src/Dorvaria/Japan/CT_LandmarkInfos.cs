/*
 * Defines the landmark table and a two-way mapping between three outpost IDs and their names. Rows
 * place each landmark on a grid with level limits, images, a dungeon and opening type, and a
 * StartDay and EndDay kept as strings. Lookups use the typed indexer of the shared instance I,
 * which the first Awake sets.
 */
using Mosframe;
namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_LandmarkInfos.Row))]
    public class CT_LandmarkInfos : CT_Base
    {
        public class LANDMARK_ID
        {
            public const int OUTPOST1 = 4006;
            public const int OUTPOST2 = 4007;
            public const int OUTPOST3 = 4008;

            /// <summary>
            /// The inverse of ToID for the three outposts; for example, 4007 gives "outpost2". Any
            /// other ID, including 0, gives an empty string.
            /// </summary>
            public static string ToName(int ID)
            {
                switch (ID)
                {
                    case OUTPOST1:
                        return "outpost1";
                    case OUTPOST2:
                        return "outpost2";
                    case OUTPOST3:
                        return "outpost3";

                }
                return string.Empty;
            }

            /// <summary>
            /// Matching is exact and case-sensitive, so "Outpost1" returns 0. A null name matches
            /// no case and also returns 0, which ToName maps to an empty string.
            /// </summary>
            public static int ToID(string Name)
            {
                switch (Name)
                {
                    case "outpost1":
                        return OUTPOST1;
                    case "outpost2":
                        return OUTPOST2;
                    case "outpost3":
                        return OUTPOST3;

                }
                return 0;
            }
        }

        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt LandMarkID;
            /// <summary>
            /// Tagged with xTableLink naming CT_WorldInfos and its WorldID column.
            /// </summary>
            [xTableLink(typeof(CT_WorldInfos), "WorldID")]
            public xXorInt WorldID;
            [xLocalization]
            public string Name;
            public xXorInt DisplayLimitLevel;
            public xXorInt LimitLevel;
            public string Atlas;
            public string LandmarkImage01;
            public string LandmarkImage02;
            public xXorInt BannerID;
            public Table.Enumerations.DungeonType DungeonType;
            public Table.Enumerations.WorldOpen WorldOpen;
            /// <summary>
            /// Both days are kept as raw strings, and this class does not parse them.
            /// </summary>
            public string StartDay;
            public string EndDay;
            public xXorInt XGrid;
            public xXorInt YGrid;
            [xLocalization]
            public string Description;
            public string SupplyImage;
        }

        public static CT_LandmarkInfos I;

        /// <summary>
        /// The first instance to wake claims I. Later ones leave it as it is.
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
