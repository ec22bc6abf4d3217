/*
 * Config row for one achievement: texts, type, reward, trigger data, next id and icon.
 */
using UnityEngine;

public class ConfigAchievementData : ConfigBase
{

	public int id;
	public string name;
	public string desc;
	public int type;
	public int reward_base_id;
	public int reward_num;
	public string trigger;
	public string trigger_args;
	public int next_id;
	public string icon;
}
