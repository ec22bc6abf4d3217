/*
 * Holds dialogue rows by id and tracks the largest nextID seen across them. Get and DialogueCeilId
 * load the dialogue bundle on first use, so reading the ceiling through the property reflects the
 * loaded rows.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigDialogueDataMgr
{
    private static Dictionary<int, ConfigDialogueData> _dataDict;
    /// <summary>
    /// Starts at 0 and only grows. Rows with nextID 3, 7 and 5 leave it at 7, and if every nextID
    /// is 0 or below it stays 0.
    /// </summary>
    private static int _dialogueCeilId;
    public static int DialogueCeilId
    {
        get
        {
            // Loading first keeps the getter from returning the default 0 before any rows exist.
            if (_dataDict == null)
            {
                Load();
            }
            return _dialogueCeilId;
        }
    }

    public static void Add(ConfigDialogueData data)
    {
        if (_dataDict == null)
        {
            _dataDict = new Dictionary<int, ConfigDialogueData>();
        }
        if (_dataDict.ContainsKey(data.id))
        {
            _dataDict[data.id] = data;
        }
        else
        {
            _dataDict.Add(data.id, data);
        }

        // A row that replaces one with the same id can raise the ceiling but never lowers it.
        if (_dialogueCeilId < data.nextID)
        {
            _dialogueCeilId = data.nextID;
        }
    }

    public static ConfigDialogueData Get(int id)
    {
        if (_dataDict == null)
        {
            Load();
        }
        if (_dataDict.ContainsKey(id))
        {
            return _dataDict[id];
        }
        return null;
    }

    public static void Load()
    {
        if (_dataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigDialogueData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigDialogueData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigDialogueData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                _dataDict = new Dictionary<int, ConfigDialogueData>();
                Logger.Debug("关卡剧情数据为null");
            }
        }
    }
}
