/*
 * Holds an id with two name strings, name1 and name2. Fields only.
 */
using UnityEngine;

public class ConfigNameData:ConfigBase {
	public int id;
	public string name1;
	public string name2;
}
