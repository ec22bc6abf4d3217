/*
 * Holds login reward rows keyed by their day field, loaded from the login reward bundle on the
 * first Get. Get's parameter is therefore a day number, not a row id. A repeated day replaces the
 * earlier row. Calling Add before any Get creates the table, so Load never reads the bundle.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigLoginRewardDataMgr
{
    private static Dictionary<int, ConfigLoginRewardData> _loginRewardDataDict;

    public static void Add(ConfigLoginRewardData data)
    {
        if (_loginRewardDataDict == null)
        {
            _loginRewardDataDict = new Dictionary<int, ConfigLoginRewardData>();
        }
        if (_loginRewardDataDict.ContainsKey(data.day))
        {
            _loginRewardDataDict[data.day] = data;
        }
        else
        {
            _loginRewardDataDict.Add(data.day, data);
        }
    }

    public static ConfigLoginRewardData Get(int id)
    {
        if (_loginRewardDataDict == null)
        {
            Load();
        }
        // If the bundle held no entries, Load leaves an empty table and this returns null.
        if (_loginRewardDataDict.ContainsKey(id))
        {
            return _loginRewardDataDict[id];
        }
        return null;
    }

    public static void Load()
    {
        if (_loginRewardDataDict == null)
        {
            // After the data is deserialized and registered with ConfigManager, the bundle is
            // unloaded and the rows are fetched back by type.
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigLoginRewardData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigLoginRewardData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigLoginRewardData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("每天登陆配置表数据为null。");
                _loginRewardDataDict = new Dictionary<int, ConfigLoginRewardData>();
            }
        }
    }
}
