/*
 * Holds a user level with its required experience and a gold value.
 */
using UnityEngine;

public class ConfigUserLvData:ConfigBase 
{
	public int lv;
	public int cur_need_exp;
	public int gold;
}
