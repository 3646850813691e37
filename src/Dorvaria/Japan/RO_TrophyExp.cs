/*
 * Trophy row that keeps the equipped trophy ID in ActiveID and each trophy's experience in
 * Attribute. GetExp maps a trophy ID to its experience field. Both data builders turn that
 * experience into a level through CT_TrophyLevelInfos. They then look up the CT_TrophyInfos row
 * matching the trophy ID and level and wrap the result in CharacterRefTrophyData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [Serializable]
    public class RO_TrophyExp : DB_Data.Row
    {
        /* Structures ****************************************************/
        [Serializable]
        public class Attributes : DB_Data.Row.Attributes
        {
            public Attributes(string JsonString) : base(JsonString) { }
            public Attributes(xJsonData JsonData) : base(JsonData) { }
        }
        public xXorInt ActiveID = 0;

        /* Public Member Fields ******************************************/
        public Attributes Attribute = new Attributes(string.Empty);

        /// <summary>
        /// 好きなカウントを代入
        /// </summary>
        public long Count { set { ActiveID = (int)value; } }

        /// <summary>
        /// 経験を含めたコンテナデータを作成
        /// </summary>
        public Dictionary<int, CharacterRefTrophyData> GetCharacterRefTrophyData()
        {
            // Holds one entry per ID from TROPHY_ID.GetIDs(). Assigning through the indexer means
            // a repeated ID overwrites its entry instead of throwing, and only the entry whose ID
            // equals ActiveID is flagged as active.
            Dictionary<int, CharacterRefTrophyData> data = new Dictionary<int, CharacterRefTrophyData>();
            foreach (int ID in CT_TrophyInfos.TROPHY_ID.GetIDs())
            {
                int Exp = GetExp(ID);
                int Level = CT_TrophyLevelInfos.I.GetLevel(Exp);
                var Info = CT_TrophyInfos.I.Find<CT_TrophyInfos.Row>(new string[] { "TrophyID", "TrophyLv" }, new object[] { ID, Level });
                data[ID] = new CharacterRefTrophyData(ID, (int)Info.TrophyLv, GetExp(ID), ActiveID == ID, Info);

            }
            return data;
        }

        /// <summary>
        /// 装備中データの取得
        /// </summary>
        public CharacterRefTrophyData GetActiveData()
        {
            // An ActiveID of 0 means nothing is equipped, so callers get null.
            if (ActiveID == 0) return null;
            int Exp = GetExp(ActiveID);
            int Level = CT_TrophyLevelInfos.I.GetLevel(Exp);
            var Info = CT_TrophyInfos.I.Find<CT_TrophyInfos.Row>(new string[] { "TrophyID", "TrophyLv" }, new object[] { ActiveID, Level });
            // Takes the ID from the found info row, and the active flag is always true here.
            return new CharacterRefTrophyData((int)Info.TrophyID, (int)Info.TrophyLv, GetExp((int)Info.TrophyID), true, Info);
        }

        /// <summary>
        /// 装備中トロフィーの経験
        /// </summary>
        public int GetActiveExp() { return GetExp(ActiveID); }

        /// <summary>
        /// IDから経験を返す
        /// </summary>
        public int GetExp(int ID)
        {
            // Only five IDs have experience: 1 maps to Exp1, 101 to Exp2, 201 to Exp3, 301 to Exp4
            // and 401 to Exp5; every other ID, including 0, returns 0.
            switch (ID)
            {
                case 1: return (int)Attribute.Exp1;
                case 101: return (int)Attribute.Exp2;
                case 201: return (int)Attribute.Exp3;
                case 301: return (int)Attribute.Exp4;
                case 401: return (int)Attribute.Exp5;
            }
            return 0;
        }
    }
}
