/*
 * Holds special dungeon rows keyed by id, loaded from their bundle the first time Get or
 * GetSpecialDungeonTimeList finds the table missing. Load registers the bundle's data with
 * ConfigManager, then stores each row through Add. With no rows, Load installs an empty table so
 * the bundle is not read again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigDungeonSpecialDataMgr
{
    private static Dictionary<int, ConfigDungeonSpecialData> _dungeonSpecialDataDict;

    public static void Add(ConfigDungeonSpecialData data)
    {
        if (_dungeonSpecialDataDict == null)
        {
            _dungeonSpecialDataDict = new Dictionary<int, ConfigDungeonSpecialData>();
        }
        // A later row with the same id overwrites the earlier one, so the last row read wins.
        if (_dungeonSpecialDataDict.ContainsKey(data.id))
        {
            _dungeonSpecialDataDict[data.id] = data;
        }
        else
        {
            _dungeonSpecialDataDict.Add(data.id, data);
        }
    }

    public static ConfigDungeonSpecialData Get(int id)
    {
        if (_dungeonSpecialDataDict == null)
        {
            Load();
        }
        if (_dungeonSpecialDataDict.ContainsKey(id))
        {
            return _dungeonSpecialDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Copies every row into a new list, so callers can reorder or trim it without touching the
    /// table. The row objects themselves are still shared with the table.
    /// </summary>
    public static List<ConfigDungeonSpecialData> GetSpecialDungeonTimeList()
    {
        if (_dungeonSpecialDataDict == null)
            Load();
        List<ConfigDungeonSpecialData> retList = new List<ConfigDungeonSpecialData>();
        // If the bundle held no entries, the table is empty and this loop adds nothing.
        foreach(var item in _dungeonSpecialDataDict)
        {
            retList.Add(item.Value);
        }
        return retList;
    }

    public static void Load()
    {
        if (_dungeonSpecialDataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigDungeonSpecialData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigDungeonSpecialData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigDungeonSpecialData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("特殊关卡数据为null");
                _dungeonSpecialDataDict = new Dictionary<int, ConfigDungeonSpecialData>();
            }
        }
    }
}
