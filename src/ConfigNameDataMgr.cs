/*
 * Holds name table rows in a static dictionary keyed by id, loaded from the table's asset bundle
 * the first time any reader finds it null. GetFirstNameList and GetLastNameList pull the name1 and
 * name2 columns out of every row. GetRandomName picks one entry from each list and joins them. The
 * two parts are chosen independently, so a generated name can combine a name1 and a name2 from
 * different rows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 名字表--管理器
/// </summary>
public static class ConfigNameDataMgr
{
    #region 数据

    /// <summary>
    /// 名字表--数据字典
    /// </summary>
    private static Dictionary<int, ConfigNameData> _nameDataDict;

    #endregion 数据

    #region 公共函数

    /// <summary>
    /// 添加名字表--数据
    /// </summary>
    /// <param name="data">名字表--数据</param>
    public static void Add(ConfigNameData data)
    {
        if (_nameDataDict == null)
        {
            _nameDataDict = new Dictionary<int, ConfigNameData>();
        }
        // A repeated id replaces the earlier row rather than throwing.
        if (_nameDataDict.ContainsKey(data.id))
        {
            _nameDataDict[data.id] = data;
        }
        else
        {
            _nameDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 获取名字表--数据
    /// </summary>
    /// <param name="id">名字表--数据ID</param>
    /// <returns>名字表--数据</returns>
    public static ConfigNameData Get(int id)
    {
        // Loads on first call; an empty table leaves the dictionary empty, so this returns null.
        if (_nameDataDict == null)
        {
            Load();
        }
        if (_nameDataDict.ContainsKey(id))
        {
            return _nameDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 随机获取一个名字
    /// </summary>
    /// <returns></returns>
    public static string GetRandomName()
    {
        List<string> firstNameList = GetFirstNameList();
        // If no row has a non-empty name1, firstNameList is empty and indexing it throws. The same
        // holds for lastNameList below.
        string firstName = firstNameList[Utils.Rnd(0, firstNameList.Count)];
        List<string> lastNameList = GetLastNameList();
        string lastName = lastNameList[Utils.Rnd(0, lastNameList.Count)];
        // Example: one row has name1 A and an empty name2, and another has an empty name1 and
        // name2 B. The lists are then [A] and [B], and the result is AB, built from two different
        // rows.
        return firstName + lastName;
    }

    /// <summary>
    /// 获得名字列表
    /// </summary>
    /// <returns></returns>
    public static List<string> GetFirstNameList()
    {
        if (_nameDataDict == null)
        {
            Load();
        }
        List<string> nameList = new List<string>();

        foreach (ConfigNameData data in _nameDataDict.Values)
        {
            // Rows with a null or empty name1 are skipped, so the list can be shorter than the
            // table. Its order follows dictionary enumeration.
            if (!string.IsNullOrEmpty(data.name1))
            {
                nameList.Add(data.name1);
            }
        }
        return nameList;
    }

    /// <summary>
    /// 获得名字列表
    /// </summary>
    /// <returns></returns>
    public static List<string> GetLastNameList()
    {
        if (_nameDataDict == null)
        {
            Load();
        }
        List<string> nameList = new List<string>();

        foreach (ConfigNameData data in _nameDataDict.Values)
        {
            if ( !string.IsNullOrEmpty( data.name2 ) )
            {
                nameList.Add(data.name2);
            }
        }
        return nameList;
    }

    /// <summary>
    /// 加载名字表--数据配置表
    /// </summary>
    public static void Load()
    {
        if (_nameDataDict == null)
        {
            AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigNameData");
            ConfigAsset asset = bundle.mainAsset as ConfigAsset;
            ConfigData data = asset.Deserialize();
            Singleton<ConfigManager>.Instance.configs.Add(asset.name, data);
            bundle.Unload(false);

            ConfigNameData[] datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigNameData>();
            if (datas != null && datas.Length > 0)
            {
                foreach (ConfigNameData datum in datas)
                {
                    Add(datum);
                }
            }
            else
            {
                Logger.Debug("名字表为null。");
                // Setting an empty dictionary marks the table as loaded, so an empty table does
                // not make every call reopen the bundle.
                _nameDataDict = new Dictionary<int, ConfigNameData>();
            }
        }
    }

    #endregion 公共函数
}
