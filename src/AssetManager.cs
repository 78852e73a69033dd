/*
 * Loads sprites, prefabs, textures, audio clips and text, preferring a bundle file at
 * assetLocalPath + name + mAssetformat and falling back to Resources when that file is absent.
 * Most loaders follow the same path through the shared field mab: they take the bundle from
 * cacheDependencies if it is there, or load it from disk, pull the asset out, and then unload the
 * bundle with false unless it is a cached dependency. LoadGameObject first puts a prefab's
 * manifest dependencies into that cache, where they stay loaded until UnLoadAssetBundle releases
 * them all.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System;

public class AssetManager
{
    /// <summary>
    /// The single instance is created on the first Instance read and then reused.
    /// </summary>
    private static AssetManager instance = null;
    public static AssetManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AssetManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Holds the bundle touched by the most recent load and is shared by every loader, so each call
    /// overwrites it.
    /// </summary>
    AssetBundle mab;
    /// <summary>
    /// Keys are bundle file names including the extension, as the manifest reports them, for
    /// example "common.asset". Bundles stored here are kept loaded across calls.
    /// </summary>
    private Dictionary<string, AssetBundle> cacheDependencies = new Dictionary<string, AssetBundle>();
    void InitPath()
    {

    }
    public static void Test()
    {
        Debug.Log(AssetPath.assetCachePath);
    }
    /// <summary>
    /// 资源加载路径是暂时兼容本地和ab加载
    /// </summary>
    /// <param name="name"></param>
    /// <param name="localPath"></param>
    /// <returns></returns>
    public Sprite LoadSprite(string name, string localPath = "")
    {
        Sprite sp = null;
        // The bundle path is built from the asset name, so the bundle and the asset inside it must
        // share one name.
        if (File.Exists(AssetPath.assetLocalPath + name + AssetPath.mAssetformat))
        {
            mab = CheckCacheAsset(name);
            if (mab == null)
                mab = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + name + AssetPath.mAssetformat);
            sp = mab.LoadAsset<Sprite>(name);
        }
        else if (localPath != string.Empty)
        {
            sp = Resources.Load<Sprite>(localPath);
        }
        else
        {
            sp = Resources.Load<Sprite>(AssetPath.mTexturePath + name);
        }
        // A bundle cached as a dependency stays loaded for the prefabs that use it.
        if (mab!=null && !cacheDependencies.ContainsValue(mab))
        {
            // Unload(false) frees the bundle's file data but keeps the already loaded Sprite
            // usable.
            mab.Unload(false);
        }
        
        return sp;
    }

    public Sprite LoadMultiplySprite(string name, string localPath = "")
    {
        Sprite sp = null;
        // Cuts the name at its last underscore: "hero_3" gives the sheet name "hero", and the
        // sprite is then picked from that sheet by its full name. If the name has no '_',
        // LastIndexOf returns -1 and Remove throws.
        string firstname = name.Remove(name.LastIndexOf('_'), name.Length - name.LastIndexOf('_'));
        if (File.Exists(AssetPath.assetLocalPath + firstname + AssetPath.mAssetformat))
        {
            mab = CheckCacheAsset(firstname);
            if (mab == null)
                mab = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + firstname + AssetPath.mAssetformat);
            Sprite[] sps = mab.LoadAllAssets<Sprite>();
            // Find returns null when no sprite in the sheet has the requested name.
            sp = sps.ToList().Find((Sprite v1) => { return v1.name == name; });
        }
        else if (localPath != string.Empty)
        {
            Sprite[] sps = Resources.LoadAll<Sprite>(localPath);
            sp = sps.ToList().Find((Sprite v1) => { return v1.name == name; });
        }
        else
        {
            Sprite[] sps = Resources.LoadAll<Sprite>(AssetPath.mTexturePath + firstname);
            sp = sps.ToList().Find((Sprite v1) => { return v1.name == name; });
        }
        if (mab != null && !cacheDependencies.ContainsValue(mab))
        {
            mab.Unload(false);
        }
        
        return sp;
    }

    public GameObject LoadGameObject(string name, string localPath = "")
    {
        GameObject go = null;
        AssetBundle[] dependsAssetbundle = null;
        if (File.Exists(AssetPath.assetLocalPath + name + AssetPath.mAssetformat))
        {
            // Dependencies are loaded before the main bundle so the prefab's references to their
            // assets can resolve when LoadAsset runs.
            dependsAssetbundle = CheckDependencies(mab, name);
            // The cache is looked up with the lowercased name, while the file path keeps the
            // original case.
            mab = CheckCacheAsset(name.ToLower());
            if (mab == null)
                mab = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + name + AssetPath.mAssetformat);
          
            go = mab.LoadAsset<GameObject>(name);
        }
        else if (localPath != string.Empty)
        {
            go = Resources.Load<GameObject>(localPath);
        }
        else
        {
            go = Resources.Load<GameObject>(name);
        }
        if (mab!=null && !cacheDependencies.ContainsValue(mab))
        {
            mab.Unload(false);
        }
        if (dependsAssetbundle != null)
        {
            return go;
        }
        else
        {
            return go;
        }     
    }
    /// <summary>
    /// Always reads the bundle straight from disk. There is no file check, cache lookup or
    /// Resources fallback, and the bundle is unloaded as soon as the texture is taken.
    /// </summary>
    public Texture LoadTexture(string name, string localPath = "")
    {
        //这个是最基础的类型，可以自己加载
        mab = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + name + AssetPath.mAssetformat);
        Texture tx = mab.LoadAsset<Texture>(name);
        mab.Unload(false);
        return tx;
    }

    public AudioClip LoadAudioClip(string name, string localPath = "")
    {
        AudioClip audioC = null;
        if (File.Exists(AssetPath.assetLocalPath + name + AssetPath.mAssetformat))
        {
            mab = CheckCacheAsset(name);
            if (mab == null)
                mab = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + name + AssetPath.mAssetformat);
            audioC = mab.LoadAsset<AudioClip>(name);
        }
        else if (localPath != string.Empty)
        {
            audioC = Resources.Load<AudioClip>(localPath);
        }
        else
        {
            audioC = Resources.Load<AudioClip>(AssetPath.mAudioPath + name);
        }
        if (mab != null && !cacheDependencies.ContainsValue(mab))
        {
            mab.Unload(false);
        }
      
        return audioC;
    }

    /// <summary>
    /// Returns string.Empty when neither the bundle nor the Resources text asset is found.
    /// </summary>
    public string LoadText(string name)
    {
        TextAsset n = null;
        if (File.Exists(AssetPath.assetLocalPath + name + AssetPath.mAssetformat))
        {
            mab = CheckCacheAsset(name);
            if (mab == null)
                mab = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + name + AssetPath.mAssetformat);
            n = mab.LoadAsset<TextAsset>(name);
        }
        else
        {
            n = Resources.Load<TextAsset>(AssetPath.mTextPath + name);
        }
        if (mab!=null && !cacheDependencies.ContainsValue(mab))
        {
            mab.Unload(false);
        }
        return n == null ? string.Empty : n.text;
    }

    /// <summary>
    /// Builds the same key form as the manifest (name + extension) and returns null when the name
    /// is absent, which tells callers to load from disk.
    /// </summary>
    private AssetBundle CheckCacheAsset(string name)
    {
        AssetBundle ab = null;
        if (cacheDependencies.ContainsKey(name + AssetPath.mAssetformat))
        {
            ab = cacheDependencies[name + AssetPath.mAssetformat];
        }
        return ab;
    }
   
    /// <summary>
    /// Returns null when no manifest is available. Otherwise it loads and caches each dependency
    /// that is not yet cached; slots for dependencies that were already cached stay null in the
    /// returned array.
    /// </summary>
    private AssetBundle[] CheckDependencies(AssetBundle ab, string assetName)
    {
        if (AssetBundleManifest == null)
        {
            return null;
        }
        // Manifest names already include the extension, so no extension is added when loading
        // them.
        string[] names = AssetBundleManifest.GetAllDependencies(assetName + AssetPath.mAssetformat);
        AssetBundle[] dependsAssetbundle = new AssetBundle[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            if (!cacheDependencies.ContainsKey(names[i]))
            {
                dependsAssetbundle[i] = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + names[i]);
                cacheDependencies.Add(names[i], dependsAssetbundle[i]);
            }
        }
        return dependsAssetbundle;
    }

    private AssetBundleManifest assetBundleManifest;
    /// <summary>
    /// Loads the manifest once and keeps it. Its bundle is unloaded with false so the manifest
    /// object stays valid.
    /// </summary>
    private AssetBundleManifest AssetBundleManifest
    {
        get
        {
            if (assetBundleManifest == null)
            {
                AssetBundle ab = AssetBundle.LoadFromFile(AssetPath.assetLocalPath + "Android");
                assetBundleManifest = (AssetBundleManifest)ab.LoadAsset("AssetBundleManifest");
                ab.Unload(false);
            }
            return assetBundleManifest;
        }
    }

    private void UnLoadDependenciesAssetBundle(bool isTrue, AssetBundle[] dependsAssetbundle)
    {
        //依赖包的一个散入数据的问题还有卸载的问题
        //猜测当只是使用依赖包的东西的时候不允许散入数据，只有直接索要依赖包的东西的时候才maybe允许散入数据
        for (int i = 0; i < dependsAssetbundle.Length; i++)
        {
            dependsAssetbundle[i].Unload(false);
        }
    }

    /// <summary>
    /// Releases every cached dependency bundle and empties the cache, so later loads read them from
    /// disk again.
    /// </summary>
    public void UnLoadAssetBundle()
    {
        foreach (string name in cacheDependencies.Keys)
        {
            if (cacheDependencies[name] != null)
            {
                cacheDependencies[name].Unload(false);
            }
        }
        cacheDependencies.Clear();
    }
}
