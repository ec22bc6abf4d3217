/*
 * Maps player level to its level config record, loaded once from the "ConfigUserLvData" bundle on
 * the first Get.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ConfigUserLvDataMgr
{
	private static Dictionary<int, ConfigUserLvData> _expDataDict;
	
	public static void Add(ConfigUserLvData data)
	{
		if (_expDataDict == null)
		{
			_expDataDict = new Dictionary<int, ConfigUserLvData>();
		}
		
		// Records are keyed by lv rather than id, so Get's id argument is a level, and a duplicate
		// level keeps the last record loaded.
		if (_expDataDict.ContainsKey(data.lv))
		{
			_expDataDict[data.lv] = data;
		}
		else
		{
			_expDataDict.Add(data.lv, data);
		}
	}
	
	public static ConfigUserLvData Get(int id)
	{
		if (_expDataDict == null)
		{
			Load();
		}
		
		if (_expDataDict.ContainsKey(id))
		{
			return _expDataDict[id];
		}
		
		return null;
	}
	
	public static void Load()
	{
		// Runs only while the dictionary is null; an empty table leaves an empty dictionary, so
		// unknown levels return null without reloading.
		if (_expDataDict == null)
		{
			AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigUserLvData", string.Empty);
			ConfigAsset configAsset = bundle.mainAsset as ConfigAsset;
			ConfigData config = configAsset.Deserialize();
			Singleton<ConfigManager>.Instance.configs.Add(configAsset.name, config);
			bundle.Unload(false);
			
			ConfigUserLvData[] configUserLvDataClasses = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigUserLvData>();
			if (configUserLvDataClasses != null && configUserLvDataClasses.Length > 0)
			{
				foreach (ConfigUserLvData c in configUserLvDataClasses)
				{
					Add(c);
				}
			}
			else
			{
				Logger.Debug("等级经验配置表数据为null。");
				_expDataDict = new Dictionary<int, ConfigUserLvData>();
			}
		}
	}
}
