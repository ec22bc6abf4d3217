/*
 * Builds and runs the dungeon map scene. Map blocks are loaded as prefabs in a sliding window of
 * three around the current block, and once the first three loads have called back, Update places
 * the selection marker, camera, black backdrop and team characters, then opens either the map
 * window or the level window. Blocks are numbered 1 to TotalblockNum, and most methods find them
 * again by transform paths such as Level_3/Guanqia_dunzi_pt/<dungeon id>, built from a dungeon's
 * category_id modulo 100. The unlock coroutines read the user's pending playUnlockAni id, reveal
 * path dots and gorge animations, and then reset that id to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using protobuf;

public class LevelManager : MonoBehaviour
{
    private Transform _ptGuanqia;
    private Transform _ycGuanqia;
    private Transform _tsGuanqia;
    //路径
    private Transform _ptPath;
    private Transform _tsPath;
    //人物
    private Transform team;
    private TweenPosition tpTeam;
    //移动地图
    private TweenPosition tpMapCamera;
    //黑色地图
    private Transform _blackBG;
    //选中的关卡特效
    private Transform SelectedEffect;
    //解锁动画
    private Transform UnlockAni;
    //摄像机
    public Camera MapCamera;
    public Camera CharacterCamera;
    //单例
    public static LevelManager Instance;
    public bool isSpecialLevelOpen = false;
    //角色
    private int playerMinID = 0;
    private int playerMaxID = 0;

    /// <summary>
    /// World z of the current block's StartPoint and EndPoint children. They are read again each
    /// time the current block changes.
    /// </summary>
    public float CurrentBlockStartPoint;
    public float CurrentBlockEndPoint;

    /// <summary>
    /// Block numbers are valid from 1 to this value. LoadLevel and DestroyLevel ignore any number
    /// outside that range.
    /// </summary>
    private int TotalblockNum = 5;
    public int CurrentBlockNum = 1;

    /// <summary>
    /// Counts finished initial block loads. Update waits until it reaches 3, then resets it to 0 so
    /// the setup runs only once per Init.
    /// </summary>
    int loadCount = 0;
    public bool InitComplete = false;
    private Action onInitComplete;

    void Awake()
    {
        // Static access point for other classes, such as LevelTip and OnUnlockDungeon. OnDestroy
        // clears it, so OnUnlockDungeon does nothing after the scene is gone.
        Instance = this;
        MapCamera = Utils.Find <Camera>( "MapCamera");
        //人物
        team = Utils.Find("Character/Team").transform;
        //脚底光效
        SelectedEffect = this.transform.Find("DungeonSelectedEffect");
        //角色摄像机
        CharacterCamera = Utils.Find<Camera>("Character/CharacterCamera");
        CharacterCamera.enabled = false;
        //黑色地图
        _blackBG = this.transform.Find("Level_black_bg");

        SetTouchAndDragActive(false);

        playerMinID = ConfigPlayerDataMgr.GetPlayerMinID ();
        playerMaxID = ConfigPlayerDataMgr.GetPlayerMaxID ();

    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void Init(Action cb)
    {
        onInitComplete = cb;

        // The block number is the category id modulo 100. For example, category 103 gives block 3.
        int id = Singleton<User>.Instance.user.dungeon_last_id;
        ConfigDungeonData configData = ConfigDungeonDataMgr.Get(id);
        CurrentBlockNum = configData.category_id % 100;

        // Blocks 1 and 5 have only one neighbour in range, so one of the three LoadLevel calls
        // below returns without calling back. Counting it here up front still lets loadCount reach
        // 3.
        if (CurrentBlockNum == 1 || CurrentBlockNum == 5)//1+1 ,1
            loadCount++;
        

        // For block 3 this loads blocks 2, 3 and 4, giving three callbacks. For block 1 it loads
        // blocks 1 and 2, and block 0 is skipped.
        LoadLevel(CurrentBlockNum, delegate() {
            loadCount++;
        });
        LoadLevel(CurrentBlockNum - 1, delegate() {
            loadCount++;
        });
        LoadLevel(CurrentBlockNum + 1, delegate() {
            loadCount++;
        });
        
    }

    void Update()
    {
        //等地图加载完成
        if (loadCount == 3)
        {
            // This runs only after the loads have finished, because the StartPoint and EndPoint
            // paths exist only once the Level_N prefab has been instantiated under this transform.
            CurrentBlockStartPoint = transform.Find(string.Format("Level_{0}/StartPoint", CurrentBlockNum)).position.z;
            CurrentBlockEndPoint = transform.Find(string.Format("Level_{0}/EndPoint", CurrentBlockNum)).position.z;
            tpTeam = team.GetComponent<TweenPosition>();
            tpMapCamera = MapCamera.GetComponent<TweenPosition>();
            tpMapCamera.enabled = false;
            initCharacters();
            InitSpecialLevelObj();

            SetSelectedLevel(Singleton<User>.Instance.user.dungeon_last_id);

            MapCameraSetTo(Singleton<User>.Instance.user.dungeon_last_id);

            RefreshBlackBGPosition();

            // A pending request from MapWindow opens the level view straight away, with the
            // character camera on and map touch off. The flag is then cleared so the next entry
            // shows the map.
            if (MapWindow.OpenLevelWindow)
            {
                SingletonWindow<MapWindow>.Instance.Close();
                SingletonWindow<MainFrameTopWindow>.Instance.Close();
                SingletonWindow<MainFrameTopRightWindow>.Instance.Close();
                SingletonWindow<LevelWindow>.Instance.Open();
                Instance.SetCharacterCamera(true);
                Instance.SetTouchAndDragActive(false);
                MapWindow.OpenLevelWindow = false;
            }
            else
            {
                SingletonWindow<MapWindow>.Instance.Open();
            }

            InitComplete = true;
            loadCount = 0;
            // The callback is cleared after it runs, so a later Init has to supply a new one.
            if (onInitComplete != null)
            {
                onInitComplete();
                onInitComplete = null;
            }
            Framework.Send(new Cmd.UpdateUserCmd());
            Framework.Instance.SetTimeout();//引导
        }
    }

    public void MoveForward()
    {
        // The window shifts by one. Going from block 2 to block 3 loads block 4 and destroys block
        // 1, keeping three blocks alive. The new current block must already be loaded as a
        // neighbour, because its StartPoint is looked up immediately.
        CurrentBlockNum++;

        LoadLevel(CurrentBlockNum + 1);
        DestroyLevel(CurrentBlockNum - 2);

        CurrentBlockStartPoint = transform.Find(string.Format("Level_{0}/StartPoint", CurrentBlockNum)).position.z;
        CurrentBlockEndPoint = transform.Find(string.Format("Level_{0}/EndPoint", CurrentBlockNum)).position.z;
    }

    public void MoveBack()
    {
        // This mirrors MoveForward. Going from block 3 to block 2 loads block 1 and destroys block
        // 4.
        CurrentBlockNum--;

        LoadLevel(CurrentBlockNum - 1);
        DestroyLevel(CurrentBlockNum + 2);

        CurrentBlockStartPoint = transform.Find(string.Format("Level_{0}/StartPoint", CurrentBlockNum)).position.z;
        CurrentBlockEndPoint = transform.Find(string.Format("Level_{0}/EndPoint", CurrentBlockNum)).position.z;
    }

    public void LoadLevel(int num)
    {
        if (num < 1 || num > TotalblockNum)
            return;

        string name = "Level_" + num;

        Singleton<AssetMgr>.Instance.LoadMap(name, (GameObject prefab) =>
        {
            GameObject child = Utils.Instantiate(prefab, Instance.transform);
            LevelBlockManager module = child.AddComponent<LevelBlockManager>();
            // The block component gets the id 1000 plus the block number, for example 1003 for
            // block 3.
            module.SetData(1000 + num);

        }, true);
    }

    public void LoadLevel(int num, Action cb)
    {
        if (num < 1 || num > TotalblockNum)
            return;

        string name = "Level_" + num;

        Singleton<AssetMgr>.Instance.LoadMap(name, (GameObject prefab) =>
        {
            GameObject child = Utils.Instantiate(prefab, Instance.transform);
            LevelBlockManager module = child.AddComponent<LevelBlockManager>();
            module.SetData(1000 + num);

            if (cb != null)
            {
                cb();
                // The callback is set to null after it runs, so it fires at most once even if the
                // loader invokes this lambda again.
                cb = null;
            }
        }, true);
    }

    public void DestroyLevel(int num)
    {
        if (num < 1 || num > TotalblockNum)
            return;

        // Unused assets are released after the block is destroyed, so the removed block's prefab
        // resources can be freed.
        GameObject.Destroy(Utils.Find("LevelMap/Level_" + num));
        Resources.UnloadUnusedAssets();
    }
       

    void InitLevelObj()
    {
        List<ConfigDungeonData> ptDataList = ConfigDungeonDataMgr.GetPTDugeonList(1);
        for (int i = 0; i < _ptGuanqia.childCount; i++)
        {
            // The loop stops at whichever is shorter, the pt children or the config list. Each
            // child is renamed to its dungeon id so it can be found by that id.
            if (i >= ptDataList.Count)
                break;

            Transform child = _ptGuanqia.GetChild(i);

            child.name = ptDataList[i].id.ToString();
            child.tag = "ptGuanqia";

            LevelItem module = _ptGuanqia.GetChild(i).gameObject.AddComponent<LevelItem>();
            module.id = ptDataList[i].id;
            module.type = ptDataList[i].type;
            module.state = Singleton<User>.Instance.GetStarById(ptDataList[i].id);
            module.open = ptDataList[i].open;
            module.dunzi_type = ptDataList[i].block;
        }


        // The level waiting for its unlock animation is forced to state -1, which shows it locked
        // until the animation sets its real state.
        if (Singleton<User>.Instance.playUnlockAni != 0)
        {
            LevelItem module = _ptGuanqia.Find(Singleton<User>.Instance.playUnlockAni.ToString()).GetComponent<LevelItem>();
            module.state = -1;
        }

        List<ConfigDungeonData> ycDataList = ConfigDungeonDataMgr.GetPTDugeonList(2);
        for (int i = 0; i < _ycGuanqia.childCount; i++)
        {
            if (i >= ycDataList.Count)
                break;

            Transform child = _ycGuanqia.GetChild(i);

            child.name = ycDataList[i].id.ToString();
            child.tag = "ycGuanqia";

            LevelItem module = _ycGuanqia.GetChild(i).gameObject.AddComponent<LevelItem>();
            module.id = ycDataList[i].id;
            module.type = ycDataList[i].type;
            module.state = Singleton<User>.Instance.GetStarById(ycDataList[i].id);
            module.open = ycDataList[i].open;
            module.dunzi_type = ycDataList[i].block;

            LevelTip module1 = _ycGuanqia.GetChild(i).gameObject.AddComponent<LevelTip>();
            module1.id = ycDataList[i].id;
                        
        }
    }

    void InitSpecialLevelObj()
    {
        // The first special dungeon whose time window contains the current clock time switches the
        // map into its extended mode.
        DateTime dateTime = Singleton<Clock>.Instance.dateTime;
        ConfigDungeonData data = null;
        List<ConfigDungeonSpecialData> list = ConfigDungeonSpecialDataMgr.GetSpecialDungeonTimeList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].isSpecialDungeonOpen(dateTime) == true)
            {
                data = ConfigDungeonDataMgr.Get(list[i].id);
                break;
            }
        }
        if (data != null)
        {
            isSpecialLevelOpen = true;
            // The lower camera limit moves further down, to -75 instead of -60, so the special
            // level area can be reached. MapCameraSetTo and ScrollToSpecialLevel both use this
            // limit.
            LevelDragMap.BottomPosition = -75f;
        }
        else
        {
            isSpecialLevelOpen = false;
            LevelDragMap.BottomPosition = -60f;
        }
    }

    void InitPathObj()
    {
        List<ConfigDungeonData> ptDataList = ConfigDungeonDataMgr.GetPTDugeonList(1);
        for (int i = 0; i < _ptPath.childCount; i++)
        {
            if (i >= ptDataList.Count)
                break;

            Transform child = _ptPath.GetChild(i);
            child.name = ptDataList[i].id.ToString();

            LevelItem module = _ptGuanqia.Find(ptDataList[i].id.ToString()).GetComponent<LevelItem>();

            // A level's path dots are shown unless its LevelItem state is -1.
            bool active = module.state == -1 ? false : true;

            for (int j = 0; j < child.childCount; j++)
            {

                Transform child1 = child.GetChild(j);
                child1.name = "baidian" + j;

                child1.gameObject.SetActive(active);
            }
        }

        // The path for the level about to play its unlock animation is hidden here so the
        // animation can reveal it dot by dot.
        if (Singleton<User>.Instance.playUnlockAni != 0)
        {
            Transform child = _ptPath.Find(Singleton<User>.Instance.playUnlockAni.ToString());
            for (int i = 0; i < child.childCount; i++)
            {
                child.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void InitSpecialPathObj()
    {
        ConfigDungeonData big = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.user.dungeon_biggest_id);

        int center = big.category_id % 100;

        for (int i = 0; i < _tsPath.childCount; i++)
        {

            Transform child = _tsPath.GetChild(i);
            child.name = (i + 1).ToString();

            // Path segment i+1 is shown only for blocks below the highest reached block. If the
            // biggest dungeon is in block 4, segments 1 to 3 are shown.
            bool active = i + 1 < center ? true : false;

            for (int j = 0; j < child.childCount; j++)
            {

                Transform child1 = child.GetChild(j);
                child1.name = "baidian" + j;

                child1.gameObject.SetActive(active);
            }
        }

        int playedunlock = Singleton<User>.Instance.playUnlockAni;
        // An id whose remainder by 100 is 1 is the first level of a block. The path into that
        // block, numbered block minus 1, stays hidden until its unlock plays.
        if (playedunlock != 0 && playedunlock % 100 == 1)
        {
            ConfigDungeonData unlock = ConfigDungeonDataMgr.Get(playedunlock);
            int unlockcenter = unlock.category_id % 100 - 1;

            Transform child = _tsPath.Find(unlockcenter.ToString());
            for (int i = 0; i < child.childCount; i++)
            {
                child.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void InitUnlockAni()
    {
        ConfigDungeonData big = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.user.dungeon_biggest_id);
        // Gorge items 1 to center are shown in their finished state. The rest, up to item 4, are
        // shown in their initial state. If the biggest block is 3, items 1 and 2 are finished and
        // items 3 and 4 are not.
        int center = big.category_id % 100 - 1;
        for (int i = 1; i <= center; i++)
        {
            UnlockAni.Find("Level_Gorge_Item_00" + i).gameObject.SetActive(false);
            UnlockAni.Find("Level_Gorge_Item_00" + i + "_end").gameObject.SetActive(true);
        }
        for (int i = center + 1; i <= 4; i++)
        {
            UnlockAni.Find("Level_Gorge_Item_00" + i).gameObject.SetActive(true);
            UnlockAni.Find("Level_Gorge_Item_00" + i + "_end").gameObject.SetActive(false);
        }

        int playedunlock = Singleton<User>.Instance.playUnlockAni;
        ConfigDungeonData dd = ConfigDungeonDataMgr.Get(playedunlock);
        // The gorge for a pending block unlock is put back into its initial state so
        // PlayBigUnlockAni can animate it.
        if (playedunlock != 0 && dd.type == 1 && playedunlock % 100 == 1)
        {
            ConfigDungeonData data1 = ConfigDungeonDataMgr.Get(playedunlock);
            int data1center = data1.category_id % 100 - 1;
            UnlockAni.Find("Level_Gorge_Item_00" + data1center).gameObject.SetActive(true);
            UnlockAni.Find("Level_Gorge_Item_00" + data1center + "_end").gameObject.SetActive(false);
        }
    }

    public static void OnUnlockDungeon()
    {
        if (Instance == null) return;

        // The unlock check runs only while the map window is open. It runs on the shared coroutine
        // provider because this method is static.
        if (SingletonWindow<MapWindow>.Instance != null && SingletonWindow<MapWindow>.Instance.IsOpened)
        {
            CoroutineProvider.Instance.StartCoroutine(SingletonWindow<MapWindow>.Instance.CheckUnlockLevel());
        }
    }

    public void SetCharacterCamera(bool isVisible)
    {
        CharacterCamera.enabled = isVisible;
    }

    public void InitCharacterBg()
    {
        // The background is loaded only once. An existing Character/CharacterBG is reused.
        if (Utils.Find("Character/CharacterBG") == null)
        {
            Singleton<AssetMgr>.Instance.LoadMap("CharacterBG", (GameObject charBg) =>
            {
                Utils.Instantiate(charBg, Utils.Find("Character").transform);

            }, false);
        }
    }

    void initCharacters()
    {
        Transform parent = Utils.Find("Character/Team").transform;

        List<ConfigPlayerData> datas = ConfigPlayerDataMgr.GetPlayerList();

        for (int i = 0; i < datas.Count; i++)
        {
            // Each iteration gets its own copy of the index, so every load callback uses the index
            // for its own character rather than the loop's final value.
            int charIdx = i;
            string nam = string.Format("Team_{0:s}", datas[charIdx].eng_name.ToLower());

            Singleton<AssetMgr>.Instance.LoadCharacter(nam, delegate(GameObject prefab)
            {
                GameObject character = Utils.Instantiate(prefab, parent);

                TeamCharacter teamChar = character.GetComponent<TeamCharacter>();
                teamChar.config = datas[charIdx];
                teamChar.name = nam;

                //遍历所有子物体
                GameObject obj1 = teamChar.gameObject;
                foreach (Transform child in obj1.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = LayerMask.NameToLayer("DungeonCharacter");
                }

                // The object's final name is the character's config id. The team methods use that
                // id with team.Find.
                obj1.name = datas[charIdx].id.ToString();

                obj1.tag = "Player";

                // Characters are spaced 3 units apart starting at x 2.3, so index 2 sits at 8.3.
                // SetSelectedCharacter rebuilds this same layout.
                obj1.transform.localPosition = new Vector3(2.3f + 3f * charIdx, -1.25f, 5);
                obj1.transform.Rotate(new Vector3(0, -180, 0));
                obj1.transform.localScale = new Vector3(0.75f, 0.75f, 0.1f);

                // Each loaded character starts hidden. The selection methods activate only the
                // ones that are needed.
                obj1.SetActive(false);
            }, false);
        }
    }

    #region 队伍

    public void SetSelectedCharacter(int character_id)
    {
        team.localPosition = new Vector3(0, 0, 0);

        // Children are assumed to be named with consecutive ids starting at 10001, one for each
        // child.
        for (int i = 0; i < team.childCount; i++)
        {
            team.Find((10001 + i).ToString()).localPosition = new Vector3(2.3f + 3f * i, -1.25f, 5);
        }

        team.Find(character_id.ToString()).gameObject.SetActive(true);

        PlayReset(character_id);
        PlayVoice(character_id, true);

        // The team is shifted by (id mod 10 minus 1) times -1.2. For id 10003 this gives x = -2.4.
        team.localPosition = new Vector3((character_id % 10 - 1) * -1.2f, 0, 0);
        Logger.Debug("SelectedCharacterID={0}     team.localPosition.x={1}", character_id, team.localPosition.x);
    }

    public void HideCharacter(int character_id)
    {
        PlayVoice(character_id, false);
        team.Find(character_id.ToString()).gameObject.SetActive(false);
    }

    public void PlayVoice(int character_id, bool focus)
    {
        team.Find(character_id.ToString()).GetComponent<TeamCharacter>().OnFocus(focus);
    }

    public void PlayReset(int character_id)
    {
        team.Find(character_id.ToString()).GetComponent<TeamCharacter>().Reset();
    }

    public void ScrollToSelectedCharacter(int character_id, int last_character_id)
    {
        Transform ptSelectedChar = team.Find(character_id.ToString());
        Transform ptLastSelectedChar = team.Find(last_character_id.ToString());
        ptSelectedChar.gameObject.SetActive(true);//滑动之前会保证lastSelect是激活的，所以要先激活将要变成selected角色。

        tpTeam.from = team.localPosition;

        // The team slides 1.2 units toward the new character. The previous character is hidden
        // only after the tween finishes.
        if (ptSelectedChar.localPosition.x < ptLastSelectedChar.localPosition.x)
        {
            tpTeam.to = new Vector3(tpTeam.from.x + 1.2f, 0, 0);
        }
        else
        {
            tpTeam.to = new Vector3(tpTeam.from.x - 1.2f, 0, 0);
        }

        tpTeam.ResetToBeginning();
        tpTeam.SetOnFinished(() =>
        {
            team.Find(last_character_id.ToString()).gameObject.SetActive(false);
        });
        tpTeam.PlayForward();
    }

    public void SetLeftAndRightCharacter(int character_id)
    {
        // Ids wrap at both ends. With ids from 10001 to 10005, selecting 10001 puts 10005 on the
        // left and 10002 on the right.
        int leftid = character_id - 1 >= playerMinID ? character_id - 1 : playerMaxID;
        int rightid = character_id + 1 <= playerMaxID ? character_id + 1 : playerMinID;

        Transform LeftChar = team.Find(leftid.ToString());
        Transform RightChar = team.Find(rightid.ToString());
        Transform SelectedChar = team.Find(character_id.ToString());

        float x = SelectedChar.localPosition.x;
        float y = SelectedChar.localPosition.y;
        float z = SelectedChar.localPosition.z;

        // The neighbours are placed 3 units to each side of the selected character, at the same
        // height and depth.
        LeftChar.localPosition = new Vector3(x - 3.0f, y, z);
        RightChar.localPosition = new Vector3(x + 3.0f, y, z);
    }

    #endregion

    #region 地图相关

    public void SwitchToLevelWindow()
    {
        SingletonWindow<CharacterWindow>.Instance.Close();
        SingletonWindow<LevelWindow>.Instance.Open();
        SetCharacterCamera(true);
    }

    public void ScrollToSpecialLevel()
    {
        Vector3 t = tpMapCamera.transform.localPosition;
        tpMapCamera.from = t;
        // Only the camera's z changes. The tween moves it to the current lower limit, where the
        // special level area sits.
        tpMapCamera.to = new Vector3(t.x, t.y, LevelDragMap.BottomPosition);
        tpMapCamera.ResetToBeginning();
        tpMapCamera.PlayForward();
    }

    public void SetLevelState(int id, int starcount)
    {
        ConfigDungeonData configData = ConfigDungeonDataMgr.Get(id);
        // Both branches resolve the level under its block's Guanqia_dunzi_pt group. For category
        // 103, that is Level_3.
        if (configData.type == 1)
        {
            int center = configData.category_id % 100;
            string path = string.Format("Level_{0}/Guanqia_dunzi_pt/{1}", center, id);
            Transform child = this.transform.Find(path);
            child.GetComponent<LevelItem>().SetState(starcount);
        }
        else if (configData.type == 2)
        {
            Transform child = this.transform.Find(string.Format("Level_{0}/Guanqia_dunzi_pt/{1}", configData.category_id % 100, id));
            child.GetComponent<LevelItem>().SetState(starcount);
        }
    }

    public void OpenHiddenLevel(pbDungeonBoard pbdb)
    {
        SingletonWindow<MapWindow>.Instance.Close();
        SingletonWindow<MainFrameTopWindow>.Instance.Close();
        SingletonWindow<MainFrameTopRightWindow>.Instance.Close();
        SingletonWindow<LevelWindow>.Instance.Open();
        SingletonWindow<LevelWindow>.Instance.SetRankBoard(pbdb);
        Instance.SetCharacterCamera(true);
        SetSelectedLevel(Singleton<User>.Instance.dungeonData.id);
    }

    public void SetSelectedLevel(int id)
    {
        ConfigDungeonData configData = ConfigDungeonDataMgr.Get(id);
        int center = configData.category_id % 100;
        string path = string.Format("Level_{0}/Guanqia_dunzi_pt/{1}", center, id);
        Transform child = this.transform.Find(path);
        float x = child.position.x;
        float y = 0;
        float z = child.position.z;
        // The marker keeps the level's x and z but is placed at a height of 0.
        SelectedEffect.position = new Vector3(x, y, z);
    }

    /// <summary>
    /// 顶视图时摄像机的位置
    /// </summary>
    public void MapCameraSetTo(int id)
    {
        ConfigDungeonData configData = ConfigDungeonDataMgr.Get(id);
        int center = configData.category_id % 100;
        string path = string.Format("Level_{0}/Guanqia_dunzi_pt/{1}", center, id);
        Transform child = this.transform.Find(path);

        // The camera sits 55 units behind the level on z but not below the drag limit. A level at
        // z -10 gives -65, which is clamped to -60 when no special level is open.
        float cz = child.position.z - 55;
        if (cz < LevelDragMap.BottomPosition)
        {
            cz = LevelDragMap.BottomPosition;
        }


        MapCamera.transform.position = new Vector3(0, LevelDragMap.CameraHeight, cz);
    }

    public void MapCameraScrollTo(Transform ts, float time = 0.5f)
    {
        Vector3 t = tpMapCamera.transform.position;
        Vector3 p = ts.position;
        tpMapCamera.from = t;
        // This uses the same 55-unit offset as MapCameraSetTo but applies no lower limit. Only the
        // tween's target z changes.
        tpMapCamera.to = new Vector3(t.x, t.y, p.z - 55);
        tpMapCamera.duration = time;
        tpMapCamera.ResetToBeginning();
        tpMapCamera.PlayForward();
    }

    public void RefreshBlackBGPosition()
    {
        float length = ConfigDungeonDataMgr.Get(Singleton<User>.Instance.user.dungeon_biggest_id).map_lenth;
        // The black backdrop starts at z equal to the map length of the biggest reached dungeon,
        // covering the map beyond it.
        _blackBG.localPosition = new Vector3(0, 30, length);
    }

    #endregion

    #region 解锁动画
    public IEnumerator PlayUnlockAni()
    {
        int playedunlock = Singleton<User>.Instance.playUnlockAni;
        if (playedunlock != 0)
        {
            // The first level of a block plays the gorge animation. Any other level only plays the
            // path dots.
            if (playedunlock % 100 == 1)
            {
                yield return StartCoroutine(UnlockAni_BigLevel(playedunlock));
            }
            else
            {
                yield return StartCoroutine(UnlockAni_SmallLevel(playedunlock));
            }
        }
    }

    IEnumerator UnlockAni_SmallLevel(int id)
    {
        ConfigDungeonData configData = ConfigDungeonDataMgr.Get(id);
        int blockNum = configData.category_id % 100;
        string path = string.Format("Level_{0}/Guanqia_baidian_pt/{1}", blockNum, id);
        Transform baidian = this.transform.Find(path);

        // The path dots appear 0.2 seconds apart. After that, the level gets 0 stars and
        // playUnlockAni is reset to 0 so the animation does not replay.
        for (int i = 0; i < baidian.childCount; i++)
        {
            yield return new WaitForSeconds(0.2f);
            baidian.GetChild(i).gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.1f);

        SetLevelState(id, 0);

        Singleton<User>.Instance.playUnlockAni = 0;
        yield return null;
    }

    public IEnumerator UnlockAni_BigLevel(int id)
    {
        yield return new WaitForSeconds(0.5f);

        ConfigDungeonData configData = ConfigDungeonDataMgr.Get(id);
        int blockNum = configData.category_id % 100;
        // The gorge leading into a block belongs to the previous block. A level in block 3 uses
        // Level_2/Level_Unlock_Ani/Level_Gorge_Item_002.
        string path = string.Format("Level_{0}/Level_Unlock_Ani/Level_Gorge_Item_00{1}", blockNum - 1, blockNum - 1);

        Transform ts = this.transform.Find(path);

        MapCameraScrollTo(ts);

        yield return new WaitForSeconds(0.5f);

        PlayBigUnlockAni(blockNum - 1);

        yield return new WaitForSeconds(2.5f);

        // The special path dots are started without waiting, so they appear while the camera
        // scrolls on to the new level.
        StartCoroutine(PlayBaidianAni(configData));

        yield return new WaitForSeconds(0.5f);


        Transform child = this.transform.Find(string.Format("Level_{0}/Guanqia_dunzi_pt/{1}", blockNum, id));

        // The camera moves over 1.5 seconds to the newly unlocked level before its own path dots
        // appear.
        MapCameraScrollTo(child, 1.5f);

        yield return new WaitForSeconds(0.5f);

        Transform baidian = this.transform.Find(string.Format("Level_{0}/Guanqia_baidian_pt/{1}", blockNum, id));

        for (int i = 0; i < baidian.childCount; i++)
        {
            yield return new WaitForSeconds(0.1f);
            baidian.GetChild(i).gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.1f);

        SetLevelState(id, 0); ;

        Singleton<User>.Instance.playUnlockAni = 0;
        yield return null;
    }

    IEnumerator PlayBaidianAni(ConfigDungeonData cdd)
    {
        int blockNum = cdd.category_id % 100;

        string path = string.Format("Level_{0}/Guanqia_baidian_ts", blockNum);
        Transform specialbaidian = this.transform.Find(path);
        for (int i = 0; i < specialbaidian.childCount; i++)
        {
            yield return new WaitForSeconds(0.1f);
            specialbaidian.GetChild(i).gameObject.SetActive(true);
        }

        yield return 0;
    }

    public void PlayBigUnlockAni(int index)
    {
        string levelPath = string.Format("Level_{0}/Level_Unlock_Ani/Level_Gorge_Item_00{1}", index, index);
        string effectPath = string.Format("Level_{0}/Level_Unlock_Ani/Level_Gorge_Item_00{1}/effect001", index, index);

        Animator ani = this.transform.Find(levelPath).GetComponent<Animator>();
        GameObject effect = this.transform.Find(effectPath).gameObject;
        // The state is cross-faded with zero transition time, so the clip named after the index
        // starts immediately.
        ani.CrossFade("Take00" + index, 0);

        effect.SetActive(true);
        SoundManager.PlayUnlockEffectSnd (index);

        // For gorge 2, looping is turned off on the dragon roll particles so they stop after the
        // current cycle.
        if (index == 2)
        {
            string path2 = string.Format("Level_{0}/Level_Unlock_Ani/Level_Gorge_Item_00{1}/Dragonroll_effect001/DragonRoll008/long juan", index, index);
            Transform t = this.transform.Find(path2);
            for (int i = 0; i < t.childCount; i++)
            {
                t.GetChild(i).GetComponent<ParticleSystem>().loop = false;
            }
        }

    }

    #endregion

    #region 触摸相关

    public void SetTouchAndDragActive(bool value)
    {
        // These are static flags shared by the touch and drag handlers. They are switched off
        // together.
        LevelTouch.TouchEnable = value;
        LevelDragMap.mScroll = value;
    }

    public Vector3 GetPosition_Guide(string name)
    {
        Transform t = this.transform.FindChild(name);
        // If the requested child is missing, an error is logged and the origin is returned.
        if (t == null)
        {
            Debug.LogError("新手引导所需的关卡墩子 = null");
            return Vector3.zero;
        }

        return WorldToUI(t.position);
    }

    public Vector3 WorldToUI(Vector3 point)
    {
        // The point is projected to screen space through the map camera, then back into world
        // space through the NGUI camera, with z flattened to 0.
        Vector3 pos = MapCamera.GetComponent<Camera>().WorldToScreenPoint(point);
        if (UICamera.currentCamera == null)
        {
            // If no UI camera is current, the first registered one is used. The result is the
            // origin if none exists.
            UICamera.currentCamera = UICamera.list.size > 0 ? UICamera.list[0].cachedCamera : null;

            Debug.Log(" UICamera.list.size = " + UICamera.list.size);
            if (UICamera.currentCamera == null)
            {
                return Vector3.zero;
            }
        }
        Vector3 noloc = UICamera.currentCamera.ScreenToWorldPoint(pos);
        noloc.z = 0;
        return noloc;
    }
    #endregion
}
