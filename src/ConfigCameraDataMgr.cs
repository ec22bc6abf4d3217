/*
 * Keeps camera configs in four static tables, split by the runtime type of each entry's config,
 * and finds a config by id across all of them. The first Get loads the camera bundle and registers
 * its data with ConfigManager. Init then runs on each row before Add files its config into the
 * table for its type. Add creates all four tables together, so once it has run, Load sees them as
 * present and will not read the bundle.
 */
using System.Collections.Generic;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;
using System.Xml.Serialization;

public class ConfigCameraDataMgr
{
    /// <summary>
    /// Tables keyed by configID; each holds only configs that passed the matching is check in Add.
    /// </summary>
    private static Dictionary<int, CameraController.RootConfig> _cameraRootConfigDict;
    private static Dictionary<int, CameraController.SecondRootConfig> _cameraSecRootConfigDict;
    private static Dictionary<int, CameraController.ThirdRootConfig> _cameraThdRootConfigDict;
    private static Dictionary<int, CameraController.StoryConfig> _cameraStoryRootConfigDict;

    public static void Add(ConfigCameraData data)
    {
        // All four tables are created together here, so after any call none of them is null. Get
        // and Load rely on that to decide whether loading has already happened.
        if (_cameraRootConfigDict == null)
        {
            _cameraRootConfigDict = new Dictionary<int, CameraController.RootConfig>();
        }
        if (_cameraSecRootConfigDict == null)
        {
            _cameraSecRootConfigDict = new Dictionary<int, CameraController.SecondRootConfig>();
        }
        if (_cameraThdRootConfigDict == null)
        {
            _cameraThdRootConfigDict = new Dictionary<int, CameraController.ThirdRootConfig>();
        }
        if (_cameraStoryRootConfigDict == null)
        {
            _cameraStoryRootConfigDict = new Dictionary<int, CameraController.StoryConfig>();
        }

        // The is checks run in this order and the first match decides the table. An entry whose
        // config matches none is logged as an error and dropped. A repeated configID replaces the
        // earlier entry in the same table.
        if (data.config is CameraController.RootConfig)
        {
            if (!_cameraRootConfigDict.ContainsKey(data.config.configID))
            {
                _cameraRootConfigDict.Add(data.config.configID, (CameraController.RootConfig)data.config);
            }
            else
            {
                _cameraRootConfigDict[data.config.configID] = (CameraController.RootConfig)data.config;
            }
        }
        else if (data.config is CameraController.SecondRootConfig)
        {
            if (!_cameraSecRootConfigDict.ContainsKey(data.config.configID))
            {
                _cameraSecRootConfigDict.Add(data.config.configID, (CameraController.SecondRootConfig)data.config);
            }
            else
            {
                _cameraSecRootConfigDict[data.config.configID] = (CameraController.SecondRootConfig)data.config;
            }
        }
        else if (data.config is CameraController.ThirdRootConfig)
        {
            if (!_cameraThdRootConfigDict.ContainsKey(data.config.configID))
            {
                _cameraThdRootConfigDict.Add(data.config.configID, (CameraController.ThirdRootConfig)data.config);
            }
            else
            {
                _cameraThdRootConfigDict[data.config.configID] = (CameraController.ThirdRootConfig)data.config;
            }
        }
        else if (data.config is CameraController.StoryConfig)
        {
            if (!_cameraStoryRootConfigDict.ContainsKey(data.config.configID))
            {
                _cameraStoryRootConfigDict.Add(data.config.configID, (CameraController.StoryConfig)data.config);
            }
            else
            {
                _cameraStoryRootConfigDict[data.config.configID] = (CameraController.StoryConfig)data.config;
            }
        }
        else
        {
            Debug.LogError("未知的cameraConfig类型!");
        }
    }

    /// <summary>
    /// Returns null both when no table has the id and when the config found is not a T, because of
    /// the as cast; for example, a StoryConfig id asked for as RootConfig gives null.
    /// </summary>
    public static T Get<T>(int id) where T : CameraController.Config
    {
        return Get(id) as T;
    }

    public static CameraController.Config Get(int id)
    {
        if (_cameraRootConfigDict == null || _cameraSecRootConfigDict == null || _cameraThdRootConfigDict == null || _cameraStoryRootConfigDict == null)
        {
            Load();
        }
        // Tables are searched in a fixed order: root, second, third, story. If id 5 sits in both
        // the root and story tables, the root config is returned.
        if (_cameraRootConfigDict != null && _cameraRootConfigDict.ContainsKey(id))
        {
            return _cameraRootConfigDict[id];
        }
        if (_cameraSecRootConfigDict != null && _cameraSecRootConfigDict.ContainsKey(id))
        {
            return _cameraSecRootConfigDict[id];
        }
        if (_cameraThdRootConfigDict != null && _cameraThdRootConfigDict.ContainsKey(id))
        {
            return _cameraThdRootConfigDict[id];
        }
        if (_cameraStoryRootConfigDict != null && _cameraStoryRootConfigDict.ContainsKey(id))
        {
            return _cameraStoryRootConfigDict[id];
        }

        // Null here means the id is in none of the four tables.
        return null;
    }

    /// <summary>
    /// Does nothing once the tables exist. If the bundle holds no configs, Load leaves the tables
    /// empty, so a later Get does not load the bundle again.
    /// </summary>
    public static void Load()
    {
        if (_cameraRootConfigDict == null || _cameraSecRootConfigDict == null || _cameraThdRootConfigDict == null || _cameraStoryRootConfigDict == null)
        {
            // Reads the bundle and registers its deserialized data with ConfigManager under the
            // asset's name. The bundle is then unloaded with false, which in Unity keeps already
            // loaded objects alive.
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigCameraData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            // Rows are read back by type through ConfigManager after registration, not taken from
            // cfgData directly.
            ConfigCameraData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigCameraData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    // Init runs on each row before Add reads its config and configID.
                    cfg.Init();
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("相机数据为null");
                _cameraRootConfigDict = new Dictionary<int, CameraController.RootConfig>();
                _cameraSecRootConfigDict = new Dictionary<int, CameraController.SecondRootConfig>();
                _cameraThdRootConfigDict = new Dictionary<int, CameraController.ThirdRootConfig>();
                _cameraStoryRootConfigDict = new Dictionary<int, CameraController.StoryConfig>();
            }
        }
    }
    
}
