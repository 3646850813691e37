/*
 * Loads one texture into Asset from URL, or from Repository joined to FilePath. Download uses WWW
 * when the address has a scheme and UseExternal is on, and Resources otherwise. Start runs
 * Download once when AutoLoad is set, and the started and loading flags drive IsLoading.
 */
using System.Collections;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// Loads one image: from URL, or from Repository + FilePath, through WWW. With AutoLoad it
    /// starts by itself; IsLoading stays true until Asset is set (null after a failure).
    /// </summary>
    public class xTextureLoader : xMonoBehaviour
    {
        public string Repository = string.Empty;
        public string FilePath = string.Empty;
        public string URL = string.Empty;
        public bool UseAssetBundle;
        public bool UseExternal = true;
        public bool UseFileCache;
        public bool AutoLoad = true;

        public Texture Asset;
        public string error;

        bool started;
        bool loading;

        /// <summary>
        /// True before an AutoLoad download has begun as well as during one, so a caller polling
        /// before Start already sees it as loading.
        /// </summary>
        public bool IsLoading { get { return loading || (AutoLoad && !started); } }

        void Start()
        {
            if (AutoLoad && !started) StartCoroutine(Download());
        }

        public string GetURL()
        {
            if (!string.IsNullOrEmpty(URL)) return URL;
            var repo = Repository ?? string.Empty;
            // Adds the slash only when missing: "a/b" or "a/b/" with "c.png" both give
            // "a/b/c.png".
            if (repo.Length > 0 && !repo.EndsWith("/")) repo += "/";
            return repo + (FilePath ?? string.Empty);
        }

        public IEnumerator Download()
        {
            started = true;
            loading = true;
            var url = GetURL();
            if (!UseExternal || url.IndexOf("://") < 0)
            {
                Asset = Resources.Load<Texture2D>(url);
                loading = false;
                yield break;
            }
            var www = new WWW(url);
            yield return www;
            error = www.error;
            if (string.IsNullOrEmpty(www.error)) Asset = www.texture;
            else Warning("image " + url + " : " + www.error);
            loading = false;
        }
    }
}
