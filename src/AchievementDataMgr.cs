/*
 * Keeps the client's list of achievements and merges server change messages into it.
 * SetAchievements either starts from an empty list or matches incoming entries by id. A matched
 * entry is updated field by field, and an unknown entry is added as the incoming object itself.
 * The list is then re-sorted and the city window is asked to refresh its achievement mark.
 * Achievements returns the same list object, so callers holding its entries see the changed
 * fields.
 */
using System;
using System.Collections.Generic;
using Module;
using protobuf;

internal class AchievementDataMgr : Module.Singleton<AchievementDataMgr>
{
	private List<pbAchievement> m_achievements = new List<pbAchievement>();

    /// <summary>
    /// An incoming state of 3 is rewritten to -1 before it is stored. The rewrite also sits inside
    /// the Find predicate because Find runs the predicate only when the list is not empty. On a
    /// matched entry, only the fields flagged as Specified overwrite the stored values.
    /// </summary>
    public void SetAchievements(pbAchievementChange pbac, bool clear)
	{
		if (clear)
		{
			this.m_achievements.Clear();
		}
		for (int i = 0; i < pbac.update_list.Count; i++)
		{
			pbAchievement achievement = this.m_achievements.Find((pbAchievement a) => 
            {
                if (pbac.update_list[i].state == 3) {
                    pbac.update_list[i].state = -1;
                }

				return a.id == pbac.update_list[i].id;
			});
			if (achievement == null)
			{
                if (pbac.update_list[i].state == 3) {
                    pbac.update_list[i].state = -1;
                }
				this.m_achievements.Add(pbac.update_list[i]);
			}
			else
			{
				if (pbac.update_list[i].base_idSpecified)
				{
					achievement.base_id = pbac.update_list[i].base_id;
				}
				if (pbac.update_list[i].idSpecified)
				{
					achievement.id = pbac.update_list[i].id;
				}
				if (pbac.update_list[i].need_timesSpecified)
				{
					achievement.need_times = pbac.update_list[i].need_times;
				}
				if (pbac.update_list[i].stateSpecified)
				{
					achievement.state = pbac.update_list[i].state;
				}
				if (pbac.update_list[i].timesSpecified)
				{
					achievement.times = pbac.update_list[i].times;
				}
                if (pbac.update_list[i].state == 3) {
                    pbac.update_list[i].state = -1;
                }
			}
		}
		// The second sort decides the final order, by state from highest to lowest.
		this.m_achievements.Sort(new AchievementComparer());
		this.m_achievements.Sort(new AchievementStateComparer());
		CityWindow.RefreshAchievementMark();
	}
	public List<pbAchievement> Achievements
	{
		get
		{
			return this.m_achievements;
		}
	}
	public bool IsEmpty
	{
		get
		{
			return Module.Singleton<AchievementDataMgr>.Instance.Achievements == null ||
                Module.Singleton<AchievementDataMgr>.Instance.Achievements.Count == 0;
		}
	}
	/// <summary>
	/// True when any entry has state 2, the state for which AchievementItem enables the get button.
	/// </summary>
	public bool HasCompletedAchievement
	{
		get
		{
			bool result = false;
			if (this.m_achievements != null)
			{
				for (int i = 0; i < this.m_achievements.Count; i++)
				{
					if (this.m_achievements[i].state == 2)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}
	}
}
