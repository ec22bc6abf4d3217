using System;
using UnityEngine;

/// <summary>
/// 资源管理: loads the game's bundles by name from the asset root, through ResourceMgr. The
/// resource version starts as the one built into the app (the version of its data.zip) and becomes
/// the one of the downloaded resource config once InitResourceCfg has run.
/// </summary>
public class AssetMgr : Singleton<AssetMgr>
{
    const string ResourceCfgName = "WWWResourceCfg";

    public int ResourceVersion;

    public AssetMgr()
    {
        WWWResourceCfg cfg = Resources.Load(ResourceCfgName) as WWWResourceCfg;
        if (cfg != null)
            ResourceVersion = cfg.ResourceVersion;
    }

    public void InitResourceCfg()
    {
        AssetBundle bundle = LoadSingleBundle(ResourceCfgName);
        if (bundle == null)
            return;
        WWWResourceCfg cfg = bundle.mainAsset as WWWResourceCfg;
        if (cfg != null)
            ResourceVersion = cfg.ResourceVersion;
        bundle.Unload(false);
    }

    public AssetBundle LoadSingleBundle(string name, string folder = "")
    {
        string file = string.IsNullOrEmpty(folder) ? name : folder + "/" + name;
        AssetBundle bundle = Singleton<ResourceMgr>.Instance.LoadBundle(file + ResourceMgr.BundleExtension);
        if (bundle == null)
            Debug.LogError("Bundle not found: " + file);
        return bundle;
    }

    /// <summary>
    /// Hands the prefab of bundle name to onLoaded, at once; a missing bundle is logged and the
    /// callback is not run. Prefabs stay cached until Clear.
    /// </summary>
    void LoadPrefab(string name, Action<GameObject> onLoaded)
    {
        GameObject prefab = Singleton<ResourceMgr>.Instance.LoadUI(name);
        if (prefab == null)
        {
            Debug.LogError("Prefab not found: " + name);
            return;
        }
        if (onLoaded != null)
            onLoaded(prefab);
    }

    public void LoadUI(string name, Action<GameObject> onLoaded, bool cache = true)
    {
        LoadPrefab(name, onLoaded);
    }

    public void LoadCharacter(string name, Action<GameObject> onLoaded, bool cache = false)
    {
        LoadPrefab(name, onLoaded);
    }

    public void LoadEffect(string name, Action<GameObject> onLoaded, bool cache = false)
    {
        LoadPrefab(name, onLoaded);
    }

    public void LoadMap(string name, Action<GameObject> onLoaded, bool cache = false)
    {
        LoadPrefab(name, onLoaded);
    }

    public void LoadItem(string name, Action<GameObject> onLoaded, bool cache = false)
    {
        LoadPrefab(name, onLoaded);
    }

    public Texture LoadTexture(string name, bool cache)
    {
        return Singleton<ResourceMgr>.Instance.LoadTexture(name);
    }

    public AudioClip LoadSound(string name)
    {
        return Singleton<ResourceMgr>.Instance.LoadSoundClip(name);
    }

    public void Clear()
    {
        Singleton<ResourceMgr>.Instance.Clear();
    }

    public void ClearAll()
    {
        Singleton<ResourceMgr>.Instance.ClearAll();
    }
}
