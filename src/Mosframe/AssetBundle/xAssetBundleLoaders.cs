using System.Collections.Generic;
using Mosframe;
using System.Collections;
using System;
using UnityEngine;
namespace Mosframe.AssetBundle {
	public class xAssetBundleLoaders : xMonoBehaviour {
	    [Serializable]
		public class DownloadInfo {
		    public string assetName;
		    public SSL.ePathT pathType = SSL.ePathT.Object;
		    public GameObject target;
		    public string component;
		    public string property;
            [xConstStringEnumAttribute( typeof( xAssetBundleVariant ), false )]
            public string variant = string.Empty;
		}
		public List<DownloadInfo> list = new List<DownloadInfo>();

		/// <summary>
		/// Waits for the manager, and when content is not served from Resources also for its
		/// manifest and the cache. Only then does it attach a loader to each non-null target with
		/// that entry's asset, path type, target, component and property. Entries with no target are
		/// skipped.
		/// </summary>
		private IEnumerator Start() {

			while (xAssetBundleManager.I == null)
				yield return null;

			xAssetBundleManager.I.Initialize();

			if (xAssetBundleManager.I.assetLocation != xAssetLocation.Resources) {
				while (!xAssetBundleManager.IsInitialize)
					yield return null;

				while (!Caching.ready)
					yield return null;
			}

			foreach (var info in list) {
				if (info.target != null) {
					var loader = info.target.AddComponent<xAssetBundleBehaviour>();
					loader.fixedAssets = new List<xAssetBundleBehaviour.AssetLoadInfo> {
						new xAssetBundleBehaviour.AssetLoadInfo {
							name = info.assetName,
							pathType = info.pathType,
							target = info.target,
							component = info.component,
							property = info.property
						}
					};
				}
			}
		}
	}
}
