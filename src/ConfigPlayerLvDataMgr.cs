/*
 * Stores player level table rows in a static dictionary keyed by id, loading them from the table's
 * asset bundle the first time a reader finds it null. GetData builds the key from a base id and a
 * level, reading ids as base id times 1000 plus level. GetMaxStar reads the star of one fixed
 * level through GetData. An Add made before the first read creates the dictionary and makes Load
 * skip the table.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ConfigPlayerLvDataMgr
{
    #region 数据

    /// <summary>
    /// 配置数据字典
    /// </summary>
    private static Dictionary<int, ConfigPlayerLvData> _playerLvDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加角色等级信息配置数据
    /// </summary>
    /// <param name="data"></param>
    public static void Add(ConfigPlayerLvData data)
    {
        if ( _playerLvDataDict == null )
        {
            _playerLvDataDict = new Dictionary<int, ConfigPlayerLvData>();
        }
        // Repeated ids replace the earlier row, so the later row is the one looked up.
        if ( _playerLvDataDict.ContainsKey( data.id ) )
        {
            _playerLvDataDict[data.id] = data;
        }
        else
        {
            _playerLvDataDict.Add( data.id, data );
        }
    }

    /// <summary>
    /// 获取角色等级信息配置数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ConfigPlayerLvData Get(int id)
    {
        if ( _playerLvDataDict == null )
        {
            Load();
        }
        if ( _playerLvDataDict.ContainsKey( id ) )
        {
            return _playerLvDataDict[id];
        }
        return null;
    }

    public static ConfigPlayerLvData GetData(int baseId, int lv)
    {
        if (_playerLvDataDict == null)
        {
            Load();
        }
        // Example: baseId 12 and lv 3 give id 12003. A lv of 1000 or more reaches the next base
        // id's keys, since baseId 12 with lv 1000 gives 13000, the same as baseId 13 with lv 0.
        int id = baseId * 1000 + lv;
        if ( _playerLvDataDict.ContainsKey( id ) )
        {
            return _playerLvDataDict[id];
        }
        return null;
    }

    public static int GetMaxStar( int baseId )
    {
        // Looks up level 6 of baseId, so baseId 12 gives id 12006. When that row is missing, the
        // result is -1.
        ConfigPlayerLvData data = GetData( baseId, 6 );
        if ( data != null )
        {
            return data.star;
        }
        return -1;
    }

    /// <summary>
    /// 加载角色等级信息配置
    /// </summary>
    public static void Load()
    {
        if ( _playerLvDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle( "ConfigPlayerLvData" );
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add( asset.name, data );
            bundle.Unload( false );

            ConfigPlayerLvData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPlayerLvData>();
            if ( datas != null && datas.Length > 0 )
            {
                foreach ( ConfigPlayerLvData datum in datas )
                {
                    Add( datum );
                }
            }
            else
            {
                Logger.Debug( "角色等级信息配置表数据为null。" );
                // An empty dictionary marks the table as loaded, so an empty table is not reloaded
                // on each call.
                _playerLvDataDict = new Dictionary<int, ConfigPlayerLvData>();
            }
        }
    }

    #endregion 公共函数
}
