/*
 * Holds NPC rows that name the NPC, the layout it appears in, its animation, prefab and display
 * name, and a grid position. Rows are reached by key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_NpcInfos.Row))]
    public class CT_NpcInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt Index;
            public Table.Enumerations.Npc Npc;
            public Table.Enumerations.MoveToLayout LayoutType;
            public string Animation;
            public string NpcPrefName;
            public string NpcName;
            /// <summary>
            /// XGrid and YGrid are integer grid coordinates, stored in the same form as in
            /// CT_LandmarkInfos.
            /// </summary>
            public xXorInt XGrid;
            public xXorInt YGrid;
         }

        public static CT_NpcInfos I;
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
