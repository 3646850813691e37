/*
 * Loads data table prefabs as children of this object, trying the shared asset bundle first and
 * Resources second, and records each instance under its table name in Tables. While loading it
 * updates a progress slider, borrowing the version layout's slider when none is assigned.
 * ReloadErrorMessageTable swaps the result-code table for a freshly loaded copy. When
 * ProjectManager's CheckTables is on, Validate checks each code table against the rest and logs
 * the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.AssetBundle;
using Mosframe.Linq;

namespace Dorvaria.Japan
{
    public class TableManager : xUnityTableManager
    {
        // Static Variables
        public static TableManager I = null;

        // Inspecter Variables
        public UISlider progressBar;

        // Public Variables
        public List<xUnityObjectTable> CodeTables = new List<xUnityObjectTable>();
        // Private Variables

        protected override void Awake()
        {
            if (I == null)
            {
                I = this;
            }
            base.Awake();
        }
        
        /// <summary>
        /// 테이블 로딩 이후 실행되는 에러 메세지를 불러 오고 싶다면
        /// </summary>
        /// <returns></returns>
        public IEnumerator ReloadErrorMessageTable()
        {
            // The old table object is destroyed first; the replacement is found by name among the
            // children after loading.
            if (xResultCode.I.CodeTable != null)
            {
                Destroy(xResultCode.I.CodeTable.gameObject);
            }
            yield return StartCoroutine(LoadTable("CT_errormessageinfos", "CT_errormessageinfos"));
            // The first child named CT_errormessageinfos becomes the code table; if none exists
            // the reference is left unchanged.
            xUnityTable[] AllTables = GetComponentsInChildren<xUnityTable>();
            foreach (var table in AllTables)
            {
                if (table.name == "CT_errormessageinfos")
                {
                    xResultCode.I.CodeTable = table;
                    break;
                }
            }
        }

        public IEnumerator Validate()
        {
            // When CheckTables is off the coroutine ends at once without logging.
            if (ProjectManager.I.CheckTables)
            {
                foreach (var Table in CodeTables)
                {
                    if (Table == null) continue;
                    xDebug.Log(xUnityTag.FontColor("[" + Table.GetType().Name + "]", "#ffff00ff"));
                    // The short pause between tables lets each table's log lines appear
                    // separately.
                    yield return new WaitForSeconds(0.1f);
                    // Each table gets the whole list, so it can check references into other
                    // tables.
                    if (Table.Validate(CodeTables))
                    {
                        xDebug.Log(xUnityTag.FontColor("Ok", "#008000ff"));
                    }
                    else
                    {
                        xDebug.Log(xUnityTag.FontColor("Error", "#ff0000ff"));
                    }
                    yield return new WaitForEndOfFrame();
                }
                yield break;
            }
        }

        public override IEnumerator LoadTable(string TableName, string FileName)
        {
            xUnityTable Prefab = null, Instance = null;

            // 통합 번들에서 가져오기
            while (xAssetBundleManager.I == null)
            {
                yield return null;
            }

            // Loads from Resources when LoadType is 0, or when bundles are not in streaming assets
            // and the manager is not yet initialized.
            if (LoadType == 0 || (xAssetBundleManager.I.assetLocation != xAssetBundleManager.eLocation.STREAMING_ASSETS && !xAssetBundleManager.IsInitialize))
            {
                yield return StartCoroutine(LocalLoadTable(TableName));
                yield break;
            }

            string Name = TablePath + TableName;
            // The bundle name is the lower-cased path; the asset name keeps the table name's
            // original case.
            string downloadName = Name.ToLower();
            string AssetName = TableName;
            string variant = string.Empty;

            xLoadObjectEnumerator request = xAssetBundleManager.I.LoadAssetAsync(downloadName, variant, AssetName, typeof(GameObject));
            // A null request ends the load without registering any table.
            if (request == null)
            {
                yield break;
            }

            yield return StartCoroutine(request);

            // TableName으로 체크 수량을 구하면 안됨, 파일 이름이 다르기 때문에
            var list = TableNames;
            // Checked table names minus one. Example: 21 checked gives 20; with 10 code tables the
            // slider reads 0.5 and stays visible until the count reaches 20.
            float Count = list.Where(i => i.Check).Count() - 1; // - (LanguageTable명 1개 포함) 

            if (progressBar != null)
            {
                progressBar.gameObject.SetActive(CodeTables.Count < Count);
                progressBar.value = CodeTables.Count / Count;
            }
            else
            {
                // With no slider yet, the version layout's slider is stored for later calls; this
                // call leaves it unchanged.
                if (sslProcess.I.Layer != null && sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Version)
                {
                    layoutVersion lv = sslProcess.I.Layer.CurrentLayoutUnit as layoutVersion;
                    if (lv != null)
                        progressBar = lv.progressBar;
                }
            }

            GameObject downloadedObj = request.GetAsset<GameObject>();
            if (downloadedObj != null)
            {
                Prefab = downloadedObj.GetComponent<xUnityTable>();
            }

            // AssetBundleManager로 수령한 Prefab이 null일 경우 Resources에서 로드
            if (Prefab == null)
            {
                // Logs the error the bundle manager recorded for this bundle, if any.
                if (xAssetBundleManager.errors.ContainsKey(downloadName))
                {
                    Warning(downloadName + " : " + xAssetBundleManager.errors[downloadName]);
                }
                else
                {
                    Warning(downloadName + " : null");
                }

                // This fallback adds an "AssetBundles/" prefix that LocalLoadTable's path does not
                // have.
                Name = "AssetBundles/" + TablePath + TableName;
                Prefab = Resources.Load<xUnityTable>(Name);
                if (Prefab == null)
                {
                    Error("Resources.Load<xUnityTable>('" + Name + "') == null");
                }
            }

            if (Prefab != null)
            {
                // Placed at this object's pose and parented to it; a table already registered
                // under the same name is replaced in Tables.
                Instance = (xUnityTable)Instantiate(Prefab, transform.position, transform.rotation);
                Instance.name = TableName;
                Instance.transform.parent = transform;
                Tables[TableName] = Instance;
            }
        }

        /// <summary>
        /// Loads from Resources synchronously; it is a coroutine only so LoadTable can yield on it.
        /// A missing prefab is logged as an error.
        /// </summary>
        public IEnumerator LocalLoadTable(string TableName)
        {
            string PathName = TablePath + TableName;
            Log("LocalLoadTable = " + PathName);
            xUnityTable Prefab = Resources.Load<xUnityTable>(PathName);
            if (Prefab == null)
            {
                Error("Resources.Load<xUnityTable>('" + PathName + "') == null");
            }
            xUnityTable Instance = (xUnityTable)Instantiate(Prefab, transform.position, transform.rotation);
            Instance.name = TableName;
            Instance.transform.parent = transform;
            // Registration by name, so reloading a table overwrites its earlier entry.
            Tables[TableName] = Instance;

            yield break;
        }
    }
}
