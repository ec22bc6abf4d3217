/*
 * Loads tip text records once from the "ConfigTipsData" bundle into a static dictionary keyed by
 * id, and serves them by id or by type. GetRandomLoadingTip builds on GetTipsByType, which
 * collects the content of every record of the given type.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ConfigTipsDataMgr
{
	private static Dictionary<int, ConfigTipsData> _tipsDataDict;
	
	public static void Add(ConfigTipsData data)
	{
		if (_tipsDataDict == null)
		{
			_tipsDataDict = new Dictionary<int, ConfigTipsData>();
		}
		
		if (_tipsDataDict.ContainsKey(data.id))
		{
			_tipsDataDict[data.id] = data;
		}
		else
		{
			_tipsDataDict.Add(data.id, data);
		}
	}
	
	public static ConfigTipsData Get(int id)
	{
		if (_tipsDataDict == null)
		{
			Load();
		}
		
		if (_tipsDataDict.ContainsKey(id))
		{
			return _tipsDataDict[id];
		}
		
		return null;
	}

	public static List<string> GetTipsByType(int type)
	{
		if (_tipsDataDict == null)
		{
			Load();
		}

		List<string> list = new List<string>();
		foreach (ConfigTipsData c in _tipsDataDict.Values)
		{
			if(c.type == type)
			{
				list.Add(c.content);
			}
		}
		// An empty match set becomes null, which GetRandomLoadingTip turns into an empty string.
		if (list.Count > 0)
		{
			return list;
		}
		return null;
	}

	public static string GetRandomLoadingTip(int type)
	{
		List<string> list = GetTipsByType(type);
		if (list == null)
		{
			return string.Empty;
		}

		return list[Utils.Rnd(0, list.Count)];
	}

	public static void Load()
	{
		// Load only acts while the dictionary is null, so if Add ran before the first lookup, the
		// bundle table is never read.
		if (_tipsDataDict == null)
		{
			AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigTipsData", string.Empty);
			ConfigAsset configAsset = bundle.mainAsset as ConfigAsset;
			ConfigData config = configAsset.Deserialize();
			Singleton<ConfigManager>.Instance.configs.Add(configAsset.name, config);
			bundle.Unload(false);
			
			ConfigTipsData[] configTipsDataClasses = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigTipsData>();
			if (configTipsDataClasses != null && configTipsDataClasses.Length > 0)
			{
				foreach (ConfigTipsData c in configTipsDataClasses)
				{
					Add(c);
				}
			}
			else
			{
				Logger.Debug("提示表为null。");
				_tipsDataDict = new Dictionary<int, ConfigTipsData>();
			}
		}
	}
}
