/*
 * Shows the end-of-run result screen (title, stars, coins, rewards and an animated experience bar)
 * and sends the run's result to the server. OnStart caches widgets and wires the buttons. Each
 * time the window becomes active, SetLevelResultWindow fills the widgets, hides the result panel
 * and buttons, and sends the result command. OpenResultPanel then reveals the panel and starts the
 * bar animation that OnUpdate advances each frame. Crossing a level pauses the animation through
 * InitLevelPanel until the level panel is clicked; when the bar finishes, either the buttons
 * appear or GiftWindow opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelResultWindow : SingletonWindow<LevelResultWindow>
{
    #region 需要初始化的控件

    private UISprite title;     // 关卡结算标题
    private UILabel lbGoldNum;  //总获得金币数
    private UILabel lbAddGoldNum;//额外加成的金币数量
    private UILabel lbLevelNum; //当前等级
    private UISlider barLevel;  //升级进度条
    private UILabel lbExp;      //经验升级
    private UILabel lbRewardTip;    //奖励提示

    private GameObject Reward;        //奖励Reward组合
    private GameObject RewardItem0;   //奖励Reward  Item1..3
    private GameObject RewardItem1;
    private GameObject RewardItem2;

    private UISprite StarNum;   //奖励星星图标
    private bool _isLevelUp;//升级
    private GameObject _levelPanel;
    private GameObject ResultPanel;
    private GameObject Background;
    private GameObject btnReturn;
    private GameObject btnRestart;
    private GameObject btnUpgrade;
    private GameObject SuccessEffect;

    #endregion

    private List<UISprite> stars = new List<UISprite>();//星星。。。
    private bool _isPlayingAni = false; //动画

    /// <summary>
    /// Seconds accumulated while the bar animates; together with RunTime it sets the bar's
    /// progress, so the full gain is shown after 0.5 s of unpaused frames.
    /// </summary>
    private float StartTime = 0; //起始时间
    private float RunTime = 0.5f;//总时间

    /// <summary>
    /// StartExp, EndExp and RunExp are measured within the level held in StartLevel, and are
    /// lowered together whenever the bar rolls over into the next level.
    /// </summary>
    private int StartExp = 0;   //开始经验
    private int EndExp = 0;     //最大经验值
    private int SubExp = 0;     //经验差值
    private int RunExp = 0;     //运行经验
    private int StartLevel = 0; //起始等级

    public LevelResultWindow()
        : base(GuiDefine.LayerType.Panel)
    {
    }

    /// <summary>
    /// Static, so it is shared by every instance and stays false once cleared; it gates opening
    /// GiftWindow at the end of the bar animation.
    /// </summary>
    public static bool firstOpen = true; // 是否是第一次打开升级界面

    public override string Bundle
    {
        get
        {
            return "LevelResultWindow";
        }
    }

    /// <summary>
    /// The Find paths must match the prefab's hierarchy. The stars list gets Star0..Star2 appended,
    /// and SetStar reads the first three entries.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        _levelPanel = Find("LevelPanel");
        ResultPanel = Find("ResultPanel");
        Background = Find("Background");

        title = Find<UISprite>("ResultPanel/AnchorCenter/Title");
        lbGoldNum = Find<UILabel>("ResultPanel/AnchorCenter/Gold/LB_GoldNum");
        lbAddGoldNum = Find<UILabel>("ResultPanel/AnchorCenter/Gold/LB_AddGoldNum");
        lbLevelNum = Find<UILabel>("ResultPanel/AnchorCenter/Level/LB_LevelNum");
        barLevel = Find<UISlider>("ResultPanel/AnchorCenter/Level/BG_Level/Bar_Level");
        lbExp = Find<UILabel>("ResultPanel/AnchorCenter/Level/BG_Level/LB_Exp");
        Reward = Find("ResultPanel/AnchorCenter/Reward");
        RewardItem0 = Find("ResultPanel/AnchorCenter/Reward/Item0");
        RewardItem1 = Find("ResultPanel/AnchorCenter/Reward/Item1");
        RewardItem2 = Find("ResultPanel/AnchorCenter/Reward/Item2");
        StarNum = Find<UISprite>("ResultPanel/AnchorCenter/Reward/StarNum");
        SuccessEffect = Find("ResultPanel/settlement_effect001");

        lbRewardTip = Find<UILabel>("ResultPanel/lbRewardTip");

        btnReturn = Find("ResultPanel/BTN_Back");
        btnRestart = Find("ResultPanel/BTN_Restart");
        btnUpgrade = Find("ResultPanel/BTN_Update");

        Register("ResultPanel/BTN_Back").onClick += _OnBackClick;
        Register("ResultPanel/BTN_Restart").onClick += _OnRestartClick;
        Register("ResultPanel/BTN_Update").onClick += _OnUpdataClick;

        for (int i = 0; i < 3; i++)
        {
            stars.Add(Find<UISprite>(string.Format("ResultPanel/AnchorCenter/Stars/Star{0:d}", i)));
        }
    }

    /// <summary>
    /// Voice and looping audio are stopped before SetLevelResultWindow may start the result music,
    /// and the player instance is freed if one exists.
    /// </summary>
    public override void Open()
    {
        base.Open();

        // 停止播放背景音乐
        SoundManager.StopVoicePlay();
        SoundManager.StopLoopAudioPlay();

        if (Player.Instance != null) {
            Player.Instance.Free();
        }
    }

    /// <summary>
    /// The window is refilled on every activation, so it reflects the User state at the moment it
    /// becomes active.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active)
        {
            SetLevelResultWindow();
        }
    }

    /// <summary>
    /// The animation only runs while _isPlayingAni is set, which OpenResultPanel and the level
    /// panel click turn on, and the level-up pause and finish turn off.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (_isPlayingAni)
        {
            StartTime += Time.deltaTime;

            // With no experience gained, the animation ends at once and the bar keeps the values
            // set in SetLevelResultWindow.
            if (SubExp == 0)
            {
                if (Singleton<User>.Instance.lv > 4 && firstOpen)
                {
                    SingletonWindow<GiftWindow>.Instance.Open();
                    firstOpen = false;
                    _isPlayingAni = false; ;
                }
                else
                {
                    SetBTNActive(true);
                    _isPlayingAni = false; ;
                }
            }

            if (RunExp < EndExp)
            {
                ConfigUserLvData cfg = ConfigUserLvDataMgr.Get(StartLevel);
                // Linear interpolation: StartExp 40, SubExp 60, StartTime 0.25 gives 40 + 0.25 /
                // 0.5 * 60 = 70.
                RunExp = StartExp + (int)(StartTime / RunTime * SubExp);
                // Crossing the current level's requirement rolls the bar over. RunExp, EndExp and
                // StartExp are lowered by that requirement so the rest of the gain carries into the
                // next level. Example: need 100, RunExp 120, EndExp 150 becomes 20 of 50 at level
                // StartLevel+1.
                if (RunExp >= cfg.cur_need_exp)
                {
                    RunExp -= cfg.cur_need_exp;
                    EndExp -= cfg.cur_need_exp;
                    StartExp -= cfg.cur_need_exp;
                    StartLevel++;
                    cfg = ConfigUserLvDataMgr.Get(StartLevel);

                    // InitLevelPanel stops the animation and shows the level-up panel. The bar
                    // resumes from the lowered values after that panel is clicked.
                    InitLevelPanel();
                    
                }

                // Clamps the last frame so the bar never overshoots the gained experience, then
                // ends the animation the same way as the zero-gain case.
                if (RunExp >= EndExp)
                {
                    RunExp = EndExp;
                    if (Singleton<User>.Instance.lv > 4 && firstOpen)
                    {
                        SingletonWindow<GiftWindow>.Instance.Open();
                        firstOpen = false;
                        _isPlayingAni = false; ;
                    }
                    else
                    {
                        SetBTNActive(true);
                        _isPlayingAni = false; ;
                    }
                }

                lbLevelNum.text = string.Format("L.{0}", StartLevel);
                // The bar fraction uses the requirement of the level currently shown, e.g. 20 of
                // 50 gives 0.4.
                barLevel.value = (float)RunExp / cfg.cur_need_exp;
                lbExp.text = string.Format("{0}/{1}", RunExp, cfg.cur_need_exp);
            }
            if (RunExp == EndExp)
            {
                _isPlayingAni = false;
            }
        }
    }

    /// <summary>
    /// With zero stars the other title sprite is used, the success effect is hidden and no result
    /// music or voice plays.
    /// </summary>
    public void SetLevelResultWindow()
    {
        ConfigDungeonData dungeonData = Singleton<User>.Instance.dungeonData;

        if (Singleton<User>.Instance.numStars == 0)
        {
            title.spriteName = "LAB-chuangguan002-normal";
			SuccessEffect.SetActive(false);
        }
        else {
            SoundManager.PlayResultWndMusic();
            SoundManager.PlayVoice("jimbo_jiesuan");
            title.spriteName = "LAB-chuangguan001-normal";
        }

        // Passes the stars of this run and the stored stars for this dungeon id; see SetStar for
        // how they combine.
        SetStar(Singleton<User>.Instance.numStars, Singleton<User>.Instance.GetStarById(dungeonData.id));

        int GetCoin = Singleton<User>.Instance.GetTotalCoins(false);        // 基础金币
        // The bonus is the with-bonus total minus the base total, clamped to 0 below.
        int AddCoins = Singleton<User>.Instance.GetTotalCoins(true) - Singleton<User>.Instance.GetTotalCoins(false);         // 总加成金币

        AddCoins = AddCoins <= 0 ? 0 : AddCoins;    // 防止小于0
        if (Singleton<User>.Instance.isDoubleScore) {
            // Example: base 100, total with bonus 130, so the bonus is 30; with double score the
            // label shows +160. With a bonus of 0 and double score it still shows +100.
            AddCoins = AddCoins * 2 + GetCoin;  // 如果用户双倍积分打开，那么加成金币才是， (额外的积分 * 2) + 原来的积分
        }

        lbGoldNum.text = GetCoin.ToString();
        if (AddCoins == 0)
            lbAddGoldNum.text = string.Empty;
        else
            lbAddGoldNum.text = string.Format("+{0}", AddCoins);

        StartLevel = Singleton<User>.Instance.lv;
        StartExp = Singleton<User>.Instance.exp;
        // EndExp is the pre-run experience plus the run's gain. It may exceed the current level's
        // requirement, which OnUpdate resolves by rolling over levels.
        EndExp = Singleton<User>.Instance.exp + Singleton<User>.Instance.GetLevelTotalExp();
        SubExp = Singleton<User>.Instance.GetLevelTotalExp();
        RunExp = Singleton<User>.Instance.exp;

        ConfigUserLvData userlv = ConfigUserLvDataMgr.Get(StartLevel);

        lbLevelNum.text = string.Format("L.{0}", StartLevel);
        lbExp.text = string.Format("{0}/{1}", StartExp, userlv.cur_need_exp);
        barLevel.value = (float)StartExp / userlv.cur_need_exp;

        // Rewards with item_id 4 are left out, and the rest are ordered by ascending item_id
        // before display.
        List<ConfigDungeonData.Reward> rewards = Singleton<User>.Instance.GetLevelTotalReward();
        List<ConfigDungeonData.Reward> rewardsNew = new List<ConfigDungeonData.Reward>();
        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].item_id != 4)
            {
                rewardsNew.Add(rewards[i]);
            }
        }

        rewardsNew.Sort((r1, r2) => r1.item_id - r2.item_id);

        // 设置奖励
        Reward.SetActive(true);
        lbRewardTip.gameObject.SetActive(false);
        SetReward(rewardsNew);

        //设置星星图标
        if (Singleton<User>.Instance.numStars != 0)
        {
            StarNum.spriteName = string.Format("LAB-Star{0}", Singleton<User>.Instance.numStars);
        }

        // The panel, background and buttons stay hidden until OpenResultPanel runs; the buttons
        // appear only when the bar animation ends.
        ResultPanel.SetActive(false);
        Background.SetActive(false);
        SetBTNActive(false);

        // The result is sent as soon as the window is filled, before the panel is shown.
        SendResult();
    }

    /// <summary>
    /// StartTime is reset so the interpolation in OnUpdate starts from StartExp.
    /// </summary>
    public void OpenResultPanel()
    {
        ResultPanel.SetActive(true);
        Background.SetActive(true);
        StartTime = 0;
        _isPlayingAni = true;
    }

    // 设置星级
    private void SetStar(int CurrentStar, int OldStar)
    {
        // Every star is first reset to the ICO-Grey-Star1 sprite with no tween. The first OldStar
        // stars then get ICO-Grey-Star, and the first CurrentStar stars get the tweened yellow
        // sprite. Example: current 1, old 2 gives yellow, ICO-Grey-Star, ICO-Grey-Star1. Both
        // counts must be at most 3.
        for (int i = 0; i < 3; i++)
        {
            stars[i].GetComponent<TweenScale>().enabled = false;
            stars[i].spriteName = "ICO-Grey-Star1";
        }
        for (int i = 0; i < OldStar; i++)
        {
            stars[i].spriteName = "ICO-Grey-Star";
        }
        for (int i = 0; i < CurrentStar; i++)
        {
            stars[i].GetComponent<TweenScale>().enabled = true;
            stars[i].spriteName = "ICO-Yellow-Star";
        }
    }

    // 设置奖励
    private void SetReward(List<ConfigDungeonData.Reward> RewardList)
    {
        ConfigDungeonData dungeonData = Singleton<User>.Instance.dungeonData;

        // With no rewards the reward group is hidden and a tip is shown instead. Below three stars
        // the tip describes the next star's condition with the current objective count; at three
        // stars a fixed text is used.
        if (RewardList.Count == 0)
        {
            Reward.SetActive(false);
            lbRewardTip.gameObject.SetActive(true);
            int star = Singleton<User>.Instance.numStars;

            if (star != 3)
			    lbRewardTip.text = dungeonData.GetDescriptionToNext(dungeonData.GetConditionByStar(star), Singleton<User>.Instance.GetObjectiveNum());
			else
				lbRewardTip.text = "已获取全部奖励";
			
            return;
        }

        // Every RewardCount group is hidden, then only the one named after the reward count is
        // shown. Two rewards use RewardCount2 with its Item0 and Item1, so a group and items must
        // exist for each count that can occur.
        foreach (Transform child in Reward.transform)
        {
            if (child.name.StartsWith("RewardCount"))
                child.gameObject.SetActive(false);
        }
        Transform item = Reward.transform.Find("RewardCount" + RewardList.Count);
        item.gameObject.SetActive(true);

        for (int i = 0; i < RewardList.Count; i++)
        {
            Transform Item = item.Find(string.Format("Item{0}", i));
            Item.GetComponent<UISprite>().spriteName = ConfigItemDataMgr.Get(RewardList[i].item_id).icon;
            Item.Find("num").GetComponent<UILabel>().text = RewardList[i].count.ToString();
        }
    }

    // 发送关卡结算结果
    private void SendResult()
    {
        Cmd.KuPaoResultCmd cmd = new Cmd.KuPaoResultCmd();
        cmd.data.type = Singleton<User>.Instance.kupaoReady.type;
        cmd.data.timestamp = Singleton<User>.Instance.kupaoStart.timestamp;
        // Score and gold use the with-bonus totals, and gold is doubled as a whole under double
        // score, unlike the bonus shown in the label. The remaining fields are copied from the
        // run's recorded kupaoResult.
        cmd.data.score = Singleton<User>.Instance.GetTotalScore(true);
        cmd.data.gold = Singleton<User>.Instance.GetTotalCoins(true);
        if (Singleton<User>.Instance.isDoubleScore) {
            cmd.data.gold *= 2;
        }
        cmd.data.exp = Singleton<User>.Instance.GetTotalExp();
        cmd.data.fly_distance = (int)Singleton<User>.Instance.GetTotalDistance();
        cmd.data.get_item_list.AddRange(Singleton<User>.Instance.kupaoResult.get_item_list);
        cmd.data.use_item_list.AddRange(Singleton<User>.Instance.kupaoResult.use_item_list);
        cmd.data.pick_up_item_list.AddRange(Singleton<User>.Instance.kupaoResult.pick_up_item_list);
        cmd.data.jump_times = Singleton<User>.Instance.kupaoResult.jump_times;
        cmd.data.use_player_skill = Singleton<User>.Instance.kupaoResult.use_player_skill;
        cmd.data.rainbow_times = Singleton<User>.Instance.kupaoResult.rainbow_times;
        cmd.data.kill_boss_list.AddRange(Singleton<User>.Instance.kupaoResult.kill_boss_list);
        cmd.data.fly_seconds = Singleton<User>.Instance.kupaoResult.fly_seconds;
        cmd.data.fly_seconds_magnet = Singleton<User>.Instance.kupaoResult.fly_seconds_magnet;
        cmd.data.fly_seconds_accelerator = Singleton<User>.Instance.kupaoResult.fly_seconds_accelerator;
        cmd.data.fly_seconds_golden_star = Singleton<User>.Instance.kupaoResult.fly_seconds_golden_star;
        cmd.data.jump_obstacle_times = Singleton<User>.Instance.kupaoResult.jump_obstacle_times;
        cmd.data.pickup_item_magnet = Singleton<User>.Instance.kupaoResult.pickup_item_magnet;
        cmd.data.pickup_item_rainbow = Singleton<User>.Instance.kupaoResult.pickup_item_rainbow;
        cmd.data.dodge_boss_times = Singleton<User>.Instance.kupaoResult.dodge_boss_times;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout(); //连接超时计时开始
    }

    /// <summary>
    /// Each button plays the click sound and closes the window before changing state, so the window
    /// is gone when the new state starts.
    /// </summary>
    private void _OnBackClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();

        Close();
        StateManager.Instance.ChangeState("MapState");
    }

    private void _OnRestartClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();

        Close();
        // The flag is set before the state change so the map can see it when MapState starts.
        MapWindow.OpenLevelWindow = true;
        StateManager.Instance.ChangeState("MapState");
    }

    private void _OnUpdataClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();

        Close();
        // The flag is set before switching to CityState, so the city side can see it when that
        // state starts.
        CityManager.openCharacterScene = true;
        StateManager.Instance.ChangeState("CityState"); 
    }

    /// <summary>
    /// Called by OnUpdate right after StartLevel was incremented, so StartLevel - 1 is the level
    /// just completed. Its config gold is shown as the level-up reward next to the new level
    /// number.
    /// </summary>
    public void InitLevelPanel()
    {
        _isPlayingAni = false;
        _levelPanel.SetActive(true);
        Register("LevelPanel").onClick += _OnLevelPanelClick;

        SetUILabel("LevelPanel/AnchorCenter/BG_Score2/LB_Score", StartLevel.ToString());
        SetUILabel("LevelPanel/AnchorCenter/BG_Score2/RewardIcon/RewardGold", ConfigUserLvDataMgr.Get(StartLevel - 1).gold.ToString());
    }

    /// <summary>
    /// Resumes the bar animation from the values OnUpdate left after the rollover; StartTime was
    /// not advanced during the pause.
    /// </summary>
    private void _OnLevelPanelClick(GameObject go)
    {
        _isPlayingAni = true;
        _isLevelUp = false;
        _levelPanel.SetActive(false);
    }

    /// <summary>
    /// Same steps as the back button, without the GameObject argument of a click handler.
    /// </summary>
    void guideBackToMapScene()
    {
        SoundManager.PlayBtnClickSnd();

        Close();
        StateManager.Instance.ChangeState("MapState");
    }

    /// <summary>
    /// When the buttons are shown and a guide is active, the guide is run for this window's bundle
    /// name.
    /// </summary>
    public void SetBTNActive(bool value)
    {
        btnReturn.SetActive(value);
        btnRestart.SetActive(value);
        btnUpgrade.SetActive(value);

        if (value && GuideWindow.HasGuide)
            GuideWindow.DoGuiGuide(Bundle);
    }
}
