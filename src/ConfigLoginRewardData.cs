/*
 * Pairs a day number with a base_id and a num. Fields only, no methods.
 */
using UnityEngine;

//SELF_START
using LitJson;
//SELF_END

public class ConfigLoginRewardData:ConfigBase {
    public int day;
	public int base_id;
	public int num;
}
