/*
 * Keeps pet level table rows in a static dictionary keyed by id, loading them from the table's
 * asset bundle when Get first finds the dictionary null. Load registers the deserialized table
 * with ConfigManager under the asset name, frees the bundle, then fills the dictionary through
 * Add. Any Add before the first Get creates the dictionary and makes Load skip the bundle.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 宠物等级表--管理器
/// </summary>
public class ConfigPetLvDataMgr
{
    #region 数据

    /// <summary>
    /// 宠物等级表--数据字典
    /// </summary>
    private static Dictionary<int, ConfigPetLvData> _petLvDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加宠物等级表--数据
    /// </summary>
    /// <param name="data">宠物等级表--数据</param>
    public static void Add(ConfigPetLvData data)
    {
        if (_petLvDataDict == null)
        {
            _petLvDataDict = new Dictionary<int, ConfigPetLvData>();
        }
        // When two rows share an id, the later one replaces the earlier one instead of Add
        // throwing.
        if (_petLvDataDict.ContainsKey(data.id))
        {
            _petLvDataDict[data.id] = data;
        }
        else
        {
            _petLvDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 获取宠物等级表--数据
    /// </summary>
    /// <param name="id">宠物等级表--数据ID</param>
    /// <returns>宠物等级表--数据</returns>
    public static ConfigPetLvData Get(int id)
    {
        // Loads on first use; if the table is empty, Load leaves an empty dictionary and this
        // returns null.
        if (_petLvDataDict == null)
        {
            Load();
        }
        if (_petLvDataDict.ContainsKey(id))
        {
            return _petLvDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 加载宠物等级表--数据配置表
    /// </summary>
    public static void Load()
    {
        if (_petLvDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigPetLvData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            // Unload(false) releases the bundle while keeping the already loaded asset in memory.
            bundle.Unload(false);

            ConfigPetLvData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPetLvData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigPetLvData datum in datas)
                {
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("宠物等级表为null。");
                // With no rows, an empty dictionary is still set, so the load is not retried.
                _petLvDataDict = new Dictionary<int, ConfigPetLvData>();
            }
        }
    }

    #endregion 公共函数
}
