/*
 * Maps player animation rows to material rows in a static dictionary keyed by anim_id, not by an
 * id field. The dictionary is filled from the table's asset bundle the first time Get finds it
 * null, so the id passed to Get is matched against anim_id. Load registers the deserialized table
 * with ConfigManager, unloads the bundle, then stores each row through Add. An Add before the
 * first Get creates the dictionary, and Load then skips the table.
 */
using UnityEngine;
using System.Collections.Generic;


public static class ConfigPlayerAnimMatDataMgr
{
    #region 数据

    /// <summary>
    /// 角色动画材质映射数据字典
    /// </summary>
    private static Dictionary<int, ConfigPlayerAnimMatData> _playerAnimMatDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加角色动画材质映射数据
    /// </summary>
    /// <param name="data">角色动画材质映射数据</param>
    public static void Add(ConfigPlayerAnimMatData data)
    {
        if ( _playerAnimMatDataDict == null )
        {
            _playerAnimMatDataDict = new Dictionary<int, ConfigPlayerAnimMatData>();
        }
        // Rows are keyed by anim_id, so two rows sharing an anim_id collapse into the later one.
        if ( _playerAnimMatDataDict.ContainsKey( data.anim_id ) )
        {
            _playerAnimMatDataDict[data.anim_id] = data;
        }
        else
        {
            _playerAnimMatDataDict.Add( data.anim_id, data );
        }
    }

    /// <summary>
    /// 获取角色动画材质映射数据
    /// </summary>
    /// <param name="id">角色动画材质映射数据ID</param>
    /// <returns>角色动画材质映射数据</returns>
    public static ConfigPlayerAnimMatData Get(int id)
    {
        // Loads on first use; if the table is empty, Load leaves an empty dictionary and this
        // returns null.
        if ( _playerAnimMatDataDict == null )
        {
            Load();
        }
        if ( _playerAnimMatDataDict.ContainsKey( id ) )
        {
            return _playerAnimMatDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 加载角色动画材质映射数据配置表
    /// </summary>
    public static void Load()
    {
        if ( _playerAnimMatDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle( "ConfigPlayerAnimMatData" );
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add( asset.name, data );
            // Unload(false) releases the bundle but keeps the asset already loaded from it.
            bundle.Unload( false );

            ConfigPlayerAnimMatData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPlayerAnimMatData>();
            if ( datas != null && datas.Length > 0 )
            {
                foreach ( ConfigPlayerAnimMatData datum in datas )
                {
                    Add( datum );
                }
            }
            else
            {
                Logger.Debug( "角色动画材质映射表为null。" );
                // Setting an empty dictionary for an empty table keeps the null check in Get from
                // reloading the bundle each time.
                _playerAnimMatDataDict = new Dictionary<int, ConfigPlayerAnimMatData>();
            }
        }
    }

    #endregion 公共函数
}
