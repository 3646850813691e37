using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mosframe.AssetBundle
{
    /// <summary>
    /// Hands out the game's assets by bundle name. Here every asset comes from Resources
    /// (assetLocation Resources): a bundle "pack/path/name" is looked up as the resource
    /// "path/name", then as the bare asset name. There is no manifest and nothing to download.
    /// </summary>
    public class xAssetBundleManager : xMonoBehaviour
    {
        public static class AssetLocation
        {
            public static readonly xAssetLocation InAssets = xAssetLocation.InAssets;
            public static readonly xAssetLocation Resources = xAssetLocation.Resources;
        }

        public static class eLocation
        {
            public static readonly xAssetLocation STREAMING_ASSETS = xAssetLocation.StreamingAssets;
            public static readonly xAssetLocation RESOURCES = xAssetLocation.Resources;
        }

        public static xAssetBundleManager I;
        public static bool IsInitialize;
        public static Dictionary<string, string> errors = new Dictionary<string, string>();

        public xAssetLocation assetLocation = xAssetLocation.Resources;
        public string ServerURL = string.Empty;
        AssetBundleManifest manifest;
        readonly Dictionary<string, xAssetBundleInfo> loaded = new Dictionary<string, xAssetBundleInfo>();

        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        /// <summary> Readies the manager; null as there is no manifest to load. </summary>
        public xBundleLoadManifestEnumerator Initialize()
        {
            // Callers get null rather than an enumerator, so they must not call MoveNext on the
            // result.
            IsInitialize = true;
            return null;
        }

        public static string[] AssetBundleNames()
        {
            // The manifest is only set by SetManifest. Until then this returns an empty array,
            // never null.
            return I != null && I.manifest != null ? I.manifest.GetAllAssetBundles() : new string[0];
        }

        public void SetManifest(AssetBundleManifest Manifest) { manifest = Manifest; IsInitialize = true; }
        public void SetAssetBundleServer(string URL) { ServerURL = URL ?? string.Empty; }
        public string GetAssetBundleURL(string AssetBundleName) { return ServerURL + AssetBundleName; }
        /// <summary>
        /// With no manifest this returns a default Hash128, not an error.
        /// </summary>
        public Hash128 GetAssetBundleHash(string AssetBundleName) { return manifest != null ? manifest.GetAssetBundleHash(AssetBundleName) : new Hash128(); }
        public bool IsCachedAssetBundle(string AssetBundleName, string Variant) { return true; }

        public string RemapVariantName(string AssetBundleName, string Variant)
        {
            // For example, ("hero", "hd") gives "hero.hd". A null or empty variant leaves the name
            // unchanged.
            return string.IsNullOrEmpty(Variant) ? AssetBundleName : AssetBundleName + "." + Variant;
        }

        public xAssetBundleInfo GetAssetBundle(string AssetBundleName, out string Error)
        {
            xAssetBundleInfo info;
            Error = null;
            if (loaded.TryGetValue(AssetBundleName, out info)) return info;
            // Error is the last load failure recorded for this name, or a generic message when
            // none was recorded.
            if (!errors.TryGetValue(AssetBundleName, out Error)) Error = "no asset bundle " + AssetBundleName;
            return null;
        }

        public void UnloadAssetBundle(string AssetBundleName, bool UnloadDependencies = true, bool UnloadAllLoadedObjects = false)
        {
            // Removing a name that is not held does nothing.
            loaded.Remove(AssetBundleName);
        }

        public IEnumerator UnloadAssetBundleDownload(string AssetBundleName, float Delay)
        {
            yield return new WaitForSeconds(Delay);
        }

        static UnityEngine.Object LoadResource(string AssetBundleName, string AssetName, Type Type)
        {
            if (Type == null) Type = typeof(UnityEngine.Object);
            UnityEngine.Object asset = null;
            if (!string.IsNullOrEmpty(AssetBundleName))
            {
                var path = AssetBundleName;
                // The extension is cut only when the last dot is after the last slash.
                // "pack/ui/icon.bundle" becomes "pack/ui/icon", while the dot in "pack.v2/icon" is
                // kept.
                int dot = path.LastIndexOf('.');
                if (dot > path.LastIndexOf('/')) path = path.Substring(0, dot);
                // The first path segment is dropped first: "pack/ui/icon" tries "ui/icon", then
                // "pack/ui/icon", then AssetName.
                int slash = path.IndexOf('/');
                if (slash >= 0) asset = Resources.Load(path.Substring(slash + 1), Type);
                if (asset == null) asset = Resources.Load(path, Type);
            }
            if (asset == null && !string.IsNullOrEmpty(AssetName)) asset = Resources.Load(AssetName, Type);
            return asset;
        }

        public xLoadObjectEnumerator LoadAssetAsync(string AssetBundleName, string Variant, string AssetName, Type Type)
        {
            var asset = LoadResource(AssetBundleName, AssetName, Type);
            // errors is static and a later successful load does not clear it. A null
            // AssetBundleName with nothing found throws here, because dictionary keys cannot be
            // null.
            if (asset == null) errors[AssetBundleName] = "not found: " + AssetBundleName + " / " + AssetName;
            // The asset is already loaded synchronously; the enumerator only hands it back.
            return new xResourceLoadEnumerator(asset);
        }

        public IEnumerator LoadAssetAsync(Type Type, string AssetBundleName, string Variant, string AssetName, Action<UnityEngine.Object> OnLoaded)
        {
            var asset = LoadResource(AssetBundleName, AssetName, Type);
            if (asset == null) errors[AssetBundleName] = "not found: " + AssetBundleName + " / " + AssetName;
            // OnLoaded receives null when nothing was found. It runs on the coroutine's first
            // MoveNext.
            if (OnLoaded != null) OnLoaded(asset);
            yield break;
        }
    }
}
