/*
 * Holds per-level data keyed by base_id and lv: costs, coefficients, current and max stat pairs,
 * and a quick level-up diamond price. Fields only.
 */
using UnityEngine;

public class ConfigPlayerLvData:ConfigBase {
	public int id;
	public int base_id;
	public int lv;
	public int gold;
	public int diamond;
	public int star;
	public float gold_co;
	public float point_co;
	public float jet_time;
	public float max_jet_time;
	public float magnet;
	public float max_magnet;
	public float gold_time;
	public float max_gold_time;
	public int quick_lv_up_diamond;
}
