/*
 * Holds one dungeon's configuration and turns its JSON string fields into usable values. Init
 * parses star_1 to star_3 into cached conditions and speed into a base and a delta, so it must run
 * before GetConditionByStar, GetBaseSpeed or GetDeltaSpeed. The other getters reparse cost, scenes
 * or the star strings on each call. objective_type, cast to User.ObjectiveTypes, decides which
 * condition argument is the goal count and how description, target and target_des are filled as
 * format strings. Missing keys mostly yield zero, an empty string or None.
 */
using UnityEngine;
using LitJson;

public class ConfigDungeonData : ConfigBase {
	/// <summary>
	/// The rewards of a star: BASE its "reward", ADD its "fixed_reward" (GetRewardByStar's type).
	/// </summary>
	public enum RewardState { BASE = 1, ADD = 2 }

	/// <summary>
	/// Holds up to three integers from a star's "args" array, whose meaning depends on
	/// objective_type. For item pickups, arg1 is an item id and arg2 the count.
	/// </summary>
	public struct Condition {
		public int arg1;
		public int arg2;
		public int arg3;
	}

	/// <summary>
	/// type takes the cost's base_id and num its amount; each stays 0 when its key is absent.
	/// </summary>
	public struct CostStruct {
		public int type;
		public int num;
	}

	/// <summary>
	/// item_id comes from a reward entry's base_id, and count from its num.
	/// </summary>
	public struct Reward {
		public int item_id;
		public int count;
	}
	
	public int id;
	public int category_id;
	public int type;
	public int next_id;
	public string name;
	public string description;
	public string target;
	public string target_des;
	public int objective_type;
	public int block;
	public string star_1;
	public string star_2;
	public string star_3;
	public string qualified;
	public string cost;
	public string scenes;
	public string speed;
	public int recommend_role_id;
	public string reason;
	public string[] music;
	public float map_lenth; // 关卡地图长度
	public int open;
	public float energy_ratio;

	/// <summary>
	/// Four slots indexed 0..3, filled once by Init. Slots 2 and 3 both hold star_3's condition.
	/// </summary>
	private ConfigDungeonData.Condition[] m_conds = new ConfigDungeonData.Condition[4];
	private float m_base_speed;
	private float m_delta_speed;

	public void Init()
	{
		for (int i = 0; i < m_conds.Length; i++)
		{
			// The ref local writes the parsed struct straight into the array slot.
			ref ConfigDungeonData.Condition cond = ref m_conds[i];
			cond = GetConditionByStarInternal(i);
		}

		m_base_speed = GetBaseSpeedInternal();
		m_delta_speed = GetDeltaSpeedInternal();
	}

	private ConfigDungeonData.Condition GetConditionByStarInternal(int star)
	{
		ConfigDungeonData.Condition cond;
		cond = new ConfigDungeonData.Condition();
		
		string strJson = string.Empty;
		// Star indexes here are zero-based, unlike GetRewardByStar's 1..3. Index 0 reads star_1, 1
		// reads star_2, and 2 and 3 read star_3. Any other index returns an all-zero condition.
		switch (star)
		{
		case 0:
			strJson = star_1;
			break;
		case 1:
			strJson = star_2;
			break;
		case 2:
		case 3:
			strJson = star_3;
			break;
		default:
			return cond;
		}
		
		JsonReader reader = new JsonReader(strJson);
		JsonData jd = JsonMapper.ToObject(reader);
		
		if (jd.Keys.Contains("args"))
		{
			// Only args arrays of length 1, 2 or 3 are used, with absent entries set to 0; for
			// example, [1001, 20] gives arg1 1001, arg2 20 and arg3 0. Any other length, or no
			// args key, leaves all three at 0.
			if (jd["args"].Count == 1)
			{
				cond.arg1 = (int)jd["args"][0];
				cond.arg2 = 0;
				cond.arg3 = 0;
			}
			else if (jd["args"].Count == 2)
			{
				cond.arg1 = (int)jd["args"][0];
				cond.arg2 = (int)jd["args"][1];
				cond.arg3 = 0;
			}
			else if (jd["args"].Count == 3)
			{
				cond.arg1 = (int)jd["args"][0];
				cond.arg2 = (int)jd["args"][1];
				cond.arg3 = (int)jd["args"][2];
			}
		}

		return cond;
	}

	public ConfigDungeonData.Condition GetConditionByStar(int star) {
		// Reads the cached condition. star must be 0..3, or the array index throws, and before
		// Init runs the result is all zeros.
		return m_conds[star];
	}

	public System.Collections.Generic.List<ConfigDungeonData.Reward> GetRewardByStar(int starcount, int rewardtype) {
		System.Collections.Generic.List<ConfigDungeonData.Reward> rewardList = new System.Collections.Generic.List<ConfigDungeonData.Reward>();

		string strJson = string.Empty;
		string strReward = string.Empty;

		// starcount must be 1..3, and rewardtype 1 (BASE, "reward") or 2 (ADD, "fixed_reward").
		// Anything else returns an empty list without parsing.
		switch (starcount) {
			
		case 1:
			strJson = star_1;
			break;
		case 2:
			strJson = star_2;
			break;
		case 3:
			strJson = star_3;
			break;
		default:
			return rewardList;
		}
		switch (rewardtype) {
			
		case 1:
			strReward = "reward";
			break;
		case 2:
			strReward = "fixed_reward";
			break;
		default:
			return rewardList;
		}

		JsonReader reader = new JsonReader(strJson);
		JsonData jd = JsonMapper.ToObject(reader);

		if (jd.Keys.Contains (strReward)) {

			JsonData rewards = jd[strReward];

			// Each entry is read for base_id and num; for example, [{"base_id":5,"num":3}] yields
			// one Reward with item_id 5 and count 3.
			for(int i = 0;i< rewards.Count; i ++)
			{
				ConfigDungeonData.Reward reward = new ConfigDungeonData.Reward();

				reward.item_id = (int)rewards[i]["base_id"];
				reward.count = (int)rewards[i]["num"];
				rewardList.Add(reward);
			}

		}

		return rewardList;
	}

	public int GetConditionNum(ConfigDungeonData.Condition cond)
	{
		// Picks which argument holds the goal count. The four item-pickup types use arg2, because
		// arg1 is the item id there, and every other type uses arg1.
		switch ((User.ObjectiveTypes)objective_type)
		{
		case User.ObjectiveTypes.FlyDistance:
		case User.ObjectiveTypes.FlySeconds:
		case User.ObjectiveTypes.FlySecondsByMagnet:
		case User.ObjectiveTypes.FlySecondsByPropeller:
		case User.ObjectiveTypes.FlySecondsByGoldStar:
		case User.ObjectiveTypes.JumpObstacleTimes:
		case User.ObjectiveTypes.InRainbowTimes:
		case User.ObjectiveTypes.DodgeBossAttackTimes:
		case User.ObjectiveTypes.Score:
		case User.ObjectiveTypes.FlyDistanceAndCheckSeconds:
			return cond.arg1;
		case User.ObjectiveTypes.PickupItems:
		case User.ObjectiveTypes.PickupItemsByMagnet:
		case User.ObjectiveTypes.PickupItemsInRainbow:
		case User.ObjectiveTypes.PickupItemsAndCheckDistance:
			return cond.arg2;
		}

		return cond.arg1;
	}

	public string GetDescription(ConfigDungeonData.Condition cond, int currentNum = -1)
	{
		string description_str = string.Empty;
		
		switch ((User.ObjectiveTypes)objective_type)
		{
		case User.ObjectiveTypes.FlyDistance:
		case User.ObjectiveTypes.FlySeconds:
		case User.ObjectiveTypes.FlySecondsByMagnet:
		case User.ObjectiveTypes.FlySecondsByPropeller:
		case User.ObjectiveTypes.FlySecondsByGoldStar:
		case User.ObjectiveTypes.JumpObstacleTimes:
		case User.ObjectiveTypes.InRainbowTimes:
		case User.ObjectiveTypes.DodgeBossAttackTimes:
		case User.ObjectiveTypes.Score:
			// A negative currentNum (the default) fills in the plain goal. Otherwise progress is
			// shown as "current/goal", so 30 and 100 give "30/100".
			if (currentNum < 0) {
				description_str = string.Format(description, cond.arg1);
			} else {
				description_str = string.Format(description, currentNum + "/" + cond.arg1);
			}
			break;
		case User.ObjectiveTypes.PickupItems:
		case User.ObjectiveTypes.PickupItemsByMagnet:
		case User.ObjectiveTypes.PickupItemsInRainbow:
			if (currentNum < 0) {
				// Placeholder 0 gets the item name looked up by arg1, and placeholder 1 the count
				// or progress from arg2.
				description_str = string.Format(description, ConfigItemDataMgr.Get(cond.arg1).name, cond.arg2);
			}
			else {
				description_str = string.Format(description, ConfigItemDataMgr.Get(cond.arg1).name, currentNum + "/" + cond.arg2);
			}
			break;
		case User.ObjectiveTypes.FlyDistanceAndCheckSeconds:
			if (currentNum < 0) {
				// Here arg2 is placed first and arg1 is the goal paired with progress.
				description_str = string.Format(description, cond.arg2, cond.arg1);
			} else {
				description_str = string.Format(description, cond.arg2, currentNum + "/" + cond.arg1);
			}
			break;
		case User.ObjectiveTypes.PickupItemsAndCheckDistance:
			if(currentNum < 0) {
				// Three placeholders: arg3, then the item name from arg1, then the count or
				// progress from arg2.
				description_str = string.Format(description, cond.arg3, ConfigItemDataMgr.Get(cond.arg1).name, cond.arg2);
			}else {
				description_str = string.Format(description, cond.arg3, ConfigItemDataMgr.Get(cond.arg1).name, currentNum + "/" + cond.arg2);
			}
			break;
		}
		
		// Objective types not listed return an empty string.
		return description_str;
	}

	public string GetDescriptionToNext(ConfigDungeonData.Condition condNext, int currentNum)
	{
		string description_str = string.Empty;
		switch ((User.ObjectiveTypes)objective_type)
		{
		case User.ObjectiveTypes.FlyDistance:
		case User.ObjectiveTypes.FlySeconds:
		case User.ObjectiveTypes.FlySecondsByMagnet:
		case User.ObjectiveTypes.FlySecondsByPropeller:
		case User.ObjectiveTypes.FlySecondsByGoldStar:
		case User.ObjectiveTypes.JumpObstacleTimes:
		case User.ObjectiveTypes.InRainbowTimes:
		case User.ObjectiveTypes.DodgeBossAttackTimes:
		case User.ObjectiveTypes.Score:
			// The description is wrapped in fixed leading and trailing text and filled with what
			// remains to reach the next star; for example, goal 500 minus current 320 gives 180.
			description_str = string.Format("再" + description + "就可以获得下一颗星星",
			                                (condNext.arg1 - currentNum));
			break;
		case User.ObjectiveTypes.PickupItems:
		case User.ObjectiveTypes.PickupItemsByMagnet:
		case User.ObjectiveTypes.PickupItemsInRainbow:
			description_str = string.Format("再" + description + "就可以获得下一颗星星",
			                                ConfigItemDataMgr.Get(condNext.arg1).name, (condNext.arg2 - currentNum));
			break;
		case User.ObjectiveTypes.FlyDistanceAndCheckSeconds:
			description_str = string.Format("再" + description + "就可以获得下一颗星星", condNext.arg2, (condNext.arg1 - currentNum));
			break;
		case User.ObjectiveTypes.PickupItemsAndCheckDistance:
			description_str = string.Format("再" + description + "就可以获得下一颗星星", condNext.arg3, ConfigItemDataMgr.Get(condNext.arg1).name,condNext.arg2 - currentNum);
			break;
		}
		return description_str;
	}
	
	public string GetTarget(ConfigDungeonData.Condition cond)
	{
		string target_str = string.Empty;
		switch ((User.ObjectiveTypes)objective_type)
		{
		case User.ObjectiveTypes.FlyDistance:
		case User.ObjectiveTypes.FlySeconds:
		case User.ObjectiveTypes.FlySecondsByMagnet:
		case User.ObjectiveTypes.FlySecondsByPropeller:
		case User.ObjectiveTypes.FlySecondsByGoldStar:
		case User.ObjectiveTypes.JumpObstacleTimes:
		case User.ObjectiveTypes.InRainbowTimes:
		case User.ObjectiveTypes.DodgeBossAttackTimes:
		case User.ObjectiveTypes.Score:
			target_str = target;
			break;
		case User.ObjectiveTypes.PickupItems:
		case User.ObjectiveTypes.PickupItemsByMagnet:
		case User.ObjectiveTypes.PickupItemsInRainbow:
			string itemName = string.Empty;
			// An item name supplied by TextPicture_UILabel.ReplaceItemId is preferred, and the
			// item table's name is used only when that call returns false.
			if(!TextPicture_UILabel.ReplaceItemId(cond.arg1,ref itemName)) {
				itemName = ConfigItemDataMgr.Get(cond.arg1).name;
			}
			target_str = string.Format(target, itemName);
			break;
		case User.ObjectiveTypes.FlyDistanceAndCheckSeconds:
			target_str = string.Format(target, cond.arg2, cond.arg1);
			break;
		case User.ObjectiveTypes.PickupItemsAndCheckDistance:
			// Unlike GetDescription, the target text puts the count arg2 before the item name.
			target_str = string.Format(target, cond.arg3, cond.arg2, ConfigItemDataMgr.Get(cond.arg1).name);
			break;
		}
		
		return target_str;
	}

	public string Gettarget_des(ConfigDungeonData.Condition cond)
	{
		string target_des_str = string.Empty;
		switch ((User.ObjectiveTypes)objective_type)
		{
		case User.ObjectiveTypes.FlyDistance:
		case User.ObjectiveTypes.FlySeconds:
		case User.ObjectiveTypes.FlySecondsByMagnet:
		case User.ObjectiveTypes.FlySecondsByPropeller:
		case User.ObjectiveTypes.FlySecondsByGoldStar:
		case User.ObjectiveTypes.JumpObstacleTimes:
		case User.ObjectiveTypes.InRainbowTimes:
		case User.ObjectiveTypes.DodgeBossAttackTimes:
		case User.ObjectiveTypes.Score:
			target_des_str = string.Format(target_des, cond.arg1);
			break;
		case User.ObjectiveTypes.PickupItems:
		case User.ObjectiveTypes.PickupItemsByMagnet:
		case User.ObjectiveTypes.PickupItemsInRainbow:
			string itemName = string.Empty;
			if(!TextPicture_UILabel.ReplaceItemId(cond.arg1,ref itemName)) {
				itemName = ConfigItemDataMgr.Get(cond.arg1).name;
			}
			// target_des takes the count first and then the item name.
			target_des_str = string.Format(target_des, cond.arg2, itemName);
			break;
		case User.ObjectiveTypes.FlyDistanceAndCheckSeconds:
			target_des_str = string.Format(target_des, cond.arg2, cond.arg1);
			break;
		case User.ObjectiveTypes.PickupItemsAndCheckDistance:
			target_des_str = string.Format(target_des, cond.arg3, cond.arg2, ConfigItemDataMgr.Get(cond.arg1).name);
			break;
		}
		
		return target_des_str;
	}
	
	/// <summary>
	/// Parses cost on each call; for example, {"base_id":2,"num":5} gives type 2 and num 5.
	/// </summary>
	public CostStruct GetCost() {
		CostStruct st = new CostStruct();
		
		JsonReader reader = new JsonReader(cost);
		JsonData jd = JsonMapper.ToObject(reader);
		
		if (jd.Keys.Contains("base_id"))
		{
			st.type = (int)jd["base_id"];
		}
		
		if (jd.Keys.Contains("num"))
		{
			st.num = (int)jd["num"];
		}
		
		return st;
	}
	
	public int GetSceneByType(SceneController.Types type) {
		string strType = string.Empty;
		// Terrain, Rainbow and Storm map to the keys sid1, sid2 and sid3 in scenes. Other types
		// return 0 before scenes is parsed.
		switch (type) {
		case SceneController.Types.Terrain:
			strType = "sid1";
			break;
		case SceneController.Types.Rainbow:
			strType = "sid2";
			break;
		case SceneController.Types.Storm:
			strType = "sid3";
			break;
		default:
			return 0;
		}
		
		JsonReader reader = new JsonReader(scenes);
		JsonData jd = JsonMapper.ToObject(reader);
		
		if (jd.Keys.Contains(strType)) {
			int nSceneId = 0;
			// The scene id is stored as a string. Text that fails to parse gives 0, as does a
			// missing key.
			int.TryParse((string)jd[strType], out nSceneId);
			
			return nSceneId;
		}
		return 0;
	}
	
	public SceneController.Types GetStartScene() {
		string startScene = string.Empty;
		
		JsonReader reader = new JsonReader(scenes);
		JsonData jd = JsonMapper.ToObject(reader);
		
		// A missing start key leaves the empty string, which falls through to None.
		if (jd.Keys.Contains("start")) {
			startScene = (string)jd["start"];
		}

        switch (startScene)
        {
        case "sid1":
            return SceneController.Types.Terrain;
        case "sid2":
            return SceneController.Types.Rainbow;
        case "sid3":
            return SceneController.Types.Storm;
        }

        return SceneController.Types.None;
	}

	private float GetBaseSpeedInternal()
	{
		float speedBase = 0f;
		// speed holds base and delta as strings, as in {"base":"8.5","delta":"0.2"}. A missing or
		// unparsable value yields 0.
		JsonReader reader = new JsonReader(speed);
		JsonData jd = JsonMapper.ToObject(reader);
		
		if (jd.Keys.Contains("base")) {
			float.TryParse((string)jd["base"], out speedBase);
		}

		return speedBase;
	}

	public float GetBaseSpeed()
	{
		// Returns the value cached by Init, or 0 before Init runs.
		return m_base_speed;
	}

	private float GetDeltaSpeedInternal()
	{
		float speedDelta = 0f;
		JsonReader reader = new JsonReader(speed);
		JsonData jd = JsonMapper.ToObject(reader);
		
		if (jd.Keys.Contains("delta")) {
			float.TryParse((string)jd["delta"], out speedDelta);
		}

		return speedDelta;
	}

	public float GetDeltaSpeed()
	{
		return m_delta_speed;
	}
}
