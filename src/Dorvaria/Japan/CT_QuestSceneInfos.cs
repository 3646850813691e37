/*
 * Holds the quest scene table, with one Row per scene line giving speaker, position, vibration,
 * background sound, background and localized text. Awake keeps the first instance in the static I,
 * and the indexer casts base lookups to Row.
 */
using Mosframe;
using static Table.Enumerations;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_QuestSceneInfos.Row))]
    public class CT_QuestSceneInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt               IDX;
            /// <summary>
            /// CT_QuestStoryInfos.SceneNo1 links to this column, so story rows refer to scenes by
            /// SceneNo rather than by IDX.
            /// </summary>
            public xXorInt         SceneNo;
            public string          OderNum;
            public CharacterType        CharacterType;
            public StoryPosition        StoryPosition;
            [xLocalization]
            public string          Description;
            public StoryVibration   StoryVibration;
            [xTableLink(typeof(CT_SoundInfos), "Index")]       
            public xXorInt                    BGSoundID;        
            public string          BackGround;
                 
        }

        public static CT_QuestSceneInfos I;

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
