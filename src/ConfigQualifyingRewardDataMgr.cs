/*
 * Keeps the daily ranking reward table in a static dictionary keyed by id, loaded from its asset
 * bundle the first time Get finds the dictionary null. Load deserializes the bundle's main asset
 * and registers it with ConfigManager under the asset name. It then unloads the bundle and stores
 * each row through Add. Because Load only runs while the dictionary is null, an Add before the
 * first Get means the table is never loaded.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 竞技场排名每日奖励--管理器
/// </summary>
public static class ConfigQualifyingRewardDataMgr
{
    #region 数据

    /// <summary>
    /// 竞技场排名每日奖励--数据字典
    /// </summary>
    private static Dictionary<int, ConfigQualifyingRewardData> _expDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加竞技场排名每日奖励--数据
    /// </summary>
    /// <param name="data">竞技场排名每日奖励--数据</param>
    public static void Add(ConfigQualifyingRewardData data)
    {
        if ( _expDataDict == null )
        {
            _expDataDict = new Dictionary<int, ConfigQualifyingRewardData>();
        }
        // A repeated id overwrites the stored row, so the later row in the table is kept.
        if ( _expDataDict.ContainsKey( data.id ) )
        {
            _expDataDict[data.id] = data;
        }
        else
        {
            _expDataDict.Add( data.id, data );
        }
    }

    /// <summary>
    /// 获取竞技场排名每日奖励--数据
    /// </summary>
    /// <param name="id">排名</param>
    /// <returns>比赛表--数据</returns>
    public static ConfigQualifyingRewardData Get(int id)
    {
        // Loads on first call. An id with no row returns null, as does every id when the table is
        // empty.
        if ( _expDataDict == null )
        {
            Load();
        }
        if ( _expDataDict.ContainsKey( id ) )
        {
            return _expDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 加载竞技场排名每日奖励--数据配置表
    /// </summary>
    public static void Load()
    {
        if ( _expDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle( "ConfigQualifyingRewardData" );
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add( asset.name, data );
            bundle.Unload( false );

            ConfigQualifyingRewardData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigQualifyingRewardData>();
            if ( datas != null && datas.Length > 0 )
            {
                foreach ( ConfigQualifyingRewardData datum in datas )
                {
                    Add( datum );
                }
            }
            else
            {
                Logger.Debug( "比赛奖励列表数据为null。" );
                // An empty dictionary marks an empty table as loaded, so it is not reloaded.
                _expDataDict = new Dictionary<int, ConfigQualifyingRewardData>();
            }
        }
    }

    #endregion 公共函数
}
