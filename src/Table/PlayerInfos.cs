/*
 * Holds the player stat table as a list of Record rows and fills it through the sslTableUnit
 * overrides. Load looks up a TextAsset by filename through the resource manager and passes it to
 * Build, returning false when none is found. LoadBundle fetches the PlayerInfos table from the
 * game-data store and returns without change when it is absent. Build reads each row's columns by
 * position, converts them to int or float, appends one Record per row and then destroys the
 * table's GameObject.
 */
using Mosframe;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Table
{
    public class PlayerInfos : sslTableUnit
    {
        /// <summary>
        /// Build only appends, so loading twice without calling Clear in between leaves each row in
        /// the list twice.
        /// </summary>
        public List<Record> dataset = new List<Record>();

        public class Record
        {
            public int PlayerID;
            public string Name;
            public int HP;
            public int ATK;
            public int DEF;
            public float CP;
            public float CIA;
            public float RES;
            public float SR;
            public int MMT;
            public int MLL;
            public string Description;

            public int MaxDEF;
            public float EVA;
            public float MaxEVA;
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
            xUnityTable xTable = yGamedata.I.GetTable(yCODETABLE.PlayerInfos);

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
            // Fills lRow with row keys and lColum with column names. The assignments below index
            // lColum by position, so the table must list PlayerID in column 0 through Description
            // in column 11; fewer columns make the list indexing throw.
            yGameUtils.I.GetRowColumlistinTable(mosTable, ref lRow, ref lColum);

            for (int i = 0; i < lRow.Count; i++)
            {
                Record record = new Record();

                record.PlayerID = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[0]));
                record.Name = mosTable.GetValue(lRow[i], lColum[1]);
                record.HP = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[2]));
                record.ATK = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[3]));
                record.DEF = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[4]));
                record.CP = yGameUtils.I.ConvertToFloat(mosTable.GetValue(lRow[i], lColum[5]));
                record.CIA = yGameUtils.I.ConvertToFloat(mosTable.GetValue(lRow[i], lColum[6]));
                record.RES = yGameUtils.I.ConvertToFloat(mosTable.GetValue(lRow[i], lColum[7]));
                record.SR = yGameUtils.I.ConvertToFloat(mosTable.GetValue(lRow[i], lColum[8]));
                record.MMT = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[9]));
                record.MLL = yGameUtils.I.ConvertToInt(mosTable.GetValue(lRow[i], lColum[10]));
                record.Description = mosTable.GetValue(lRow[i], lColum[11]);

                dataset.Add(record);
            }

            // Every row has been copied by this point, so mosTable must not be used after Build
            // returns. Unity's Destroy also takes effect at the end of the current frame rather
            // than immediately.
            UnityEngine.Object.Destroy(mosTable.gameObject);
        }

    }
}
