/*
 * Keeps pet table rows in a static dictionary keyed by id and loads them from the table's asset
 * bundle on the first Get that finds the dictionary null. Load registers the deserialized table
 * with ConfigManager under the asset name, unloads the bundle, then stores each row through Add.
 * An Add made before that first Get creates the dictionary, so Load's guard then skips the table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 宠物表--管理器
/// </summary>
public class ConfigPetDataMgr
{
    #region 数据

    /// <summary>
    /// 宠物表--数据字典
    /// </summary>
    private static Dictionary<int, ConfigPetData> _petDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加宠物表--数据
    /// </summary>
    /// <param name="data">宠物表--数据</param>
    public static void Add(ConfigPetData data)
    {
        if (_petDataDict == null)
        {
            _petDataDict = new Dictionary<int, ConfigPetData>();
        }
        // Duplicate ids overwrite, so Get returns the last row in the array with a given id.
        if (_petDataDict.ContainsKey(data.id))
        {
            _petDataDict[data.id] = data;
        }
        else
        {
            _petDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 获取宠物表--数据
    /// </summary>
    /// <param name="id">宠物表--数据ID</param>
    /// <returns>宠物表--数据</returns>
    public static ConfigPetData Get(int id)
    {
        // Loads on first use; an empty table leaves the dictionary empty, so this returns null.
        if (_petDataDict == null)
        {
            Load();
        }
        if (_petDataDict.ContainsKey(id))
        {
            return _petDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 加载宠物表--数据配置表
    /// </summary>
    public static void Load()
    {
        if (_petDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigPetData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            bundle.Unload(false);

            ConfigPetData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPetData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigPetData datum in datas)
                {
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("宠物表为null。");
                // An empty dictionary marks the table as loaded even with no rows, so later calls
                // do not reopen the bundle.
                _petDataDict = new Dictionary<int, ConfigPetData>();
            }
        }
    }

    #endregion 公共函数
}
