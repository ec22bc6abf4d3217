/*
 * Describes one purchasable product and reads its contents from JSON strings when asked. item and
 * first_item are separate objects, each with base_id and num. item may also hold a nested item
 * array, which GetGiftItems turns into GiftData values. Each getter parses its source string again
 * on every call and caches nothing.
 */
using UnityEngine;
using System.Collections.Generic;

//SELF_START
using System;
using LitJson;
//SELF_END

public class ConfigPurchaseData:ConfigBase 
{
	public int id;
	public string app_product_id;
	public int platform;
	public int type;
	public int price;
    public string first_recharge_desc;
	public string desc;
	public string name;
	public string discount;
	public string item;
    public string first_item;
	public string icon;
	public string hot_icon;
	public string caption;
	public string texture;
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
            // base_id must be a JSON string holding digits. A non-numeric string or a missing key
            // gives 0.
            if (int.TryParse((string)jd["base_id"], out baseId))
            {
                return baseId;
            }
        }

        return 0;
    }

    /// <summary>
    /// 返回物品Id
    /// </summary>
    /// <returns></returns>
    public string GetItemIdToString()
    {
        // Returns base_id as the raw string, or an empty string when the key is absent. This lets
        // a caller tell a missing key apart from the text "0".
        JsonReader jr = new JsonReader(item);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("base_id"))
        {
            return (string)jd["base_id"];           
        }

        return string.Empty;
    }


    /// <summary>
    /// 返回物品数量
    /// </summary>
    /// <returns></returns>
    public int GetItemNum()
    {
        JsonReader jr = new JsonReader(item);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("num"))
        {
            int num = (int)jd["num"];
            return num;
        }

        return 0;
    }

    /// <summary>
    /// 返回首充物品Id
    /// </summary>
    /// <returns></returns>
    public int GetFirstItemId()
    {
        // Reads first_item instead of item, with the same base_id string rule as GetItemId.
        JsonReader jr = new JsonReader(first_item);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("base_id"))
        {
            int baseId = 0;
            if (int.TryParse((string)jd["base_id"], out baseId))
            {
                return baseId;
            }
        }

        return 0;
    }

    /// <summary>
    /// 返回首充物品数量
    /// </summary>
    /// <returns></returns>
    public int GetFirstItemNum()
    {
        JsonReader jr = new JsonReader(first_item);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("num"))
        {
            int num = (int)jd["num"];
            return num;
        }

        return 0;
    }

    /// <summary>
    /// 返回礼包中的物品列表
    /// </summary>
    /// <returns></returns>
    public List<GiftData> GetGiftItems()
    {
        List<GiftData> items = new List<GiftData>();

        int base_id = 0;
        int num = 0;

        JsonReader jr = new JsonReader(item);
        JsonData jd = JsonMapper.ToObject(jr);

        // Returns null, not an empty list, when item has no item key, so callers must check for
        // null. An item array with no entries gives an empty list.
        if (jd.Keys.Contains("item"))
        {        
            for (int i = 0; i < jd["item"].Count; i++)
            {
                // Going through ToString and int.Parse accepts base_id and num whether they are
                // stored as JSON numbers or as digit strings. Any other value throws.
                base_id = int.Parse(jd["item"][i]["base_id"].ToString());
                num = int.Parse(jd["item"][i]["num"].ToString());

                items.Add(new GiftData(base_id, num));
            }

            return items;
        }

        return null;
    }
        
    /// <summary>
    /// A value pair of an item id and its count, produced by GetGiftItems.
    /// </summary>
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
