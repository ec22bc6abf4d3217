/*
 * Loads assets with Resources.Load through a lazily created singleton, building a lowercase,
 * forward-slash path from an optional folder and a name, and caching hits when caching is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesManagerTest {
    private Dictionary<string, Object> m_caches = new Dictionary<string, Object>();

    /// <summary>
    /// False by default; while it is off nothing is stored, though entries cached earlier are still
    /// returned.
    /// </summary>
    private bool m_cacheEnable;

    private TResourceType _loadType;

    private static ResourcesManagerTest _instance;

    //资源单例
    public static ResourcesManagerTest Instance {
        get {
            if (_instance == null) {
                _instance = new ResourcesManagerTest();
            }
            return _instance;

        }
    }

    public ResourcesManagerTest()
    {
        _loadType = TResourceType.WebObject;
    }
    public bool cacheEnable
    {
        get
        {
            return m_cacheEnable;
        }
       set
        {
            m_cacheEnable = value;
        }
    }

    public void Clear()
    {
        m_caches.Clear();
    }

    public object Load(string path, string resName)
    {
        return Load(path, _loadType, resName);
    }

    public object Load(string path,TResourceType resType,string resName)
    {
        
        string resPath = string.Empty;
        if (string.IsNullOrEmpty(path)) {
            // For example, path "Prefabs\Map" and resName "Town" give "prefabs/map/town".
            resPath = resName.Replace('\\', '/').ToLower();
        }
        else
        {
            resPath = path.Replace('\\', '/').ToLower()+"/"+ resName.Replace('\\', '/').ToLower();
        }
        Object res = null;
        if (m_caches.TryGetValue(resPath, out res))
        {
           return res;
        }
        res = Resources.Load(resPath);
        // A missing asset is logged and returns null without being cached.
        if (res == null)
        {
            Logger.Error("'{0}' cannot be found.", resPath);
            return null;
        }
        if (m_cacheEnable)
            m_caches.Add(resPath, res);
        return res;
    }
    
    #region
    /// <summary>
    /// Each helper returns null when the asset is missing or is not a GameObject.
    /// </summary>
    public GameObject LoadMap(string map)
    {
        return Load("Prefabs/Map", map) as GameObject;
    }

    public GameObject LoadItem(string model)
    {
        return Load("Prefabs/Item", model) as GameObject;
    }
    
    public GameObject LoadEffect(string effect)
    {
        return Load("Prefabs/Effects", effect) as GameObject;
    }
    #endregion




}
