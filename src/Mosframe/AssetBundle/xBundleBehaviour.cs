/*
 * Loads assets from asset bundles through xAssetBundleManager and keeps a per-instance,
 * reference-counted cache of them, keyed by a lowercase bundle name. Start runs InitBundle, which
 * waits for the manager (and, outside InAssets mode, for its initialization and Unity's Caching).
 * It then loads every fixedAssets entry in list order and applies each entry that has a target.
 * The LoadBundle overloads either raise the count of a cached entry or request the asset and store
 * it through OnLoadBundle with a count of one. GetBundleAsset reads the cache and may convert the
 * stored object in place. UnloadBundle and OnDestroy give entries back to the manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SSL;

namespace Mosframe.AssetBundle
{
	#region xAssetBundleBehaviour
	public class xAssetBundleBehaviour : MonoBehaviour
	{
		/// <summary>
		/// One bundle asset to load during InitBundle; when target is set, the loaded asset is
		/// applied to it, and property names the texture slot used in the Texture case.
		/// </summary>
		[Serializable]
		public class AssetLoadInfo
		{
			public ePathT pathType;
			public string name;

			public GameObject target;
			public string component;
			public string property;
		}

		/// <summary>
		/// InitBundle loads these in list order; Awake appends two atlas entries after any entries
		/// already in the list.
		/// </summary>
		public List<AssetLoadInfo> fixedAssets = new List<AssetLoadInfo>();

		/// <summary>
		/// The cached object for one bundle key, plus how many loads currently hold it;
		/// GetBundleAsset may swap asset for a converted object.
		/// </summary>
		protected class AssetInfo
		{
			public UnityEngine.Object asset;
			public int refCount = 0;
		}

		protected bool isInitBundle = false;
		/// <summary>
		/// Static, so it is shared by every instance; it is read and written only when
		/// concurrentLoading is false, where it lets one LoadBundle run at a time.
		/// </summary>
		protected static bool IsBundleLoading = false;

        /// <summary>
        /// Keyed by GetAssetBundleName, so two names that map to the same bundle path share one
        /// entry and one count.
        /// </summary>
        protected Dictionary<string, AssetInfo> bundles = new Dictionary<string, AssetInfo>();

        // 저장되는 쓰레기 리스트.
        protected Dictionary<string, bool> bundleNames = new Dictionary<string, bool>();
		/// <summary>
		/// Only the first LoadBundle overload honours this flag; the overloads that take callbacks
		/// always load concurrently.
		/// </summary>
		protected bool concurrentLoading = true;
        #region Unity
        //---
        protected virtual void Awake()
		{
			// 전역으로 사용되는 Resouces/*pack은 로딩할 수 있도록 해 놓기.
			this.fixedAssets.Add(new AssetLoadInfo() { pathType = ePathT.Atlas, name = sslResourceManager.ATLAS_ICONS });
			// OnDestroy skips keys ending with these two names, so these global atlases stay
			// loaded after this component is destroyed.
			this.fixedAssets.Add(new AssetLoadInfo() { pathType = ePathT.Atlas, name = sslResourceManager.ATLAS_NUMBER  });
		}
		//---

		protected virtual IEnumerator Start()
		{
			// Start yields on InitBundle, so subclasses that yield on base.Start resume only after
			// the fixed assets are loaded and applied.
			yield return StartCoroutine(InitBundle());
		}
		//---
		#endregion

		protected IEnumerator InitBundle() {
			// isInitBundle is set only at the very end, so a second call made while the first is
			// still running is not stopped here.
			if (this.isInitBundle == true)
			{
				yield break;
			}

			// 준비 될 때까지 대기.
			while (xAssetBundleManager.I == null)
			{
				yield return null;
			}

			// In InAssets mode, loading starts as soon as the manager instance exists, without
			// waiting for its initialization or for the cache.
			if (xAssetBundleManager.I.assetLocation != xAssetBundleManager.AssetLocation.InAssets)
			{
				while (xAssetBundleManager.IsInitialize == false)
				{
					yield return null;
				}

				while (Caching.ready == false)
				{
					yield return null;
				}
			}

			// Load Fixed Bundles.
			foreach (AssetLoadInfo info in this.fixedAssets)
			{
				// Each load finishes before the next one starts, so every fixed asset is cached
				// before any target is touched below.
				yield return StartCoroutine(LoadBundle(info.pathType, info.name));
			}

			foreach (AssetLoadInfo info in this.fixedAssets)
			{
				if (info.target != null)
				{
					// The switch matches on the short type name; path types that map to any other
					// type are loaded but not applied.
					Type assetType = PathTypeToType(info.pathType);
					string typeName = assetType.Name;
					switch (typeName)
					{
						case "GameObject":
							{
								// Reparenting through transform.parent keeps the world transform,
								// which can change localScale, so the scale is saved first and
								// written back afterwards.
								GameObject inst = UnityEngine.Object.Instantiate<GameObject>(GetBundleAsset<GameObject>(info.pathType, info.name));
								Vector3 scale = inst.transform.localScale;
								inst.name = info.name;
								inst.transform.parent = info.target.transform;
								inst.transform.localScale = scale;
							}
							break;
						case "Texture":
							{
								// This edits the shared material, so every renderer that uses it
								// sees the new texture; nothing happens when there is no renderer
								// or material.
								Renderer targetRenderer = info.target.GetComponent<Renderer>();
								Material mtrl = targetRenderer != null ? targetRenderer.sharedMaterial : null;
								if (mtrl != null)
								{
									Texture tex = GetBundleAsset<Texture>(info.pathType, info.name);
									if (string.IsNullOrEmpty(info.property) == true)
									{
										mtrl.mainTexture = tex;
									}
									else
									{
										mtrl.SetTexture(info.property, tex);
									}
								}
							}
							break;
						case "Material":
							{
								Renderer renderer = info.target.GetComponent<Renderer>();
								// The Material request can build a new material from a texture
								// asset (see GetBundleAsset).
								renderer.sharedMaterial = GetBundleAsset<Material>(info.pathType, info.name);
							}
							break;
					}
				}
			}

			this.isInitBundle = true;
        }

		/// <summary>
		/// On a cache hit, only the count goes up. On a miss, the manager loads the asset with the
		/// downloader's variant, and the callback stores it with a count of one, so a miss does not
		/// add to the count here.
		/// </summary>
		protected IEnumerator LoadBundle (ePathT pathType, string assetName, bool isGame = true) {
            // 동시에 Loding
            if (this.concurrentLoading == false)
			{
				// Waits while any instance holds the shared flag; setting it right after the wait
				// is safe because coroutines all run on the main thread.
				while (IsBundleLoading == true)
				{
					yield return null;
				}

				IsBundleLoading = true;
			}
			string assetBundleName = GetAssetBundleName(pathType, assetName, isGame);

			// 스크립트로 Bundle아 Asset 관리
			AssetInfo info = null;
			this.bundles.TryGetValue(assetBundleName, out info);
			if (info == null)
			{
                string variant = xAssetBundleDownloader.I.variant;

                Type type = PathTypeToType(pathType);
				yield return StartCoroutine(xAssetBundleManager.I.LoadAssetAsync(type, assetBundleName, variant, assetName, (asset) => 
				{
					OnLoadBundle(assetBundleName, assetName, asset);
                }));
			}
			else
			{
                bundleNames[assetBundleName] = true;
				info.refCount++;
			}

			if (this.concurrentLoading == false)
			{
				IsBundleLoading = false;
			}
		}

		/// <summary>
		/// Same lookup as the first overload. finishAction runs after the new entry is stored on a
		/// miss, or at once on a hit.
		/// </summary>
		protected IEnumerator LoadBundle (ePathT pathType, string assetName, Action finishAction, bool isGame = true) {
			string assetBundleName = GetAssetBundleName(pathType, assetName, isGame);
			// 스크립트로 Bundle아 Asset 관리
			AssetInfo info = null;
			this.bundles.TryGetValue(assetBundleName, out info);
			if (info == null)
			{
                string variant = xAssetBundleDownloader.I.variant;
                
                Type type = PathTypeToType(pathType);
				yield return StartCoroutine(xAssetBundleManager.I.LoadAssetAsync(type, assetBundleName, variant, assetName, (asset) => 
				{
					OnLoadBundle(assetBundleName, assetName, asset, finishAction);
                }));
			}
			else
			{
                bundleNames[assetBundleName] = true;
				info.refCount++;

				if (finishAction != null)
					finishAction();
			}
		}

        /// <summary>
        /// Generic form that passes finishActionParam to finishAction once the asset is cached.
        /// </summary>
        protected IEnumerator LoadBundle<ParamType> (ePathT pathType, string assetName, Action<ParamType> finishAction, ParamType finishActionParam, bool isGame = true) {
			string assetBundleName = GetAssetBundleName(pathType, assetName, isGame);

			// 스크립트로 Bundle아 Asset 관리
			AssetInfo info = null;
			this.bundles.TryGetValue(assetBundleName, out info);
			if (info == null)
			{
                string variant = xAssetBundleDownloader.I.variant;

				Type type = PathTypeToType(pathType);
				yield return StartCoroutine(xAssetBundleManager.I.LoadAssetAsync(type, assetBundleName, variant, assetName, (asset) => 
				{
					this.OnLoadBundle(assetBundleName, assetName, asset, finishAction, finishActionParam);
                }));
			}
			else
			{
                bundleNames[assetBundleName] = true;
				info.refCount++;

				if (finishAction != null)
					finishAction(finishActionParam);
			}
		}

		void OnLoadBundle( string assetBundleName, string assetName, UnityEngine.Object asset, Action finishAction) {
			OnLoadBundle(assetBundleName, assetName, asset);

			if (finishAction != null)
			{
				finishAction();
			}
		}

		void OnLoadBundle<ParamType>( string assetBundleName, string assetName, UnityEngine.Object asset, Action<ParamType> finishAction, ParamType finishActionParam) {
			OnLoadBundle(assetBundleName, assetName, asset);
			
			if (finishAction != null)
			{
				finishAction(finishActionParam);
			}
		}

		/// <summary>
		/// Always creates a new entry with a count of one, replacing any entry under the same key.
		/// It also records the key so OnDestroy can release it.
		/// </summary>
		void OnLoadBundle( string assetBundleName, string assetName, UnityEngine.Object asset) {
			AssetInfo info = new AssetInfo();
			info.asset = asset;
			info.refCount = 1;
			
			this.bundles[assetBundleName] = info;
            bundleNames[assetBundleName] = true;
		}

		/// <summary>
		/// Returns null when the key is not cached or its asset is null. When the stored type
		/// differs from the request, a GameObject becomes its UIAtlas component and a Texture
		/// becomes a new Material. The result is written back into the cache, so later calls for
		/// any type see the converted object.
		/// </summary>
		public AssetType GetBundleAsset<AssetType>(ePathT pathType, string assetName, bool isGame = true) where AssetType : UnityEngine.Object {
			AssetInfo info = null;
			string assetBundleName = GetAssetBundleName(pathType, assetName, isGame);
			this.bundles.TryGetValue(assetBundleName, out info);
			if (info != null && info.asset != null) {
				Type srcType = info.asset.GetType();
				Type dstType = typeof(AssetType);
				if (srcType != dstType)
				{
					if (dstType == typeof(UIAtlas) && srcType == typeof(GameObject))
					{
						info.asset = (info.asset as GameObject).GetComponent<UIAtlas>();
					}
					else if (dstType == typeof(Material) && srcType.IsSubclassOf(typeof(Texture)))
					{
						string shaderName = string.Empty;
						Color color = Color.white;
						bool simpleShader = false;
						// The shader is chosen by path type first, then by name prefix, ignoring
						// case: for example "backGround_city" gets Custom/ShaderImageBlur, and a
						// name with no listed prefix gets Unlit/Transparent Colored.
						if (pathType == ePathT.Item)
						{
							shaderName = "Unlit/Transparent Colored";
						}
						else if (assetName.StartsWith("Normal_", StringComparison.OrdinalIgnoreCase) == true ||
							     assetName.StartsWith("BT_", StringComparison.OrdinalIgnoreCase) == true)
						{
							shaderName = "Unlit/Premultiplied Colored";
						}
						else if (assetName.StartsWith("BackGround_", StringComparison.OrdinalIgnoreCase) == true)
						{
							shaderName = "Custom/ShaderImageBlur";
						}
						else if (assetName.StartsWith("Ground_", StringComparison.OrdinalIgnoreCase) == true ||
						         assetName.StartsWith("Sky_", StringComparison.OrdinalIgnoreCase) == true)
						{
							shaderName = "Custom/MatineeNomal";
							simpleShader = true;
						}
						else if (assetName.StartsWith("Panorama_", StringComparison.OrdinalIgnoreCase) == true)
						{
							shaderName = "Custom/MatineeAlpha";
						}
						else 
						{
							shaderName = "Unlit/Transparent Colored";
						}

						Material mtrl = new Material(Shader.Find(shaderName));
						mtrl.mainTexture = info.asset as Texture;
						// Only the Ground_ and Sky_ shaders get an explicit white color.
						if (simpleShader == true)
						{
							mtrl.color = color;
						}

						info.asset = mtrl;
					}
				}
				return (info.asset as AssetType);
			}
			return null;
		}

		public static Type PathTypeToType (ePathT pathType)
		{
			return sslPath.GetType(pathType);
		}

		/// <summary>
		/// Builds "&lt;pack&gt;/&lt;bundle path&gt;" in lower case. The intro pack is used when
		/// isGame is false, and the name prefIntroConcept (ignoring case) always uses the intro
		/// pack.
		/// </summary>
		public static string GetAssetBundleName (ePathT pathType, string assetName, bool isGame = true) 
		{
			if (assetName.Equals("prefIntroConcept", StringComparison.OrdinalIgnoreCase))
				isGame = false;

			return string.Format("{0}/{1}", (isGame == true ? sslDLC.PACK_DLC_GAME : sslDLC.PACK_DLC_INTRO), sslProcess.I.path.GetBunPath(pathType, assetName)).ToLower();
		}

		/// <summary>
		/// Computes the key with isGame left at true, so intro-pack entries are found only for
		/// prefIntroConcept. Each call lowers the count by one; at zero the entry is dropped and
		/// the manager unloads the bundle.
		/// </summary>
		protected void UnloadBundle(ePathT pathType, string assetName, bool unloadDependencies = true, bool unloadAllLoadedObjects = false)
		{
			string assetBundleName = GetAssetBundleName(pathType, assetName);
			AssetInfo info = null;
			this.bundles.TryGetValue(assetBundleName, out info);
			if (info != null)
			{
				info.refCount -= 1;
				if (info.refCount == 0)
				{
					this.bundles.Remove(assetBundleName);
					xAssetBundleManager.I.UnloadAssetBundle(assetBundleName, unloadDependencies, unloadAllLoadedObjects);
				}
			}
		}

        protected virtual void OnDestroy() {
            // Every recorded key that is still cached is dropped and unloaded once, whatever its
            // count, except the two global atlases named in Awake.
            foreach (var key in bundleNames.Keys) {
                AssetInfo info = null;
                bundles.TryGetValue(key, out info);
                if (info != null) {
                    if (key.EndsWith(sslResourceManager.ATLAS_ICONS, StringComparison.OrdinalIgnoreCase) ||
                       key.EndsWith(sslResourceManager.ATLAS_NUMBER, StringComparison.OrdinalIgnoreCase))
                        continue;

                    info.refCount -= 1;
                    bundles.Remove(key);
                    xAssetBundleManager.I.UnloadAssetBundle(key, true, false);
                }
            }
        }
    }
    //----
    #endregion

    #region xTextureBundleBehaviour
    //----------------
    public class xTextureBundleBehaviour : xAssetBundleBehaviour
	{
        /// <summary>
        /// Adds nothing to the base startup; it only forwards to it.
        /// </summary>
        protected override IEnumerator Start() {
            yield return StartCoroutine(base.Start());
        }
    }
    //----------------
    #endregion

    #region xMaterialBundleBehaviour
    //-----------------
    public class xMaterialBundleBehaviour : xAssetBundleBehaviour
	{
		protected override IEnumerator Start()
		{
			yield return StartCoroutine(base.Start());
		}
	}
	//-----------------
	#endregion

	#region xObjectBundleBehaviour
	//------------------
	public class xObjectBundleBehaviour : xAssetBundleBehaviour
	{
		protected override IEnumerator Start()
		{
			yield return StartCoroutine(base.Start());
		}
	}
	//------------------
	#endregion
}
