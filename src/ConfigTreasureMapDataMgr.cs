/*
 * Follows the same pattern for treasure map configs: a static dictionary keyed by id is filled
 * once from the "ConfigTreasureMapData" bundle on the first Get, and unknown ids give null.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ConfigTreasureMapDataMgr
{
	private static Dictionary<int, ConfigTreasureMapData> _treasureMapDataDict;
	
	public static void Add(ConfigTreasureMapData data)
	{
		if (_treasureMapDataDict == null)
		{
			_treasureMapDataDict = new Dictionary<int, ConfigTreasureMapData>();
		}
		
		// A duplicate id replaces the earlier record, so the last one loaded is kept.
		if (_treasureMapDataDict.ContainsKey(data.id))
		{
			_treasureMapDataDict[data.id] = data;
		}
		else
		{
			_treasureMapDataDict.Add(data.id, data);
		}
	}
	
	public static ConfigTreasureMapData Get(int id)
	{
		if (_treasureMapDataDict == null)
		{
			Load();
		}
		
		if (_treasureMapDataDict.ContainsKey(id))
		{
			return _treasureMapDataDict[id];
		}
		
		return null;
	}

	public static void Load()
	{
		// Runs only while the dictionary is null, so any Add before the first Get means the bundle
		// is never read.
		if (_treasureMapDataDict == null)
		{
			AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigTreasureMapData", string.Empty);
			ConfigAsset configAsset = bundle.mainAsset as ConfigAsset;
			ConfigData config = configAsset.Deserialize();
			Singleton<ConfigManager>.Instance.configs.Add(configAsset.name, config);
			bundle.Unload(false);
			
			ConfigTreasureMapData[] configTreasureMapDataClasses = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigTreasureMapData>();
			if (configTreasureMapDataClasses != null && configTreasureMapDataClasses.Length > 0)
			{
				foreach (ConfigTreasureMapData c in configTreasureMapDataClasses)
				{
					Add(c);
				}
			}
			else
			{
				Logger.Debug("宝藏地图数据为null。");
				// Leaving an empty dictionary here stops every later Get from retrying the load.
				_treasureMapDataDict = new Dictionary<int, ConfigTreasureMapData>();
			}
		}
	}
}
