/*
 * Loads the localized text table for the chosen language and exposes editor toggles and test flags
 * as public fields, which TableManager reads (CheckTables) to decide whether to validate tables.
 * In play mode Awake claims the shared instance and starts Init. Init waits for the local data and
 * HTTP connection singletons, applies any language saved on the device, then loads the table and
 * only afterwards sets IsReady. The table comes from an asset bundle through the download cache,
 * with a Resources fallback when no bundle or asset is obtained. ReLoadLanguage reruns the same
 * load after Language changes.
 */
using UnityEngine;
using System.Collections;
using Mosframe;
using Mosframe.AssetBundle;
using Table;

namespace Dorvaria.Japan
{
    [ExecuteInEditMode]
    public class ProjectManager : xUnityProjectManager
    {
        /// <summary>
        /// The first instance whose Awake runs in play mode claims this; later instances leave it
        /// unchanged.
        /// </summary>
        public static ProjectManager I = null;
        #region Private Fields

        #endregion

        #region Public Fields
        public xUnityTestBoolean CheckTables;
        public xUnityTestBoolean CancelCheckVersion;
        public xUnityTestBoolean UseTutorialSkip;

        public Def.LANGUAGE Language = Def.LANGUAGE.Japanese;

        public xUnityTestBoolean Test_Network;
        public xUnityTestBoolean Test_LoginReward;
        public xUnityTestBoolean Test_Achievement;
        public xUnityTestBoolean Test_Quest;
        public xUnityTestBoolean Test_CollectionCoin;
        public xUnityTestBoolean Test_SeasonLoading;
        public xUnityTestBoolean Test_iOS;
        public xUnityTestBoolean Test_EventTime;
        public xUnityTestBoolean Test_Android;
        public xUnityTestBoolean Test_WebGL;
        public xUnityTestBoolean Test_Outpost;
        public xUnityTestBoolean Test_RaidBattle;
        public int Test_RaidDamage = 10000000;
        public xUnityTestBoolean Test_Admin;
        public xXorString JoinAccountID = string.Empty;

        public int AppVer = 1;
        /// <summary>
        /// False from Awake until Init has finished its language load, whether or not a table was
        /// found; Update returns early while it is false.
        /// </summary>
        public bool IsReady;
        #endregion

        #region Accessors

        #endregion

        #region Unity Methods
        //---------------------------------------------------------------------
        // Startup
        //---------------------------------------------------------------------
        protected override void Awake()
        {
            // Returning here also means no singleton is claimed and no coroutine starts outside
            // play mode.
            if (!Application.isPlaying)
            {
                return; // 에디터에서 돌 경우 Awake가 호출되면 PointEffectRenderer에서 Find가 실패함
            }
            if (I == null) { I = this; }
            base.Awake();

            // Reset before Init starts, so readers see not-ready until the language load below
            // completes.
            IsReady = false;

            // Lookups go through Localization.Get, which reads whatever Localization.Load last
            // received in LoadLanguage.
            xLocalization.Localizer = Localization.Get;
            StartCoroutine(Init());
        }

        IEnumerator Init()
        {
            Log("ProjectManager.Init : Start");
            // Polls once per frame until both singletons exist, because the language check below
            // dereferences LocalDataManager.I; there is no timeout, so Init waits indefinitely if
            // either never appears.
            while (LocalDataManager.I == null) { yield return new WaitForEndOfFrame(); }
            while (UnityHttpConnection.I == null) { yield return new WaitForEndOfFrame(); }
            // A language saved on the device (the admin tool's choice) replaces the inspector's.
            if (LocalDataManager.I.GetLanguage() != Def.LANGUAGE.Unknown) { Language = LocalDataManager.I.GetLanguage(); }
            // Waiting on the coroutine is what delays IsReady until the table load has finished.
            yield return StartCoroutine(LoadLanguage());
            IsReady = true;
            Log("ProjectManager.Init : End");
        } // Init

        IEnumerator LoadLanguage()
        {
            // Only Korean and Taiwanese map elsewhere; every other value, including Japanese and
            // Unknown, keeps "japan".
            string TableName = "japan";

            switch (Language)
            {
                case Def.LANGUAGE.Korean: TableName = "korean"; break;
                case Def.LANGUAGE.Taiwanese: TableName = "taiwan"; break;
            } // switch

            Log("LoadLanguage > Language = " + Language);

            // Default folder, replaced by TableManager's TablePath when that manager already
            // exists.
            string TablePath = @"AssetsBundle/Game/Table/";
            if (TableManager.I != null)
            {
                TablePath = TableManager.I.TablePath;
            }

            TextAsset LanguageAsset = null;
            // PathName only feeds the log line; the bundle lookup builds its own name and the
            // fallback overwrites PathName.
            string PathName = xUnityTableManager.DataRootDir() + '/' + TablePath + TableName;
            Log("LoadLanguage > PathName = " + PathName);

#pragma warning disable 0618
            WWW www = null;

            // Any exception while resolving the bundle name, URL or hash is logged as a warning
            // and leaves www null, so the Resources fallback runs instead.
            try
            {
                string downloadName = xAssetBundleManager.I.RemapVariantName("game/table/" + TableName, xAssetBundleDownloader.I.variant);
                string url = xAssetBundleManager.I.GetAssetBundleURL(downloadName);
                Hash128 hash = xAssetBundleManager.I.GetAssetBundleHash(downloadName);
                // The cache is keyed by URL and hash: an unchanged hash reuses the cached copy, a
                // new hash downloads again.
                www = WWW.LoadFromCacheOrDownload(url, hash);
            }
            catch (System.Exception e)
            {
                Warning(e.Message);
            }
            if (www != null)
            {
                yield return www;
                AssetBundle Bundle = www.assetBundle;
                if (Bundle != null)
                {
                    LanguageAsset = (TextAsset)Bundle.LoadAsset(TableName, (typeof(TextAsset)));
                    // Unload(false) releases the bundle but keeps the TextAsset just loaded from
                    // it usable.
                    Bundle.Unload(false);
                }
                www.Dispose();
            }

            // Resolves를 사용하지 않을 경우 여기서 검사
            if (LanguageAsset == null)
            {
                // Fallback uses the bare table name, e.g. "korean" for Korean, as the Resources
                // path.
                PathName = TableName;
                Log("Resources.Load = " + PathName);
                LanguageAsset = Resources.Load<TextAsset>(PathName);
                if (LanguageAsset == null)
                {
                    Error("Resources.Load<TextAsset>('" + PathName + "') == null");
                }
            }
            if (LanguageAsset != null)
            {
                // When neither source yields an asset, nothing is loaded and the previously loaded
                // strings stay in place.
                Localization.Load(LanguageAsset);
            }
#pragma warning restore 0618
        }

        /// <summary>
        /// Runs the same load without touching IsReady, so callers should set Language first.
        /// </summary>
        public void ReLoadLanguage()
        {
            StartCoroutine(LoadLanguage());
        }

        //---------------------------------------------------------------------
        // Update
        //---------------------------------------------------------------------
        void Update()
        {
            if (!IsReady)
            {
                return;
            }
        } // Update
        #endregion

        #region Public Methods
        public static void Quit()
        {
            Application.Quit();
        } // Quit
        #endregion

        #region Private Methods, Callbacks, Utility Functions

        #endregion

        #region Event Handlers

        #endregion
    }
}
