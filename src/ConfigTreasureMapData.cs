/*
 * Describes a treasure map and uses its open JSON array to decide whether the map is available on
 * the current weekday. The array is parsed again on every read of IsOpen.
 */
using UnityEngine;

//SELF_START
using LitJson;
//SELF_END

public class ConfigTreasureMapData:ConfigBase {
	public int id;
	public string name;
	public int cost_item_id;
	public int cost_num;
	public string rule;
	public string open;
	public string music;
	public int[] awards;

    public bool IsOpen
    {
        get
        {
            int week = (int)Singleton<Clock>.Instance.dateTime.DayOfWeek;
            // DayOfWeek gives Sunday as 0. Mapping it to 7 makes the range Monday 1 to Sunday 7,
            // so open [6,7] means Saturday and Sunday.
            if (week == 0) week = 7;

            JsonReader jr = new JsonReader(this.open);
            JsonData jd = JsonMapper.ToObject(jr);

            if (jd.Count == 0) return false;

            bool isOpen = false;
            foreach (JsonData item in jd)
            { 
                if (week == (int)item)
                {
                    isOpen = true;
                    break;
                }
            }

            return isOpen;
        }
    }
}
