/*
 * Caches buff-table rows by id and loads them on first use: Get and Loop both call Load while the
 * dictionary is null. Load registers the deserialized bundle with the config manager and then
 * fills the dictionary through Add. Loop lets a caller scan every row and stop early.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class ConfigBuffDataMgr
{
    private static Dictionary<int, ConfigBuffData> _buffDataDict;

    public static void Add(ConfigBuffData data)
    {
        if (_buffDataDict == null)
        {
            _buffDataDict = new Dictionary<int, ConfigBuffData>();
        }

        // A later row with an id already seen replaces the earlier one.
        if (_buffDataDict.ContainsKey(data.id))
        {
            _buffDataDict[data.id] = data;
        }
        else
        {
            _buffDataDict.Add(data.id, data);
        }
    }

    public static ConfigBuffData Get(int id)
    {
        if (_buffDataDict == null)
        {
            Load();
        }

        if (_buffDataDict.ContainsKey(id))
        {
            return _buffDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Calls func on each row in dictionary order and stops at the first row for which it returns
    /// true. If func returns false for every row, all rows are visited; an empty table calls it
    /// zero times.
    /// </summary>
    public static void Loop(Predicate<ConfigBuffData> func)
    {
        if (_buffDataDict == null)
        {
            Load();
        }
        // Load always leaves a dictionary behind, even when empty, so this enumeration runs after
        // the null check.
        foreach(var kv in _buffDataDict)
        {
            if(func(kv.Value))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Same one-time load as the other tables; if no rows come back the dictionary is left empty,
    /// so the next call does not load again.
    /// </summary>
    public static void Load()
    {
        if (_buffDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigBuffData");
            ConfigAsset cAsset = bundle.mainAsset as ConfigAsset;
            ConfigData refData = cAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cAsset.name, refData);
            bundle.Unload(false);

            var list = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigBuffData>();
            if (list != null && list.Length > 0)
            {
                foreach (var config in list)
                {
                    Add(config);
                }
            }
            else
            {
                Logger.Debug("BUFF信息配置表获取为null。");
                _buffDataDict = new Dictionary<int, ConfigBuffData>();
            }
        }
    }
}
