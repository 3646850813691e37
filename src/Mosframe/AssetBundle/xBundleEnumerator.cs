/*
 * Coroutine-style enumerators that poll xAssetBundleManager.I.GetAssetBundle until a bundle is
 * available or an error is reported. Each one then downloads, loads an asset, loads the manifest
 * or starts a scene load. Update does one polling step and returns true while more polling is
 * needed. MoveNext returns the opposite of IsDone, so a coroutine that yields one of these waits
 * until IsDone becomes true. Current is always null and Reset does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Mosframe.AssetBundle
{
	#region xLoadAsset
	//---------
	public abstract class xLoadAssetEnumerator : IEnumerator
	{
		public object Current
		{
			get { return null; }
		}

		/// <summary>
		/// Does not call Update; whatever drives the enumerator must call Update for IsDone to
		/// change.
		/// </summary>
		public bool MoveNext()
		{
			return !IsDone();
		}

		public void Reset()
		{
		}

		#region Method
		//---
		public abstract bool Update ();
		public abstract bool IsDone ();
		//---
		#endregion
	}

	//---------
	public abstract class xLoadObjectEnumerator : xLoadAssetEnumerator
	{
		public abstract T GetAsset<T>() where T : UnityEngine.Object;
		public abstract UnityEngine.Object GetAsset(Type type);
	}
	#endregion

	#region xDownload
	//---------
	public abstract class xDownloadEnumerator : xLoadAssetEnumerator
	{
	}

	public class xBundleDownloadEnumerator : xDownloadEnumerator
	{
		protected string assetBundleName = null;
		protected string error = null;

		protected bool complete = false;

		public xBundleDownloadEnumerator (string assetBundleName)
		{
			this.assetBundleName = assetBundleName;
		}

		/// <summary>
		/// Once the bundle is available, schedules UnloadAssetBundleDownload for this name with a
		/// 0.5f argument and marks the download complete. On an error it logs and completes,
		/// returning false.
		/// </summary>
		public override bool Update()
		{
			xAssetBundleInfo info = xAssetBundleManager.I.GetAssetBundle(this.assetBundleName, out this.error);
			if (info != null) {
				xAssetBundleManager.I.StartCoroutine(xAssetBundleManager.I.UnloadAssetBundleDownload(this.assetBundleName, 0.5f));

				this.complete = true;
			}

			if (this.error != null)
			{
				xDebug.LogError(this.error);
				this.complete = true;
				return false;
			}

			return !this.complete;
		}

		public override bool IsDone ()
		{
			return this.complete;
		}
	}
	#endregion

	#region xLoadAsset
	//---------
	public class xBundleLoadAssetEnumerator : xLoadObjectEnumerator
	{
		protected string assetBundleName = null;
		protected string assetName = null;
		protected Type type = null;
		protected string error = null;

		protected AssetBundleRequest request = null;
		protected UnityEngine.Object asset = null;
	
		protected bool isDone = false;

		public xBundleLoadAssetEnumerator (string assetBundleName, string assetName, Type type)
		{
			this.assetBundleName = assetBundleName;
			this.assetName = assetName;
			this.type = type;
			this.isDone = false;

			this.asset = null;
		}

		/// <summary>
		/// Uses an as-cast, so asking for a type the asset is not yields null.
		/// </summary>
		public override T GetAsset<T>() 
		{
			if (this.asset == null)
				return null;

			return this.asset as T;
		}

		/// <summary>
		/// The type argument is ignored; the stored asset is returned as loaded.
		/// </summary>
		public override UnityEngine.Object GetAsset (System.Type type)
		{
			if (this.asset == null)
				return null;

			return this.asset;
		}

		#region ICoroutine

		/// <summary>
		/// Loads the asset synchronously with LoadAsset once the bundle is available, and turns a
		/// null result into an error. Returns true only while the bundle is not yet available.
		/// </summary>
		public override bool Update ()
		{
			xAssetBundleInfo info = xAssetBundleManager.I.GetAssetBundle(this.assetBundleName, out this.error);
			if (info != null) {
				this.asset = info.assetBundle.LoadAsset (this.assetName, this.type);

				if (this.asset == null)
					this.error = "error : LoadAssetAsync(" + this.assetName + ", " + this.type + ")";

				this.isDone = true;
			}

			if (this.error != null)
			{
				xDebug.LogError(this.error);
				this.isDone = true;
				return false;
			}
			return (info == null); 
		}
		
		public override bool IsDone ()
		{
			return this.isDone;
		}
		//---
		#endregion
	}

	//---------
	public class xBundleLoadManifestEnumerator : xBundleLoadAssetEnumerator
	{
		public xBundleLoadManifestEnumerator (string bundleName, string assetName, Type type) : base (bundleName, assetName, type)
		{
		}

		/// <summary>
		/// On completion, hands the loaded asset to the manager as an AssetBundleManifest, which is
		/// null if it loaded as another type.
		/// </summary>
		public override bool Update()
		{
			base.Update ();

			if (this.isDone == true)
			{
				xAssetBundleManager.I.SetManifest(this.GetAsset<AssetBundleManifest>());
				return false;
			}
			else if (this.error != null)
			{
				return false;
			}
			return true;
		}
	}
	//---
	//-----
	#endregion

	#region xScene
	//---------
	public class xBundleLoadSceneEnumerator : xLoadAssetEnumerator
	{
		protected string assetBundleName = null;
		protected string sceneName = null;
		protected bool isAdditive = false;	// Default isAdditive : Level

		protected string error = null;

		protected AsyncOperation request = null;

		public xBundleLoadSceneEnumerator (string assetbundleName, string sceneName, bool isAdditive)
		{
			this.assetBundleName = assetbundleName;
			this.sceneName = sceneName;
			this.isAdditive = isAdditive;
		}

		#region IEnumerator
		/// <summary>
		/// Starts the scene load only once; after the request exists, each Update returns false.
		/// Scenes are loaded by name, Additive or Single as chosen in the constructor.
		/// </summary>
		public override bool Update()
		{
			if (this.request != null)
				return false;

			xAssetBundleInfo info = xAssetBundleManager.I.GetAssetBundle(this.assetBundleName, out this.error);
			if (info != null) {
				if (this.isAdditive)
				{
					this.request = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(this.sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
				}
				else
				{
					this.request = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(this.sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
				}

				return false;			
			}
			
			return true;
		}
		
		/// <summary>
		/// An error reported before any request logs on every IsDone call and ends the wait.
		/// Otherwise the wait lasts until the scene load reports isDone.
		/// </summary>
		public override bool IsDone()
		{
			if (this.request == null && this.error != null)
			{
				xDebug.LogError(this.error);

				return true;
			}

			if (this.request == null)
				return false;

			return this.request.isDone;
		}
		#endregion
	}
	//---
	//-----
	#endregion
}
