/*
 * Lays out one map block's level markers from the dungeon config and the user's progress. SetData
 * must supply the block id before Unity calls Start. Start finds four child groups by name, then
 * runs the four init steps in a fixed order. initDunzi renames each marker to its level id and
 * attaches a LevelItem; initBaidian later finds those markers by that name and reads their state.
 * When the user has a pending unlock animation for a level in this block, most steps put that
 * level's pieces back to their look before the unlock.
 */
using Cmd;
using System.Collections.Generic;
using UnityEngine;

public class LevelBlockManager : MonoBehaviour {

    /// <summary>
    /// Block id given by SetData and read by every init step, so it stays 0 if SetData has not run
    /// before Start.
    /// </summary>
    private int blockID;

    private Transform dunzi;
    private Transform baidian;
    private Transform specialbaidian;

    private Transform unlockAni;

	// Use this for initialization
	void Start () {
        // Each lookup dereferences .transform, so all four named children must exist under this
        // object.
        dunzi = Utils.Find(gameObject, "Guanqia_dunzi_pt").transform;
        baidian = Utils.Find(gameObject, "Guanqia_baidian_pt").transform;
        specialbaidian = Utils.Find(gameObject, "Guanqia_baidian_ts").transform;
        unlockAni = Utils.Find(gameObject, "Level_Unlock_Ani").transform;


        // Order matters: initBaidian finds markers by the names initDunzi gives them and reads the
        // state of their LevelItem.
        initDunzi();
        initBaidian();
        initSpecialBaidian();
        initUnlockAni();
	}
	
    public void SetData(int blockID)
    {
        this.blockID = blockID;
    }

    private void initDunzi()
    {
        // Levels of this block in config order; the i-th marker child pairs with the i-th entry,
        // and markers past the end of the list are left unnamed and without a LevelItem.
        List<ConfigDungeonData> cfg = ConfigDungeonDataMgr.GetLevelListByBlockID(blockID);

        for (int i = 0; i < dunzi.childCount; i++)
        {
            if (i >= cfg.Count)
                break;

            dunzi.GetChild(i).name = cfg[i].id.ToString();
            dunzi.GetChild(i).tag = "ptGuanqia";
            // The fields are set here before LevelItem.Start runs, and Start then applies state to
            // the visuals.
            LevelItem levelItem = dunzi.GetChild(i).gameObject.AddComponent<LevelItem>();
            levelItem.id = cfg[i].id;
            levelItem.type = cfg[i].type;
            levelItem.state = Singleton<User>.Instance.GetStarById(cfg[i].id);
            levelItem.open = cfg[i].open;
            levelItem.dunzi_type = cfg[i].block;
           
        }

        // A non-zero playUnlockAni names the level whose unlock is to be animated; if it belongs
        // to this block, its marker is forced to -1 so it starts out locked.
        if (Singleton<User>.Instance.playUnlockAni != 0)
        {
            ConfigDungeonData data = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.playUnlockAni);
            if (this.blockID == data.category_id)
            {
                LevelItem levelItem = dunzi.Find(Singleton<User>.Instance.playUnlockAni.ToString()).GetComponent<LevelItem>();
                levelItem.state = -1;
            }
        }
    }

    private void initBaidian()
    {
        List<ConfigDungeonData> cfg = ConfigDungeonDataMgr.GetLevelListByBlockID(blockID);
        for (int i = 0; i < baidian.childCount; i++)
        {
            if (i >= cfg.Count)
                break;

            baidian.GetChild(i).name = cfg[i].id.ToString();
            LevelItem levelItem = dunzi.Find(cfg[i].id.ToString()).GetComponent<LevelItem>();

            // Pips are hidden for a locked level (state -1) and shown for any other state.
            bool b = levelItem.state == -1 ? false : true;

            for (int j = 0; j < baidian.GetChild(i).childCount; j++)
            {
                baidian.GetChild(i).GetChild(j).name = "baidian" + j;
                baidian.GetChild(i).GetChild(j).gameObject.SetActive(b);
            }
        }

        if (Singleton<User>.Instance.playUnlockAni != 0)
        {

            ConfigDungeonData data = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.playUnlockAni);
            if (blockID == data.category_id)
            {
                // The baidian groups were renamed to level ids above, so Find by the same id
                // reaches the pending level's pips and hides them.
                Transform tSingleBaidian = baidian.Find(Singleton<User>.Instance.playUnlockAni.ToString());
                for (int i = 0; i < tSingleBaidian.childCount; i++)
                {
                    tSingleBaidian.GetChild(i).gameObject.SetActive(false);
                }

            }
        }
    }

    private void initSpecialBaidian()
    {
        ConfigDungeonData biggestData = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.user.dungeon_biggest_id);
        // Special pips show for this block and every lower block id up to the block of the user's
        // furthest level; with that level in category 3, blockID 3 or lower shows them.
        bool b = blockID <= biggestData.category_id ? true : false;
        for (int i = 0; i < specialbaidian.childCount; i++)
        {
            Transform t = specialbaidian.GetChild(i);
            t.name = "baidian" + i;
            t.gameObject.SetActive(b);
        }

        int powerID = Singleton<User>.Instance.playUnlockAni;
        // Only an unlock level whose id leaves remainder 1 by 100 hides the special pips: 301
        // passes, 302 does not.
        if (powerID != 0 && powerID % 100 == 1)
        {
            ConfigDungeonData data = ConfigDungeonDataMgr.Get(powerID);
            if (data.category_id == blockID)
            {
                for (int i = 0; i < specialbaidian.childCount; i++)
                {
                    specialbaidian.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    private void initUnlockAni()
    {
        ConfigDungeonData biitestData = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.user.dungeon_biggest_id);
        // Blocks before the furthest level's block show the finished '_end' item; the current
        // block and later ones show the base item with effect001 and '_end' turned off.
        if (blockID < biitestData.category_id)
        {
            // Names are built from blockID % 100, so blockID 3 gives 'Level_Gorge_Item_003'.
            unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString()).gameObject.SetActive(false);
            unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString() + "_end").gameObject.SetActive(true);
        }
        else
        {
            unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString()).gameObject.SetActive(true);
            unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString() + "/effect001").gameObject.SetActive(false);
            unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString() + "_end").gameObject.SetActive(false);
        }


        if (Singleton<User>.Instance.playUnlockAni != 0)
        {
            ConfigDungeonData data = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.playUnlockAni);
            // Here blockID is compared with the block id reduced by % 100; on a match the item
            // gets the same base-item state as the else branch above, overriding an '_end' set
            // there.
            int blockNum = data.category_id % 100;
            if (blockID == blockNum)
            {
                unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString()).gameObject.SetActive(true);
                unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString() + "/effect001").gameObject.SetActive(false);
                unlockAni.Find("Level_Gorge_Item_00" + (blockID % 100).ToString() + "_end").gameObject.SetActive(false);
            }
        }
    }
}
