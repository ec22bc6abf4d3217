/*
 * Keeps the piece list table in a static dictionary keyed by id, filled from its asset bundle when
 * Get first sees the dictionary null. Load deserializes the bundle's main asset, registers it with
 * ConfigManager, unloads the bundle, and passes each row to Add. Since Load runs only while the
 * dictionary is null, calling Add before the first Get stops the table from ever being loaded.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 章节列表数据--管理器
/// </summary>
public static class ConfigPieceDataMgr
{
    #region 数据

    /// <summary>
    /// 章节列表数据字典
    /// </summary>
    private static Dictionary<int, ConfigPieceData> _pieceDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加章节列表数据
    /// </summary>
    /// <param name="data">章节列表数据</param>
    public static void Add(ConfigPieceData data)
    {
        if (_pieceDataDict == null)
        {
            _pieceDataDict = new Dictionary<int, ConfigPieceData>();
        }
        // Re-adding an id overwrites the stored row, so the last row with that id is kept.
        if (_pieceDataDict.ContainsKey(data.id))
        {
            _pieceDataDict[data.id] = data;
        }
        else
        {
            _pieceDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 获取章节列表数据
    /// </summary>
    /// <param name="id">章节列表数据ID</param>
    /// <returns>章节列表数据</returns>
    public static ConfigPieceData Get(int id)
    {
        // Loads on first use; if the table is empty, Load leaves an empty dictionary and this
        // returns null.
        if (_pieceDataDict == null)
        {
            Load();
        }
        if (_pieceDataDict.ContainsKey(id))
        {
            return _pieceDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 加载章节列表数据配置表
    /// </summary>
    public static void Load()
    {
        if ( _pieceDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigPieceData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            // Unload(false) frees the bundle but keeps the asset already loaded from it.
            bundle.Unload(false);

            ConfigPieceData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPieceData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigPieceData datum in datas)
                {
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("Piece列表数据为null。");
                // An empty dictionary stands for a loaded but empty table and stops later reload
                // attempts.
                _pieceDataDict = new Dictionary<int, ConfigPieceData>();
            }
        }
    }

    #endregion 公共函数
}
