/*
 * Keeps purchase table rows in a static dictionary keyed by id, loading them from the table's
 * asset bundle the first time a reader finds it null. GetPurchaseDataByPlatform and
 * GetPurchaseDataByType keep only rows whose platform is 6, the second also matching type. The
 * break, treasure and VIP lookups each scan one type's list for the first matching row.
 * GetGiftData instead builds a numeric id and reads it directly through Get. An Add before the
 * first read creates the dictionary and makes Load skip the table.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 购买表--管理器
/// </summary>
public class ConfigPurchaseDataMgr
{
    #region 数据

    /// <summary>
    /// 购买表--数据字典
    /// </summary>
    private static Dictionary<int, ConfigPurchaseData> _purchaseDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加购买表--数据
    /// </summary>
    /// <param name="data">购买表--数据</param>
    public static void Add(ConfigPurchaseData data)
    {
        if ( _purchaseDataDict == null )
        {
            _purchaseDataDict = new Dictionary<int, ConfigPurchaseData>();
        }
        // A duplicate id overwrites the stored row, so the later row in the table wins.
        if ( _purchaseDataDict.ContainsKey( data.id ) )
        {
            _purchaseDataDict[data.id] = data;
        }
        else
        {
            _purchaseDataDict.Add( data.id, data );
        }
    }

    /// <summary>
    /// 获取购买表--数据
    /// </summary>
    /// <param name="id">购买表--数据ID</param>
    /// <returns>购买表--数据</returns>
    public static ConfigPurchaseData Get(int id)
    {
        if ( _purchaseDataDict == null )
        {
            Load();
        }
        if ( _purchaseDataDict.ContainsKey( id ) )
        {
            return _purchaseDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 获得平台售出物品列表
    /// </summary>
    public static List<ConfigPurchaseData> GetPurchaseDataByPlatform()
    {
        if ( _purchaseDataDict == null )
        {
            Load();
        }
        List<ConfigPurchaseData> list = new List<ConfigPurchaseData>();
        foreach ( var item in _purchaseDataDict )
        {
            // Only rows whose platform equals 6 are kept, and the list order follows dictionary
            // enumeration.
            if ( item.Value.platform == 6 )
            {
                list.Add( item.Value );
            }
        }
        return list;
    }

    /// <summary>
    /// 获得商品类型列表
    /// </summary>
    /// <param name="type">商品类型</param>
    public static List<ConfigPurchaseData> GetPurchaseDataByType( int type )
    {
        if ( _purchaseDataDict == null )
        {
            Load();
        }
        List<ConfigPurchaseData> list = new List<ConfigPurchaseData>();
        foreach ( var item in _purchaseDataDict )
        {
            if ( item.Value.platform == 6 && item.Value.type == type )
            {
                list.Add( item.Value );
            }
        }
        // Only type 6 lists are sorted, ascending by sort_index, so values 5, 2, 9 come out as 2,
        // 5, 9. Other types keep dictionary enumeration order.
        if ( type == 6 )
        {
            list.Sort( (big, small) =>
            {
                // This comparer returns 0 for equal sort_index values; the sort is not stable, so
                // rows with equal values end up in no fixed order.
                if ( big.sort_index == small.sort_index )
                {
                    return 0;
                }
                if ( big.sort_index > small.sort_index )
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            } );
        }
        return list;
    }

    /// <summary>
    /// 获得突破价格
    /// </summary>
    /// <param name="base_id">目标宠物id</param>
    public static int GetBreakPrice( int base_id )
    {
        List<ConfigPurchaseData> list = GetPurchaseDataByType( 7 );
        for ( int i = 0; i < list.Count; i++ )
        {
            // Returns the price of the first type 7 row whose GetItemId equals base_id. A 0 comes
            // back when no row matches.
            if ( list[i].platform == 6 && list[i].GetItemId() == base_id )
            {
                return list[i].price;
            }
        }
        return 0;
    }

    /// <summary>
    /// 获得突破购买数据
    /// </summary>
    /// <param name="base_id">目标宠物id</param>
    public static ConfigPurchaseData GetBreakPurchaseData( int base_id )
    {
        List<ConfigPurchaseData> list = GetPurchaseDataByType( 7 );
        for ( int i = 0; i < list.Count; i++ )
        {
            // Runs the same search as GetBreakPrice but returns the row itself, or null when none
            // matches.
            if ( list[i].platform == 6 && list[i].GetItemId() == base_id )
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获得血玉购买数据
    /// </summary>
    public static ConfigPurchaseData GetTreasurePurchaseData()
    {
        List<ConfigPurchaseData> list = GetPurchaseDataByType( 8 );
        for ( int i = 0; i < list.Count; i++ )
        {
            if ( list[i].platform == 6 )
            {
                // Takes the first type 8 row, so with several such rows the pick depends on
                // dictionary enumeration order.
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获得VIP礼包购买数据
    /// </summary>
    /// <param name="type">VIP礼包类型，1:全部3折，2：体力礼包</param>
    public static ConfigPurchaseData GetVIPPurchaseDate( int type )
    {
        string itemId = string.Empty;
        // Types 1 and 2 each choose an item string, and any other type leaves itemId as
        // string.Empty.
        switch ( type )
        {
            case 1:
                itemId = "all_items_free";
                break;
            case 2:
                itemId = "vigor_inf";
                break;
        }
        List<ConfigPurchaseData> list = GetPurchaseDataByType( 1 );
        for ( int i = 0; i < list.Count; i++ )
        {
            // Returns the first type 1 row whose GetItemIdToString equals itemId, and null when no
            // row matches.
            if ( list[i].platform == 6 && list[i].GetItemIdToString() == itemId )
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获得礼包数据
    /// </summary>
    /// <returns></returns>
    public static ConfigPurchaseData GetGiftData( int type )
    {
        // Example: type 3 builds the string 40060403 and looks up id 40060403, and type 12 gives
        // 400604012. A type of 100 or more yields a number above int.MaxValue, so int.Parse
        // throws. A negative type also makes it throw, because its minus sign lands inside the
        // string.
        string strId = "400" + 6.ToString() + "040" + type.ToString();
        int id = int.Parse( strId );
        return Get( id );
    }

    /// <summary>
    /// 加载购买表--数据配置表
    /// </summary>
    public static void Load()
    {
        if ( _purchaseDataDict == null )
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle( "ConfigPurchaseData" );
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add( asset.name, data );
            bundle.Unload( false );

            ConfigPurchaseData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPurchaseData>();
            if ( datas != null && datas.Length > 0 )
            {
                foreach ( ConfigPurchaseData datum in datas )
                {
                    Add( datum );
                }
            }
            else
            {
                Logger.Debug( "Purchase列表数据为null。" );
                // An empty dictionary marks the table as loaded, so later readers do not reopen
                // the bundle.
                _purchaseDataDict = new Dictionary<int, ConfigPurchaseData>();
            }
        }
    }

    #endregion 公共函数
}
