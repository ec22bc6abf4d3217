using protobuf;
using System;
using System.Collections.Generic;

/// <summary>
/// Orders by state, descending, so state 2 comes before state 1 and -1 comes last.
/// </summary>
public class AchievementStateComparer : IComparer<pbAchievement>
{
	public AchievementStateComparer()
	{
	}

	public int Compare(pbAchievement x, pbAchievement y)
	{
		return y.state.CompareTo(x.state);
	}
}
