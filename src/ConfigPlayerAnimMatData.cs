/*
 * Holds an anim_id with a frame count and int arrays for change positions and materials.
 */
using UnityEngine;

public class ConfigPlayerAnimMatData:ConfigBase {
	public int anim_id;
	public string desc;
	public int frame_count;
	public int[] change_pos;
	public int[] eye_mats;
	public int[] mouse_mats;
}
