/*
 * Holds a skill's numeric settings, its buff id list and its presentation strings. duration and
 * cooldown are floats, and there are no methods.
 */
using UnityEngine;

//SELF_START
using LitJson;
//SELF_END

public class ConfigSkillData:ConfigBase {
	public int id;
	public string name;
	public int type;
    public int passive_type;
	public int job;
	public int open_lv;
    public float duration;
	public float cooldown;
	public int[] buffs;
	public string desc;
	public string icon;
    public string fly_ui_icon;
	public int ui_pos;
	public string snd;
	public string effect;
}
