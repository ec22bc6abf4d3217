/*
 * Caches achievement-table rows by id and loads them lazily the first time Get finds the
 * dictionary null. Load deserializes the bundle, registers it with the config manager, then copies
 * every row in through Add. An empty result still leaves an empty dictionary, so loading is not
 * repeated.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigAchievementDataMgr
{
    private static Dictionary<int, ConfigAchievementData> _achievementDataDict;

    public static void Add(ConfigAchievementData data)
    {
        if (_achievementDataDict == null)
        {
            _achievementDataDict = new Dictionary<int, ConfigAchievementData>();
        }

        // Duplicate ids overwrite, so the last row with a given id wins.
        if (_achievementDataDict.ContainsKey(data.id))
        {
            _achievementDataDict[data.id] = data;
        }
        else
        {
            _achievementDataDict.Add(data.id, data);
        }
    }

    public static ConfigAchievementData Get(int id)
    {
        if (_achievementDataDict == null)
        {
            Load();
        }

        // An unknown id returns null rather than throwing, so callers must check the result.
        if (_achievementDataDict.ContainsKey(id))
        {
            return _achievementDataDict[id];
        }
        return null;
    }

    public static void Load()
    {
        if (_achievementDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigAchievementData");
            ConfigAsset cAsset = bundle.mainAsset as ConfigAsset;
            ConfigData refData = cAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cAsset.name, refData);
            bundle.Unload(false);

            var list = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigAchievementData>();
            if (list != null && list.Length > 0)
            {
                foreach (var config in list)
                {
                    Add(config);
                }
            }
            else
            {
                Logger.Debug("成就表为null。");
                _achievementDataDict = new Dictionary<int, ConfigAchievementData>();
            }
        }
    }
}
