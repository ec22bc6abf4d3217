/*
 * Keeps camera states in a static table keyed by id, filled lazily: the first Get finds no table
 * and calls Load. Load reads the ConfigCameraState bundle, registers its sheet with ConfigManager
 * under the asset's name, unloads the bundle, then runs Init on each row and adds it. Once the
 * table exists, Load does nothing, so any Add made before the first Get keeps the bundle from
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigCameraStateMgr
{
    private static Dictionary<int, ConfigCameraState> _cameraStateDict;

    public static void Add(ConfigCameraState data)
    {
        if (_cameraStateDict == null)
        {
            _cameraStateDict = new Dictionary<int, ConfigCameraState>();
        }
        // A second state with an existing id replaces the first, so the last one added wins.
        if (!_cameraStateDict.ContainsKey(data.id))
        {
            _cameraStateDict.Add(data.id, data);
        }
        else
        {
            _cameraStateDict[data.id] = data;
        }
    }

    public static ConfigCameraState Get(int id)
    {
        if (_cameraStateDict == null)
        {
            Load();
        }
        if (_cameraStateDict != null && _cameraStateDict.ContainsKey(id))
        {
            return _cameraStateDict[id];
        }

        return null;
    }

    /// <summary>
    /// Scans every state for the first whose name matches; with duplicate names the result depends
    /// on dictionary order.
    /// </summary>
    public static ConfigCameraState Get(string name)
    {
        if (_cameraStateDict == null)
        {
            Load();
        }

        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        // If the bundle held no entries, Load leaves an empty table and this returns null.
        foreach (var v in _cameraStateDict.Values)
        {
            if (v.name == name)
            {
                return v;
            }
        }
        return null;
    }

    public static void Load()
    {
        if (_cameraStateDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigCameraState");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            // Unload(false) frees the bundle but leaves the loaded asset alive; its sheet has
            // already been read into cfgData.
            ab.Unload(false);
            ConfigCameraState[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigCameraState>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    cfg.Init();
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("相机操作数据为null");
                _cameraStateDict = new Dictionary<int, ConfigCameraState>();
            }
        }
    }
}
