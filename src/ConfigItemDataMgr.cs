/*
 * Holds item rows keyed by id, with lookups by id or by main and sub type, plus a Loop that walks
 * the rows until a callback returns true. Any of these loads the item bundle the first time it
 * finds the table missing. A repeated id in Add replaces the earlier row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ConfigItemDataMgr
{
    private static Dictionary<int, ConfigItemData> _itemDataDict;

    public static void Add(ConfigItemData data)
    {
        if (_itemDataDict == null)
        {
            _itemDataDict = new Dictionary<int, ConfigItemData>();
        }
        if (_itemDataDict.ContainsKey(data.id))
        {
            _itemDataDict[data.id] = data;
        }
        else
        {
            _itemDataDict.Add(data.id, data);
        }
    }

    public static ConfigItemData Get(int id)
    {
        if (_itemDataDict == null)
        {
            Load();
        }
        if (_itemDataDict.ContainsKey(id))
        {
            return _itemDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Scans through Loop and keeps the first row whose type and sub_type equal the enum values
    /// cast to int, stopping there by returning true. With no match the result stays null. If two
    /// rows match, the table's enumeration order decides which one is returned.
    /// </summary>
    public static ConfigItemData Get(ItemDef.MainType mainType, ItemDef.SubType subType)
    {
        ConfigItemData itemData = null;
        Loop(cid =>
        {
            if (cid.type == (int)mainType && cid.sub_type == (int)subType)
            {
                itemData = cid;
                return true;
            }
            return false;
        });
        return itemData;
    }


    public static void Loop(Predicate<ConfigItemData> func)
    {
        if (_itemDataDict == null)
        {
            Load();
        }

        // Calls func on each row and stops right after the first call that returns true.
        foreach (var v in _itemDataDict)
        {
            if (func.Invoke(v.Value))
            {
                break;
            }
        }
    }

    public static void Load()
    {
        if (_itemDataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigItemData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigItemData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigItemData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("��Ʒ���ñ�����Ϊnull��");
                _itemDataDict = new Dictionary<int, ConfigItemData>();
            }
        }
    }
}
