/*
 * Keeps scene table rows in a static dictionary keyed by id, loaded from the table's asset bundle
 * the first time Get or Loop finds it null. Load registers the deserialized table with
 * ConfigManager under the asset name, unloads the bundle, then stores each row through Add. Loop
 * hands rows one at a time to a caller predicate that can stop the walk. An Add before the first
 * read creates the dictionary, so Load then skips the table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 场景列表数据--管理器
/// </summary>
public class ConfigSceneDataMgr
{
    #region 数据

    /// <summary>
    /// 场景列表数据字典
    /// </summary>
    private static Dictionary<int, ConfigSceneData> _sceneDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加场景列表数据
    /// </summary>
    /// <param name="data">场景列表数据</param>
    public static void Add(ConfigSceneData data)
    {
        if (_sceneDataDict == null)
        {
            _sceneDataDict = new Dictionary<int, ConfigSceneData>();
        }
        // Duplicate ids overwrite the earlier row, so the later one is returned by Get.
        if (_sceneDataDict.ContainsKey(data.id))
        {
            _sceneDataDict[data.id] = data;
        }
        else
        {
            _sceneDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 获取场景列表数据
    /// </summary>
    /// <param name="id">场景列表数据ID</param>
    /// <returns>场景列表数据</returns>
    public static ConfigSceneData Get(int id)
    {
        // Loads on first use; if the table is empty, Load leaves an empty dictionary and this
        // returns null.
        if (_sceneDataDict == null)
        {
            Load();
        }
        if (_sceneDataDict.ContainsKey(id))
        {
            return _sceneDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 遍历列表
    /// </summary>
    public static void Loop(System.Predicate<ConfigSceneData> func)
    {
        if ( _sceneDataDict == null )
        {
            Load();
        }
        // Visits rows in dictionary enumeration order and stops at the first row for which func
        // returns true. For example, if func returns true for the row with id 4, the walk ends
        // there and the rows after it are skipped. An empty table calls func zero times.
        foreach (KeyValuePair<int, ConfigSceneData> kvp in _sceneDataDict)
        {
            // 交互处理
            if (func(kvp.Value)) break;
        }
    }

    /// <summary>
    /// 加载场景列表数据配置表
    /// </summary>
    public static void Load()
    {
        if ( _sceneDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigSceneData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            bundle.Unload(false);

            ConfigSceneData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigSceneData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigSceneData datum in datas)
                {
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("场景列表数据为null");
                // An empty dictionary marks the table as loaded, so Get and Loop do not reopen the
                // bundle.
                _sceneDataDict = new Dictionary<int, ConfigSceneData>();
            }
        }
    }

    #endregion 公共函数
}
