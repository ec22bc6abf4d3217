/*
 * Keeps qualifying table rows in a static dictionary keyed by each row's type field rather than by
 * id. The dictionary is loaded from the table's asset bundle the first time Get finds it null.
 * Load registers the deserialized table with ConfigManager, unloads the bundle, then stores each
 * row through Add. The id passed to Get is matched against type. An Add before the first Get
 * creates the dictionary, so Load then skips the table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 等级排行表--管理器
/// </summary>
public static class ConfigQualifyingDataMgr
{
    #region 数据

    /// <summary>
    /// 等级排行表--数据字典
    /// </summary>
    private static Dictionary<int, ConfigQualifyingData> _expDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加等级排行表--数据
    /// </summary>
    /// <param name="data">等级排行表--数据</param>
    public static void Add(ConfigQualifyingData data)
    {
        if (_expDataDict == null)
        {
            _expDataDict = new Dictionary<int, ConfigQualifyingData>();
        }
        // Rows are keyed by type, so two rows with the same type collapse into the later one.
        if (_expDataDict.ContainsKey(data.type))
        {
            _expDataDict[data.type] = data;
        }
        else
        {
            _expDataDict.Add(data.type, data);
        }
    }

    /// <summary>
    /// 获取等级排行表--数据
    /// </summary>
    /// <param name="id">等级排行表--数据ID</param>
    /// <returns>比赛表--数据</returns>
    public static ConfigQualifyingData Get(int id)
    {
        // Loads on first use; if the table is empty, Load leaves an empty dictionary and this
        // returns null.
        if (_expDataDict == null)
        {
            Load();
        }
        if (_expDataDict.ContainsKey(id))
        {
            return _expDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 加载等级排行表--数据配置表
    /// </summary>
    public static void Load()
    {
        if (_expDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigQualifyingData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            // Unload(false) frees the bundle while keeping the loaded asset alive.
            bundle.Unload(false);

            ConfigQualifyingData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigQualifyingData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigQualifyingData datum in datas)
                {
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("比赛列表数据为null。");
                // Setting an empty dictionary here keeps the null check from reloading the bundle
                // on every Get.
                _expDataDict = new Dictionary<int, ConfigQualifyingData>();
            }
        }
    }

    #endregion 公共函数
}
