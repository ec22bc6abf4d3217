/*
 * Keeps treasure award configs in a static dictionary keyed by id, filled once from the
 * "ConfigTreasureAwardData" bundle on the first Get; Get returns null for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ConfigTreasureAwardDataMgr
{
	private static Dictionary<int, ConfigTreasureAwardData> _treasureAwardDataDict;
	
	public static void Add(ConfigTreasureAwardData data)
	{
		if (_treasureAwardDataDict == null)
		{
			_treasureAwardDataDict = new Dictionary<int, ConfigTreasureAwardData>();
		}
		
		// A repeated id overwrites the earlier entry, so the last record with that id is the one
		// kept.
		if (_treasureAwardDataDict.ContainsKey(data.id))
		{
			_treasureAwardDataDict[data.id] = data;
		}
		else
		{
			_treasureAwardDataDict.Add(data.id, data);
		}
	}
	
	public static ConfigTreasureAwardData Get(int id)
	{
		if (_treasureAwardDataDict == null)
		{
			Load();
		}
		
		if (_treasureAwardDataDict.ContainsKey(id))
		{
			return _treasureAwardDataDict[id];
		}
		
		return null;
	}

	public static void Load()
	{
		if (_treasureAwardDataDict == null)
		{
			// The deserialized table is registered under the asset name in ConfigManager before
			// GetAllConfig reads it, and the bundle is unloaded with false so the loaded objects
			// stay alive.
			AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigTreasureAwardData", string.Empty);
			ConfigAsset configAsset = bundle.mainAsset as ConfigAsset;
			ConfigData config = configAsset.Deserialize();
			Singleton<ConfigManager>.Instance.configs.Add(configAsset.name, config);
			bundle.Unload(false);
			
			ConfigTreasureAwardData[] configTreasureAwardDataClasses = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigTreasureAwardData>();
			if (configTreasureAwardDataClasses != null && configTreasureAwardDataClasses.Length > 0)
			{
				foreach (ConfigTreasureAwardData c in configTreasureAwardDataClasses)
				{
					Add(c);
				}
			}
			else
			{
				// An empty table still leaves an empty dictionary, so later Get calls return null
				// without reloading.
				Logger.Debug("宝藏奖励数据为null。");
				_treasureAwardDataDict = new Dictionary<int, ConfigTreasureAwardData>();
			}
		}
	}
}
