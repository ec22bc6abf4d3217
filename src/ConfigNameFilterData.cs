/*
 * Holds an id and one name_filter string. Fields only, no logic.
 */
using UnityEngine;

public class ConfigNameFilterData:ConfigBase {
	public int id;
	public string name_filter;
}
