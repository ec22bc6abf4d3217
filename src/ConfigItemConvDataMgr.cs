/*
 * Holds item conversion rows keyed by id, loaded from their bundle the first time Get finds the
 * table missing. Load registers the deserialized bundle with ConfigManager, unloads it and stores
 * each row through Add. Calling Add before the first Get creates the table, after which the bundle
 * is never read.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigItemConvDataMgr
{
    private static Dictionary<int, ConfigItemConvData> _itemConvDataDict;

    public static void Add(ConfigItemConvData data)
    {
        if (_itemConvDataDict == null)
        {
            _itemConvDataDict = new Dictionary<int, ConfigItemConvData>();
        }
        // A later row with the same id overwrites the earlier one, so the last row read wins.
        if (_itemConvDataDict.ContainsKey(data.id))
        {
            _itemConvDataDict[data.id] = data;
        }
        else
        {
            _itemConvDataDict.Add(data.id, data);
        }
    }

    public static ConfigItemConvData Get(int id)
    {
        if (_itemConvDataDict == null)
        {
            Load();
        }
        // If the bundle held no entries, Load leaves an empty table and this returns null.
        if (_itemConvDataDict.ContainsKey(id))
        {
            return _itemConvDataDict[id];
        }
        return null;
    }

    public static void Load()
    {
        if (_itemConvDataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigItemConvData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigItemConvData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigItemConvData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("物品转换表数据为null");
                _itemConvDataDict = new Dictionary<int, ConfigItemConvData>();
            }
        }
    }
}
