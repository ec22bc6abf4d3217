/*
 * Holds one dialogue line's configuration as plain public fields, with no logic of its own.
 */
using UnityEngine;

public class ConfigDialogueData : ConfigBase {
	public int id;
	public int nextID;
	public int record_id;
	public int type;
	public int dungeonID;
	public string conversation;
	public string characterIcon;
	public string characterName;
	public int flip;
}
