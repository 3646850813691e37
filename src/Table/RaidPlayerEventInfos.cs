/*
 * Loads raid event rows into dataset along the same path as the other sslTableUnit tables. Load
 * fetches a TextAsset by filename and returns false if it is missing, while LoadBundle builds from
 * the RaidPlayerEventInfos table in the game-data store when present. Build converts each row by
 * column position and casts two columns to Enumerations.RaidEventType and SkillValueType. Once
 * every row is copied, it destroys the table's GameObject.
 */
using Mosframe;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Table
{
    public class RaidPlayerEventInfos : sslTableUnit
    {
        /// <summary>
        /// Build appends without clearing, so Clear must run before a reload or every event appears
        /// twice.
        /// </summary>
        public List<Record> dataset = new List<Record>();

        public class Record
        {
            public int RaidEventID;
            public int RaidID;
            public int SetHP;
            public Enumerations.RaidEventType RaidEventType;
            public Enumerations.SkillValueType SkillValueType;
            public int TypeValue;
            public string Effect;
            public int EffectSound;
            public string RaidBossSpeech;
        }

        public override void Clear()
        {
            dataset.Clear();
        }

        public override bool Load(string filename)
        {
            Filename = filename;

            TextAsset strRes = sslProcess.I.Resources.GetResTable(Filename);

            if (strRes == null)
            {
                return false;
            }

            Build(strRes);
            return true;
        }

        public override void LoadBundle()
        {
            xUnityTable xTable = yGamedata.I.GetTable(yCODETABLE.RaidPlayerEventInfos);

            if (xTable == null)
            {
                return;
            }

            Build(xTable);
        }

        public override void Build(xUnityTable mosTable)
        {
            List<int> lRow = new List<int>();
            List<string> lColum = new List<string>();
            // Positions 0 to 8 of lColum map to RaidEventID through RaidBossSpeech in the order
            // below, so a table with fewer than nine columns makes the list indexing throw.
            yGameUtils.I.GetRowColumlistinTable(mosTable, ref lRow, ref lColum);

            for (int i = 0; i < lRow.Count; i++)
            {
                Record record = new Record();

                record.RaidEventID = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[0]));
                record.RaidID = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[1]));
                record.SetHP = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[2]));
                // The cast accepts any integer, so a 7 in this column yields an unnamed
                // RaidEventType value instead of an error; only 0 to 4 match declared members.
                record.RaidEventType = (Table.Enumerations.RaidEventType)yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[3]));
                record.SkillValueType = (Table.Enumerations.SkillValueType)yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[4]));
                record.TypeValue = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[5]));
                record.Effect = mosTable.GetValue(lRow[i], lColum[6]);
                record.EffectSound = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[7]));
                record.RaidBossSpeech = mosTable.GetValue(lRow[i], lColum[8]);

                dataset.Add(record);
            }

            UnityEngine.Object.Destroy(mosTable.gameObject);
        }

    }
}
