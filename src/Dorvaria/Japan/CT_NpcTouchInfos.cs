/*
 * Defines touch areas for NPCs. Each row gives the NPC, a touch layer, a rectangle as Touch_x,
 * Touch_y, width and height, a localized description and a linked voice clip. Rows are reached by
 * key through the shared instance I.
 */
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_NpcTouchInfos.Row))]
    public class CT_NpcTouchInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt Index;
            public Table.Enumerations.Npc Npc;
            public Table.Enumerations.TouchLayer TouchLayer;
            /// <summary>
            /// The rectangle is stored as four integers, and this class does no hit testing with
            /// it.
            /// </summary>
            public xXorInt Touch_x;
            public xXorInt Touch_y;
            public xXorInt width;
            public xXorInt height;
            [xLocalization]
            public string Description;
            /// <summary>
            /// Tagged with xTableLink naming CT_SoundInfos and its Index column.
            /// </summary>
            [xTableLink(typeof(CT_SoundInfos),"Index")]
            public xXorInt VoiceClip;
        }

        public static CT_NpcTouchInfos I;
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
