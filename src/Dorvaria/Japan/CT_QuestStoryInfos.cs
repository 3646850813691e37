/*
 * Holds the quest story table. Each Row names up to four characters from CT_CardInfos, a scene
 * number in CT_QuestSceneInfos, a background sound, and localized titles. CT_QuestInfos.StoryID
 * and ID01 link to QuestStoryID here. As in the other tables, Awake keeps only the first instance
 * in I, and the indexer returns rows typed as Row.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_QuestStoryInfos.Row))]
    public class CT_QuestStoryInfos : CT_Base
    {
        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt               QuestStoryID;
            [xLocalization]        
            public string                Name;
            public string          Background;
            [xTableLink(typeof(CT_CardInfos), "CardID")]        
            public xXorInt                   CharacterA;
            [xTableLink(typeof(CT_CardInfos), "CardID")]       
            public xXorInt                   CharacterB;
            [xTableLink(typeof(CT_CardInfos), "CardID")]       
            public xXorInt                   CharacterC;
            [xTableLink(typeof(CT_CardInfos), "CardID")]        
            public xXorInt                   CharacterD;
            /// <summary>
            /// Links by the scene table's SceneNo column, not its IDX column, so the value must
            /// match a SceneNo there.
            /// </summary>
            [xTableLink(typeof(CT_QuestSceneInfos), "SceneNo")]        
            public xXorInt            SceneNo1;
            [xTableLink(typeof(CT_SoundInfos), "Index")]        
            public xXorInt               BGSoundID;
            [xLocalization]        
            public string                    SceneName;
            [xLocalization]        
            public string          QuestName;        
                 
        }

        public static CT_QuestStoryInfos I;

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
