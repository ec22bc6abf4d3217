using UnityEngine;

public static class ConfigNameFilterDataMgr
{
    #region 数据

    /// <summary>
    /// 存储所有过滤词的查询数组
    /// </summary>
    public static string[] nameFilterArray = null;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 是否包含过滤词
    /// </summary>
    /// <param name="name">输入的昵称</param>
    /// <returns>是否包含过滤词(true:包含,false：不包含)</returns>
    public static bool Contains(string name)
    {
        // When the table is empty, Load leaves nameFilterArray empty, so this returns false.
        if (nameFilterArray == null)
        {
            Load();
        }
        // 遍历完整个词库
        for (int i = 0; i < nameFilterArray.Length; i++)
        {
            // Empty or null entries are skipped, since every string contains the empty string and
            // would match every name.
            if (!string.IsNullOrEmpty(nameFilterArray[i]) && name.Contains(nameFilterArray[i]))
            {
                // 有
                return true;
            }
        }
        // 没有
        return false;
    }

    /// <summary>
    /// 加载过滤词表--数据配置表
    /// </summary>
    public static void Load()
    {
        // The array is set to an empty one when no rows exist, so this guard loads the table
        // only once, even when it is empty.
        if (nameFilterArray == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigNameFilterData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            bundle.Unload(false);

            ConfigNameFilterData[] nameFilterDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigNameFilterData>();
            if (nameFilterDatas != null && nameFilterDatas.Length > 0)
            {
                // Positions in the array follow the row order, and duplicate words are kept.
                nameFilterArray = new string[ nameFilterDatas.Length ];
                for ( int i = 0; i < nameFilterDatas.Length; ++i )
                {
                    ConfigNameFilterData nfd = nameFilterDatas[i];
                    nameFilterArray[i] = nfd.name_filter;
                }
            }
            else
            {
                Logger.Debug("filterDatas is null");
                nameFilterArray = new string[0];
            }
        }
    }

    #endregion 公共函数
}
