/*
 * Holds an id, a group, a scheme id list and a model string.
 */
using UnityEngine;

public class ConfigPieceData:ConfigBase {
	public int id;
	public int group;
	public int[] scheme;
	public string model;
}
