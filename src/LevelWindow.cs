/*
 * Runs the level-entry screen. On activation it reads the user's current dungeon data, fills in
 * the title, star icons, per-star rewards and recommendation, and selects the dungeon's
 * recommended character in LevelManager. The left and right buttons step the selected character ID
 * through a cached range, and each step reruns the same four refresh methods as activation, so the
 * action button, recommendation tip, page dots and purchased icon always follow the selection.
 * What the action button does depends on btnLevelUpState, which is kept in step with the selected
 * character's level. Purchases, upgrades and starting a run go through confirmation boxes whose OK
 * callbacks send server commands and arm Framework's timeout.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;

public class LevelWindow : SingletonWindow<LevelWindow>
{
    //data
    private ConfigDungeonData mDungeonData;

    //component
    private UISprite spDungeonName;
    private UILabel lbDungeonNumber;
    private UILabel lbDescription;
    private UILabel lbLevelUp;
    private UILabel lbRecommendReason;
    /// <summary>
    /// Each of the three arrays has exactly three slots, where index i belongs to the (i+1)-th
    /// star. OnStart fills them, and SetStar and SetRewardByStar index them without checking
    /// length.
    /// </summary>
    private GameObject[] Rewards = new GameObject[3];
    private GameObject[] Stars = new GameObject[3];
    private GameObject[] SmallStars = new GameObject[3];
    private GameObject btnLevelUp;
    private GameObject RankList = null;
    private TweenScale tsRankList;
    private GameObject myRankItem;
    private UISprite spBTNRankArrow;
    private GameObject btnRankList;

    /// <summary>
    /// Base ID of the character on display. It is reset to the dungeon's recommended role on each
    /// activation and moved only by ScrollToLeft and ScrollToRight.
    /// </summary>
    private int SelectedCharacterID = 0;

    // 0:满级； 1: 一键满级； 2:购买； 3:突破
    private int btnLevelUpState = 1;

    /// <summary>
    /// Logical open state of the rank list, set before any tween starts. The close tween's finish
    /// callback rereads it, so a list reopened during its closing animation stays visible.
    /// </summary>
    bool BTNRankListIsOpen = false;

    /// <summary>
    /// Corner markers whose projected screen positions GetCharacterRect turns into the character's
    /// area.
    /// </summary>
    private Transform BottomLeft;
    private Transform TopRight;
    /// <summary>
    /// Parent of the page-indicator sprites, which are named "Dot" plus the character ID modulo
    /// 100.
    /// </summary>
    private Transform Dots;
    private GameObject PurchasedIcon;

    /// <summary>
    /// Inclusive ID bounds cached in OnStart. Scrolling steps by one and wraps between them, so
    /// every ID in the range must be a valid character.
    /// </summary>
    private int playerMinID;
    private int playerMaxID;

    public LevelWindow() : base(GuiDefine.LayerType.Panel1)
    {
    }

    public int CurrentSelectedCharacterID
    {
        get { return SelectedCharacterID; }
    }

    public override string Bundle
    {
        get { return "LevelWindow"; }
    }

    public override void Open() {
        base.Open();
    }

    /// <summary>
    /// Runs once at setup. It wires the click handlers, resolves widgets by hierarchy path and
    /// caches the character ID range. Every path must match the window prefab's hierarchy, because
    /// later code uses these references without null checks.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        // 系统控件
        this.Register("AnchorTL/TopLeft/BTN-Return").onClick += _OnReturnClick;
        this.Register("AnchorR/Right/BTN-Start").onClick += _OnStartClick;
        this.Register("AnchorR/Right/BTN-LevelUp").onClick += _OnLevelUpClick;
        this.Register("AnchorR/Right/BTN-Left").onClick += _OnLeftClick;
        this.Register("AnchorR/Right/BTN-Right").onClick += _OnRightClick;
        this.Register("AnchorTR/TopRight/BTN-List").onClick += _OnRankClick;

        spDungeonName = Find<UISprite>("AnchorL/Left/Title/SP-Name");
        lbDungeonNumber = Find<UILabel>("AnchorL/Left/Title/LB-Name");
        lbDescription = Find<UILabel>("AnchorL/Left/LB-Description");

        RankList = Find("AnchorTR/TopRight/RankList");
        // One TweenScale serves both opening and closing; setRankList swaps its from/to vectors
        // each time.
        tsRankList = RankList.GetComponent<TweenScale>();

        btnRankList = Find("AnchorTR/TopRight/BTN-List");
        spBTNRankArrow = Find<UISprite>("AnchorTR/TopRight/BTN-List/Sprite");

        for (int i = 0; i < 3; ++i)
        {
            Rewards[i] = Find("AnchorL/Left/StarReward/Reward" + i);
            Stars[i] = Find("AnchorL/Left/Stars/star" + i);
            // Each reward slot carries its own small star, which SetStar recolours together with
            // the big star of the same index.
            SmallStars[i] = Find("AnchorL/Left/StarReward/Reward" + i + "/Star");
        }

        myRankItem = Find("AnchorTR/TopRight/RankList/Items/RankItem0");

        lbLevelUp = Find<UILabel>("AnchorR/Right/BTN-LevelUp/Label");
        btnLevelUp = Find("AnchorR/Right/BTN-LevelUp");

        lbRecommendReason = Find<UILabel>("AnchorR/Right/tuijian/Label");

        BottomLeft = Find("AnchorR/Right/BottomLeft").transform;
        TopRight = Find("AnchorR/Right/TopRight").transform;
        Dots = Find("AnchorR/Right/Dots").transform;

        PurchasedIcon = Find("AnchorR/Right/PurchasedIcon");

        //characters
        LevelManager.Instance.InitCharacterBg();

        // These bounds drive the wrap-around in ScrollToLeft and ScrollToRight.
        playerMinID = ConfigPlayerDataMgr.GetPlayerMinID();
        playerMaxID = ConfigPlayerDataMgr.GetPlayerMaxID();
    }

    protected override void OnActive(bool active)
    {
        // Each activation rebuilds the whole screen from the current dungeonData. The character
        // selection is not kept from the last visit; it is reset to the recommended role.
        if (active)
        {
			mDungeonData = Singleton<User>.Instance.dungeonData;

            //init
            int star = Singleton<User>.Instance.GetStarById(mDungeonData.id);
            // Type 3 makes SetStar use diamond icons, and type 2 enables the rank-list button
            // further down.
            int type = mDungeonData.type;

            // 修改关卡名字
            spDungeonName.spriteName = "LAB-guankaming" + mDungeonData.category_id + "-normal";
            // Resizes the widget to the native size of the title sprite picked by category_id.
            spDungeonName.MakePixelPerfect();

            // 修改关卡编号
            lbDungeonNumber.text = mDungeonData.name;
            lbRecommendReason.text = mDungeonData.reason;

            //1.星星数量 2.奖励

            SetStar(star, type);

            ((TextPicture_UILabel)lbDescription).srcText = mDungeonData.GetTarget(mDungeonData.GetConditionByStar(star));

            // Fills all three reward slots regardless of how many stars the user already holds.
            SetRewardByStar();

            // LevelManager is told the new selection before the refresh calls below, so the 3D
            // character matches what those methods read.
            SelectedCharacterID = mDungeonData.recommend_role_id;

            LevelManager.Instance.SetSelectedCharacter(SelectedCharacterID);
            // LevelManager's own touch and drag stay off while this window is open; _OnReturnClick
            // turns them back on.
            LevelManager.Instance.SetTouchAndDragActive(false);

            LevelTouch.DragCharacterEnable = true;

            // The same four refreshes run after every scroll, which keeps the button state, tip,
            // dots and icon consistent with SelectedCharacterID.
            RefreshBTNLevelUpState();

            RefreshRecommendTip();

            RefreshDots();

            RefreshPurchasedIcon();

            // Only type-2 dungeons have a rank list. It starts collapsed through
            // setRankList(false), which also plays the shrink tween and deactivates the list when
            // the tween finishes.
            if (Singleton<User>.Instance.dungeonData.type == 2)
            {
                setRankList(false);
                btnRankList.SetActive(true);
            }
            else
            {
                btnRankList.SetActive(false);
            }

            // 处理新手引导
            if (GuideWindow.HasGuide)
            {
                GuideWindow.DoGuiGuide(Instance.Bundle);
            }
        }
    }

    /// <summary>
    /// Reverses OnActive: it closes this window, switches the character camera off, hides the
    /// selected character and restores LevelManager touch, then reopens the map and the top frame
    /// windows.
    /// </summary>
    void _OnReturnClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();

        Instance.Close();
        LevelManager.Instance.SetCharacterCamera(false);
        LevelManager.Instance.HideCharacter(SelectedCharacterID);
        LevelManager.Instance.SetTouchAndDragActive(true);

        SingletonWindow<MapWindow>.Instance.Open();
        SingletonWindow<MainFrameTopWindow>.Instance.Open();
        SingletonWindow<MainFrameTopRightWindow>.Instance.Open();

		SoundManager.StopVoicePlay();
    }

    /// <summary>
    /// True while an unlock was started from the Start button. OnCharacterUnlock then chains
    /// SendKupaoCmd after its success prompt, and Buy uses the flag to pick tip 25003 over 25004.
    /// It is cleared whenever a currency check fails and after the unlock prompt is shown.
    /// </summary>
    bool isClickBTNStart = false;

    void _OnStartClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        
        // State 2 means the selected character has no player record. In that case Start first
        // offers a diamond unlock instead of entering the run, and this path checks only the
        // diamond balance.
        if (btnLevelUpState == 2)
        {
            isClickBTNStart = true;

            var td = ConfigTipsDataMgr.Get(25003);

            string content = string.Format(td.content, ConfigPlayerDataMgr.Get(SelectedCharacterID).GetDiamondCost(), TextPicture_UILabel.ReplaceItemName("钻石"));

            MessageBox.Open(td.caption, content
                , MessageBox.Mode.OkCancel
                , delegate(System.Array args)
                {
                    var pd = ConfigPlayerDataMgr.Get(SelectedCharacterID);
                    // The balance is compared inside the OK callback, so it is the balance at
                    // confirm time. On shortage the flag is cleared so that a later unlock does
                    // not start a run automatically.
                    if(pd.GetDiamondCost() > Singleton<User>.Instance.diamond)
                    {
                        //钻石不足
                        isClickBTNStart = false;
                        PromptBox.Open("宝石不足，请先购买宝石！", "提 示");
                    }
                    else
                    {
                        Cmd.UnlockPlayerUserCmd cmd = new Cmd.UnlockPlayerUserCmd();
                        cmd.data.base_id = SelectedCharacterID;
                        cmd.data.cost_type = 1;
                        Framework.Send(cmd);
                        Framework.Instance.SetTimeout();
                    }
                }
                );

        }
        else
        {
            // Any positive infinite-vigor time skips the vigor check entirely.
            int leftTime = Singleton<User>.Instance.infiniteVigorLeftTime;
            if (leftTime <= 0)
            {
                int vigor = Singleton<User>.Instance.user.vigor;
                // Stored vigor plus one point per full 600 seconds since the recover timestamp,
                // using integer division. For example, vigor 0 with 1250 seconds elapsed gives 0 +
                // 2 = 2.
                int recoverVigor = vigor + ((int)Singleton<Clock>.Instance.seconds - Singleton<User>.Instance.user.vigor_recover_timestamp) / 600;

                // With less than one point, the player is offered the vigor purchase window and no
                // run command is sent.
                if (recoverVigor < 1)
                {
                    MessageBox.Open("提 示",
                        ConfigTipsDataMgr.Get(26001).content,
                        MessageBox.Mode.OkCancel,
                        delegate(System.Array args)
                        {
                            SingletonWindow<PurchaseWindow>.Instance.OpenTili();
                        }
                        );
                    return;
                }
            }

            SendKupaoCmd();
        }
    }

    /// <summary>
    /// Marks the pending run as type 3 on the user before sending, then requests entry with the
    /// dungeon ID and the selected character. It is also the follow-up callback after an unlock
    /// started from Start, and the guide uses it too.
    /// </summary>
    void SendKupaoCmd()
    {
        //准备参数
        Singleton<User>.Instance.kupaoReady.type = 3;

        //发送
        Cmd.EnterKuPaoUserCmd cmd = new Cmd.EnterKuPaoUserCmd();
        cmd.data.type = 3;
        cmd.data.id = mDungeonData.id;
        cmd.data.player_base_id = SelectedCharacterID;

        Debug.Log("cmd.data:" + cmd.data.type + ", " + cmd.data.id + ", " + cmd.data.player_base_id);

        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }

    /// <summary>
    /// Static hand-off into the run state. It stops voice playback, closes this window through the
    /// singleton and switches the character camera off, then changes the state. Unlike
    /// _OnReturnClick, it reopens no other windows.
    /// </summary>
    public static void PrepareSwitchToTask()
    {
        SoundManager.StopVoicePlay();

        //界面切换
        SingletonWindow<LevelWindow>.Instance.Close();
        LevelManager.Instance.SetCharacterCamera(false);

        //application state
        StateManager.Instance.ChangeState("KupaoModeTaskState");
    }

    void _OnLevelUpClick(GameObject go)
    {
        // State 0 has no case because the button is hidden at that level, and any other unlisted
        // value is ignored.
        switch (btnLevelUpState)
        {
            case 1:
                {
                    LevelUp();
                }
                break;
            case 2:
                {
                    Buy();
                }
                break;
            case 3:
                {
                    Breakthrough();
                }
                break;
        }
    }

    public void LevelUp()
    {
        // LevelUp is only reached in state 1, which RefreshBTNLevelUpState sets only when this
        // record exists. The level-table row for the current level supplies the one-tap cost.
        pbPlayer player = Singleton<User>.Instance.FindPlayer(SelectedCharacterID);
        ConfigPlayerLvData data = ConfigPlayerLvDataMgr.GetData(SelectedCharacterID, player.lv);

        // The balance is checked before the confirm box opens, not inside its callback. On
        // shortage the diamond purchase window is offered instead.
        if(data.quick_lv_up_diamond > Singleton<User>.Instance.diamond)
        {
            //钻石不足
            var td = ConfigTipsDataMgr.Get(28005);
            string content = string.Format(td.content, data.quick_lv_up_diamond);
            MessageBox.Open(td.caption, content
                , MessageBox.Mode.OkCancel
                , delegate(System.Array args)
                {
                    SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
                }
                );
            return;
        }

        //满级
        var td1 = ConfigTipsDataMgr.Get(25011);
        string content1 = string.Format(td1.content, data.quick_lv_up_diamond, TextPicture_UILabel.ReplaceItemName("钻石"), ConfigPlayerDataMgr.Get(SelectedCharacterID).name);

        MessageBox.Open(td1.caption, content1
            , MessageBox.Mode.OkCancel
            ,
            delegate(System.Array args)
            {
                Cmd.UpgradeAllPlayerUserCmd cmd = new Cmd.UpgradeAllPlayerUserCmd();
                // The callback captures player, so the command uses the character selected when
                // the box was opened.
                cmd.data.id = player.base_id;
                Framework.Send(cmd);
                Framework.Instance.SetTimeout();
            }
            
            );
    }

    public void Buy()
    {
        // The confirmation path depends on the configured unlock cost type. Each OK callback sends
        // UnlockPlayerUserCmd with cost_type 1 for diamond, 2 for gold and 3 for fragment, and any
        // other type does nothing.
        var cp = ConfigPlayerDataMgr.Get(SelectedCharacterID);
        string type = cp.GetUnlockCostType();

        switch (type)
        {
            case "gold":
                {
                    int gold_cost = cp.GetGoldCost();
                    var gold = Singleton<User>.Instance.gold;

                    if (gold_cost > gold)
                    {
                        isClickBTNStart = false;
                        PromptBox.Open("金币不足，请先购买金币！", "提 示");
                    }
                    else
                    {
                        var td = isClickBTNStart ? ConfigTipsDataMgr.Get(25003) : ConfigTipsDataMgr.Get(25004);
                        string content = string.Format(td.content, ConfigPlayerDataMgr.Get(SelectedCharacterID).GetGoldCost(), TextPicture_UILabel.ReplaceItemName("金币"));

                        MessageBox.Open(td.caption, content
                        , MessageBox.Mode.OkCancel
                               , SendUnlockCmd_gold
                        );
                    }
                    
                }break;
            case "diamond":
                {
                    int diamond_cost = cp.GetDiamondCost();
                    long diamond = Singleton<User>.Instance.diamond;

                    if (diamond_cost > diamond)
                    {
                        isClickBTNStart = false;
                        //钻石不足
                        var td = ConfigTipsDataMgr.Get(28005);
                        string content = string.Format(td.content, cp.GetDiamondCost());
                        MessageBox.Open(td.caption, content
                            , MessageBox.Mode.OkCancel
                            , delegate(System.Array args)
                            {
                                SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
                            }
                            );
                    }
                    else
                    {
                        var td = isClickBTNStart ? ConfigTipsDataMgr.Get(25003) : ConfigTipsDataMgr.Get(25004);
                        string content = string.Format(td.content, ConfigPlayerDataMgr.Get(SelectedCharacterID).GetDiamondCost(), TextPicture_UILabel.ReplaceItemName("钻石"));

                        MessageBox.Open(td.caption, content
                        , MessageBox.Mode.OkCancel
                               , SendUnlockCmd_diamond
                        );
                    }
                    

                }break;
            case "fragment":
                {
                    // Key is the fragment item ID and Value is the fragment count required, as
                    // both are used below.
                    var kv = cp.GetFragmentCost();

                    pbItem item = Singleton<User>.Instance.FindItem(kv.Key);

                    // Holding none of the fragment item falls back to a plain diamond unlock.
                    if(item == null)
                    {
                        int diamond_cost = cp.GetDiamondCost();
                        if (diamond_cost > Singleton<User>.Instance.diamond)
                        {
                            isClickBTNStart = false;
                            PromptBox.Open("宝石不足，请先购买宝石!", "提 示");
                        }
                        else
                        {
                            var td = isClickBTNStart ? ConfigTipsDataMgr.Get(25003) : ConfigTipsDataMgr.Get(25004);
                            string content = string.Format(td.content, ConfigPlayerDataMgr.Get(SelectedCharacterID).GetDiamondCost(), TextPicture_UILabel.ReplaceItemName("钻石"));

                            MessageBox.Open(td.caption, content
                            , MessageBox.Mode.OkCancel
                                   , SendUnlockCmd_diamond
                            );
                        }
                    }
                    else
                    {
                        // Enough fragments go straight to a fragment unlock; otherwise diamonds
                        // must cover the shortfall.
                        if(item.num < kv.Value)
                        {
                            //不足钻石补足的数额=（缺少碎片数量*需要碎片数量）/（购买碎片所需钻石数量/购买碎片数量）
                            int diamond_fill_cost = Mathf.CeilToInt((float)(kv.Value - item.num) * (float)kv.Value / cp.GetDiamondCost());
                            long diamond = Singleton<User>.Instance.diamond;

                            if (diamond_fill_cost > diamond)
                            {
                                isClickBTNStart = false;
                                PromptBox.Open(string.Format("{0}不足，请先购买{1}!", TextPicture_UILabel.ReplaceItemName("宝石"), TextPicture_UILabel.ReplaceItemName("宝石"))
                                    , "提 示");
                            }
                            else
                            {
                                var td = isClickBTNStart ? ConfigTipsDataMgr.Get(25003) : ConfigTipsDataMgr.Get(25004);
                                string content = string.Format(td.content, ConfigPlayerDataMgr.Get(SelectedCharacterID).GetDiamondCost(), TextPicture_UILabel.ReplaceItemName("钻石"));
                                MessageBox.Open(td.caption, content
                                , MessageBox.Mode.OkCancel
                                       , SendUnlockCmd_diamond
                                );
                            }
                        }
                        else
                        {
                            var td = isClickBTNStart ? ConfigTipsDataMgr.Get(25003) : ConfigTipsDataMgr.Get(25004);
                            string content = string.Format(td.content, ConfigPlayerDataMgr.Get(SelectedCharacterID).GetFragmentCost().Value, TextPicture_UILabel.ReplaceItemName("碎片"));
                            MessageBox.Open(td.caption, content
                            , MessageBox.Mode.OkCancel
                                   , SendUnlockCmd_fragment
                            );
                        }
                       
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The three unlock senders differ only in cost_type. They match MessageBox's callback
    /// signature, so Buy passes them directly.
    /// </summary>
    void SendUnlockCmd_diamond(System.Array args)
    {
        Cmd.UnlockPlayerUserCmd cmd = new Cmd.UnlockPlayerUserCmd();
        cmd.data.base_id = SelectedCharacterID;
        cmd.data.cost_type = 1;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }

    void SendUnlockCmd_gold(System.Array args)
    {
        Cmd.UnlockPlayerUserCmd cmd = new Cmd.UnlockPlayerUserCmd();
        cmd.data.base_id = SelectedCharacterID;
        cmd.data.cost_type = 2;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }

    void SendUnlockCmd_fragment(System.Array args)
    {
        Cmd.UnlockPlayerUserCmd cmd = new Cmd.UnlockPlayerUserCmd();
        cmd.data.base_id = SelectedCharacterID;
        cmd.data.cost_type = 3;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }

    /// <summary>
    /// The shown price comes from the purchase table. On confirm, the callback stores the break
    /// purchase record on PluginResponse.Instance and then sends an order request for that record's
    /// id.
    /// </summary>
    public void Breakthrough()
    {
        //break
        var td = ConfigTipsDataMgr.Get(25012);
        string content = string.Format(td.content, "元", ConfigPurchaseDataMgr.GetBreakPrice(SelectedCharacterID).ToString(), ConfigPlayerDataMgr.Get(SelectedCharacterID).name);

        MessageBox.Open(td.caption, content
        , MessageBox.Mode.OkCancel
               ,
        delegate(System.Array args)
        {
            var cpd = ConfigPurchaseDataMgr.GetBreakPurchaseData(SelectedCharacterID);
            PluginResponse.Instance.m_cpd = cpd;

            var cmd = new Cmd.PurchaseOrderRequestCmd();
            cmd.data.id = cpd.id;
            Framework.Send(cmd);
            Framework.Instance.SetTimeout();
        }
        );
    }

    void _OnRightClick(GameObject go)
    {
        ScrollToRight();
    }

	/// <summary>
	/// Steps the ID up by one and wraps from max to min; with the range 10001 to 10006, 10006 goes
	/// to 10001. LevelManager gets the old ID before the change, then the new and old IDs to
	/// animate the switch. The voice calls take false for the old ID and true for the new one.
	/// </summary>
	public void ScrollToRight()
	{
		LevelManager.Instance.SetLeftAndRightCharacter(SelectedCharacterID);

		int oprID = SelectedCharacterID;
		SelectedCharacterID = SelectedCharacterID != playerMaxID ? SelectedCharacterID + 1 : playerMinID;

		LevelManager.Instance.ScrollToSelectedCharacter(SelectedCharacterID, oprID);
		LevelManager.Instance.PlayReset(SelectedCharacterID);
		LevelManager.Instance.PlayVoice(oprID, false);
		LevelManager.Instance.PlayVoice(SelectedCharacterID, true);
		
		RefreshBTNLevelUpState();
		
		RefreshRecommendTip();
		
		RefreshDots();

		RefreshPurchasedIcon();
	}

    void _OnLeftClick(GameObject go)
    {
        ScrollToLeft();
    }

	public void ScrollToLeft()
	{
		LevelManager.Instance.SetLeftAndRightCharacter(SelectedCharacterID);

		int oprID = SelectedCharacterID;
		// Mirror of ScrollToRight: the ID steps down by one and wraps from min to max, so 10001
		// goes to 10006 in the same range.
		SelectedCharacterID = SelectedCharacterID != playerMinID ? SelectedCharacterID - 1 : playerMaxID;

		LevelManager.Instance.ScrollToSelectedCharacter(SelectedCharacterID, oprID);
		LevelManager.Instance.PlayReset(SelectedCharacterID);
		LevelManager.Instance.PlayVoice(oprID, false);
		LevelManager.Instance.PlayVoice(SelectedCharacterID, true);
		
		RefreshBTNLevelUpState();
		
		RefreshRecommendTip();
		
		RefreshDots();

		RefreshPurchasedIcon();
	}

    void _OnRankClick(GameObject go)
    {
        setRankList(!BTNRankListIsOpen);
    }

    /// <summary>
    /// Opening swaps the arrow sprite, replays a scale from 0 to 1 and activates the list at once.
    /// Closing plays 1 to 0 and defers deactivation until the tween finishes.
    /// </summary>
    void setRankList(bool isOpen)
    {
        BTNRankListIsOpen = isOpen;

        if (isOpen)
        {
            spBTNRankArrow.spriteName = "BTN-shijiepaiming003-normal";

            tsRankList.from = new Vector3(0, 0, 1);
            tsRankList.to = new Vector3(1, 1, 1);
            tsRankList.ResetToBeginning();
            tsRankList.PlayForward();

            RankList.SetActive(true);
        }
        else
        {
            spBTNRankArrow.spriteName = "BTN-shijiepaiming002-normal";
            
            tsRankList.from = new Vector3(1, 1, 1);
            tsRankList.to = new Vector3(0, 0, 1);
            tsRankList.ResetToBeginning();
            // The callback checks the flag again because the list may have been reopened before
            // this shrink finished.
            tsRankList.SetOnFinished(delegate
            {
                if (!BTNRankListIsOpen)
                {
                    RankList.SetActive(false);
                }
            });
            tsRankList.PlayForward();

            
        }
    }

    /// <summary>
    /// Type 3 uses diamond icons and every other type uses star icons. The first num slots are lit
    /// and the rest greyed, so num must stay within 0 to 3. Only type 3 maps num -1 to 0, and the
    /// greyed big star uses a different sprite from the small star.
    /// </summary>
    void SetStar(int num, int type)
    {
        if (type == 3)
        {
            if (num == -1)
            {
                num = 0;
            }

            for (int i = 0; i < num; ++i)
            {
                Stars[i].GetComponent<UISprite>().spriteName = "ICO-Yellow-Diamond";
                SmallStars[i].GetComponent<UISprite>().spriteName = "ICO-Yellow-Diamond";
            }

            for (int i = num; i < 3; ++i)
            {
                Stars[i].GetComponent<UISprite>().spriteName = "ICO-Grey-Diamond";
                SmallStars[i].GetComponent<UISprite>().spriteName = "ICO-Grey-Diamond";
            }
        }
        else
        {
            for (int i = 0; i < num; ++i)
            {
                Stars[i].GetComponent<UISprite>().spriteName = "ICO-Yellow-Star";
                SmallStars[i].GetComponent<UISprite>().spriteName = "ICO-Yellow-Star";
            }

            for (int i = num; i < 3; ++i)
            {
                Stars[i].GetComponent<UISprite>().spriteName = "ICO-Grey-Star1";
                SmallStars[i].GetComponent<UISprite>().spriteName = "ICO-Grey-Star";
            }
        }
    }

    void SetRewardByStar()
    {
        for (int i = 0; i < 3; ++i)
        {
            // For the star counts 1 to 3, the slot shows the count and icon of element 1 of that
            // star's reward list, so each list needs at least two entries.
            List<ConfigDungeonData.Reward> rewards = mDungeonData.GetRewardByStar(i + 1, 1);
            //reward icon/name/number

            UILabel num = Rewards[i].transform.Find("num0").GetComponent<UILabel>();
            num.text = rewards[1].count.ToString();

            Rewards[i].transform.Find("icon0").GetComponent<UISprite>().spriteName = ConfigItemDataMgr.Get(rewards[1].item_id).icon;

            //target
            ((TextPicture_UILabel)Rewards[i].transform.Find("target_des").GetComponent<UILabel>()).srcText = mDungeonData.Gettarget_des(mDungeonData.GetConditionByStar(i));
        }
    }

    /// <summary>
    /// The player's own row is filled first. Its rank is the board index plus one, or -1 when the
    /// user is absent; the head icon comes from the first team slot, and the score comes from the
    /// user's own record rather than the board. After that, one prefab row is instantiated per
    /// board entry.
    /// </summary>
    public void SetRankBoard(pbDungeonBoard pbdb)
    {
        List<pbDungeonBoardItem> ranklist = pbdb.board;

        LevelRankItem myItem = myRankItem.GetComponent<LevelRankItem>();
        int myRank = ranklist.FindIndex(pbdbi => pbdbi.user_id == Singleton<User>.Instance.user.id);
        if (myRank >= 0)
            myItem.Rank = myRank + 1;
        else
            myItem.Rank = -1;
        myItem.HeadIcon = GetHeadIconByPlayerBaseId(Singleton<User>.Instance.user.team.pos_list[0].base_id);
        myItem.Name = Singleton<User>.Instance.user.nickname;
        myItem.Score = Singleton<User>.Instance.GetScoreByID(mDungeonData.id);

        GameObject parent = Find("AnchorTR/TopRight/RankList/Items");
        Singleton<AssetMgr>.Instance.LoadUI("RankItem", delegate(GameObject prefab)
        {
            for (int i = 0; i < ranklist.Count; i++)
            {
                GameObject gameObject = Utils.Instantiate(prefab, parent.transform);
                // Rows step 65 units down from -275, so entry 0 sits at y -275 and entry 2 at
                // -405.
                gameObject.transform.localPosition = new Vector3(-300, -(275 + 65 * i), 0);
                LevelRankItem rankItem = gameObject.GetComponent<LevelRankItem>();
                rankItem.Rank = i + 1;
                rankItem.HeadIcon = GetHeadIconByPlayerBaseId(ranklist[i].player_base_id);
                rankItem.Name = ranklist[i].nickname;
                rankItem.Score = ranklist[i].value;
            }
        }, false);
    }

    /// <summary>
    /// Maps six character IDs to head sprites; any other ID returns string.Empty.
    /// </summary>
    string GetHeadIconByPlayerBaseId(int id)
    {
        string icon = string.Empty;
        switch (id)
        {
            case 10001:
                icon = "BG-touxiang004-dissabled";
                break;
            case 10002:
                icon = "BG-touxiang006-dissabled";
                break;
            case 10003:
                icon = "BG-touxiang007-dissabled";
                break;
            case 10004:
                icon = "BG-touxiang003-dissabled";
                break;
            case 10005:
                icon = "BG-touxiang005-dissabled";
                break;
            case 10006:
                icon = "BG-touxiang002-dissabled";
                break;
        }
        return icon;
    }

    /// <summary>
    /// Derives the button state from the player record. No record gives state 2, level 6 gives
    /// state 0 with the button hidden, level 5 gives state 3, and any other level gives state 1.
    /// </summary>
    void RefreshBTNLevelUpState()
    {
        List<pbPlayer> players = Singleton<User>.Instance.players;
        pbPlayer player = players.Find(p => p.base_id == SelectedCharacterID);

        // The button is reactivated first because the previously selected character may have
        // hidden it.
        btnLevelUp.SetActive(true);

        if (player == null)
        {
            // Character 10002 uses a different label from every other unowned character.
            lbLevelUp.text = SelectedCharacterID == 10002 ? "领取" : "购买";
            btnLevelUpState = 2;
        }
        else if (player.lv == 6)
        {
            //满级
            btnLevelUp.SetActive(false);
            btnLevelUpState = 0;
        }
        else if (player.lv == 5)
        {
            //满级
            lbLevelUp.text = "突破";
            btnLevelUpState = 3;
        }
        else
        {
            lbLevelUp.text = "一键满级";
            btnLevelUpState = 1;
        }
    }

    void RefreshRecommendTip()
    {
        // The tip's container is the reason label's parent, so the whole container is toggled.
        GameObject tuijian = lbRecommendReason.transform.parent.gameObject;
        if (SelectedCharacterID == mDungeonData.recommend_role_id)
        {
            tuijian.SetActive(true);
        }
        else
        {
            tuijian.SetActive(false);
        }
    }

    void RefreshDots()
    {
        for (int i = 0; i < Dots.childCount; i++)
        {
            Dots.GetChild(i).GetComponent<UISprite>().spriteName = "LAB-fanye001-normal";
        }

        // All dots are reset first, then only the one for ID modulo 100 is lit; 10003 lights Dot3.
        // A child with that name must exist.
        Dots.Find("Dot" + SelectedCharacterID % 100).GetComponent<UISprite>().spriteName = "LAB-fanye002-normal";
    }

    void RefreshPurchasedIcon()
    {
        pbPlayer player = Singleton<User>.Instance.FindPlayer(SelectedCharacterID);

        // Only a player state of 2 shows the purchased icon.
        if (player != null && player.state == 2)
        {
            PurchasedIcon.SetActive(true);
        }
        else
        {
            PurchasedIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Sets state 1 directly instead of rerunning RefreshBTNLevelUpState. For character 10002, the
    /// purchase wording in the tip is replaced the same way as in the button label. When the unlock
    /// came from Start, the flag is cleared and SendKupaoCmd runs as the prompt's callback.
    /// </summary>
    public void OnCharacterUnlock()
    {
        lbLevelUp.text = "一键满级";
        btnLevelUpState = 1;

        var td = ConfigTipsDataMgr.Get(22002);

        string caption = td.caption;
        string content = td.content;

        if (SelectedCharacterID == 10002)
        {
            caption = caption.Replace("购买", "领取");
            content = content.Replace("购买", "领取");
        }

        //提示：解锁成功！
        if (isClickBTNStart)
        {
            isClickBTNStart = false;
            PromptBox.Open(content, caption, SendKupaoCmd);
        }
        else
        {
            PromptBox.Open(content, caption);
        }


        RefreshPurchasedIcon();
    }

    /// <summary>
    /// Picks the tip by the new level. Below 5 the button is left unchanged, level 5 switches it to
    /// state 3, and 6 or above hides it in state 0. Every '@' in the tip text becomes a line break.
    /// </summary>
    public void OnCharacterUpgrade(pbPlayer player)
    {
        int star = ConfigPlayerLvDataMgr.GetData(player.base_id, player.lv).star;
        string name = ConfigPlayerDataMgr.Get(player.base_id).name;
        string ability_name = ConfigSkillDataMgr.GetByJob_Lv(player.base_id, player.lv).name;
        string content;

        if (player.lv < 5)
        {
            var td = ConfigTipsDataMgr.Get(22008);
            content = string.Format(td.content, name, star, ability_name);
        }
        else if (player.lv < 6)
        {
            //满级
            lbLevelUp.text = "突破";
            btnLevelUpState = 3;

            //提示：角色升级
            var td = ConfigTipsDataMgr.Get(22009);
            content = string.Format(td.content, name, star, ability_name);

        }
        else
        {
            //满级
            btnLevelUp.SetActive(false);
            btnLevelUpState = 0;

            //提示：角色升级满级
            var td = ConfigTipsDataMgr.Get(22013);
            content = string.Format(td.content, name);
        }

        content = content.Replace('@', '\n');

        PromptBox.Open(content, "提 示");
    }

    /// <summary>
    /// Projects the two corner markers to screen space. For example, corners at (100,50) and
    /// (400,350) give Rect(100,50,300,300).
    /// </summary>
    public Rect GetCharacterRect()
    {
        Vector3 bottomLeft = UICamera.currentCamera.WorldToScreenPoint(BottomLeft.position);
        Vector3 topRight = UICamera.currentCamera.WorldToScreenPoint(TopRight.position);
        Rect charactorRect = new Rect(bottomLeft.x, bottomLeft.y, topRight.x - bottomLeft.x, topRight.y - bottomLeft.y);
        return charactorRect;
    }

    #region Guide

    private void guideStartLevelKupao()
    {
        SendKupaoCmd ();
    }

    /// <summary>
    /// Only opens a prompt with fixed text; it sends no unlock command.
    /// </summary>
    private void guideBuyCharacter()
    {
        //只能使用免费的方式
        var td = isClickBTNStart ? ConfigTipsDataMgr.Get(25003) : ConfigTipsDataMgr.Get(25004);
        string content = "     是否确定领取包警长？";
        PromptBox.Open(content, td.caption);
    }
    #endregion
}
