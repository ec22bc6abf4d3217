/*
 * Describes a playable character and reads its unlock price from the unlock_cost JSON object. Each
 * getter parses unlock_cost afresh. The cost type values it returns come from GameDefine.
 */
using UnityEngine;
using System.Collections.Generic;

//SELF_START
using LitJson;
using System;
using System.Linq;
//SELF_END

public class ConfigPlayerData:ConfigBase {
	public int id;
	public string name;
    public string eng_name;
	public string unlock_cost;
	public string avatar;
	public string icon;
	public string model;
	public string city_model;
	public string flyaway_model;
	public string propeller_effect;
	public string jet_effect;
    public string jet_effect2;
    public string trans_effect;
	public string desc;

	#region 解锁消费函数
	public string GetUnlockCostType()
    {
        JsonReader jr = new JsonReader(this.unlock_cost);
        JsonData jd = JsonMapper.ToObject(jr);

        // Keys are checked in the order fragment, diamond, gold. An object that holds several keys
        // reports the first one found, and an object with none gives null.
        if (jd.Keys.Contains("fragment"))
        {
            return GameDefine.CostTypeFragment;
        }
        else if (jd.Keys.Contains("diamond"))
        {
            return GameDefine.CostTypeDiamond;
        }
        else if (jd.Keys.Contains("gold"))
        {
            return GameDefine.CostTypeGold;
        }

        return null;
    }

    public int GetGoldCost()
    {
        JsonReader jr = new JsonReader(this.unlock_cost);
        JsonData jd = JsonMapper.ToObject(jr);

        // gold and diamond must be JSON integers. A missing key returns 0.
        if (jd.Keys.Contains("gold"))
        {
            return (int)jd["gold"];
        }

        return 0;
    }

    public int GetDiamondCost()
    {
        JsonReader jr = new JsonReader(this.unlock_cost);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("diamond"))
        {
            return (int)jd["diamond"];
        }

        return 0;
    }

    public KeyValuePair<int, int> GetFragmentCost()
    {
        JsonReader jr = new JsonReader(this.unlock_cost);
        JsonData jd = JsonMapper.ToObject(jr);

        // Expects fragment to be an array of at least two integers, returned with Key as the first
        // element and Value as the second. Unlike the other getters, it does not check for the key
        // first.
        return new KeyValuePair<int, int>((int)jd["fragment"][0], (int)jd["fragment"][1]);
    }
	#endregion
}
