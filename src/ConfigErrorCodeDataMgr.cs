/*
 * Maps error codes to their config rows in one static table, loaded from the error code bundle on
 * the first Get. Rows are keyed by error_code rather than an id field, and a repeated code
 * overwrites the earlier row. Calling Add before any Get creates the table and stops Load from
 * reading the bundle.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigErrorCodeDataMgr
{
    private static Dictionary<int, ConfigErrorCodeData> _errorCodeDataDict;

    public static void Add(ConfigErrorCodeData data)
    {
        if (_errorCodeDataDict == null)
        {
            _errorCodeDataDict = new Dictionary<int, ConfigErrorCodeData>();
        }
        if (_errorCodeDataDict.ContainsKey(data.error_code))
        {
            _errorCodeDataDict[data.error_code] = data;
        }
        else
        {
            _errorCodeDataDict.Add(data.error_code, data);
        }
    }

    /// <summary>
    /// Returns null for an unknown code, or for any code if the bundle held no entries.
    /// </summary>
    public static ConfigErrorCodeData Get(int error_code)
    {
        if (_errorCodeDataDict == null)
        {
            Load();
        }
        if (_errorCodeDataDict.ContainsKey(error_code))
        {
            return _errorCodeDataDict[error_code];
        }
        return null;
    }

    public static void Load()
    {
        if (_errorCodeDataDict == null)
        {
            // The bundle's data is deserialized, registered with ConfigManager under the asset
            // name, and the bundle unloaded before rows are read back by type.
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigErrorCodeData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigErrorCodeData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigErrorCodeData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("错误代码配置表数据为null");
                _errorCodeDataDict = new Dictionary<int, ConfigErrorCodeData>();
            }
        }
    }
}
