/*
 * Classifies an award purely by its id range: 1 to 6 are items, 7 to 9 diamonds and 10 to 12 gold.
 * Any other id matches none of them.
 */
using UnityEngine;

public class ConfigTreasureAwardData:ConfigBase {
	public int id;
	public string name;
	public int item_id;
	public string model;
	public int award_count;
	public string icon;

    public bool IsItem()
    {
        return (this.id >= 1 && this.id <= 6);
    }

    public bool IsGold()
    {
        return (this.id >= 10 && this.id <= 12);
    }

    public bool IsDiamond()
    {
        return (this.id >= 7 && this.id <= 9);
    }
}
