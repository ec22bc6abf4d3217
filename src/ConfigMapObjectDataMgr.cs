/*
 * Holds map object rows keyed by id and selects them by group and scheme. Get, Loop and
 * GetMapObjectDataList load the map object bundle the first time the table is missing. Load runs
 * Init on each row before Add stores it, and a repeated id replaces the earlier row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//*****************************************************************************
// ConfigMapObjectDataMgr : 地图对像数据表管理器
//*****************************************************************************
public static class ConfigMapObjectDataMgr
{
    private static Dictionary<int, ConfigMapObjectData> _mapObjectDataDict;

    public static void Add(ConfigMapObjectData data)
    {
        if (_mapObjectDataDict == null)
        {
            _mapObjectDataDict = new Dictionary<int, ConfigMapObjectData>();
        }
        if (_mapObjectDataDict.ContainsKey(data.id))
        {
            _mapObjectDataDict[data.id] = data;
        }
        else
        {
            _mapObjectDataDict.Add(data.id, data);
        }
    }

    public static ConfigMapObjectData Get(int id)
    {
        if (_mapObjectDataDict == null)
        {
            Load();
        }
        if (_mapObjectDataDict.ContainsKey(id))
        {
            return _mapObjectDataDict[id];
        }
        return null;
    }


    /// <summary>
    /// Calls func on each row in enumeration order and stops right after the first call that
    /// returns true.
    /// </summary>
    public static void Loop(Predicate<ConfigMapObjectData> func)
    {
        if (_mapObjectDataDict == null)
        {
            Load();
        }

        foreach (var v in _mapObjectDataDict)
        {
            if (func.Invoke(v.Value))
            {
                break;
            }
        }
    }

    /// <summary>
    /// The callback always returns false, so Loop visits every row and collects those matching both
    /// group and scheme. For example, asking for group 2 with scheme 1 skips rows in group 2 with
    /// scheme 3. The result is a new list, empty if nothing matches.
    /// </summary>
    public static List<ConfigMapObjectData> GetMapObjectDataList(int group, int scheme)
    {
        List<ConfigMapObjectData> mapObjectDataList = new List<ConfigMapObjectData>();

        Loop(cmod =>
        {
            if (cmod.group == group && cmod.scheme == scheme)
            {
                mapObjectDataList.Add(cmod);
            }

            return false;
        });

        return mapObjectDataList;
    }

    public static void Load()
    {
        if (_mapObjectDataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigMapObjectData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigMapObjectData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigMapObjectData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    // Init runs on each row before it is stored.
                    cfg.Init();
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("地图对像列表数据为null。");
                _mapObjectDataDict = new Dictionary<int, ConfigMapObjectData>();
            }
        }
    }
}
