/*
 * Builds the treasure-hunt board. Init places the first team member's character at the first map
 * point. For each award id in the server map, it loads the award's model, places it under the map
 * transform of the same index, and records it as a MapItem. Awake publishes the component through
 * the static Instance, which is cleared on destroy, so other treasure code can reach the board and
 * its items.
 */
using UnityEngine;

/// <summary>
/// 寻宝地图显示
/// </summary>
public class TreasureView : MonoBehaviour
{
    // 地图
    public Transform[] map;

    // 物品
    private MapItem[] _mapItems = new MapItem[28];
    /// <summary>
    /// Slots fill as model loads complete, so an entry stays null until its callback runs; index i
    /// matches map[i] and award_list[i].
    /// </summary>
    public MapItem[] mapItems
    {
        get { return _mapItems; }
    }

    public Transform cachedTr;

    public static TreasureView Instance;

    /// <summary>
    /// 地图单多应物品
    /// </summary>
    public class MapItem
    {
        public ConfigTreasureAwardData config;
        public GameObject go;
        public bool isEaten;

        public MapItem(ConfigTreasureAwardData config_p, GameObject go_p)
        {
            config = config_p;
            go = go_p;
            isEaten = false;
        }

        /// <summary>
        /// 吃掉该物品
        /// </summary>
        public void Eat()
        {
            go.SetActive(false);
            isEaten = true;
        }
    }

    private void Awake()
    {
        Instance = this;
        cachedTr = this.transform;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(protobuf.pbTreasureMap pbTM)
    {
        // 角色
        _SetupCharacter();
        
        for (int i = 0; i < pbTM.award_list.Count; i++)
        {
            // Copied per iteration so each load callback captures its own index rather than the
            // shared loop variable.
            int awardIdx = i;
            ConfigTreasureAwardData config = ConfigTreasureAwardDataMgr.Get(pbTM.award_list[awardIdx]);

            Singleton<AssetMgr>.Instance.LoadItem(config.model, delegate(GameObject prefab) 
                {
                    GameObject go = Utils.Instantiate(prefab, map[awardIdx]);
                    _mapItems[awardIdx] = new MapItem(config, go);

                    // Slot 0 is where _SetupCharacter places the character, so its item is created
                    // but hidden.
                    if (awardIdx == 0) 
                    {
                        _mapItems[0].go.SetActive(false);
                    }
                }, false);
        }
    }

    /// <summary>
    /// 设置角色
    /// </summary>
    private void _SetupCharacter()
    {
        ConfigPlayerData config = ConfigPlayerDataMgr.Get(Singleton<User>.Instance.FindTeamPlayerId(1));
        Singleton<AssetMgr>.Instance.LoadCharacter(string.Format("Treasure_{0:s}", config.eng_name.ToLower()), delegate(GameObject prefab) 
        {
            GameObject go = Utils.Instantiate(prefab, cachedTr);
            go.transform.localPosition = map[0].localPosition;
        }, false);
    }
}
