/*
 * Keeps the treasure-box rewards from the latest pbKuPaoResultACK and tests reward lists for item
 * 21006.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;

class TreasureBoxDataMgr : Singleton<TreasureBoxDataMgr>
{
    
    private List<pbRewardItem> m_reward_list = new List<pbRewardItem>();
    public bool IsExistBox(List<pbRewardItem> list)
    {
        pbRewardItem pbReward = list.Find(pbm => pbm.base_id == 21006);
        if (pbReward != null)
        {
            return true;
        }
        return false;
    }
   
    public void  SetKuPaoResultACK(pbKuPaoResultACK pbkpr)
    {
        // Clears before copying, so the list holds only the latest message; BoxRewardItemList
        // returns this same list.
        m_reward_list.Clear();
        for (int i = 0; i < pbkpr.treasure_box_reward_list.Count; i++)
        {
            m_reward_list.Add(pbkpr.treasure_box_reward_list[i]);
        }
    }
    public List<pbRewardItem> BoxRewardItemList
    {
        get { return m_reward_list; }
    }
}
