/*
 * Holds one daily quest row as plain public fields, with no logic.
 */
using UnityEngine;

public class ConfigDailyQuestData : ConfigBase {
	public int id;
	public string desc;
	public int reward_base_id;
	public int reward_num;
	public string trigger;
	public string trigger_args;
}
