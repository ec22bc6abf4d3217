/*
 * Pairs a numeric id with a name. Plain fields, no methods.
 */
using UnityEngine;

public class ConfigMaterialData:ConfigBase {
	public int id;
	public string name;
}
