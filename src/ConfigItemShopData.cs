/*
 * Describes one shop entry and reads parts of it from JSON strings when asked. Each getter parses
 * item again on every call and may return a base_id, a num or a match in the nested item list.
 * GetEndTimestamp parses end_time as a six-number array. Nothing is cached, so a change to item or
 * end_time shows on the next call.
 */
using UnityEngine;

//SELF_START
using System;
using LitJson;
//SELF_END

public class ConfigItemShopData:ConfigBase {
	public int id;
	public int type;
	public int price_type;
	public int price;
	public string price_icon;
	public string desc;
	public string name;
	public string item;
	public string icon;
	public string hot_icon;
	public string begin_time;
	public string end_time;
	public string caption;
	public int sort_index;

    /// <summary>
    /// 取得该商品的base_id
    /// </summary>
    /// <returns></returns>
    public string GetRewardByBaseID()
    {
        JsonReader jr = new JsonReader(item);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("base_id"))
        {
            return (string)jd["base_id"];
        }

        return string.Empty;
    }

    /// <summary>
    /// 返回物品Id
    /// </summary>
    /// <returns></returns>
    public int GetItemId()
    {
        JsonReader jr = new JsonReader(item);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("base_id"))
        {
            int baseId = 0;
            // base_id is read as a JSON string and then converted to an int. A non-numeric string
            // or a missing key gives 0.
            if (int.TryParse((string)jd["base_id"], out baseId))
            {
                return baseId;
            }
        }

        return 0;
    }

    /// <summary>
    /// 返回物品数量
    /// </summary>
    /// <returns></returns>
    public int GetItemNum()
    {
        JsonReader jr = new JsonReader(item);
        JsonData jd = JsonMapper.ToObject(jr);

        // num is cast to int, so it must be a JSON integer. A missing key also gives 0.
        if (jd.Keys.Contains("num"))
        {
            int num = (int)jd["num"];
            return num;
        }

        return 0;
    }
    /// <summary>
    /// 是否该角色的礼包
    /// </summary>
    /// <param name="baseId"></param>
    /// <returns></returns>
    public bool IsCharacterLibao(int baseId)
    {
        JsonReader jr = new JsonReader(item);
        JsonData jd = JsonMapper.ToObject(jr);
        // Scans the nested item array and returns true at the first entry whose base_id, read as a
        // JSON integer, equals baseId. If there is no item key, the result is false.
        if (jd.Keys.Contains("item"))
        {
            JsonData itemData = jd["item"];
            for (int i = 0; i < itemData.Count; i++)
            {
                 int curBaseId = (int)itemData[i]["base_id"];
                 if (curBaseId == baseId)
                        return true; 
            }
        }
        
        return false;
    }

    public int GetEndTimestamp()
    {
        if (!string.IsNullOrEmpty(end_time))
        {
            JsonReader jr = new JsonReader(end_time);
            JsonData jd = JsonMapper.ToObject(jr);

            // The expected order is year, month, day, hour, minute, second. An empty end_time
            // returns 0 instead.
            int year = (int)jd[0];
            int monty = (int)jd[1];
            int day = (int)jd[2];
            int hour = (int)jd[3];
            int minute = (int)jd[4];
            int second = (int)jd[5];

            return Utils.TimestampInSecond(year, monty, day, hour, minute, second);
        }

        return 0;
    }
}
