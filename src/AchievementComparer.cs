/*
 * Orders two achievements by ascending base_id so that lists of them can be sorted by it.
 */
using protobuf;
using System;
using System.Collections.Generic;

public class AchievementComparer : IComparer<pbAchievement>
{
	public AchievementComparer()
	{
	}

	public int Compare(pbAchievement x, pbAchievement y)
	{
		return x.base_id.CompareTo(y.base_id);
	}
}
