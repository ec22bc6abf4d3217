/*
 * Holds shop rows keyed by id and builds per-type lists from them; the fly-away, gift pack and
 * in-game lookups all go through GetShopDataByType. The shop bundle is loaded the first time Get
 * or GetShopDataByType finds the table missing, and a repeated id in Add replaces the earlier row.
 * Each list call builds a new list by scanning the whole table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ConfigItemShopDataMgr
{
    private static Dictionary<int, ConfigItemShopData> _itemShopDataDict;


    public static void Add(ConfigItemShopData data)
    {
        if (_itemShopDataDict == null)
        {
            _itemShopDataDict = new Dictionary<int, ConfigItemShopData>();
        }
        if (_itemShopDataDict.ContainsKey(data.id))
        {
            _itemShopDataDict[data.id] = data;
        }
        else
        {
            _itemShopDataDict.Add(data.id, data);
        }
    }

    public static ConfigItemShopData Get(int id)
    {
        if (_itemShopDataDict == null)
        {
            Load();
        }
        if (_itemShopDataDict.ContainsKey(id))
        {
            return _itemShopDataDict[id];
        }
        return null;
    }

    public static List<ConfigItemShopData> GetShopDataByType(int type)
    {
        if (_itemShopDataDict == null)
        {
            Load();
        }

        List<ConfigItemShopData> dataList = new List<ConfigItemShopData>();
        // Rows are collected in the table's enumeration order; an unknown type yields an empty
        // list.
        foreach (KeyValuePair<int, ConfigItemShopData> kv in _itemShopDataDict)
        {
            if (kv.Value.type == type)
            {
                dataList.Add(kv.Value);
            }
        }
        // Only Clothes and Weapon lists are sorted, ascending by sort_index despite the delegate's
        // parameter names, so indexes 3, 1, 2 come back as 1, 2, 3. List.Sort is not stable, so
        // rows with equal sort_index may come back in any order. Other types keep enumeration
        // order.
        if (type == (int)ItemSystem.DisplayType.Clothes || type == (int)ItemSystem.DisplayType.Weapon)
        {
            dataList.Sort(delegate(ConfigItemShopData big, ConfigItemShopData small)
            {
                return big.sort_index.CompareTo(small.sort_index);
            });
        }
        return dataList;
    }

    public static List<ConfigItemShopData> GetFlyAwayItemsList()
    {
        return GetShopDataByType((int)ItemSystem.DisplayType.FlyItem);
    }

    public static List<ConfigItemShopData> GetLibaoList()
    {
        return GetShopDataByType((int)ItemSystem.DisplayType.LiBao);
    }

    /// <summary>
    /// Builds the in-game item list and returns the first row whose GetItemId equals itemId, or
    /// null if none does. Each call rebuilds the list from the table.
    /// </summary>
    public static ConfigItemShopData GetInGameShopItemData(int itemId)
    {
        List<ConfigItemShopData> dataList = GetShopDataByType((int)ItemSystem.DisplayType.InGameItem);
        for (int i = 0; i < dataList.Count; ++i)
        {
            if (dataList[i].GetItemId() == itemId)
            {
                return dataList[i];
            }
        }
        return null;
    }

    public static void Load()
    {
        if (_itemShopDataDict == null)
        {
            AssetBundle ab = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigItemShopData");
            ConfigAsset cfgAsset = ab.mainAsset as ConfigAsset;
            ConfigData cfgData = cfgAsset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(cfgAsset.name, cfgData);
            ab.Unload(false);
            ConfigItemShopData[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigItemShopData>();
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    Add(cfg);
                }
            }
            else
            {
                Logger.Debug("��Ʒ�̵����ñ�����Ϊnull��");
                _itemShopDataDict = new Dictionary<int, ConfigItemShopData>();
            }
        }
    }
}
