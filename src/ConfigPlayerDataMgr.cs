/*
 * Keeps player table rows in a static dictionary keyed by id and loads them from the table's asset
 * bundle the first time any reader finds it null. GetAllData hands out that dictionary itself.
 * GetPlayerList copies its rows into a list sorted by ascending id, and GetPlayerMinID and
 * GetPlayerMaxID read the two ends of that list. An Add made before the first read creates the
 * dictionary, so Load then skips the table.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ConfigPlayerDataMgr
{
    #region 数据

    /// <summary>
    /// 配置数据字典
    /// </summary>
    private static Dictionary<int, ConfigPlayerData> _playerDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加角色信息配置数据
    /// </summary>
    /// <param name="data"></param>
    public static void Add(ConfigPlayerData data)
    {
        if ( _playerDataDict == null )
        {
            _playerDataDict = new Dictionary<int, ConfigPlayerData>();
        }
        // A duplicate id overwrites the stored row, so the later row wins.
        if ( _playerDataDict.ContainsKey( data.id ) )
        {
            _playerDataDict[data.id] = data;
        }
        else
        {
            _playerDataDict.Add( data.id, data );
        }
    }

    /// <summary>
    /// 获取角色信息配置数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ConfigPlayerData Get(int id)
    {
        // Loads on first call. An id with no row gives null, and so does every id when the table
        // is empty.
        if ( _playerDataDict == null )
        {
            Load();
        }
        if ( _playerDataDict.ContainsKey( id ) )
        {
            return _playerDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 获取所有角色信息配置数据
    /// </summary>
    /// <returns></returns>
    public static Dictionary<int, ConfigPlayerData> GetAllData()
    {
        if ( _playerDataDict == null )
        {
            Load();
        }
        // Returns the live dictionary, so changes made by the caller change the table; it is empty
        // if the table was empty.
        return _playerDataDict;
    }

    /// <summary>
    /// 获取角色列表
    /// </summary>
    /// <returns></returns>
    public static List<ConfigPlayerData> GetPlayerList()
    {
        if ( _playerDataDict == null )
        {
            Load();
        }
        // The values are copied into a new list, so sorting it leaves the dictionary untouched.
        List<ConfigPlayerData> list = new List<ConfigPlayerData>( _playerDataDict.Values );
        list.Sort( (a, b) =>
        {
            // Subtracting ids sorts ascending, so ids 3, 1, 2 come out as 1, 2, 3.
            return a.id - b.id;
        } );
        return list;
    }

    /// <summary>
    /// 获得最小ID
    /// </summary>
    /// <returns></returns>
    public static int GetPlayerMinID()
    {
        List<ConfigPlayerData> list = GetPlayerList();
        // The list is sorted ascending, so index 0 holds the smallest id. On an empty table the
        // list is empty and this index throws.
        return list[0].id;
    }

    /// <summary>
    /// 获得最大ID
    /// </summary>
    /// <returns></returns>
    public static int GetPlayerMaxID()
    {
        List<ConfigPlayerData> list = GetPlayerList();
        // The last element of the ascending list has the largest id. An empty table makes Count -
        // 1 equal -1, and the index throws.
        return list[list.Count - 1].id;
    }

    /// <summary>
    /// 加载角色信息配置
    /// </summary>
    public static void Load()
    {
        if ( _playerDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle( "ConfigPlayerData" );
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add( asset.name, data );
            bundle.Unload( false );

            ConfigPlayerData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPlayerData>();
            if ( datas != null && datas.Length > 0 )
            {
                foreach ( ConfigPlayerData datum in datas )
                {
                    Add( datum );
                }
            }
            else
            {
                Logger.Debug( "角色信息配置表数据为null。" );
                _playerDataDict = new Dictionary<int, ConfigPlayerData>();
            }
        }
    }

    #endregion 公共函数
}
