/*
 * Caches Unity assets under reference counts in two tables. One holds assets loaded through
 * Resources, keyed by resolved resource path; the other is a static table of asset-bundle entries,
 * keyed by bundle path. Each GetRes call goes through LoadResource, which loads a path once and
 * raises a count; the Drop calls lower it and remove the entry at zero. Each GetBun call goes
 * through GetBundle, which raises an existing entry's refCount and may push a BundleStack record;
 * image getters also build one Material per entry and store it with the objects it owns.
 * DropBundle lowers the count and destroys those objects at zero, and DropStack replays pushed
 * records in reverse. LoadBundle and GetBundle only find and count entries already in dataBundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Mosframe;
using UnityEngine;

/// <summary>
/// Runs under the sslManager lifecycle: Init and Shutdown toggle isInitialize, while DataReady and
/// DataDrop toggle isInitializeData. StartCoroutine is called on this instance, so it must be an
/// active component for the coroutines to advance.
/// </summary>
public class sslResourceManager : sslManager
{
    /// <summary>
    /// One Resources asset together with the number of LoadResource calls that still hold it.
    /// </summary>
    public class ResUnit
    {
        /// <summary>
        /// Raised on every LoadResource hit and lowered by DropResource; the entry is removed once
        /// it reaches zero or below. Example: two GetResPrefabLayer calls for the same value and
        /// then one DropResPrefabLayer leave 1.
        /// </summary>
        public int count;
        /// <summary>
        /// Type the path was first loaded as. A later load of the same path with a different type
        /// does not share this entry; it is refused with null.
        /// </summary>
        public SSL.ePathT refType;
        /// <summary>
        /// May be null when Resources.Load found nothing. The entry is still stored and counted, so
        /// repeat requests return null from the cache without loading again.
        /// </summary>
        public UnityEngine.Object data;
    }

    /// <summary>
    /// Records one counted bundle acquisition, so DropStack can later call DropBundle with the same
    /// type and name.
    /// </summary>
    public class BundleStack
    {
        public SSL.ePathT resType; // enum type
        /// <summary>
        /// Together with resType, this rebuilds the dataBundle key through GetBunPath when the
        /// record is dropped.
        /// </summary>
        public string filename;
    }
    /// <summary>
    /// One entry of the static dataBundle table: a loaded bundle asset, its reference count, and
    /// any objects built from it.
    /// </summary>
    public class BundleUnit
    {
        /// <summary>
        /// Raised by LoadBundle and GetBundle and lowered by DropBundle. The entry and everything
        /// it owns are destroyed when it reaches exactly zero.
        /// </summary>
        public int refCount;
        public SSL.ePathT refType; // enum type
        /// <summary>
        /// The raw asset. Each GetBun method casts it to the type it expects.
        /// </summary>
        public UnityEngine.Object bundle;
        /// <summary>
        /// Material that the image getters build on the first request and return on later ones
        /// instead of building a new one. DropBundle walks bundleConvertSub only when this is set.
        /// </summary>
        public UnityEngine.Object bundleConvert;
        /// <summary>
        /// Objects owned by the entry, added texture first and then material. They are destroyed
        /// with DestroyImmediate when refCount reaches zero.
        /// </summary>
        public List<UnityEngine.Object> bundleConvertSub = new List<UnityEngine.Object>();
    }

    // Resource
    public Dictionary<string, ResUnit> dataResouce = new Dictionary<string, ResUnit>();
    private bool IsFirstLoadingResource = false;

    public static string ATLAS_ICONS = "Atlas_Icon";
    public static string ATLAS_NUMBER = "Atlas_Number";
    /// <summary>
    /// Name of the fallback that the bundle image getters load through GetResTex2D whenever a
    /// texture is 8 by 8 pixels.
    /// </summary>
    public static string REPLACE_IMAGE = "ReplaceImage";

    /// <summary>
    /// Prefixes joined to an enum value's name to form layout and dialog names, so a layout value
    /// named Shop becomes prefLayoutShop. The Res getter, Bun getter and Bun drop variants all
    /// build the name the same way, so their counts pair up on the same key.
    /// </summary>
    public const string RPATH_PrefabLayout = "prefLayout";
    public const string RPATH_PrefabDialog = "prefDialog";

    // Bundle
    public static Dictionary<string, BundleUnit> dataBundle = new Dictionary<string, BundleUnit>();

    #region [1] System
    /// <summary>
    /// Sets managerName and isInitialize, both inherited from sslManager. No assets are loaded
    /// here.
    /// </summary>
    public override void Init()
    {
        managerName = "Resource";

        isInitialize = true;
    }
    /// <summary>
    /// Clears only isInitialize. Cached assets in dataResouce and dataBundle are left as they are.
    /// </summary>
    public override void Shutdown()
    {
        isInitialize = false;
    }
    /// <summary>
    /// Forces a collection of generation 0 only, so objects already promoted to older generations
    /// are not reclaimed by this call.
    /// </summary>
    public void GCCollect()
    {
        System.GC.Collect(0, System.GCCollectionMode.Forced);
    }
    /// <summary>
    /// Starts Unity's unload of assets that nothing references. The returned AsyncOperation is
    /// discarded, so this call does not wait for the unload to finish.
    /// </summary>
    public void UnloadUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Unloads one asset loaded from Resources. A dataResouce entry that points to that asset is
    /// not removed by this call.
    /// </summary>
    public void UnloadAsset(UnityEngine.Object asset)
    {
        Resources.UnloadAsset(asset);
    }
    /// <summary>
    /// Runs InitLoadingResource and then InitLoadingBundle, awaiting each in turn, and only while
    /// isInitializeData is false. DataDrop clears the flag, so the next DataReady runs both again.
    /// </summary>
    public override IEnumerator DataReady()
    {
        if (!isInitializeData)
        {
            yield return StartCoroutine(InitLoadingResource());
            yield return StartCoroutine(InitLoadingBundle());

            isInitializeData = true;
        }
        yield return null;
    }
    /// <summary>
    /// Clears only the ready flag; resources and bundles already cached stay loaded.
    /// </summary>
    public override void DataDrop()
    {
        isInitializeData = false;
    }

    /// <summary>
    /// Sets IsFirstLoadingResource on its first run and then waits one frame; it loads no assets
    /// itself.
    /// </summary>
    public IEnumerator InitLoadingResource()
    {
        if (!IsFirstLoadingResource)
        {
            IsFirstLoadingResource = true;
        }

        yield return null;
    }
    /// <summary>
    /// Returns the cached asset for the path built from type and filename, calling Resources.Load
    /// only on the first request. Every call that returns through the cache or through a fresh load
    /// counts once, so each is matched by a DropResource with the same type and name.
    /// </summary>
    private UnityEngine.Object LoadResource(SSL.ePathT type, string filename)
    {
        // The key is the resolved path, so two filenames that resolve to the same path share one
        // entry and one count.
        string path = sslProcess.I.path.GetResPath(type, filename);

        if (dataResouce.ContainsKey(path))
        {
            // A path cached under a different type is refused. The count is left unchanged and
            // null is returned, so that call has nothing to drop.
            if (dataResouce[path].refType == type)
            {
                dataResouce[path].count++;
                // The weak reference is read at once, while dataResouce still holds the object, so
                // the caller gets that same object. The weak reference itself is not kept.
                WeakReference wr = new WeakReference(dataResouce[path].data);
                return wr.Target as UnityEngine.Object;
            }
            else
            {
                Debug.LogError(string.Format("id: {0} > T[{1}] != T[{2}]", path, type, dataResouce[path].refType));
                return null;
            }
        }

        // SSL.sslPath.GetType supplies the type that Resources.Load filters by, so an asset of
        // another type at this path loads as null.
        Type typeOf = SSL.sslPath.GetType(type);
        UnityEngine.Object data = Resources.Load(path, typeOf);

        // The entry is stored before the null check, with a count of 1. A failed load is therefore
        // remembered and logged only once, and later calls get null from the cache.
        dataResouce[path] = new ResUnit() { refType = type, data = data, count = 1 };

        if (data == null)
        {
            Debug.LogError(string.Format("--------------------------------------> Resource Loading Failed : Path {0} ", path));
        }

        WeakReference w = new WeakReference(data);
        return w.Target as UnityEngine.Object;
    }
    /// <summary>
    /// Lowers the count for the path and removes the entry once it reaches zero. The asset itself
    /// is not unloaded here; that is left to UnloadUnusedAssets or UnloadAsset. A name that is not
    /// cached is ignored.
    /// </summary>
    private void DropResource(SSL.ePathT type, string filename)
    {
        string path = sslProcess.I.path.GetResPath(type, filename);

        if (dataResouce.ContainsKey(path))
        {
            dataResouce[path].count--;
            if (dataResouce[path].count <= 0)
            {
                dataResouce.Remove(path);
            }
        }
    }

    /// <summary>
    /// Loads a Material from the Image path. An asset of another type yields null after the cast,
    /// yet the load has still counted. The other GetRes getters follow this pattern, each with its
    /// own path type and cast.
    /// </summary>
    public Material GetResImage(string imageName)
    {
        Material material = LoadResource(SSL.ePathT.Image, imageName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Same counted Material lookup under the Card path type.
    /// </summary>
    public Material GetResCard(string cardName)
    {
        Material material = LoadResource(SSL.ePathT.Card, cardName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Same counted Material lookup under the Item path type.
    /// </summary>
    public Material GetResItem(string itemName)
    {
        Material material = LoadResource(SSL.ePathT.Item, itemName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Loads the atlas GameObject and returns its UIAtlas component, which is null if the object
    /// has none; the count is raised either way.
    /// </summary>
    public UIAtlas GetResAtlas(string atlasName)
    {
        GameObject goAtlas = LoadResource(SSL.ePathT.Atlas, atlasName) as GameObject;
        if (goAtlas != null)
        {
            UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();

            return atlas;
        }

        return null;
    }
    /// <summary>
    /// Also supplies the REPLACE_IMAGE fallback for the bundle image getters, so each fallback
    /// raises the Tex2D count for that name in dataResouce.
    /// </summary>
    public Material GetResTex2D(string texName)
    {
        Material material = LoadResource(SSL.ePathT.Tex2D, texName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Counted Material lookup under the Tex2DMat path type.
    /// </summary>
    public Material GetResTex2DMat(string texName)
    {
        Material material = LoadResource(SSL.ePathT.Tex2DMat, texName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Counted Material lookup for background textures.
    /// </summary>
    public Material GetResTex2DBack(string backName)
    {
        Material material = LoadResource(SSL.ePathT.Tex2DBack, backName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Counted Material lookup under the Tex2DDungeon path type.
    /// </summary>
    public Material GetResTex2DDungeon(string dungeonName)
    {
        Material material = LoadResource(SSL.ePathT.Tex2DDungeon, dungeonName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Counted Material lookup under the Tex2DNpc path type.
    /// </summary>
    public Material GetResTex2DNpc(string backName)
    {
        Material material = LoadResource(SSL.ePathT.Tex2DNpc, backName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Counted Material lookup under the Tex2DWorld path type.
    /// </summary>
    public Material GetResTex2DWorld(string backName)
    {
        Material material = LoadResource(SSL.ePathT.Tex2DWorld, backName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Counted Material lookup under the Tex3D path type.
    /// </summary>
    public Material GetResTex3D(string texName)
    {
        Material material = LoadResource(SSL.ePathT.Tex3D, texName) as Material;
        if (material != null)
        {
            return material;
        }

        return null;
    }
    /// <summary>
    /// Returns the prefab asset itself, not an instance of it; instantiating it is left to the
    /// caller.
    /// </summary>
    public GameObject GetResPrefab(string prefName)
    {
        GameObject goPrefab = LoadResource(SSL.ePathT.Prefab, prefName) as GameObject;
        if (goPrefab != null)
        {
            return goPrefab;
        }

        return null;
    }
    /// <summary>
    /// Builds the name from RPATH_PrefabLayout and the enum value's name. DropResPrefabLayer builds
    /// the same name, so a get and a drop for the same value reach the same entry.
    /// </summary>
    public GameObject GetResPrefabLayer(SSL.eLayOutInst layout)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabLayout, layout.ToString());
        GameObject goPrefab = LoadResource(SSL.ePathT.Layout, keyPath) as GameObject;
        if (goPrefab != null)
        {
            return goPrefab;
        }

        return null;
    }
    /// <summary>
    /// Dialog counterpart of GetResPrefabLayer, using the RPATH_PrefabDialog prefix and the Dialog
    /// path type.
    /// </summary>
    public GameObject GetResPrefabDialog(SSL.eDialogInst dialog)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabDialog, dialog.ToString());
        GameObject goPrefab = LoadResource(SSL.ePathT.Dialog, keyPath) as GameObject;
        if (goPrefab != null)
        {
            return goPrefab;
        }

        return null;
    }
    /// <summary>
    /// Unlike the other getters, this one logs a message when the Control asset is missing or is
    /// not a GameObject.
    /// </summary>
    public GameObject GetResPrefabControl(string prefName)
    {
        GameObject goPrefab = LoadResource(SSL.ePathT.Control, prefName) as GameObject;
        if (goPrefab != null)
        {
            return goPrefab;
        }
        xDebug.Log(new object[]{"Bundle load failed !!>>>>>>>>>>>>>" });

        return null;
    }
    /// <summary>
    /// Counted Font lookup; an asset of another type comes back as null.
    /// </summary>
    public Font GetResFont(string fontName)
    {
        Font font = LoadResource(SSL.ePathT.Font, fontName) as Font;
        if (font != null)
        {
            return font;
        }

        return null;
    }
    /// <summary>
    /// Returns the effect prefab asset after a counted load.
    /// </summary>
    public GameObject GetResEffect(string effectName)
    {
        GameObject goPrefab = LoadResource(SSL.ePathT.Effect, effectName) as GameObject;
        if (goPrefab != null)
        {
            return goPrefab;
        }

        return null;
    }
    /// <summary>
    /// Returns the Matinee prefab asset after a counted load.
    /// </summary>
    public GameObject GetResMatinee(string matineeName)
    {
        GameObject goPrefab = LoadResource(SSL.ePathT.Matinee, matineeName) as GameObject;
        if (goPrefab != null)
        {
            return goPrefab;
        }

        return null;
    }
    /// <summary>
    /// Returns the Object prefab asset after a counted load.
    /// </summary>
    public GameObject GetResObject(string objectName)
    {
        GameObject object3D = LoadResource(SSL.ePathT.Object, objectName) as GameObject;
        if (object3D != null)
        {
            return object3D;
        }

        return null;
    }
    /// <summary>
    /// Counted AudioClip lookup; the sound getters below differ only in their path type.
    /// </summary>
    public AudioClip GetResSound(string soundName)
    {
        AudioClip sound = LoadResource(SSL.ePathT.Sound, soundName) as AudioClip;
        if (sound != null)
        {
            return sound;
        }

        return null;
    }
    /// <summary>
    /// AudioClip lookup under the SoundBG path type.
    /// </summary>
    public AudioClip GetResSoundBG(string soundName)
    {
        AudioClip sound = LoadResource(SSL.ePathT.SoundBG, soundName) as AudioClip;
        if (sound != null)
        {
            return sound;
        }

        return null;
    }
    /// <summary>
    /// AudioClip lookup under the SoundEffect path type.
    /// </summary>
    public AudioClip GetResSoundEffect(string soundName)
    {
        AudioClip sound = LoadResource(SSL.ePathT.SoundEffect, soundName) as AudioClip;
        if (sound != null)
        {
            return sound;
        }

        return null;
    }
    /// <summary>
    /// AudioClip lookup under the SoundVoice path type.
    /// </summary>
    public AudioClip GetResSoundVoice(string soundName)
    {
        AudioClip sound = LoadResource(SSL.ePathT.SoundVoice, soundName) as AudioClip;
        if (sound != null)
        {
            return sound;
        }

        return null;
    }
    /// <summary>
    /// Counted TextAsset lookup under the Table path type.
    /// </summary>
    public TextAsset GetResTable(string tableName)
    {
        TextAsset table = LoadResource(SSL.ePathT.Table, tableName) as TextAsset;
        if (table != null)
        {
            return table;
        }

        return null;
    }

    /// <summary>
    /// Lowers the count that GetResPrefabLayer raised for the same enum value.
    /// </summary>
    public void DropResPrefabLayer(SSL.eLayOutInst layout)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabLayout, layout.ToString());
        DropResource(SSL.ePathT.Layout, keyPath);
    }
    /// <summary>
    /// Lowers the count that GetResPrefabDialog raised for the same enum value.
    /// </summary>
    public void DropResPrefabDialog(SSL.eDialogInst dialog)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabDialog, dialog.ToString());
        DropResource(SSL.ePathT.Dialog, keyPath);
    }

    /// <summary>
    /// Checks whether the named atlas from Resources contains a sprite with the given name. Going
    /// through GetResAtlas raises the atlas entry's count on each call, and this method does not
    /// lower it.
    /// </summary>
    public bool ResHelperValidSpriteWithAtlas(string atlasName, string spriteName)
    {
        UIAtlas atlas = GetResAtlas(atlasName);
        if(atlas == null)
        {
            return false;
        }

        // The result is true only when GetSprite returns an entry for the name.
        UISpriteData partition = atlas.GetSprite(spriteName);

        if (partition != null)
            return true;
        else
            return false;
    }
    #endregion

    #region [2] Bundle
    /// <summary>
    /// Waits one frame and loads nothing; DataReady awaits it after InitLoadingResource.
    /// </summary>
    public IEnumerator InitLoadingBundle()
    {
        yield return null;
    }
    /// <summary>
    /// Destroys every entry's bundle asset with DestroyImmediate, allowing assets to be destroyed,
    /// and then empties the static table whatever the refCounts are. BundleStack records pushed
    /// earlier then name keys that DropBundle no longer finds, so dropping them does nothing.
    /// </summary>
    public void DropBundleData()
    {
        // The loop changes only the values, never the dictionary's keys, so nulling bundle while
        // iterating is allowed; Clear runs after the loop.
        foreach(var pair in dataBundle)
        {
            UnityEngine.GameObject.DestroyImmediate(pair.Value.bundle, true);
            pair.Value.bundle = null;
        }
        dataBundle.Clear();
    }
    /// <summary>
    /// Pops records last in, first out, so bundles are released in the reverse order of
    /// acquisition. Each record is one DropBundle call, so a name pushed twice is dropped twice.
    /// </summary>
    public void DropStack(Stack<BundleStack> stack)
    {
        while (stack.Count != 0)
        {
            BundleStack bundleStack = stack.Pop();
            DropBundle(bundleStack.resType, bundleStack.filename);
        }
        stack.Clear();
    }
    /// <summary>
    /// Waits for an existing dataBundle entry to receive its bundle, then counts one more reference
    /// to it. The key is the bundle path lower-cased. When no entry exists, nothing is created or
    /// counted and the coroutine just waits one frame.
    /// </summary>
    public static IEnumerator LoadBundle(SSL.ePathT type, string filename, bool isGame = true)
    {
        string keepPath = sslProcess.I.path.GetBunPath(type, filename).ToLower();

        bool bundleNullCheck = false;
        float bundleDelayTime = 0f;

        if (dataBundle.ContainsKey(keepPath))
        {
            // Polls while the bundle is still null. The first pass records the start time, and
            // WaitForSeconds(0.001f) resumes on a later frame, so each check costs at least one
            // frame.
            while (dataBundle[keepPath].bundle == null)
            {
                if (!bundleNullCheck)
                {
                    bundleDelayTime = Time.time;
                    bundleNullCheck = true;
                }
                // After more than 3 seconds of Time.time without a bundle, the entry is logged,
                // removed, and the coroutine ends without counting. Example: start at 10.0 and
                // still null at 13.1 gives 3.1 > 3. Time.time is scaled time, so with a time scale
                // of 0 this limit is never reached.
                if (Time.time - bundleDelayTime > 3)
                {
                    xDebug.LogError(new object[] { "dataBundle["+keepPath+"]=null" });
                    dataBundle.Remove(keepPath);
                    yield break;
                }

                yield return new WaitForSeconds(0.001f);
            }

            // Reached only once the bundle is non-null. This is the reference that a later
            // DropBundle or DropStack releases.
            dataBundle[keepPath].refCount++;
        }

        yield return null;
    }
    /// <summary>
    /// Looks the entry up under the bundle path as returned, without lower-casing, and raises
    /// refCount on every hit, even when the bundle is still null. Callers that return early after a
    /// hit keep that count. With no entry it returns null and changes nothing.
    /// </summary>
    private BundleUnit GetBundle(SSL.ePathT type, string filename)
    {
        string path = sslProcess.I.path.GetBunPath(type, filename);

        if (dataBundle.ContainsKey(path))
        {
            BundleUnit unit = dataBundle[path];
            unit.refCount++;
            return unit;
        }

        return null;
    }
    /// <summary>
    /// Lowers the entry's count; at exactly zero it destroys the converted objects, then the bundle
    /// asset, and removes the entry. Example: a LoadBundle and a GetBunImage give 2, one
    /// DropBunImage leaves 1, and a second destroys everything. A name with no entry is ignored.
    /// </summary>
    private void DropBundle( SSL.ePathT type, string filename )
    {
        string path = sslProcess.I.path.GetBunPath(type, filename);

        if (dataBundle.ContainsKey(path))
        {
            dataBundle[path].refCount--;
            if (dataBundle[path].refCount == 0)
            {
                // bundleConvertSub is walked only when a material was built, which is also when
                // the image getters filled the list.
                if (dataBundle[path].bundleConvert != null)
                {
                    for(int ii = 0; ii < dataBundle[path].bundleConvertSub.Count; ++ii)
                    {
                        UnityEngine.Object obj = dataBundle[path].bundleConvertSub[ii];
                        // Passing true lets DestroyImmediate destroy assets and not only scene
                        // objects, so any other holder of these objects is left with destroyed
                        // objects.
                        UnityEngine.Object.DestroyImmediate(obj, true);
                        obj = null;
                    }
                    dataBundle[path].bundleConvertSub.Clear();
                    dataBundle[path].bundleConvert = null;
                }
                UnityEngine.Object.DestroyImmediate(dataBundle[path].bundle, true);
                dataBundle[path].bundle = null;
                dataBundle.Remove(path);
            }
        }
    }

    /// <summary>
    /// Awaits LoadBundle, then pushes a record onto the stack and runs nextAction. The push happens
    /// whether or not LoadBundle found and counted an entry, so a later DropStack issues one drop
    /// for this call either way.
    /// </summary>
    public IEnumerator ILoadBundle(SSL.ePathT datatype, string dataname, Stack<BundleStack> stack = null, System.Action nextAction = null, bool isGame = true)
    {
        yield return StartCoroutine(LoadBundle(datatype, dataname, isGame));

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=datatype});
        }

        if (nextAction != null) { nextAction(); }

        yield return null;
    }
    /// <summary>
    /// Same sequence as ILoadBundle, but Param is handed to nextAction. The callback comes before
    /// the optional stack in the parameter list and may still be null.
    /// </summary>
    public IEnumerator ILoadBundleReturn<T>(SSL.ePathT datatype, string dataname, T Param, System.Action<T> nextAction, Stack<BundleStack> stack = null, bool isGame = true)
    {
        yield return StartCoroutine(LoadBundle(datatype, dataname, isGame));

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=datatype});
        }

        if (nextAction != null) { nextAction(Param); }

        yield return null;
    }

    /// <summary>
    /// Each DropBun method releases, through DropBundle, one reference taken by a GetBun call or a
    /// stacked load of the same type and name.
    /// </summary>
    public void DropBunImage(string dataname)
    {
        DropBundle(SSL.ePathT.Image, dataname);
    }
    public void DropBunCard(string dataname)
    {
        DropBundle(SSL.ePathT.Card, dataname);
    }
    public void DropBunItem(string dataname)
    {
        DropBundle(SSL.ePathT.Item, dataname);
    }
    public void DropBunAtlas(string dataname)
    {
        DropBundle(SSL.ePathT.Atlas, dataname);
    }
    public void DropBunTex2D(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2D, dataname);
    }
    public void DropBunTex2DMat(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2DMat, dataname);
    }
    public void DropBunTex2DBack(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2DBack, dataname);
    }
    public void DropBunTex2DDungeon(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2DDungeon, dataname);
    }
    public void DropBunTex2DNpc(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2DNpc, dataname);
    }
    public void DropBunTex2DWorld(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2DWorld, dataname);
    }
    public void DropBunTex2DBanner(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2DBanner, dataname);
    }
    public void DropBunTex2DTut(string dataname)
    {
        DropBundle(SSL.ePathT.Tex2DTut, dataname);
    }
    public void DropBunTex3D(string dataname)
    {
        DropBundle(SSL.ePathT.Tex3D, dataname);
    }
    public void DropBunPrefab(string dataname)
    {
        DropBundle(SSL.ePathT.Prefab, dataname);
    }
    /// <summary>
    /// Builds the same prefixed name as GetBunPrefabLayer, so this drop reaches the entry that call
    /// counted.
    /// </summary>
    public void DropBunPrefabLayer(SSL.eLayOutInst layout)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabLayout, layout.ToString());
        DropBundle(SSL.ePathT.Layout, keyPath);
    }
    /// <summary>
    /// Builds the same prefixed name as GetBunPrefabDialog, so this drop reaches the entry that
    /// call counted.
    /// </summary>
    public void DropBunPrefabDialog(SSL.eDialogInst dialog)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabDialog, dialog.ToString());
        DropBundle(SSL.ePathT.Dialog, keyPath);
    }
    public void DropBunPrefabControl(string dataname)
    {
        DropBundle(SSL.ePathT.Control, dataname);
    }
    public void DropBunFont(string dataname)
    {
        DropBundle(SSL.ePathT.Font, dataname);
    }
    public void DropBunEffect(string dataname)
    {
        DropBundle(SSL.ePathT.Effect, dataname);
    }
    public void DropBunMatinee(string dataname)
    {
        DropBundle(SSL.ePathT.Matinee, dataname);
    }
    public void DropBunObject(string dataname)
    {
        DropBundle(SSL.ePathT.Object, dataname);
    }
    public void DropBunSound(string dataname)
    {
        DropBundle(SSL.ePathT.Sound, dataname);
    }
    public void DropBunSoundBG(string dataname)
    {
        DropBundle(SSL.ePathT.SoundBG, dataname);
    }
    public void DropBunSoundEffect(string dataname)
    {
        DropBundle(SSL.ePathT.SoundEffect, dataname);
    }
    public void DropBunSoundVoice(string dataname)
    {
        DropBundle(SSL.ePathT.SoundVoice, dataname);
    }
    public void DropBunTable(string dataname)
    {
        DropBundle(SSL.ePathT.Table, dataname);
    }

    /// <summary>
    /// Streaming and StreamingText are separate path types and therefore separate keys, so drop
    /// with the type the get used.
    /// </summary>
    public void DropBunStreaming(string dataname)
    {
        DropBundle(SSL.ePathT.Streaming, dataname);
    }
    public void DropBunStreamingText(string dataname)
    {
        DropBundle(SSL.ePathT.StreamingText, dataname);
    }
    /// <summary>
    /// Releases references taken by GetBunCardPng; at zero this also destroys the material it
    /// built.
    /// </summary>
    public void DropBunCardPng(string dataname)
    {
        DropBundle(SSL.ePathT.CardPng, dataname);
    }

    /// <summary>
    /// Returns the bundle asset as a Material, unchanged. Every path after a GetBundle hit has
    /// already counted a reference, including the null returns, but only the success path pushes a
    /// record onto the stack.
    /// </summary>
    public Material GetBunImage(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Image, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Image Is not Exist! - " + dataname);
            return null;
        }

        Material material = unit.bundle as Material;
        if (material == null)
        {
            Debug.LogWarning ("Image Is not Material Type! - " + dataname);
            return null;
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Image});
        }

        // Read at once while dataBundle still holds the material, so this returns that same
        // object; the weak reference is not kept.
        WeakReference w = new WeakReference(material);
        return w.Target as Material;
    }
    /// <summary>
    /// Decodes an image stored as raw bytes in a TextAsset into a texture, wraps it in a Material,
    /// and builds this once per entry, reusing it on later calls.
    /// </summary>
    public Material GetBunCard(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Card, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("CardImage Is not Exist! - " + dataname);
            return null;
        }

        TextAsset textAsset = unit.bundle as TextAsset;
        if (textAsset == null)
        {
            Debug.LogWarning("CardImage Is not Binary Type! - " + dataname);
            return null;
        }

        if (unit.bundleConvert == null)
        {
            // The first matching substring picks the shader, so order matters: a name containing
            // both Thumbnail_ and Normal_ gets Transparent Colored. A name matching none leaves
            // the string empty, Shader.Find finds nothing, and the branch below returns null.
            string shader = string.Empty;
            if (dataname.Contains("Thumbnail_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("Normal_")) shader = "Unlit/Premultiplied Colored";
            else if (dataname.Contains("Encounter_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("Cut_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("BT_")) shader = "Unlit/Premultiplied Colored";
            else if (dataname.Contains("BC_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("Season_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("SR_")) shader = "Unlit/Transparent Colored";

            // The 1 by 1 size is only a placeholder, since LoadImage resizes the texture to the
            // decoded image. If decoding fails the block is skipped, bundleConvert stays null, and
            // null is returned after the push.
            Texture2D texture = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
            if (texture.LoadImage(textAsset.bytes))
            {
                Shader found = Shader.Find(shader);
                if (found == null)
                {
                    // When the shader is missing, the new texture is destroyed and DropBunCard
                    // gives back the reference GetBundle took, so this failure leaves the count as
                    // it was.
                    UnityEngine.Object.Destroy(texture);
                    DropBunCard(dataname);
                    Debug.LogWarning("Card Material - Create Failed!");
                    return null;
                }
                Material material = new Material(found);

                if (material != null)
                {
                    // An 8 by 8 decode is treated as a broken image. The reference is given back
                    // and REPLACE_IMAGE is loaded from Resources instead, counted in dataResouce
                    // rather than in dataBundle.
                    if (texture.width == 8 && texture.height == 8) // Broken Image
                    {
                        DropBunCard(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = texture;

                        // Storing texture and material in bundleConvertSub lets DropBundle destroy
                        // them together with the entry.
                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(texture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogWarning("Card Material - Create Failed!");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Card});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }

    /// <summary>
    /// Same one-time build as GetBunCard, except that the bundle is already a Texture2D and needs
    /// no decoding.
    /// </summary>
    public Material GetBunCardPng(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.CardPng, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("CardImage Is not Exist! - " + dataname);
            return null;
        }

        Texture2D tex2d = unit.bundle as Texture2D;

        if (tex2d == null)
        {
            Debug.LogWarning("CardImage Is not Texture2D Type! - " + dataname);
            return null;
        }

        if (unit.bundleConvert == null)
        {
            // Same prefix order as GetBunCard, but a name matching no prefix falls back to
            // Transparent Colored.
            string shader = string.Empty;
            if (dataname.Contains("Thumbnail_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("Normal_")) shader = "Unlit/Premultiplied Colored";
            else if (dataname.Contains("Encounter_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("Cut_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("BT_")) shader = "Unlit/Premultiplied Colored";
            else if (dataname.Contains("BC_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("Season_")) shader = "Unlit/Transparent Colored";
            else if (dataname.Contains("SR_")) shader = "Unlit/Transparent Colored";
            else shader = "Unlit/Transparent Colored";

            if (tex2d != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    // 8 by 8 textures take the REPLACE_IMAGE path, as in GetBunCard.
                    if (tex2d.width == 8 && tex2d.height == 8) // Broken Image
                    {
                        DropBunCardPng(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = tex2d;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(tex2d);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogWarning("Card Material - Create Failed!");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.CardPng});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }

    /// <summary>
    /// Wraps the bundle's Texture2D in a Transparent Colored material, built once per entry.
    /// </summary>
    public Material GetBunItem(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Item, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("ItemImage Is not Exist! - " + dataname);
            return null;
        }

        // A bundle that is not a Texture2D only triggers a warning: no material is built, and the
        // call still counts, pushes, and returns the current bundleConvert, which is null on a
        // first call.
        Texture2D itemTexture = unit.bundle as Texture2D;
        if (itemTexture == null)
        {
            Debug.LogWarning("ItemImage Is not Texture2D Type! - " + dataname);
        }

        if (unit.bundleConvert == null)
        {
            string shader = "Unlit/Transparent Colored";
            if (itemTexture != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    if (itemTexture.width == 8 && itemTexture.height == 8) // Broken Image
                    {
                        DropBunItem(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = itemTexture;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(itemTexture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogError("Item Material - Create Failed! ");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Item});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }

    /// <summary>
    /// Returns the UIAtlas component of the bundle's GameObject, or null if it has none.
    /// </summary>
    public UIAtlas GetBunAtlas(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Atlas, dataname);

        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Atlas Is not Exist! - " + dataname);
            return null;
        }

        GameObject goAtlas = unit.bundle as GameObject;
        if (goAtlas == null)
        {
            Debug.LogWarning("Atlas Is not GameObject Type! - " + dataname);
            return null;
        }

        // The push comes before the component lookup, so it is recorded even when the atlas
        // component is missing.
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Atlas});
        }

        if (unit != null)
        {
            UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();

            WeakReference w = new WeakReference(atlas);
            return w.Target as UIAtlas;
        }

        return null;
    }

    /// <summary>
    /// Like GetBunImage, returns the bundle as a Material directly, without conversion.
    /// </summary>
    public Material GetBunTex2D(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2D, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D Is not Exist! - " + dataname);
            return null;
        }

        Material material = unit.bundle as Material;
        if (material == null)
        {
            Debug.LogWarning("Tex2D Is not Material Type! - " + dataname);
            return null;
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2D});
        }

        WeakReference w = new WeakReference(material);
        return w.Target as Material;
    }
    /// <summary>
    /// Tex2DMat bundles hold ready-made Materials, returned as they are.
    /// </summary>
    public Material GetBunTex2DMat(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2DMat, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D Material Is not Exist! - " + dataname);
            return null;
        }

        Material material = unit.bundle as Material;
        if (material == null)
        {
            Debug.LogWarning("Tex2D Material Is not Material Type! - " + dataname);
            return null;
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2DMat});
        }

        WeakReference w = new WeakReference(material);
        return w.Target as Material;
    }
    /// <summary>
    /// Same one-time material build as GetBunItem, applied to background textures.
    /// </summary>
    public Material GetBunTex2DBack(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2DBack, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D Background Is not Exist! - " + dataname);
            return null;
        }

        Texture2D itemTexture = unit.bundle as Texture2D;
        if (itemTexture == null)
        {
            Debug.LogWarning("Tex2D Background Is not Texture2D Type! - " + dataname);
        }

        if (unit.bundleConvert == null)
        {
            string shader = "Unlit/Transparent Colored";
            if (itemTexture != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    if (itemTexture.width == 8 && itemTexture.height == 8) // Broken Image
                    {
                        DropBunTex2DBack(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = itemTexture;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(itemTexture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogError("Tex2D Background Material - Create Failed! ");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2DBack});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }
    /// <summary>
    /// Chooses shader and tint from the name, then builds the entry's single material as the other
    /// texture getters do.
    /// </summary>
    public Material GetBunTex2DDungeon(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2DDungeon, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D Dungeon Is not Exist! - " + dataname);
            return null;
        }

        Texture2D itemTexture = unit.bundle as Texture2D;
        if (itemTexture == null)
        {
            Debug.LogWarning("Tex2D Dungeon Is not Texture2D Type! - " + dataname);
        }

        if (unit.bundleConvert == null)
        {
            string shader = string.Empty;
            Color colorReplace = Color.white;
            bool replaceColor = false;

            // BackGround_ is tested before Ground_ because it contains it. Dungeon_BackGround_01
            // gets the blur shader, while Field_Ground_01 gets Diffuse tinted gray.
            if (dataname.Contains("BackGround_"))
            {
                shader = "Custom/ShaderImageBlur";
            }
            else if (dataname.Contains("Ground_"))
            {
                shader = "Diffuse";
                // The gray tint is written to material.color only when replaceColor is set; the
                // other names keep the shader's default color.
                colorReplace = Color.gray;
                replaceColor = true;
            }
            else if (dataname.Contains("Panorama_"))
            {
                shader = "Transparent/Diffuse";
                colorReplace = Color.gray;
                replaceColor = true;
            }
            else if (dataname.Contains("Sky_"))
            {
                shader = "Diffuse";
                colorReplace = Color.gray;
                replaceColor = true;
            }
            else if (dataname.Contains("Dungeon_"))
            {
                shader = "Unlit/Transparent Colored";
            }
            else
            {
                shader = "Unlit/Transparent Colored";
            }

            if (itemTexture != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    if (itemTexture.width == 8 && itemTexture.height == 8) // Broken Image
                    {
                        DropBunTex2DDungeon(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        if (replaceColor)
                        {
                            material.color = colorReplace;
                        }

                        material.mainTexture = itemTexture;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(itemTexture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogError("Tex2D Dungeon Material - Create Failed! ");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2DDungeon});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }
    /// <summary>
    /// Same one-time build as GetBunItem for NPC textures.
    /// </summary>
    public Material GetBunTex2DNpc(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2DNpc, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D Npc Is not Exist! - " + dataname);
            return null;
        }

        Texture2D itemTexture = unit.bundle as Texture2D;
        if (itemTexture == null)
        {
            Debug.LogWarning("Tex2D Npc Is not Texture2D Type! - " + dataname);
        }

        if (unit.bundleConvert == null)
        {
            string shader = "Unlit/Transparent Colored"; ;
            if (itemTexture != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    if (itemTexture.width == 8 && itemTexture.height == 8) // Broken Image
                    {
                        DropBunTex2DNpc(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = itemTexture;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(itemTexture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogError("Tex2D Npc Material - Create Failed! ");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2DNpc});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }
    /// <summary>
    /// Same one-time build as GetBunItem for world textures.
    /// </summary>
    public Material GetBunTex2DWorld(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2DWorld, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D World Is not Exist! - " + dataname);
            return null;
        }

        Texture2D texture = unit.bundle as Texture2D;
        if (texture == null)
        {
            Debug.LogWarning("Tex2D World Is not Texture Type! - " + dataname);
        }

        if (unit.bundleConvert == null)
        {
            string shader = "Unlit/Transparent Colored";
            if (texture != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    if (texture.width == 8 && texture.height == 8) // Broken Image
                    {
                        DropBunTex2DWorld(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = texture;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(texture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogError("Tex2D World Material - Create Failed! ");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2DWorld});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }
    /// <summary>
    /// Builds a Transparent Colored material once per entry for banner textures.
    /// </summary>
    public Material GetBunTex2DBanner(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2DBanner, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D Banner Is not Exist! - " + dataname);
            return null;
        }

        // Unlike the item, background, dungeon, NPC and world getters, a non-texture bundle
        // returns null here before any material is built. The count that GetBundle took remains.
        Texture2D texture = unit.bundle as Texture2D;
        if (texture == null)
        {
            Debug.LogWarning("Tex2D Banner Is not Texture Type! - " + dataname);
            return null;
        }

        if (unit.bundleConvert == null)
        {
            string shader = "Unlit/Transparent Colored";
            if (texture != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    if (texture.width == 8 && texture.height == 8) // Broken Image
                    {
                        DropBunTex2DBanner(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = texture;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(texture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogError("Tex2D Banner Material - Create Failed! ");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2DBanner});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }
    /// <summary>
    /// Same checks and build as GetBunTex2DBanner, for tutorial textures.
    /// </summary>
    public Material GetBunTex2DTut(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex2DTut, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex2D Tutorial Is not Exist! - " + dataname);
            return null;
        }

        Texture2D texture = unit.bundle as Texture2D;
        if (texture == null)
        {
            Debug.LogWarning("Tex2D Tutorial Is not Texture Type! - " + dataname);
            return null;
        }

        if (unit.bundleConvert == null)
        {
            string shader = "Unlit/Transparent Colored";
            if (texture != null)
            {
                Material material = new Material(Shader.Find(shader));

                if (material != null)
                {
                    if (texture.width == 8 && texture.height == 8) // Broken Image
                    {
                        DropBunTex2DTut(dataname);
                        return GetResTex2D(REPLACE_IMAGE);
                    }
                    else
                    {
                        material.mainTexture = texture;

                        unit.bundleConvert = material;
                        unit.bundleConvertSub.Add(texture);
                        unit.bundleConvertSub.Add(material);
                    }
                }
                else
                {
                    Debug.LogError("Tex2D Tutorial Material - Create Failed! ");
                    return null;
                }
            }
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex2DTut});
        }

        WeakReference w = new WeakReference(unit.bundleConvert);
        return w.Target as Material;
    }
    /// <summary>
    /// Returns the bundle cast to Material. A bundle of another type comes back as null but is
    /// still counted and pushed.
    /// </summary>
    public Material GetBunTex3D(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Tex3D, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Tex3D Is not Exist! - " + dataname);
            return null;
        }

        Material material = unit.bundle as Material;
        if (unit == null)
        {
            Debug.LogWarning("Tex3D Is not Exist! - " + dataname);
            return null;
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Tex3D});
        }

        WeakReference w = new WeakReference(material);
        return w.Target as Material;
    }
    /// <summary>
    /// Sets the prefab asset's tag to TagBundle and returns it. The tag is set on the asset itself,
    /// so instances made from it carry the tag.
    /// </summary>
    public GameObject GetBunPrefab(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Prefab, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Is not Exist! - " + dataname);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        // The bundle must be a GameObject here, because the cast result is used without a check.
        // TagBundle must also exist in the project's tag list, since Unity rejects undefined tags.
        goPrefab.tag = "TagBundle";

        if (unit == null)
        {
            Debug.LogWarning("Prefab Is not Exist! - " + dataname);
            return null;
        }

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Prefab});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }
    /// <summary>
    /// Looks the entry up under the same prefixed name that DropBunPrefabLayer uses, and pushes
    /// that name, so DropStack releases the same key.
    /// </summary>
    public GameObject GetBunPrefabLayer(SSL.eLayOutInst layout, Stack<BundleStack> stack = null)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabLayout, layout.ToString());
        BundleUnit unit = GetBundle(SSL.ePathT.Layout, keyPath);

        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Layout Is not Exist! - " + layout);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        goPrefab.tag = "TagBundle";

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=keyPath, resType=SSL.ePathT.Layout});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }
    /// <summary>
    /// Dialog counterpart of GetBunPrefabLayer, using the RPATH_PrefabDialog prefix for both the
    /// lookup and the pushed record.
    /// </summary>
    public GameObject GetBunPrefabDialog(SSL.eDialogInst dialog, Stack<BundleStack> stack = null)
    {
        string keyPath = string.Format("{0}{1}", RPATH_PrefabDialog, dialog.ToString());
        BundleUnit unit = GetBundle(SSL.ePathT.Dialog, keyPath);

        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Dialog Is not Exist! - " + dialog);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        goPrefab.tag = "TagBundle";

        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=keyPath, resType=SSL.ePathT.Dialog});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }
    /// <summary>
    /// Control prefabs are tagged and stacked the same way as other bundle prefabs.
    /// </summary>
    public GameObject GetBunPrefabControl(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Control, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Control Is not Exist! - " + dataname);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        goPrefab.tag = "TagBundle";
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Control});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }
    /// <summary>
    /// A bundle that is not a Font comes back as null after the cast, but is still counted and
    /// pushed.
    /// </summary>
    public Font GetBunFont(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Font, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Font Is not Exist! - " + dataname);
            return null;
        }

        Font font = unit.bundle as Font;
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Font});
        }

        WeakReference w = new WeakReference(font);
        return w.Target as Font;
    }
    /// <summary>
    /// Tags and returns the effect prefab asset, which must be a GameObject.
    /// </summary>
    public GameObject GetBunEffect(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Effect, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Effect Is not Exist! - " + dataname);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        goPrefab.tag = "TagBundle";
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Effect});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }
    /// <summary>
    /// Tags and returns the Matinee prefab asset, which must be a GameObject.
    /// </summary>
    public GameObject GetBunMatinee(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Matinee, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Matinee Is not Exist! - " + dataname);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        goPrefab.tag = "TagBundle";
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Matinee});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }
    /// <summary>
    /// Tags and returns the Object prefab asset, which must be a GameObject.
    /// </summary>
    public GameObject GetBunObject(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Object, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Prefab Object Is not Exist! - " + dataname);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        goPrefab.tag = "TagBundle";
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Object});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }
    /// <summary>
    /// The AudioClip getters cast without a type check, so a wrong type returns null while the
    /// count and the push remain.
    /// </summary>
    public AudioClip GetBunSound(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Sound, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("AudioClip Is not Exist! - " + dataname);
            return null;
        }

        AudioClip sound = unit.bundle as AudioClip;
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Sound});
        }

        WeakReference w = new WeakReference(sound);
        return w.Target as AudioClip;
    }
    /// <summary>
    /// AudioClip lookup under the SoundBG path type.
    /// </summary>
    public AudioClip GetBunSoundBG(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.SoundBG, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("AudioClip BG Is not Exist! - " + dataname);
            return null;
        }

        AudioClip sound = unit.bundle as AudioClip;
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.SoundBG});
        }

        WeakReference w = new WeakReference(sound);
        return w.Target as AudioClip;
    }
    /// <summary>
    /// AudioClip lookup under the SoundEffect path type.
    /// </summary>
    public AudioClip GetBunSoundEffect(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.SoundEffect, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("AudioClip Effect Is not Exist! - " + dataname);
            return null;
        }

        AudioClip sound = unit.bundle as AudioClip;
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.SoundEffect});
        }

        WeakReference w = new WeakReference(sound);
        return w.Target as AudioClip;
    }
    /// <summary>
    /// AudioClip lookup under the SoundVoice path type.
    /// </summary>
    public AudioClip GetBunSoundVoice(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.SoundVoice, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("AudioClip Voice Is not Exist! - " + dataname);
            return null;
        }

        AudioClip sound = unit.bundle as AudioClip;
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.SoundVoice});
        }

        WeakReference w = new WeakReference(sound);
        return w.Target as AudioClip;
    }
    /// <summary>
    /// Returns the table TextAsset; a bundle of another type comes back as null, still counted and
    /// pushed.
    /// </summary>
    public TextAsset GetBunTable(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Table, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Table Is not Exist! - " + dataname);
            return null;
        }

        TextAsset table = unit.bundle as TextAsset;
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Table});
        }

        WeakReference w = new WeakReference(table);
        return w.Target as TextAsset;
    }

    /// <summary>
    /// Streaming bundles are handled as prefabs: tagged TagBundle, so the bundle must be a
    /// GameObject.
    /// </summary>
    public GameObject GetBunStreaming(string dataname, Stack<BundleStack> stack = null)
    {
        BundleUnit unit = GetBundle(SSL.ePathT.Streaming, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Streaming Is not Exist! - " + dataname);
            return null;
        }

        GameObject goPrefab = unit.bundle as GameObject;
        goPrefab.tag = "TagBundle";
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.Streaming});
        }

        WeakReference w = new WeakReference(goPrefab);
        return w.Target as GameObject;
    }

    /// <summary>
    /// Returns the StreamingText entry's asset cast to TextAsset, with no type check.
    /// </summary>
    public TextAsset GetBunStreamingText(string dataname, Stack<BundleStack> stack = null)
    {
        // The lookup uses the StreamingText path, as the stack and DropBunStreamingText do, so
        // DropStack releases the key this call counted.
        BundleUnit unit = GetBundle(SSL.ePathT.StreamingText, dataname);
        if (unit == null || unit.bundle == null)
        {
            Debug.LogWarning("Streaming Is not Exist! - " + dataname);
            return null;
        }

        TextAsset txt = unit.bundle as TextAsset;
        if (stack != null)
        {
            stack.Push(new BundleStack() { filename=dataname, resType=SSL.ePathT.StreamingText});
        }

        WeakReference w = new WeakReference(txt);
        return w.Target as TextAsset;
    }

    /// <summary>
    /// Gets the atlas through GetBundleAsset rather than GetBunAtlas, and pushes nothing onto a
    /// stack.
    /// </summary>
    public bool BunHelperValidSpriteWithAtlas(string atlasName, string spriteName)
    {
        UIAtlas atlas = this.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, atlasName, true);
        if (atlas == null)
        {
            return false;
        }

        // The result is true only when an atlas came back and GetSprite returns an entry for the
        // name.
        UISpriteData partition = atlas.GetSprite(spriteName);

        if (partition != null)
            return true;
        else
            return false;
    }
    #endregion
}
