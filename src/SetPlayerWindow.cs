/*
 * Lets the player pick which owned character fills one team slot (PositionNumber) from a paged
 * grid of seven avatar buttons. OnActive resets to page 0 and calls refreshAvatarPage, which lays
 * out the buttons for the current page. Each button's click runs OnSetPlayer, which reads the
 * character id back from the button's sprite through getPlayerIDByGO, edits _teamPosList in place
 * and sends the whole list with sendEditTeamMessage. Buying a locked character takes two steps:
 * the confirm delegate records optionId, buyPlayerID and changeTeamPos and sends the unlock
 * command, and OnCharacterUnlock later applies the stored choice.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;
using System;

//设置队伍界面
public class SetPlayerWindow : SingletonWindow<SetPlayerWindow>
{
    /// <summary>
    /// Static, so the chosen slot keeps its value between openings; OnActive, refreshAvatarPage,
    /// OnSetPlayer, OnAvatarUnload, OnCharacterUnlock and Close all read it.
    /// </summary>
    public static int PositionNumber = 2;   //点设置按钮时的第几个位置
    private UISprite spPositionNumber;
    /// <summary>
    /// Checked in OnActive: when false the window closes itself as soon as it is activated.
    /// </summary>
    public static bool Enable = true;      //是否能点击出界面
    private Transform AvatarPage;           //角色页面
    /// <summary>
    /// Filled in OnStart from Avatar_0 to Avatar_6; refreshAvatarPage reassigns each button's
    /// sprite and click handler for every page.
    /// </summary>
    private GameObject[] avatar = new GameObject[7];    //Avatar按钮最多7个
    private int currentPage;                            //当前页面
    /// <summary>
    /// Set by each refreshAvatarPage call and used by OnLastPage and OnNextPage to wrap around, so
    /// paging relies on a prior refresh.
    /// </summary>
    private int PageCount;                              //总共页数
    /// <summary>
    /// Reloaded from User.team on every refresh; every team edit in this class changes this list
    /// and then sends it whole.
    /// </summary>
    private pbTeamPosList _teamPosList;                 //初始队伍信息
    private int optionId;                               //1：点按钮，2：换位
    private int buyPlayerID;                            //解锁角色ID
    /// <summary>
    /// Slot entry saved by the optionId 2 unlock path so that OnCharacterUnlock can put the bought
    /// character into it.
    /// </summary>
    private pbTeamPos changeTeamPos;                    //点的是哪个队伍后台数据

    public SetPlayerWindow()
        : base(GuiDefine.LayerType.Panel1)
    { }

    public override string Bundle
    {
        get { return "SetPlayerWindow"; }
    }

    protected override void OnStart()
    {
        base.OnStart();
        spPositionNumber = Find<UISprite>("AnchorB/Bottom/Title/num");
        for (int i = 0; i < 7; ++i)
        {
            avatar[i] = Find("AnchorB/Bottom/AvatarPage/Avatar_" + i);
            Register(avatar[i]).onClick = OnSetPlayer;
        }
        Register("AnchorB/Bottom/Background/Transparent").onClick = OnClickClose;
        Register("AnchorB/Bottom/LeftArrow").onClick = OnLastPage;
        Register("AnchorB/Bottom/RightArrow").onClick = OnNextPage;
        _teamPosList = Singleton<User>.Instance.team;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        // When disabled, Close still runs its full path, which re-shows the city GUI and resumes
        // the city.
        if(!Enable)
        {
            Close();
            return;
        }

        SingletonWindow<CityWindow>.Instance.setGUIActive(false);
        spPositionNumber.spriteName = getPositionNumberSprite(PositionNumber);

        // The page resets to 0 on every activation, before refreshAvatarPage recomputes PageCount.
        currentPage = 0;
        refreshAvatarPage();
        CityView.Instance.TweenCityTeamRise(true, PositionNumber);
    }

    public override void Close()
    {
        base.Close();
        SingletonWindow<CityWindow>.Instance.setGUIActive(true);

        CityView.Instance.TweenCityTeamRise(false, PositionNumber);
        Module<CityManager>.Instance.city.Resume();
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }

    private void OnLastPage(GameObject go)
    {
        // Wraps from the first page to the last, using the PageCount from the last refresh.
        currentPage--;
        if (currentPage < 0)
        {
            currentPage = PageCount - 1;
        }
        refreshAvatarPage();
    }

    public void guideClickRolePos2()
    {
        // Passes the Avatar_1 button to OnSetPlayer as if it were tapped, so the chosen character
        // is whatever that slot shows on the current page.
        OnSetPlayer(Find("AnchorB/Bottom/AvatarPage/Avatar_1"));
    }

    //点任意一个头像设置出战角色
    private void OnSetPlayer(GameObject go)
    {
        // There are two main cases. If the target slot is empty, the character is added or moved.
        // If the slot already holds an entry, the character replaces or swaps with it. The
        // character id comes from the tapped button's sprite.
        pbTeamPos teamPos = FindTeamPosByPosNum(PositionNumber);
        if (teamPos == null)
        {
            pbTeamPos tmpTeamPos = new pbTeamPos();
            tmpTeamPos.pos = PositionNumber;
            tmpTeamPos.base_id = getPlayerIDByGO(go);
            pbPlayer player = Singleton<User>.Instance.FindPlayer(tmpTeamPos.base_id);
            if (player != null)
            {
                // The character is owned, so check whether it already sits in another slot of the
                // team.
                pbTeamPos exitingTeamPos = FindTeamPos(tmpTeamPos.base_id);
                if (exitingTeamPos == null)
                {
                    _teamPosList.pos_list.Add(tmpTeamPos);
                    sendEditTeamMessage();
                }
                else 
                {
                    // A character in slot 1 is not moved: only a box is shown and nothing is sent.
                    if (exitingTeamPos.pos == 1)
                    {
                        //提示不能换主角
                        var config = ConfigTipsDataMgr.Get(22001);
                        string message = string.Format(config.content, 1);
                        MessageBox.Open(config.caption, "队伍第一个位置不能为空", MessageBox.Mode.Ok);
                    }
                    else
                    {
                        // The member moves from slot 2 to 3 or from 3 to 2; any other position
                        // stays as it is, yet the list is still sent.
                        if (exitingTeamPos.pos == 2)
                        {
                            exitingTeamPos.pos = 3;
                        }
                        else if (exitingTeamPos.pos == 3)
                        {
                            exitingTeamPos.pos = 2;
                        }
                        sendEditTeamMessage();
                    }
                }
            }
            else
            {
                // Not owned: offer an unlock priced at the character's diamond cost. Confirming
                // records optionId 1, so OnCharacterUnlock adds a new entry at PositionNumber.
                var config = ConfigTipsDataMgr.Get(25004);// 解锁人物
                string message = string.Format(config.content, ConfigPlayerDataMgr.Get(tmpTeamPos.base_id).GetDiamondCost(), TextPicture_UILabel.ReplaceItemName("钻石"));
                MessageBox.Open(config.caption, message, MessageBox.Mode.OkCancel,
                    delegate(Array args)
                    {
                        //购买
                        optionId = 1;
                        buyPlayerID = tmpTeamPos.base_id;
                        Cmd.UnlockPlayerUserCmd cmd = new Cmd.UnlockPlayerUserCmd();
                        cmd.data.base_id = tmpTeamPos.base_id;
                        cmd.data.cost_type = 1;
                        Framework.Send(cmd);
                        Framework.Instance.SetTimeout();
                    });
            }
        }
        else
        {
            // Target slot occupied: the tapped character either replaces the occupant, is bought
            // first, or swaps places with another slot.
            int base_id = getPlayerIDByGO(go);
            pbTeamPos exitingTeamPos = FindTeamPos(base_id);
            if (exitingTeamPos == null)
            {
                pbPlayer player = Singleton<User>.Instance.FindPlayer(base_id);
                if (player != null)
                {
                    // Only base_id changes, so the entry keeps its pos and the previous occupant
                    // leaves the team.
                    teamPos.base_id = getPlayerIDByGO(go);
                    sendEditTeamMessage();
                }
                else
                {
                    var config = ConfigTipsDataMgr.Get(25004);// 解锁人物
                    string message = string.Format(config.content, ConfigPlayerDataMgr.Get(base_id).GetDiamondCost(), TextPicture_UILabel.ReplaceItemName("钻石"));
                    MessageBox.Open(config.caption, message, MessageBox.Mode.OkCancel,
                        delegate(Array args)
                        {
                            //购买
                            optionId = 2;
                            // Unlike the empty-slot path, the entry to overwrite is kept in
                            // changeTeamPos for OnCharacterUnlock.
                            buyPlayerID = base_id;
                            changeTeamPos = teamPos;
                            Cmd.UnlockPlayerUserCmd cmd = new Cmd.UnlockPlayerUserCmd();
                            cmd.data.base_id = base_id;
                            cmd.data.cost_type = 1;
                            Framework.Send(cmd);
                            Framework.Instance.SetTimeout();
                        });
                }
            }
            else
            {
                // Tapping the character already in this slot changes nothing and sends nothing.
                if(teamPos.base_id == exitingTeamPos.base_id) // 是自己
                {

                }
                else
                {
                    // Swap example: slot 2 holds 10001 and slot 3 holds 10002. With PositionNumber
                    // 2, tapping 10002 leaves slot 2 with 10002 and slot 3 with 10001, then sends
                    // the list.
                    int swapBaseId = teamPos.base_id;
                    teamPos.base_id = getPlayerIDByGO(go);
                    exitingTeamPos.base_id = swapBaseId;
                    sendEditTeamMessage();
                }
            }
        }
        

    }

    //队伍第一个位置的角色不能卸下
    private void OnAvatarUnload(GameObject go)
    {
        // refreshAvatarPage binds this handler to Avatar_0 only when PositionNumber is not 1 and
        // the slot is filled, which is how the first slot is kept from being emptied here.
        pbTeamPos tmpTeamPos = FindTeamPosByPosNum(PositionNumber);
        if (tmpTeamPos != null)
        {
            _teamPosList.pos_list.Remove(tmpTeamPos);
            sendEditTeamMessage();
        }
    }

    private void OnNextPage(GameObject go)
    {
        currentPage++;
        if (currentPage > PageCount - 1)
        {
            currentPage = 0;
        }
        refreshAvatarPage();
    }

    private void OnMorePlayer(GameObject go)
    {
        // Close runs first, so the city GUI and paused state are restored before the character
        // scene opens.
        Close();
        SingletonWindow<CityWindow>.Instance.OpenCharacterScene();
    }

    //刷新页面
    public void refreshAvatarPage()
    {
        // Re-reads the team and the player list on each call, so the grid reflects the latest User
        // data.
        _teamPosList = Singleton<User>.Instance.team;
        List<pbPlayer> playerList = Singleton<User>.Instance.players;
        int startIndex = 0;
        int endIndex = 0;
        pbTeamPos teamPos = FindTeamPosByPosNum(PositionNumber);

        // With an empty target or slot 1, all seven buttons show characters. Otherwise Avatar_0
        // becomes an unload button and six cells per page show characters. One extra cell is
        // counted for the trailing more button.
        if (teamPos == null || PositionNumber == 1)                                   //换到空位置
        {
            Register(avatar[0]).onClick = OnSetPlayer;
            // Example with 8 players: PageCount = ceil(9/7) = 2. Page 0 gives endIndex 8, capped
            // to 6, so slots 0 to 6 show players 0 to 6. Page 1 gives endIndex 1, so slot 0 shows
            // player 7 and slot 1 becomes the more button.
            PageCount = Mathf.CeilToInt((playerList.Count + 1) / 7f);
            startIndex = 0;
            endIndex = playerList.Count - currentPage * 7;
            if (endIndex > 6)
            {
                endIndex = 6;
            }
        }
        else
        {
            // Avatar_0 is restyled as the unload button and its team badge is hidden.
            UISprite sp_bk = avatar[0].transform.Find("Background").GetComponent<UISprite>();
            UISprite sp_pos = avatar[0].transform.Find("TeamPos").GetComponent<UISprite>();
            sp_bk.spriteName = "LAB-xiexia001-normal";
            sp_bk.MakePixelPerfect();
            sp_pos.gameObject.SetActive(false);
            Register(avatar[0]).onClick = OnAvatarUnload;
            // Example with 5 players: PageCount = ceil(6/6) = 1 and endIndex = 5 + 1 = 6. Slots 1
            // to 5 show players 0 to 4 via item = i - 1, and slot 6 is the more button.
            PageCount = Mathf.CeilToInt((playerList.Count + 1) / 6f);
            startIndex = 1;
            endIndex = playerList.Count - currentPage * 6 + 1;
            if (endIndex > 6)
            {
                endIndex = 6;
            }
        }

        for (int i = startIndex; i <= endIndex; ++i)
        {
            // On the last page the cell at endIndex is the more button, which closes this window
            // for the character scene; the loop stops there.
            if (currentPage == PageCount - 1 && i == endIndex)
            {
                UISprite sp_bk = avatar[endIndex].transform.Find("Background").GetComponent<UISprite>();
                UISprite sp_pos = avatar[endIndex].transform.Find("TeamPos").GetComponent<UISprite>();

                sp_bk.spriteName = "LAB-gengduofeixia001-normal";
                sp_pos.gameObject.SetActive(false);

                Register(avatar[endIndex]).onClick = OnMorePlayer;
                avatar[endIndex].SetActive(true);
                break;
            }

            UISprite hero_bk = avatar[i].transform.Find("Background").GetComponent<UISprite>();
            UISprite pos_bk = avatar[i].transform.Find("TeamPos").GetComponent<UISprite>();

            // Maps the cell to a player index: six per page offset by the unload cell, or seven
            // per page.
            int item = 0;
            if (startIndex != 0)
            {
                item = currentPage * 6 + i - 1;
            }
            else
            {
                item = currentPage * 7 + i;
            }

            ConfigPlayerData configData = ConfigPlayerDataMgr.Get(playerList[item].base_id);
            hero_bk.spriteName = configData.icon;
            hero_bk.MakePixelPerfect();

            // A character already in the team gets a badge for its slot number; any other
            // character has the badge hidden.
            pbTeamPos sel = FindTeamPos(configData.id);
            if (sel == null)
            {
                pos_bk.gameObject.SetActive(false);
            }
            else
            {
                pos_bk.spriteName = getTeamPositionSprite(sel.pos);
                pos_bk.gameObject.SetActive(true);
            }

            Register(avatar[i]).onClick = OnSetPlayer;
            avatar[i].SetActive(true);
        }

        // Cells past endIndex are hidden, which covers short last pages.
        for (int i = endIndex + 1; i < 7; ++i)
        {
            avatar[i].SetActive(false);
        }
    }

    //从我的队伍找
    private pbTeamPos FindTeamPos(int baseId)
    {
        // Linear search that returns the first entry holding baseId, or null.
        for (int i = 0; i < _teamPosList.pos_list.Count; ++i)
        {
            if (_teamPosList.pos_list[i].base_id == baseId)
            {
                return _teamPosList.pos_list[i];
            }
        }

        return null;
    }

    private pbTeamPos FindTeamPosByPosNum(int PosNum)
    {
        // Linear search that returns the first entry at slot PosNum, or null.
        for (int i = 0; i < _teamPosList.pos_list.Count; ++i)
        {
            if (_teamPosList.pos_list[i].pos == PosNum)
            {
                return _teamPosList.pos_list[i];
            }
        }

        return null;
    }

    //向服务器发送队伍修改信息
    private void sendEditTeamMessage()
    {
        // Pauses the city before sending; the whole list goes out, not just the changed entry.
        Module<CityManager>.Instance.city.Pause();
        Cmd.EditTeamUserCmd cmd = new Cmd.EditTeamUserCmd();
        cmd.data = _teamPosList;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }

    public void OnCharacterUnlock()
    {
        // optionId is set only by the unlock confirmation delegates; with any other value this
        // method does nothing.
        if (optionId == 1)    //点的是按钮
        {
            pbTeamPos teamPos = new pbTeamPos();
            teamPos.pos = PositionNumber;
            teamPos.base_id = buyPlayerID;
            _teamPosList.pos_list.Add(teamPos);

            sendEditTeamMessage();
        }
        else if(optionId == 2)//点的是头像
        {
            // Writes into the entry saved as changeTeamPos, which keeps its pos.
            changeTeamPos.base_id = buyPlayerID;
            sendEditTeamMessage();
        }
    }





    //===================通过GO得到信息----begin===================//
    private int getPlayerIDByGO(GameObject go)
    {
        // Each character is identified by its button's background sprite name. Other sprites are
        // matched against the players' config icons; an unmatched sprite returns 0.
        int id = 0;
        UISprite hero_bk = go.transform.Find("Background").GetComponent<UISprite>();
        string spriteName = hero_bk.spriteName;
        switch (spriteName)
        {
            case "BG-touxiang004-dissabled":id=10001;          break;
            case "BG-touxiang006-dissabled":id=10002;          break;
            case "BG-touxiang007-dissabled":id=10003;          break;
            case "BG-touxiang003-dissabled":id=10004;          break;
            case "BG-touxiang005-dissabled":id=10005;          break;
            case "BG-touxiang002-dissabled":id=10006;          break;
        }
        if (id == 0)
        {
            List<pbPlayer> playerList = Singleton<User>.Instance.players;
            for (int i = 0; i < playerList.Count; ++i)
            {
                if (ConfigPlayerDataMgr.Get(playerList[i].base_id).icon == spriteName)
                {
                    id = playerList[i].base_id;
                    break;
                }
            }
        }
        return id;
    }
    //===================通过GO得到信息----end===================//

    //===================通过枚举类型得到信息----begin===================//
    private string getPositionNumberSprite(int num)
    {
        // Title sprite for slots 1 to 3; any other number gives an empty name.
        string sprName = string.Empty;
        switch (num)
        { 
            case 1: sprName = "LAB-shezhifeixia002-normal";break;
            case 2: sprName = "LAB-shezhifeixia003-normal"; break;
            case 3: sprName = "LAB-shezhifeixia004-normal"; break;
        }
        return sprName;
    }

    private string getTeamPositionSprite(int num)
    { 
        // Badge sprite for slots 1 to 3; any other number gives an empty name.
        string sprName = string.Empty;
        switch (num)
        { 
            case 1: sprName = "LAB-feixia001-normal"; break;
            case 2: sprName = "LAB-feixia002-normal"; break;
            case 3: sprName = "LAB-feixia003-normal"; break;
        }
        return sprName;
    }
    //===================通过枚举类型得到信息----end===================//
}
