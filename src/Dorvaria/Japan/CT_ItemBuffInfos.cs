/*
 * Maps item buff IDs to rows giving a display order, a buff type, an integer amount with its value
 * type, and an icon name. Rows are reached through the shared instance I, which the first Awake
 * fills.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_ItemBuffInfos.Row))]
    public class CT_ItemBuffInfos : CT_Base
    {
        public static CT_ItemBuffInfos I;
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt ItemBuffID;
            public xXorInt OrderNum;
            public Table.Enumerations.ItemBuffType ItemBuffType;
            public xXorInt ItemBuffv1;
            public Table.Enumerations.ItemBuffValueType ItemBuffValueType;
            public string IconName;
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        /// <summary>
        /// Casts whatever the base table holds under Key to Row. A missing key is handled however
        /// the base indexer handles it.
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
