using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// A table filled from server replies (xRemoteMethod maps reply rows into it). It reads no
    /// table file unless TableFile is set. Its rows can be kept in a per-account cache file
    /// (JSON, key to row) under Application.persistentDataPath/Cache.
    /// </summary>
    public class xRemoteObjectTable : xUnityObjectTable
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override IEnumerable<string> CandidatePaths()
        {
            if (!string.IsNullOrEmpty(TableFile)) yield return TableFile;
        }

        string CachePath(long MID)
        {
            return Path.Combine(Path.Combine(Application.persistentDataPath, "Cache"), GetType().Name + "_" + MID + ".json");
        }

        /// <summary> Writes the rows to the account's cache file. </summary>
        public void SaveCache(long MID)
        {
            var data = new xJsonData();
            foreach (var pair in Table) data[pair.Key.ToString()] = xObject.ToJsonData(pair.Value);
            var path = CachePath(MID);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, data.ToJson());
        }

        /// <summary> Adds the rows of the account's cache file, if there is one. </summary>
        public void LoadCache(long MID)
        {
            var path = CachePath(MID);
            if (!File.Exists(path)) return;
            var data = xJson.Decode(File.ReadAllText(path));
            if (data == null || !data.IsObject) return;
            foreach (var pair in data.Object)
            {
                var row = Allocate();
                xObject.Mapping(pair.Value, row);
                SetValue(xConvert.ToInt64(pair.Key), row);
            }
        }

        /// <summary> Deletes this table's cache files. </summary>
        public void ClearCache()
        {
            var dir = Path.Combine(Application.persistentDataPath, "Cache");
            if (!Directory.Exists(dir)) return;
            foreach (var file in Directory.GetFiles(dir, GetType().Name + "_*.json")) File.Delete(file);
        }
    }
}
