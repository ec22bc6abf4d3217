/*
 * Holds daily quest rows in one static table keyed by id. The table is filled from the daily quest
 * bundle the first time Get or GetDailyQuestData finds it missing. Load registers the bundle's
 * data with ConfigManager and files each row through Add. Calling Add before any lookup creates
 * the table, after which Load no longer reads the bundle.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigDailyQuestDataMgr
{
    private static Dictionary<int, ConfigDailyQuestData> _dailyQuestDataDict;

    public static void Add(ConfigDailyQuestData data)
    {
        if (_dailyQuestDataDict == null)
        {
            _dailyQuestDataDict = new Dictionary<int, ConfigDailyQuestData>();
        }
        // A later row with the same id overwrites the earlier one, so the last row read wins.
        if (_dailyQuestDataDict.ContainsKey(data.id))
        {
            _dailyQuestDataDict[data.id] = data;
        }
        else
        {
            _dailyQuestDataDict.Add(data.id, data);
        }
    }

    public static ConfigDailyQuestData Get(int id)
    {
        if (_dailyQuestDataDict == null)
        {
            Load();
        }
        // If the bundle held no entries, Load leaves an empty table and this returns null.
        if (_dailyQuestDataDict.ContainsKey(id))
        {
            return _dailyQuestDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Returns the live table, so callers that change it change it for every other caller. It is
    /// empty if the bundle was empty.
    /// </summary>
    public static Dictionary<int, ConfigDailyQuestData> GetDailyQuestData()
    {
        if (_dailyQuestDataDict == null)
        {
            Load();
        }

        return _dailyQuestDataDict;
    }

    public static void Load()
    {
        if (_dailyQuestDataDict == null)
        {
            // The bundle is unloaded with false once its data has been deserialized and registered
            // with ConfigManager. The rows then come back from ConfigManager by type.
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigDailyQuestData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigDailyQuestData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigDailyQuestData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("每天任务表为null。");
                _dailyQuestDataDict = new Dictionary<int, ConfigDailyQuestData>();
            }
        }
    }
}
