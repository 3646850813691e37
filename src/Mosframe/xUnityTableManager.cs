using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// Loads the code tables named in TableNames (Key = table name, Value = file name, Check =
    /// load it) one after another through LoadTable, and keeps them by name. Table files: see
    /// xUnityTable.cs.
    /// </summary>
    public class xUnityTableManager : xMonoBehaviour
    {
        public const string DefaultTablePath = "Tables/";
        public static xUnityTableManager Instance;

        public string TablePath = DefaultTablePath;
        [Tooltip("0 = from Resources, 1 = from asset bundles")]
        public int LoadType = 0;
        public List<xStringCheckKeyPair> TableNames = new List<xStringCheckKeyPair>();
        public Dictionary<string, xUnityTable> Tables = new Dictionary<string, xUnityTable>();
        public bool IsLoading;

        /// <summary> The table path of the manager in use, or the default. </summary>
        public static string CurrentTablePath { get { return Instance != null && Instance.TablePath != null ? Instance.TablePath : DefaultTablePath; } }

        /// <summary> The folder downloaded data lives in. </summary>
        public static string DataRootDir() { return Application.persistentDataPath; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public IEnumerator LoadTables()
        {
            IsLoading = true;
            foreach (var entry in TableNames.ToArray())
            {
                if (entry == null || !entry.Check || string.IsNullOrEmpty(entry.Key)) continue;
                yield return StartCoroutine(LoadTable(entry.Key, string.IsNullOrEmpty(entry.Value) ? entry.Key : entry.Value));
            }
            IsLoading = false;
        }

        /// <summary> Loads one table: the prefab TablePath + TableName from Resources, instantiated under this object. </summary>
        public virtual IEnumerator LoadTable(string TableName, string FileName)
        {
            var prefab = Resources.Load<xUnityTable>(TablePath + TableName);
            if (prefab == null)
            {
                Error("Resources.Load<xUnityTable>('" + TablePath + TableName + "') == null");
                yield break;
            }
            var instance = (xUnityTable)Instantiate(prefab, transform.position, transform.rotation);
            instance.name = TableName;
            instance.transform.parent = transform;
            Tables[TableName] = instance;
        }

        public xUnityTable GetTable(string TableName)
        {
            xUnityTable table;
            return TableName != null && Tables.TryGetValue(TableName, out table) ? table : null;
        }
    }
}
