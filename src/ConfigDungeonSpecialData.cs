/*
 * Gives a special dungeon an open window from two JSON arrays, start_time and end_time, each
 * holding year, month, day, hour, minute and second. It tests whether a given moment falls inside
 * that window.
 */
using UnityEngine;
using System;
using LitJson;

public class ConfigDungeonSpecialData : ConfigBase {
	public int id;
	public string start_time;
	public string end_time;

	public DateTime GetStartTimestamp()
	{
		// An empty start_time leaves DateTime's default (its minimum value), so the window has no
		// lower bound. An impossible date, such as month 13, makes the DateTime constructor throw.
		DateTime dateStart = new DateTime();
		if(!string.IsNullOrEmpty(start_time)) {
			JsonReader reader = new JsonReader(start_time);
			JsonData jd = JsonMapper.ToObject(reader);
			int Year = (int)jd[0];
			int Month = (int)jd[1];
			int Day = (int)jd[2];
			int Hour = (int)jd[3];
			int Minute = (int)jd[4];
			int Second = (int)jd[5];
			dateStart = new DateTime(Year, Month, Day, Hour, Minute, Second);
		}

		return dateStart;
	}

	public DateTime GetEndTimestamp()
	{
		// An empty end_time also gives the minimum DateTime, so isSpecialDungeonOpen is false for
		// any current moment after it.
		DateTime dateEnd = new DateTime();
		if(!string.IsNullOrEmpty(end_time)) {
			JsonReader reader = new JsonReader(end_time);
			JsonData jd = JsonMapper.ToObject(reader);
			int Year = (int)jd[0];
			int Month = (int)jd[1];
			int Day = (int)jd[2];
			int Hour = (int)jd[3];
			int Minute = (int)jd[4];
			int Second = (int)jd[5];
			dateEnd = new DateTime(Year, Month, Day, Hour, Minute, Second);
		}

		return dateEnd;
	}

	public bool isSpecialDungeonOpen(DateTime current)
	{
		DateTime dateStart = GetStartTimestamp();
		DateTime dateEnd = GetEndTimestamp();
		
		// Both bounds are inclusive, and both timestamps are reparsed on every call.
		if(dateStart <= current && current <= dateEnd) {
			return true;
		} else {
			return false;
		}
	}
}
