/*
 * Holds guide steps by id and tracks two ceilings over their next_id values: one across all steps
 * and one across steps whose condition is 1. The bundle is loaded the first time Get, Loop or
 * either ceiling property finds the table missing. Load runs Init on each step, then Add stores it
 * and updates both ceilings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ConfigGuideDataMgr
{
    private static Dictionary<int, ConfigGuideData> _guideDataDict;
    /// <summary>
    /// Both ceilings start at 0 and only grow as steps are added.
    /// </summary>
    private static int _guideCeilId;
    private static int _flyingGuideCeilId;
    public static int GuideCeilId
    {
        get
        {
            if (_guideDataDict == null)
            {
                Load();
            }
            return _guideCeilId; 
        }
    }

    public static int GuideFlyingCeilId
    {
        get
        {
            if (_guideDataDict == null)
            {
                Load();
            }
            return _flyingGuideCeilId;
        }
    }
    public static void Add(ConfigGuideData data)
    {
        if (_guideDataDict == null)
        {
            _guideDataDict = new Dictionary<int, ConfigGuideData>();
        }
        // A repeated id replaces the earlier step, but the ceilings keep any higher value that
        // step had set.
        if (_guideDataDict.ContainsKey(data.id))
        {
            _guideDataDict[data.id] = data;
        }
        else
        {
            _guideDataDict.Add(data.id, data);
        }

        if (_guideCeilId < data.next_id)
        {
            _guideCeilId = data.next_id;
        }

        // Only condition 1 steps count here. Condition 1 steps with next_id 4, plus a condition 2
        // step with next_id 9, give a flying ceiling of 4 and an overall ceiling of 9.
        if (data.condition == 1 && _flyingGuideCeilId < data.next_id)
        {
            _flyingGuideCeilId = data.next_id;
        }
    }

    /// <summary>
    /// Visits every step until func returns true.
    /// </summary>
    public static void Loop(Predicate<ConfigGuideData> func)
    {
        if (_guideDataDict == null)
        {
            Load();
        }
        // The step for which func returns true is the last one visited. Steps are visited in the
        // table's enumeration order.
        foreach (var kv in _guideDataDict)
        {
            if (func(kv.Value))
            {
                break;
            }
        }
    }

    public static ConfigGuideData Get(int id)
    {
        if (_guideDataDict == null)
        {
            Load();
        }
        if (_guideDataDict.ContainsKey(id))
        {
            return _guideDataDict[id];
        }
        return null;
    }
    
    public static void Load()
    {
        if (_guideDataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigGuideData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigGuideData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigGuideData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    // Init runs before Add, which reads the step's id, condition and next_id.
                    cfg.Init();
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("新手引导数据为null。");
                _guideDataDict = new Dictionary<int, ConfigGuideData>();
            }
        }
    }
    
}
