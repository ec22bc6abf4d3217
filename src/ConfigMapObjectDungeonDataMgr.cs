/*
 * Holds the rows of one dungeon map-object table in a static dictionary keyed by id. The table is
 * loaded from its asset bundle the first time Get or Loop finds the dictionary null. Load
 * deserializes the bundle's main asset and registers the result with ConfigManager under the asset
 * name. It then unloads the bundle, initialises each row and stores it through Add. Get, Loop and
 * the two list queries all read that one dictionary. Load does nothing once the dictionary exists,
 * so an Add made before the first lookup means the table is never loaded and only added rows are
 * seen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡地图对像列表数据--管理器
/// </summary>
public static class ConfigMapObjectDungeonDataMgr
{
    #region 数据

    /// <summary>
    /// 关卡地图对像列表数据字典
    /// </summary>
    private static Dictionary<int, ConfigMapObjectDungeonData> _mapObjectDungeonDataDict;

    #endregion 数据

    /// <summary>
    /// 添加关卡地图对像列表数据
    /// </summary>
    /// <param name="data">关卡地图对像列表数据</param>
    public static void Add(ConfigMapObjectDungeonData data)
    {
        // The dictionary is created on first Add; a Load that adds nothing creates it empty.
        if (_mapObjectDungeonDataDict == null)
        {
            _mapObjectDungeonDataDict = new Dictionary<int, ConfigMapObjectDungeonData>();
        }
        // A repeated id replaces the earlier row instead of throwing, so when the table holds two
        // rows with one id, the later row in the array wins.
        if (_mapObjectDungeonDataDict.ContainsKey(data.id))
        {
            _mapObjectDungeonDataDict[data.id] = data;
        }
        else
        {
            _mapObjectDungeonDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 获取关卡地图对像列表数据
    /// </summary>
    /// <param name="id">关卡地图对像列表数据ID</param>
    /// <returns>关卡地图对像列表数据</returns>
    public static ConfigMapObjectDungeonData Get(int id)
    {
        // Loads lazily on first use; if the table held no rows, the dictionary is left empty.
        if (_mapObjectDungeonDataDict == null)
        {
            Load();
        }
        if (_mapObjectDungeonDataDict.ContainsKey(id))
        {
            return _mapObjectDungeonDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 遍历列表
    /// </summary>
    public static void Loop(System.Predicate<ConfigMapObjectDungeonData> func)
    {
        if (_mapObjectDungeonDataDict == null)
        {
            Load();
        }
        // The walk stops as soon as func returns true, and a func that always returns false visits
        // every row. Rows come in dictionary enumeration order, which is not defined.
        foreach (KeyValuePair<int, ConfigMapObjectDungeonData> kvp in _mapObjectDungeonDataDict)
        {
            // 交互处理
            if (func(kvp.Value)) break;
        }
    }

    /// <summary>
    /// 获得对像列表
    /// </summary>
    public static List<ConfigMapObjectDungeonData> GetMapObjectDungeonDataList(int group, int scheme)
    {
        List < ConfigMapObjectDungeonData> mapObjectDungeonDataList = new List<ConfigMapObjectDungeonData>();
        Loop((cmod) =>
        {
            if ( cmod.group == group && cmod.scheme == scheme )
            {
                mapObjectDungeonDataList.Add(cmod);
            }
            // Returning false keeps Loop going, so every row with both the matching group and the
            // matching scheme is collected. An empty table gives an empty list.
            return false;
        });
        return mapObjectDungeonDataList;
    }

    /// <summary>
    /// 获得对像列表
    /// </summary>
    public static List<ConfigMapObjectData> GetMapObjectDataList(int group, int scheme)
    {
        List<ConfigMapObjectData> mapObjectDataList = new List<ConfigMapObjectData>();
        Loop((cmod) =>
        {
            if (cmod.group == group && cmod.scheme == scheme)
            {
                // Each matching dungeon row goes into a list typed as ConfigMapObjectData. Callers
                // get the same rows as GetMapObjectDungeonDataList, typed by the other class.
                mapObjectDataList.Add(cmod);
            }
            return false;
        });
        return mapObjectDataList;
    }

    /// <summary>
    /// 加载关卡地图对像列表数据配置表
    /// </summary>
    public static void Load()
    {
        if ( _mapObjectDungeonDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigMapObjectDungeonData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            // Unload(false) frees the bundle but keeps objects already loaded from it, so the
            // deserialized asset stays usable.
            bundle.Unload(false);

            ConfigMapObjectDungeonData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigMapObjectDungeonData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigMapObjectDungeonData datum in datas)
                {
                    // Init runs on every row before Add, so every row stored by Load has been
                    // initialised.
                    datum.Init();
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("关卡地图对像列表数据为null。");
                _mapObjectDungeonDataDict = new Dictionary<int, ConfigMapObjectDungeonData>();
            }
        }
    }
}
