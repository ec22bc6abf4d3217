/*
 * Holds dungeon rows keyed by id and answers lookups by id, by category_id and by type. The
 * dungeon bundle is loaded the first time any of these finds the table missing. Load runs Init on
 * each row before Add files it, and a repeated id replaces the earlier row. Both list queries scan
 * the whole table and return a new list, which is empty when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigDungeonDataMgr
{
    private static Dictionary<int, ConfigDungeonData> _dungeonDataDict;

    public static void Add(ConfigDungeonData data)
    {
        if (_dungeonDataDict == null)
        {
            _dungeonDataDict = new Dictionary<int, ConfigDungeonData>();
        }
        // The last row read with a given id wins.
        if (_dungeonDataDict.ContainsKey(data.id))
        {
            _dungeonDataDict[data.id] = data;
        }
        else
        {
            _dungeonDataDict.Add(data.id, data);
        }
    }

    public static ConfigDungeonData Get(int id)
    {
        if (_dungeonDataDict == null)
        {
            Load();
        }
        // If the bundle held no entries, Load leaves an empty table and this returns null.
        if (_dungeonDataDict.ContainsKey(id))
        {
            return _dungeonDataDict[id];
        }
        return null;
    }
    /// <summary>
    /// Collects rows whose category_id equals BlockID, in the table's enumeration order, with no
    /// sorting.
    /// </summary>
    public static List<ConfigDungeonData> GetLevelListByBlockID(int BlockID)
    {
        if (_dungeonDataDict == null)
        {
            Load();
        }
        List<ConfigDungeonData> RetList = new List<ConfigDungeonData>();
        foreach (var item in _dungeonDataDict) 
        {
            if (item.Value.category_id==BlockID)
            {
                RetList.Add(item.Value);
            }
        }
        return RetList;
    }

    /// <summary>
    /// Same scan as GetLevelListByBlockID but matched on type; for example, type 2 returns every
    /// row whose type is 2.
    /// </summary>
    public static List<ConfigDungeonData> GetPTDugeonList(int type)
    {
        if (_dungeonDataDict == null)
        {
            Load();
        }
        List<ConfigDungeonData> dungeonDataList = new List<ConfigDungeonData>();
        foreach (var item in _dungeonDataDict)
        {
            if (item.Value.type == type)
            {
                dungeonDataList.Add(item.Value);
            }
        }
        return dungeonDataList;
    }

    public static void Load()
    {
        if (_dungeonDataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigDungeonData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigDungeonData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigDungeonData>();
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
                Logger.Debug("Dungeon列表数据为null。");
                _dungeonDataDict = new Dictionary<int, ConfigDungeonData>();
            }
        }
    }
}
