/*
 * Downloads every asset bundle not yet cached, plus two video files, and reports progress as
 * Process against totalCount on an optional Text and Slider. Start (when autoStart is set) or
 * RetryDownload runs Initialize, which waits for xAssetBundleManager and its manifest, filters
 * bundle names by variant, queues the uncached ones and sets totalCount. It then runs Download,
 * which starts up to bandwidth DoDownload workers that keep pulling from the shared queue, and a
 * coroutine that writes the video files under persistentDataPath. Failures add to failCount, and
 * reaching MAX_FAIL_COUNT empties the queue. LoadTexture and SetMaterial fetch a texture by URL
 * with up to three attempts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
namespace Mosframe.AssetBundle
{
    /// <summary>
    /// Awake stores each instance in the static I, so the last instance to wake is the one other
    /// code reaches.
    /// </summary>
    public class xAssetBundleDownloader : xMonoBehaviour
    {
        public class DownloadInfo
        {
            public string assetBundleName;
            public int failedCount;
        }

        /// <summary>
        /// A file fetched through the bundle URL and saved with an .mp4 extension; size is the
        /// exact byte length a saved copy must have to count as complete.
        /// </summary>
        public class StreamingAssetInfo:DownloadInfo
        {
            public int size;
        }
        /// <summary>
        /// This is the total of failures across all workers. Reaching it drops the queue.
        /// Initialize also forces failCount to this value when the manager does not initialize.
        /// </summary>
        const int MAX_FAIL_COUNT = 5;
        public static xAssetBundleDownloader I;
        /// <summary>
        /// The number of items this run must fetch: the queued bundles plus the streaming files
        /// whose saved copy is missing or has the wrong size.
        /// </summary>
        [xReadOnlyAttribute]public int totalCount;
        private int process;
        public UnityEngine.UI.Text processText;
        public UnityEngine.UI.Slider processBar;
        [xReadOnlyAttribute] public bool isInitialize = false;
        [xReadOnlyAttribute] public bool completed = false;
        [xReadOnlyAttribute] public int failCount = 0;
 
        [xConstStringEnumAttribute( typeof( xAssetBundleVariant ), false )]
        public string variant = string.Empty;
        public bool autoStart = true;
        /// <summary>
        /// This many DoDownload workers start at once. Each chains to the next queued item, so the
        /// value caps concurrent bundle downloads.
        /// </summary>
        public int bandwidth = 1;

        /// <summary>
        /// All workers share this queue. DoDownload dequeues from it, OnFailed re-enqueues into it,
        /// and Initialize replaces it on every run.
        /// </summary>
        private Queue<DownloadInfo> downloadQueue;
        private List<StreamingAssetInfo> streamingAssets = new List<StreamingAssetInfo>();

        public int Process
        {
            get
            {
                return this.process;
            }
            // Example: process 3 with totalCount 12 shows "3/12 25.00%" and sets the bar to 0.25;
            // a totalCount of 0 shows 100% and a full bar.
            set
            {
                this.process = value;
                if (this.processText != null)
                    this.processText.text = string.Format("{0}/{1} {2:n2}%", this.process, this.totalCount, (this.totalCount == 0 ? 100f : ((float)this.process * 100f / (float)this.totalCount)));
                if (this.processBar != null)
                {
                    this.processBar.value = this.totalCount == 0 ? 1 : ((float)this.process / (float)this.totalCount);
                }
            }
        }

        public bool IsFailed
        {
            // When completed is set, this reports no failure even if failCount has reached the
            // limit.
            get { return completed == false && failCount >= MAX_FAIL_COUNT; }
        }

        protected override void Awake()
        {
            I = this;
            base.Awake();
           
            isInitialize = false;
            completed = false;
            failCount = 0;
            // This list is rebuilt on every Awake, and these two entries are the only streaming
            // files the class fetches.
            streamingAssets = new List<StreamingAssetInfo>();
            streamingAssets.Add(new StreamingAssetInfo 
                { 
                    assetBundleName="game/streamingassets/movie_start.bytes",
                    failedCount=0,
                    size=14959281
                });
            streamingAssets.Add(new StreamingAssetInfo
            {
                assetBundleName = "game/streamingassets/movie_main.bytes",
                failedCount = 0,
                size = 26686900
            });
        }

        /// <summary>
        /// When autoStart is off, nothing starts until RetryDownload, or Initialize followed by
        /// Download, is called.
        /// </summary>
        private IEnumerator Start()
        {
            if (autoStart)
            {
                yield return StartCoroutine(OnRetryDownload());
            }
        }

        public IEnumerator Initialize()
        {
            using (new xStopWatch(1, xDebug.ThisMethodName(1), true, true))
            {
                completed = false;
                failCount = 0;

                // The loop waits one frame at a time for the manager singleton. The manager's
                // error list is then cleared before this attempt begins.
                while (xAssetBundleManager.I == null) { yield return null; }
                xAssetBundleManager.errors.Clear();

                downloadQueue = new Queue<DownloadInfo>();
                // When the asset location is Resources, the bundle scan is skipped and only
                // isInitialize is set.
                if (xAssetBundleManager.I.assetLocation != xAssetLocation.Resources)
                {
                    xBundleLoadManifestEnumerator request = xAssetBundleManager.I.Initialize();
                    // A null request means there is nothing to wait for; success is judged
                    // afterwards from IsInitialize.
                    if (request != null)
                        yield return StartCoroutine(request);

                    if (!xAssetBundleManager.IsInitialize)
                    {
                        // Setting failCount to the limit makes IsFailed true at once, and the
                        // early exit skips setting isInitialize.
                        failCount = MAX_FAIL_COUNT;
                        yield break;
                    }

                    while (!Caching.ready) { yield return null; }

                    string[] bundleNames = xAssetBundleManager.AssetBundleNames();

                    int count = 0;
                    foreach (string bundleName in bundleNames)
                    {
                        ++count;
                        // Yields one frame every 100 names so that a long manifest is spread over
                        // several frames.
                        if ((count % 100) == 0)
                            yield return null;

                        var assetBundleName = bundleName;
                        // Example: for "ui/hud.hd", where Assert accepts "hd", the bundle is
                        // skipped unless variant is "hd", and otherwise it is queued as "ui/hud".
                        // A suffix that Assert rejects is kept as part of the name.
                        string[] variants = bundleName.Split('.');
                        if (variants.Length > 1)
                        {
                            string v = variants[variants.Length - 1];
                            if (xAssetBundleVariant.Assert(v))
                            {
                                if (variant != v)
                                    continue;
                                assetBundleName = assetBundleName.Substring(0, assetBundleName.Length - v.Length - 1);
                            }
                        } 

                        // Bundles whose name contains this path segment are never queued.
                        if (assetBundleName.Contains( "/eroscene/" ) ) continue; 

                        if (!xAssetBundleManager.I.IsCachedAssetBundle(assetBundleName, variant))
                        {
                            downloadQueue.Enqueue(new DownloadInfo
                            {
                                assetBundleName = assetBundleName,
                                failedCount = 0
                            });
                        }
                    }
                    // Streaming files are counted here but not queued, because
                    // DownloadStreamingAssets fetches them. Example: 40 uncached bundles and one
                    // missing video give a totalCount of 41.
                    totalCount = downloadQueue.Count + GetDownloadStreamingAssetCount();
                    // Setting Process through the property resets progress and refreshes the text
                    // and the bar.
                    Process = 0;
                    Log(xUnityTag.FontColor("다운로드가 필요한 어셋번들수=" + totalCount, "#ffff00ff"));
                }

                isInitialize = true;
            }
        }

        public void Download()
        {
            // When there is nothing to fetch (for example totalCount 0 and Process 0), the run is
            // marked complete and no coroutine starts.
            if (totalCount == Process)
            {
                completed = true;
                return;
            }

            // Example: with bandwidth 1 and 40 queued bundles, one worker starts and chains
            // through the other 39 itself.
            int downloadCount = Mathf.Min(this.downloadQueue.Count, this.bandwidth);
            for (int index = 0; index < downloadCount; ++index)
            {
                StartCoroutine(DoDownload(index, this.downloadQueue.Dequeue()));
            }
            // The streaming coroutine starts whenever totalCount exceeds what is left in the
            // queue, and it waits on Process itself before it fetches anything.
            if (this.totalCount > this.downloadQueue.Count)
            {
                StartCoroutine(DownloadStreamingAssets(downloadCount));
            }
        }

        public void RetryDownload()
        {
            StartCoroutine(OnRetryDownload());
        }  

        /// <summary>
        /// Initialize must finish first, because Download reads the totalCount and the queue it
        /// builds.
        /// </summary>
        private IEnumerator OnRetryDownload()
        {
            yield return StartCoroutine(Initialize());
            if (isInitialize)
            {
                Download();
            }
        }

        /// <summary>
        /// Each failure counts toward the shared limit. At the limit the queue is emptied so
        /// workers stop chaining. Below it, the item goes back to the end of the queue unless it is
        /// already there.
        /// </summary>
        private void OnFailed(DownloadInfo downloadInfo)
        {
            ++failCount;

            if (failCount >= MAX_FAIL_COUNT)
            {
                downloadQueue.Clear();
            }
            else if (!downloadQueue.Contains(downloadInfo))
            {
                downloadQueue.Enqueue(downloadInfo);
            }
            
        }

        protected IEnumerator DoDownload( int index, DownloadInfo downloadInfo)
        {
            // The cache checks use the base name plus the variant, while the URL and the hash use
            // the remapped name.
            string downloadName = xAssetBundleManager.I.RemapVariantName( downloadInfo.assetBundleName, this.variant );
            string url = xAssetBundleManager.I.GetAssetBundleURL(downloadName);
            string error = null;

            // If the bundle was cached in the meantime, the download is skipped and error stays
            // null, so it still counts as progress.
            if (!xAssetBundleManager.I.IsCachedAssetBundle(downloadInfo.assetBundleName, this.variant))
            using (WWW www = WWW.LoadFromCacheOrDownload(url, xAssetBundleManager.I.GetAssetBundleHash(downloadName)))
            {
                yield return www;
                error = www.error;
            }

            // A failed bundle is counted through OnFailed after one second and requeued while under
            // the limit, and this worker moves on to the next queued item.
            if (error != null)
            {
                Warning(string.Format("www.error : ( {0} : {1} ) => {2}", url, downloadName, error));
                yield return new WaitForSeconds(1f);

                OnFailed(downloadInfo);
                if (downloadQueue.Count > 0)
                    StartCoroutine(DoDownload( index, this.downloadQueue.Dequeue()));
                yield break;
            }

            // A success advances the shared progress through the property, which updates the text
            // and the bar.
            ++this.Process;

            // The worker that finds the queue empty checks whether all work is done, streaming
            // files included.
            if (downloadQueue.Count > 0)
            {
                StartCoroutine(DoDownload( index, this.downloadQueue.Dequeue()));
            }
            else
            {
                if (this.Process == this.totalCount)
                {
                    completed = true;
                    this.Log("다운로드 완료");
                }
            }
        }

        private int GetDownloadStreamingAssetCount()
        {
            int count = 0;
            foreach (StreamingAssetInfo streamingAsset in streamingAssets)
            {
                if (IsDownloadStreamingAsset(streamingAsset))
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Reports true when the .mp4 copy is missing or its length differs from size, so a
        /// partially written file is fetched again.
        /// </summary>
        private bool IsDownloadStreamingAsset( StreamingAssetInfo streamingAsset )
        {
            // Example: game/streamingassets/movie_start.bytes maps to
            // persistentDataPath/AssetBundles/game/streamingassets/movie_start.mp4.
            string filePathName = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "AssetBundles", streamingAsset.assetBundleName.Replace(".bytes", ".mp4"));
            bool download = (!File.Exists(filePathName));
            if( download == false )
            {
                FileInfo fileInfo = new FileInfo(filePathName);
                download = ( fileInfo.Length != streamingAsset.size );
            }
            return download;
        }

        private IEnumerator DownloadStreamingAssets( int index)
        {
            // Polls every 0.1 s until Process is within the number of streaming entries of
            // totalCount. Example: with totalCount 42 and 2 entries, it waits until Process
            // reaches 40.
            while (Process < totalCount - streamingAssets.Count)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Files already complete on disk are skipped. Each remaining file is downloaded fully
            // into memory and then written.
            foreach (StreamingAssetInfo streamingAsset in streamingAssets)
            {
                if (IsDownloadStreamingAsset(streamingAsset))
                {
                    string url = xAssetBundleManager.I.GetAssetBundleURL(streamingAsset.assetBundleName);
                    using (var www = new WWW(url))
                    {
                        yield return www;
                        string error = www.error;
                        if (error != null)
                        {
                            Warning(string.Format("www.error : ( {0} : {1} ) => {2}", url, streamingAsset.assetBundleName, error));
                            yield return new WaitForSeconds(1f);
                            // After a one-second wait, a fresh coroutine rescans the list, and
                            // files already written pass the size check and are skipped.
                            StartCoroutine(DownloadStreamingAssets( index));
                            yield break;
                        }
                        byte[] bytes = www.bytes;
                        if (bytes == null)
                        {
                            Warning(string.Format("www.bytes == null ( {0} : {1} )", url, streamingAsset.assetBundleName));
                            yield return new WaitForSeconds(1f);
                            StartCoroutine(DownloadStreamingAssets( index));
                            yield break;
                        }
                        try
                        {
                            var outputName = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "AssetBundles", streamingAsset.assetBundleName.Replace(".bytes", ".mp4"));
                            string dirName = Path.GetDirectoryName(outputName);
                            if (!Directory.Exists(dirName))
                                Directory.CreateDirectory(dirName);
                            File.WriteAllBytes(outputName, bytes);
                            // Process advances only after the bytes are on disk.
                            ++Process;
                        }
                        catch (System.Exception e)
                        {
                            Warning(string.Format("file write ( {0} : {1} => {2} )", url, streamingAsset.assetBundleName, e.Message));
                            // A write error restarts the scan at once, without the one-second wait
                            // used after network errors.
                            StartCoroutine(DownloadStreamingAssets( index));
                            yield break;
                        }
                    }
                }
            }

            // Completion is checked here as well, since this coroutine may finish after the last
            // bundle worker.
            if ( Process == totalCount )
            {
                completed = true;
                Log("다운로드 완료");
            }
        }

        public IEnumerator SetMaterial(UnityEngine.Material material, string url, int version)
        {
            yield return StartCoroutine(LoadTexture(url, version, texture =>
            {
                // A destroyed material compares equal to null in Unity, so the texture is not
                // assigned to it.
                if (material != null)
                    material.mainTexture = texture;
            }));
        }

        public IEnumerator LoadTexture(string url, int version, System.Action<Texture2D> resultAction)
        {
            Log(xUnityTag.FontColor("LoadTexture" + new { url, version }, "#ffff00ff"));
            string errorMessage = string.Empty;
            // Allows up to three attempts. Only network errors wait a second and try again; a null
            // texture breaks out of the loop, and a success leaves through yield break.
            for (int index = 0; index < 3; ++index )
            {
                using (WWW www = new WWW(url))
                {
                    yield return www;
                    string error = www.error;
                    if (error != null)
                    {
                        errorMessage = error;
                        yield return new WaitForSeconds(1f);
                        continue;
                    }

                    var tex = www.texture;
                    if (tex == null)
                    { 
                        errorMessage = "www.texture=null";
                        break;
                    }
                    // On WebGL the texture from www is passed on as it is. On other platforms it
                    // is copied into a new texture in the format GetPlatformTextureFormat returns,
                    // and the original is destroyed.
                    if (Application.platform == RuntimePlatform.WebGLPlayer)
                    {
                        if (resultAction != null)
                            resultAction(tex);
                    }
                    else
                    {
                        var texture = new Texture2D(tex.width, tex.height, xTexture2D.GetPlatformTextureFormat(tex), false);
                        www.LoadImageIntoTexture(texture);
                        Object.Destroy(tex);
                        if (resultAction != null)
                            resultAction(texture);
                    }
                }
                yield break;
            }
            // Reached after three network errors or a null texture, and in that case resultAction
            // is never called.
            Error(xUnityTag.FontColor("LoadTexture" + new { url, version, errorMessage }, "#ff0000ff"));
        }
    }
}
