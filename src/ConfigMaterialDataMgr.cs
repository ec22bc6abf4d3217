/*
 * Keeps material table rows in a static dictionary keyed by id, filled from the table's asset
 * bundle the first time Get finds it null. Load registers the deserialized table with
 * ConfigManager and stores each row through Add. With no rows, it sets an empty dictionary so the
 * load runs only once. An Add made before the first Get creates the dictionary, and Load then
 * skips the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigMaterialDataMgr
{
    #region 数据

    /// <summary>
    /// 配置数据字典
    /// </summary>
    private static Dictionary<int, ConfigMaterialData> _matsDataDict;

    #endregion 数据

    /// <summary>
    /// Returns null for an unknown id; if the table is empty, Load leaves an empty dictionary and
    /// this returns null for every id.
    /// </summary>
    public static ConfigMaterialData Get(int id)
    {
        if(_matsDataDict == null)
        {
            Load();
        }
        if(_matsDataDict.ContainsKey(id))
        {
            return _matsDataDict[id];
        }
        return null;
    }

    public static void Add(ConfigMaterialData data)
    {
        if (_matsDataDict == null)
        {
            _matsDataDict = new Dictionary<int, ConfigMaterialData>();
        }
        // A duplicate id overwrites the stored row, so the last row with that id wins.
        if (_matsDataDict.ContainsKey(data.id))
        {
            _matsDataDict[data.id] = data;
        }
        else
        {
            _matsDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 加载材质表数据配置表
    /// </summary>
    public static void Load()
    {
        if (_matsDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigMaterialData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            // Unload(false) frees the bundle but leaves the loaded asset alive.
            bundle.Unload(false);

            ConfigMaterialData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigMaterialData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigMaterialData datum in datas)
                {
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("材质表为null。");
                _matsDataDict = new Dictionary<int, ConfigMaterialData>();
            }
        }
    }
}
