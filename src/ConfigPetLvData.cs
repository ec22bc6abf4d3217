/*
 * Holds per-level values keyed by base_id and lv. Jet time, magnet and gold time each come as a
 * current and a max pair.
 */
using UnityEngine;

public class ConfigPetLvData:ConfigBase {
	public int id;
	public int base_id;
	public int lv;
	public int gold;
	public float jet_time;
	public float max_jet_time;
	public float magnet;
	public float max_magnet;
	public float gold_time;
	public float max_gold_time;
	public int pet_buff_id;
	public int parameter;
}
