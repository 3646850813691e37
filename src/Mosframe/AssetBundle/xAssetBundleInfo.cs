/*
 * Pairs a loaded AssetBundle with a reference count that starts at 1 when it is wrapped.
 */
using Mosframe;
using UnityEngine;
namespace Mosframe.AssetBundle {
	public class xAssetBundleInfo{
		public UnityEngine.AssetBundle assetBundle;
		public int refCount;
		
		public xAssetBundleInfo(UnityEngine.AssetBundle assetBundle){
			this.assetBundle = assetBundle;
			this.refCount = 1;
		}
	}
}
