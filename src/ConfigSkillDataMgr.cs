/*
 * Caches skill config records in a static dictionary keyed by id. The dictionary is filled lazily
 * on the first Get or Loop by Load, which deserializes the "ConfigSkillData" bundle, registers it
 * with ConfigManager and then passes every record through Add. GetByJob and GetByJob_Lv are built
 * on Loop, whose predicate returns true to stop the scan early.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ConfigSkillDataMgr
{
	private static Dictionary<int, ConfigSkillData> _skillDataDict;

	public static void Add(ConfigSkillData data)
	{
		if (_skillDataDict == null)
		{
			_skillDataDict = new Dictionary<int, ConfigSkillData>();
		}
		
		// A duplicate id replaces the earlier record, so the last one loaded wins.
		if (_skillDataDict.ContainsKey(data.id))
		{
			_skillDataDict[data.id] = data;
		}
		else
		{
			_skillDataDict.Add(data.id, data);
		}
	}
	
	public static ConfigSkillData Get(int id)
	{
		if (_skillDataDict == null)
		{
			Load();
		}

		if (_skillDataDict.ContainsKey(id))
		{
			return _skillDataDict[id];
		}
		
		return null;
	}
	/// <summary>
	/// 根据职业,返回对应的技能列表
	/// </summary>
	/// <param name="job"></param>
	/// <returns></returns>
	public static List<ConfigSkillData> GetByJob(int job)
	{
		List<ConfigSkillData> skillDataList = new List<ConfigSkillData>();
		Loop(csd => 
		{
			if(csd.job == job)
			{
				skillDataList.Add(csd);
			}
			// Returning false keeps Loop running so every record of the job is gathered; the
			// result is an empty list, not null, when none match.
			return false;
		});
		return skillDataList;
	}
    /// <summary>
    /// 根据职业和等级，返回对应的技能
    /// </summary>
    /// <param name="job"></param>
    /// <returns></returns>
    public static ConfigSkillData GetByJob_Lv(int job, int lv)
    {
		// When no record matches both job and open_lv, the caller gets this default-constructed
		// instance rather than null; with several matches, the first one reached in dictionary
		// enumeration wins.
		ConfigSkillData data = new ConfigSkillData();
		Loop(csd =>
		{
			if (csd.job == job && csd.open_lv == lv)
			{
				data = csd;
				return true;
			}
			else
			{
				return false;
			}
		});
        return data;
    }

	public static void Loop(System.Predicate<ConfigSkillData> func)
	{
		if (_skillDataDict == null)
		{
			Load();
		}
		foreach (var item in _skillDataDict)
		{
			if(func(item.Value))
			{
				break;
			}
		}
	}

	public static void Load()
	{
		// The null check makes loading happen once; an empty or missing table still leaves an
		// empty dictionary, so later lookups don't reload.
		if (_skillDataDict == null)
		{
			AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigSkillData", string.Empty);
			ConfigAsset configAsset = bundle.mainAsset as ConfigAsset;
			ConfigData config = configAsset.Deserialize();
			Singleton<ConfigManager>.Instance.configs.Add(configAsset.name, config);
			bundle.Unload(false);
			
			ConfigSkillData[] configSkillDataClasses = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigSkillData>();
			if (configSkillDataClasses != null && configSkillDataClasses.Length > 0)
			{
				foreach (ConfigSkillData c in configSkillDataClasses)
				{
					Add(c);
				}
			}
			else
			{
				Logger.Debug("技能信息配置表数据为null。");
				_skillDataDict = new Dictionary<int, ConfigSkillData>();
			}
		}
	}
}
