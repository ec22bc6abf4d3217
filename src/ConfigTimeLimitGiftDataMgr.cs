/*
 * Holds time-limited gift configs in a static dictionary keyed by id, loaded lazily from the
 * "ConfigTimeLimitGiftData" bundle the first time Get or GetAllGifts runs. All the "current gift"
 * queries go through GetAllGifts, which copies the records into a list sorted by end timestamp,
 * and then compare each end against the current Unix time in seconds. The current gift is the
 * first one whose end is still ahead, and its start is taken as the end of the latest gift already
 * over.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigTimeLimitGiftDataMgr
{
	private static Dictionary<int, ConfigTimeLimitGiftData> _giftDataDict;
	
	public static void Add(ConfigTimeLimitGiftData data)
	{
		if (_giftDataDict == null)
		{
			_giftDataDict = new Dictionary<int, ConfigTimeLimitGiftData>();
		}
		
		if (_giftDataDict.ContainsKey(data.id))
		{
			_giftDataDict[data.id] = data;
		}
		else
		{
			_giftDataDict.Add(data.id, data);
		}
	}
	
	public static ConfigTimeLimitGiftData Get(int id)
	{
		if (_giftDataDict == null)
		{
			Load();
		}
		
		if (_giftDataDict.ContainsKey(id))
		{
			return _giftDataDict[id];
		}
		
		return null;
	}

	public static ConfigTimeLimitGiftData GetCurrentGift()
	{
		List<ConfigTimeLimitGiftData> gifts = GetAllGifts();
		for (int i = 0, max = gifts.Count; i < max; ++i)
		{
			// With ends 100, 200, 300 and now 150, the gift ending at 200 is returned; the result
			// is null once every gift has ended or the table is empty.
			if (Utils.UnixNowTicksInSecond() < gifts[i].GetEndTimestamp())
			{
				return gifts[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The timestamp of current gift, start of it
	/// </summary>
	/// <returns>TIMESTAMP</returns>
	public static int GetCurrentGiftStartTimestamp()
	{
		List<ConfigTimeLimitGiftData> gifts = GetAllGifts();
		int lastEnd = 0;
		for (int i = 0, max = gifts.Count; i < max; ++i)
		{
			// No break is needed because the list is ascending, so the last passed end written
			// here is the latest one; with ends 100, 200, 300 and now 250 this gives 200, and 0
			// when nothing has ended.
			if (Utils.UnixNowTicksInSecond() >= gifts[i].GetEndTimestamp())
			{
				lastEnd = gifts[i].GetEndTimestamp();
			}
		}
		// from 1970...
		return lastEnd;
	}

	/// <summary>
	/// The timestamp of current gift, start of it
	/// </summary>
	/// <returns>DATETIME</returns>
	public static System.DateTime GetCurrentGiftStartDateTime()
	{
		List<ConfigTimeLimitGiftData> gifts = GetAllGifts();
		System.DateTime lastEnd = new System.DateTime();
		for (int i = 0, max = gifts.Count; i < max; ++i)
		{
			// Stops at the first gift still running; if none has ended yet, the default DateTime
			// is returned.
			if (Utils.UnixNowTicksInSecond() < gifts[i].GetEndTimestamp())
			{
				break;
			}
			else
			{
				lastEnd = gifts[i].GetEndDateTime();
			}
		}
		return lastEnd;
	}

	public static System.DateTime GetCurrentGiftEndDateTime()
	{
		List<ConfigTimeLimitGiftData> gifts = GetAllGifts();
		System.DateTime lastEnd = new System.DateTime();
		for (int i = 0, max = gifts.Count; i < max; ++i)
		{
			// If every gift has already ended, the default DateTime is returned.
			if (Utils.UnixNowTicksInSecond() < gifts[i].GetEndTimestamp())
			{
				lastEnd = gifts[i].GetEndDateTime();
				break;
			}
		}
		return lastEnd;
	}

	public static List<ConfigTimeLimitGiftData> GetAllGifts()
	{
		if (_giftDataDict == null)
		{
			Load();
		}

		List<ConfigTimeLimitGiftData> gifts = new List<ConfigTimeLimitGiftData>();
		foreach (var item in _giftDataDict)
		{
			gifts.Add(item.Value);
		}

		// Sorts ascending by end timestamp; every current-gift query above depends on this order.
		gifts.Sort(new System.Comparison<ConfigTimeLimitGiftData>((ConfigTimeLimitGiftData small, ConfigTimeLimitGiftData big)=>{
			return small.GetEndTimestamp() - big.GetEndTimestamp();
		}));

		return gifts;
	}

	public static void Load()
	{
		if (_giftDataDict == null)
		{
			AssetBundle bundle = Singleton<AssetMgr>.Instance.LoadSingleBundle("ConfigTimeLimitGiftData", string.Empty);
			ConfigAsset configAsset = bundle.mainAsset as ConfigAsset;
			ConfigData config = configAsset.Deserialize();
			Singleton<ConfigManager>.Instance.configs.Add(configAsset.name, config);
			bundle.Unload(false);
			
			ConfigTimeLimitGiftData[] configTimeLimitGiftDataClasses = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigTimeLimitGiftData>();
			if (configTimeLimitGiftDataClasses != null && configTimeLimitGiftDataClasses.Length > 0)
			{
				foreach (ConfigTimeLimitGiftData c in configTimeLimitGiftDataClasses)
				{
					Add(c);
				}
			}
			else
			{
				Logger.Debug("TimeLimitGift列表数据为null。");
				_giftDataDict = new Dictionary<int, ConfigTimeLimitGiftData>();
			}
		}
	}
}
