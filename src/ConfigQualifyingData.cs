/*
 * Holds a type together with a group count and a cost type and amount.
 */
using UnityEngine;

public class ConfigQualifyingData:ConfigBase 
{
	public int type;
    public int group_count;
    public int cost_type;
    public int cost_num;
}
