/*
 * Loads the banner table into a list of records. Load reads a named resource table, returning
 * false when it is absent, and hands it to the inherited text-asset Build. LoadBundle fetches the
 * table from game data instead and builds from it, returning quietly if none exists. Neither path
 * clears dataset, so loading twice without calling Clear appends duplicate records.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Table
{
    public class BannerInfos : sslTableUnit
    {
        public List<Record> dataset = new List<Record>();

        public BannerInfos()
        {
        }

        public override void Clear()
        {
            dataset.Clear();
        }

        public override bool Load(string filename)
        {
            Filename = filename;
            TextAsset asset = sslProcess.I.Resources.GetResTable(Filename);
            if(asset == null)
            {
                return false;
            }
            Build(asset);
            return true;
        }

        public override void LoadBundle()
        {
            Mosframe.xUnityTable mosTable = yGamedata.I.GetTable(yCODETABLE.BannerInfos);
            if(mosTable == null)
            {
                return;
            }
            Build(mosTable);
        }

        /// <summary>
        /// Reads columns by position, so the table needs at least seven columns; with fewer,
        /// indexing cols throws.
        /// </summary>
        public override void Build(Mosframe.xUnityTable mosTable)
        {
            List<int> rows = new List<int>();
            List<string> cols = new List<string>();
            yGameUtils.I.GetRowColumlistinTable(mosTable, ref rows, ref cols);

            for (int i = 0; i < rows.Count; i++)
            {
                // Each Record is built per row and added to dataset.
                Record value = new Record();
                value.BannerID = yGameUtils.I.ConvertToInt(mosTable.GetValue(rows[i], cols[0]));
                // The integer is cast to Location without a range check, so values outside the
                // enum are kept as they are.
                value.Location = (Enumerations.Location)yGameUtils.I.ConvertToInt(mosTable.GetValue(rows[i], cols[1]));
                value.ViewType = mosTable.GetValue(rows[i], cols[2]);
                value.CommandType = mosTable.GetValue(rows[i], cols[3]);
                value.Value01 = mosTable.GetValue(rows[i], cols[4]);
                value.Value02 = mosTable.GetValue(rows[i], cols[5]);
                value.Image = mosTable.GetValue(rows[i], cols[6]);
                dataset.Add(value);
            }

            // Destroys the table's GameObject after reading, so the table object must not be used
            // again after Build.
            GameObject.Destroy(mosTable.gameObject);
        }

        /// <summary>
        /// Build fills only BannerID, Location, ViewType, CommandType, Value01, Value02 and Image;
        /// the other fields keep their defaults unless set elsewhere.
        /// </summary>
        public class Record
        {
            public long BannerID;
            public Enumerations.Location Location;
            public string ViewType;
            public string CommandType;
            public string Value01;
            public string Value02;
            public string Value03;
            public string Image;
            public int OrderNum;
            public bool IsUsed;
            public int ImgWidth;
            public int ImgHeight;
            public Dorvaria.Japan.DB_Gacha.Row GachaData;
        }
    }
}
