/*
 * Holds a pet entry's id, name, exchange value and asset strings. There are no methods.
 */
using UnityEngine;

public class ConfigPetData:ConfigBase {
	public int id;
	public string name;
	public int exchange;
	public string avatar;
	public string model;
	public string city_model;
	public string move;
	public string effect;
	public string desc;
}
