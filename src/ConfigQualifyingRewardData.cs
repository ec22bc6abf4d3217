/*
 * Holds a reward tied to a rank: id, rank, type, reward type and amount.
 */
using UnityEngine;

//SELF_START
//SELF_END

public class ConfigQualifyingRewardData:ConfigBase 
{
	public int id;
    public int rank;

    public int type;

    public int reward_type;
    public int reward_num;
    
}
