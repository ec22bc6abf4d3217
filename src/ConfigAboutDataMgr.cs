/*
 * Keeps an id-keyed cache of about-table rows that is filled on first lookup. Get and GetAboutData
 * both call Load while the dictionary is still null. Load deserializes the bundle into the shared
 * config manager, then reads every row back out and feeds each one through Add, which creates the
 * dictionary on its first call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigAboutDataMgr
{
    /// <summary>
    /// Null means nothing is loaded yet, and both lookups use that to trigger Load. If Add is
    /// called from outside before any lookup, the dictionary stops being null, so Load is then
    /// skipped and only the added rows are seen.
    /// </summary>
    private static Dictionary<int, ConfigAboutData> _aboutDataDict;

    public static void Add(ConfigAboutData data)
    {
        if (_aboutDataDict == null)
        {
            _aboutDataDict = new Dictionary<int, ConfigAboutData>();
        }

        // A repeated id replaces the earlier row: with two rows of id 5, the one added last is
        // kept.
        if (_aboutDataDict.ContainsKey(data.id))
        {
            _aboutDataDict[data.id] = data;
        }
        else
        {
            _aboutDataDict.Add(data.id, data);
        }
    }

    public static ConfigAboutData Get(int id)
    {
        if (_aboutDataDict == null)
        {
            Load();
        }

        if (_aboutDataDict.ContainsKey(id))
        {
            return _aboutDataDict[id];
        }
        return null;
    }

    public static ConfigAboutData GetAboutData()
    {
        if (_aboutDataDict == null)
        {
            Load();
        }
        // Returns the first row with platform 10 in the dictionary's enumeration order, or null
        // when no row matches.
        foreach (var kv in _aboutDataDict)
        {
            if (kv.Value.platform == 10)
            {
                return kv.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs only once; afterwards the table is cached even when empty: if the bundle yields no
    /// rows, Load leaves an empty dictionary, so later lookups do not try again.
    /// </summary>
    public static void Load()
    {
        
        if (_aboutDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigAboutData");
            ConfigAsset cAsset = bundle.mainAsset as ConfigAsset;
            ConfigData refData = cAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cAsset.name, refData);
            bundle.Unload(false);
            
            // The rows come from the config manager, so they depend on the entry registered just
            // above.
            var list = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigAboutData>();
            if (list != null && list.Length > 0)
            {
                foreach (var config in list)
                {
                    Add(config);
                }
            }
            else
            {
                Logger.Debug("关于表为null。");
                _aboutDataDict = new Dictionary<int, ConfigAboutData>();
            }
        }
    }

}
