/*
 * Maps one error code to its define name and description text, with no logic.
 */
using UnityEngine;

public class ConfigErrorCodeData : ConfigBase {
	public int error_code;
	public string error_define;
	public string error_desc;
}
