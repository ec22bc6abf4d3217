/*
 * Holds an item's numeric effects, its buff id list and its presentation strings as plain public
 * fields. There are no methods, so every value is used exactly as loaded.
 */
using UnityEngine;

//SELF_START
//SELF_END

public class ConfigItemData:ConfigBase {
	public int id;
	public string name;
	public int type;
	public int sub_type;
	public int score_add;
	public int gold_add;
	public float energy_add;
	public int attract;
	public int[] buffs;
	public int conv_id;
	public string desc;
	public string model;
	public string icon;
	public int hit_flags;
	public string hit_effect;
	public string hit_ui_effect;
	public string hit_soundfx;
	public float snd_trigger_dist;
}
