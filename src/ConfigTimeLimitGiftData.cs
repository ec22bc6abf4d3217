/*
 * Describes a time-limited gift. reward is a JSON array of base_id and num pairs, and end_time is
 * a six-number date array. The getters parse these strings on every call. GetEndDateTime and
 * GetEndTimestamp read the same date array and differ only in the type of their result.
 */
using UnityEngine;
using System.Collections.Generic;

//SELF_START
using LitJson;
using System;
//SELF_END

public class ConfigTimeLimitGiftData:ConfigBase {
	public int id;
	public string reward;
	public string end_time;

    /// <summary>
    /// 返回礼包中的物品列表
    /// </summary>
    /// <returns></returns>
    public List<GiftData> GetGiftItems()
    {
        List<GiftData> items = new List<GiftData>();

        int base_id = 0;
        int num = 0;

        JsonReader jr = new JsonReader(reward);
        JsonData jd = JsonMapper.ToObject(jr);

        // reward is a top-level array. Each entry's values may be numbers or digit strings,
        // because they pass through ToString and int.Parse.
        for (int i = 0; i < jd.Count; i++)
        {
            base_id = int.Parse(jd[i]["base_id"].ToString());
            num = int.Parse(jd[i]["num"].ToString());

            items.Add(new GiftData(base_id, num));
        }
        
        return items;
    }

    public DateTime GetEndDateTime()
    {
        if (!string.IsNullOrEmpty(end_time))
        {
            JsonReader jr = new JsonReader(end_time);
            JsonData jd = JsonMapper.ToObject(jr);

            // The expected order is year, month, day, hour, minute, second.
            int year = (int)jd[0];
            int monty = (int)jd[1];
            int day = (int)jd[2];
            int hour = (int)jd[3];
            int minute = (int)jd[4];
            int second = (int)jd[5];

            return new DateTime(year, monty, day, hour, minute, second);
        }

        // An empty end_time yields DateTime's default, the minimum value. Components out of range
        // make the DateTime constructor throw.
        return new DateTime();
    }

    public int GetEndTimestamp()
    {
        if (!string.IsNullOrEmpty(end_time))
        {
            JsonReader jr = new JsonReader(end_time);
            JsonData jd = JsonMapper.ToObject(jr);

            int year = (int)jd[0];
            int monty = (int)jd[1];
            int day = (int)jd[2];
            int hour = (int)jd[3];
            int minute = (int)jd[4];
            int second = (int)jd[5];

            return Utils.TimestampInSecond(year, monty, day, hour, minute, second);
        }

        // An empty end_time gives 0 here.
        return 0;
    }

    public struct GiftData
    {
        public int base_id;
        public int num;

        public GiftData(int base_id, int num)
        {
            this.base_id = base_id;
            this.num = num;
        }
    }
}
