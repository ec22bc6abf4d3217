/*
 * Shows the end-of-run results, animates the score and experience gains, and reports the run to
 * the server. Activation reads the totals from the User singleton and fills the labels with the
 * starting values. It also hides the panels and buttons, sets the rank badge and sends
 * KuPaoResultCmd. OpenResultPanel shows a treasure box panel first when the run's items contain a
 * box; otherwise it shows the result panel and starts the animation after a scheduled delay.
 * OnUpdate counts the score up to its total and then fills the experience bar, pausing on a
 * level-up panel each time a level is crossed. It finishes by showing either the buttons or the
 * gift window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Module;
using protobuf;
using Cmd;
using static GuiDefine;

public class ResultWindow : SingletonWindow<ResultWindow> {
    public ResultWindow()
        : base(GuiDefine.LayerType.Panel) {
    }

    public override string Bundle {
        get {
            return "ResultWindow";
        }
    }

    GameObject ResultPanel;
    GameObject LevelPanel;
    GameObject BoxPanel;
    GameObject Background;

    // NEW HIGH SCORE
    UILabel HistoryHighestScore;

    // Result Score
    UILabel lbScore;
    UILabel lbAddScore;
    /// <summary>
    /// Duration in seconds of each count: the score and the whole experience gain each reach their
    /// end value after RunTime of unpaused time.
    /// </summary>
    float RunTime = 0.5f;
    float StartTime = 0;
    int StartScore = 0;
    int EndScore = 0;
    int SubScore = 0;
    int RunScore = 0;
    /// <summary>
    /// Gates OnUpdate. It is set by the delayed callback in OpenResultPanel and by the level panel
    /// click, and cleared by OpenLevelPanel and at the end of the animation.
    /// </summary>
    bool _isPlayingAni = false;
    int AddScore = 0;

    UILabel lbDistance;
    int distance = 0;

    // 金币数量
    UILabel lbGold;
    UILabel lbAddGold;
    int gold = 0;
    int add_gold = 0;

    // Level
    UILabel lbLevel;
    UISlider barLevel;
    UILabel lbExp;
    int StartExp;
    int EndExp;
    int SubExp;
    int RunExp;
    int StartLevel;
    /// <summary>
    /// False while the score counts; true once the score has reached EndScore and the experience
    /// bar takes over.
    /// </summary>
    bool isPlayingExpAni = false;

    // 宝箱
    Transform _box_pos;
    /// <summary>
    /// True when the run's collected items contain a treasure box, which makes OpenResultPanel show
    /// the box panel before the results.
    /// </summary>
    bool _isTreasureBox = false;
    
    // 按钮
    GameObject btnReturn;
    GameObject btnRestart;
    GameObject btnUpgrade;

    GameObject rank;
    UILabel RankUpLabel;
    UILabel CurrentRankLabel;

    GameObject NewRecordIcon;
    
    protected override void OnStart() {
        base.OnStart();

        ResultPanel = Find("ResultPanel");
        LevelPanel = Find("LevelPanel");
        BoxPanel = Find("RiceBoxPanel");
        Background = Find("Background");

        // NEW HIGH SCORE
        HistoryHighestScore = Find<UILabel>("ResultPanel/AnchorTopLeft/BG_History/LB_Content");

        // Result Score
        lbScore = Find<UILabel>("ResultPanel/AnchorCenter/BG_Score2/LB_Score");
        lbAddScore = Find<UILabel>("ResultPanel/AnchorCenter/BG_Score2/LB_AddScore");
        
        lbDistance = Find<UILabel>("ResultPanel/AnchorCenter/BG_Score2/WG_CellInfo/LB_DisNum");

        // 金币数量
        lbGold = Find<UILabel>("ResultPanel/AnchorCenter/BG_Score2/WG_CellInfo/LB_GoldNum");
        lbAddGold = Find<UILabel>("ResultPanel/AnchorCenter/BG_Score2/WG_CellInfo/LB_AddGoldNum");

        // Level
        barLevel = Find<UISlider>("ResultPanel/AnchorCenter/BG_Score2/WG_CellInfo/BG_Level/Bar_Level");
        lbLevel = Find<UILabel>("ResultPanel/AnchorCenter/BG_Score2/WG_CellInfo/BG_Level/LB_LevelNum");
        lbExp = Find<UILabel>("ResultPanel/AnchorCenter/BG_Score2/WG_CellInfo/BG_Level/LB_Exp");

        // 宝箱
        _box_pos = Find("RiceBoxPanel/box_item").transform;

        // 按钮
        btnReturn = Find("ResultPanel/BTN_Back");
        btnRestart = Find("ResultPanel/BTN_Restart");
        btnUpgrade = Find("ResultPanel/BTN_Update");

        rank = Find("ResultPanel/AnchorTopRight/BG_Current");
        RankUpLabel = Find<UILabel>("ResultPanel/AnchorTopRight/BG_Current/LB_Up");
        CurrentRankLabel = Find<UILabel>("ResultPanel/AnchorTopRight/BG_Current/LB_Rank");

        NewRecordIcon = Find("ResultPanel/AnchorCenter/xinjilu");

        Register("ResultPanel/BTN_Back").onClick += _OnBackClick;
        Register("ResultPanel/BTN_Restart").onClick += _OnRestartClick;
        Register("ResultPanel/BTN_Update").onClick += _OnUpdataClick;
    }

    bool isShowButton = false;
    protected override void OnActive(bool active) {
        base.OnActive(active);

        if (active) {
            SoundManager.StopVoicePlay();
            SoundManager.StopLoopAudioPlay();

            if (Player.Instance != null) {
                Player.Instance.Free();
            }

            // 设置最高纪录
            if (Module.Singleton<User>.Instance.GetTotalScore(true) > Module.Singleton<User>.Instance.bestScore) {
                // A total above the stored best is shown as the record, with the new record icon.
                // bestScore itself is not changed here.
                HistoryHighestScore.text = Module.Singleton<User>.Instance.GetTotalScore(true).ToString();
                NewRecordIcon.SetActive(true);
            }
            else {
                HistoryHighestScore.text = Module.Singleton<User>.Instance.bestScore.ToString();
                NewRecordIcon.SetActive(false);
            }

            // 距离
            distance = (int)Module.Singleton<User>.Instance.GetTotalDistance();
            lbDistance.text = distance.ToString();
            
            // 金币
            gold = Module.Singleton<User>.Instance.GetTotalCoins(false);
            // add_gold is the difference between the two coin totals, floored at 0. With double
            // score it becomes twice that plus gold: gold 100 and a full total of 150 give 50,
            // then 50 * 2 + 100 = 200, which is shown as +200.
            add_gold = Module.Singleton<User>.Instance.GetTotalCoins(true) - Module.Singleton<User>.Instance.GetTotalCoins(false);
            add_gold = add_gold <= 0 ? 0 : add_gold;
            if (Module.Singleton<User>.Instance.isDoubleScore){
                add_gold =  add_gold * 2 + gold;
            }
            lbGold.text = gold.ToString();
            if (add_gold > 0) {
                lbAddGold.text = string.Format("+{0}", add_gold);
                lbAddGold.gameObject.SetActive(true);
            }
            else {
                lbAddGold.gameObject.SetActive(false);
            }

            // 分数
            StartScore = Module.Singleton<User>.Instance.GetTotalScore(true) - Module.Singleton<User>.Instance.GetAllAddScore();
            // EndScore is the run total and StartScore is that total minus the added score, so
            // StartScore + SubScore equals EndScore. A total of 1200 with 200 added counts from
            // 1000 to 1200.
            EndScore = Module.Singleton<User>.Instance.GetTotalScore(true);
            SubScore = Module.Singleton<User>.Instance.GetAllAddScore();
            RunScore = Module.Singleton<User>.Instance.GetTotalScore(true) - Module.Singleton<User>.Instance.GetAllAddScore();
            lbScore.text = StartScore.ToString();
            lbAddScore.text = Module.Singleton<User>.Instance.GetAllAddScore().ToString();
            lbAddScore.gameObject.SetActive(false);
            isPlayingExpAni = false;
            StartTime = 0;

            // 等级
            StartLevel = Module.Singleton<User>.Instance.lv;
            StartExp = Module.Singleton<User>.Instance.exp;
            // EndExp can exceed the current level's requirement; OnUpdate carries the excess into
            // the following levels.
            EndExp = Module.Singleton<User>.Instance.exp + Module.Singleton<User>.Instance.GetTotalExp();
            SubExp = Module.Singleton<User>.Instance.GetTotalExp();
            RunExp = Module.Singleton<User>.Instance.exp;
            ConfigUserLvData lv_data = ConfigUserLvDataMgr.Get(StartLevel);
            lbLevel.text = string.Format("L.{0}", StartLevel);
            lbExp.text  = string.Format("{0}/{1}", StartExp, lv_data.cur_need_exp);
            barLevel.value = (float)StartExp / (float)lv_data.cur_need_exp;
            
            // The result panel and background stay hidden until OpenResultPanel runs, and the
            // buttons stay hidden until the animation ends.
            ResultPanel.SetActive(false);
            Background.SetActive(false);
            _isTreasureBox = TreasureBoxDataMgr.Instance.IsExistBox(Module.Singleton<User>.Instance.kupaoResult.get_item_list);
            
            SetBTNActive(false);
            // SetRank compares against EndScore, so it must run after EndScore is set above.
            SetRank();

            SendResult();
        }
    }

    /// <summary>
    /// StartTime advances only while _isPlayingAni is set, so the delay before the start and the
    /// time spent on the level panel do not count.
    /// </summary>
    protected override void OnUpdate() {
        base.OnUpdate();

        if (_isPlayingAni) {
            StartTime += Time.deltaTime;

            // 播放分数动画
            if (!isPlayingExpAni) {
                // A linear count over RunTime: with StartScore 1000 and SubScore 200, 0.25 s gives
                // 1100 and 0.5 s reaches 1200. On reaching the end, StartTime resets so the
                // experience count starts from zero.
                RunScore = StartScore + (int)(StartTime / RunTime * SubScore);
                if (RunScore >= EndScore) {
                    RunScore = EndScore;
                    isPlayingExpAni = true;
                    StartTime = 0;

                    // With no experience gained, RunExp already equals EndExp and the experience
                    // step never runs, so the end step happens here. Users above level 4 get the
                    // gift window on its first opening; otherwise the buttons appear.
                    if ((SubExp == 0)) {
                        if (Module.Singleton<User>.Instance.lv > 4 && LevelResultWindow.firstOpen) {
                            SingletonWindow<GiftWindow>.Instance.Open();
                            LevelResultWindow.firstOpen = false;
                            _isPlayingAni = false;
                        }
                        else {
                            SetBTNActive(true);
                            _isPlayingAni = false;
                        }
                    }
                }
                lbScore.text = RunScore.ToString();
            }

            // 播放经验值动画
            if (isPlayingExpAni && RunExp < EndExp) {
                ConfigUserLvData lv_data = ConfigUserLvDataMgr.Get(StartLevel);
                // The same linear count, measured from StartExp, which drops after each level-up.
                RunExp = StartExp + (int)(StartTime / RunTime * SubExp);

                // Crossing the level requirement subtracts it from the start, current and target
                // exp. The bar then restarts at the next level while the remaining gain is still
                // animated.
                if (RunExp >= lv_data.cur_need_exp) {
                    // With a requirement of 100, a StartExp of 80 and a gain of 50 give an EndExp
                    // of 130. When RunExp reaches 100, the values become RunExp 0, EndExp 30 and
                    // StartExp -20. The count then continues from -20 + 50 * t / RunTime and ends
                    // at 30 when t reaches RunTime.
                    RunExp -= lv_data.cur_need_exp;
                    EndExp -= lv_data.cur_need_exp;
                    StartExp -= lv_data.cur_need_exp;
                    StartLevel++;
                    lv_data = ConfigUserLvDataMgr.Get(StartLevel);

                    // Pauses the count until the level panel is clicked.
                    OpenLevelPanel();
                }

                if (RunExp >= EndExp) {
                    RunExp = EndExp;

                    // This uses the user's stored level, not StartLevel, for the check above level
                    // 4.
                    if (Module.Singleton<User>.Instance.lv > 4 && LevelResultWindow.firstOpen) {
                        SingletonWindow<GiftWindow>.Instance.Open();
                        LevelResultWindow.firstOpen = false;
                        _isPlayingAni = false;
                    }
                    else {
                        SetBTNActive(true);
                        _isPlayingAni = false;
                    }
                }

                lbLevel.text = string.Format("L.{0}", StartLevel);
                barLevel.value = (float)RunExp / (float)lv_data.cur_need_exp;
                lbExp.text = string.Format("{0}/{1}", RunExp, lv_data.cur_need_exp);
            }

            if (isPlayingExpAni && RunExp == EndExp) {
                _isPlayingAni = false;
            }
        }
    }

    /// <summary>
    /// With a pending box, only the box panel opens; its click clears the flag and calls back here.
    /// Otherwise the result panel appears, and the scheduled callback shows the added score and
    /// starts the count.
    /// </summary>
    public void OpenResultPanel() {
        if (_isTreasureBox) {
            OpenBoxPanel();
        }
        else {
            ResultPanel.SetActive(true);
            Background.SetActive(true);

            SoundManager.PlayResultWndMusic();
            SoundManager.PlayVoice("jimbo_jiesuan");

            Scheduler.RegisterEvent(1000, () => {
                lbAddScore.gameObject.SetActive(true);
                _isPlayingAni = true;
                SoundManager.PlayAudio("jisuan");
            });
        }
    }


    /// <summary>
    /// Registers the box click handler and loads the reward prefab; the reward rows are built in
    /// the load callback.
    /// </summary>
    void OpenBoxPanel() {
        Register("RiceBoxPanel").onClick += _OnTreasureBoxClick;
        BoxPanel.SetActive(true);
        Singleton<AssetMgr>.Instance.LoadUI("ui_mainscene_box_item", delegate(GameObject prefab) {
            CreateBoxReward(prefab);
        });
        SoundManager.PlayAudio("kaibaoxiang");
    }

    /// <summary>
    /// The rank is the first position in the sorted list whose score EndScore beats, or 50 when it
    /// beats none; beating the entry at index 3 gives rank 4. The badge shows only for type 2 runs
    /// whose rank number is below unlockNumber, which FindQualifyingUser sets through ref. The
    /// badge shows the difference, so unlockNumber 10 and rank 4 show 6.
    /// </summary>
    void SetRank() {
        List<pbQualifyingUser> list = RaceDataMgr.Instance.GetCurrentQualifyingUser();
        list.Sort(new RaceDataMgr.QualifyingUserComparer());
        list.Reverse();

        int unlockNumber = 0;

        pbQualifyingUser curr_user_data = RaceDataMgr.Instance.FindQualifyingUser(list, ref unlockNumber);

        int curr_rank = 50;
        for (int i = 0; i < list.Count; ++i) {
            if (EndScore > list[i].score) {
                curr_rank = i + 1;
                break;
            }
        }

        if (Module.Singleton<User>.Instance.kupaoReady.type == 2 && curr_rank < unlockNumber) {
            RankUpLabel.text = (unlockNumber - curr_rank).ToString();
            CurrentRankLabel.text = curr_rank.ToString();
            rank.SetActive(true);
        }
        else {
            rank.SetActive(false);
        }
    }

    /// <summary>
    /// StartLevel is already raised, so the panel shows the new level and the gold of the level
    /// just left (StartLevel - 1).
    /// </summary>
    void OpenLevelPanel() {
        _isPlayingAni = false;
        LevelPanel.SetActive(true);

        Register("LevelPanel").onClick += _OnLevelPanelClick;
        SetUILabel("LevelPanel/AnchorCenter/BG_Score2/LB_Score", StartLevel.ToString());
        SetUILabel("LevelPanel/AnchorCenter/BG_Score2/RewardIcon/RewardGold", ConfigUserLvDataMgr.Get(StartLevel - 1).gold.ToString());
    }

    /// <summary>
    /// For type 2 runs, it also sends a qualifying query and sets the CityWindow flag matching
    /// sub_type 1 to 3 before returning to the city.
    /// </summary>
    void _OnBackClick(GameObject go) {
        SoundManager.PlayBtnClickSnd();

        if (Module.Singleton<User>.Instance.kupaoReady.type == 2) {
            QualifyingQueryCmd cmd = new QualifyingQueryCmd();
            Framework.Send(cmd);

            switch (Module.Singleton<User>.Instance.kupaoReady.sub_type) {
              case 1:
                CityWindow.isOpenRace1 = true;
                break;
              case 2:
                CityWindow.isOpenRace2 = true;
                break;
              case 3:
                CityWindow.isOpenRace3 = true;
                break;
            }
        }

        backToCity();
    }

    void _OnRestartClick(GameObject go) {
        SoundManager.PlayBtnClickSnd();
        Close();
        CityManager.openFlyAwayScene = true;
        StateManager.Instance.ChangeState("CityState");
    }

    void _OnUpdataClick(GameObject go) {
        SoundManager.PlayBtnClickSnd();
        Close();
        CityManager.openCharacterScene = true;
        StateManager.Instance.ChangeState("CityState");
    }

    void _OnTreasureBoxClick(GameObject go) {
        _isTreasureBox = false;
        BoxPanel.SetActive(false);
        OpenResultPanel();
    }

    /// <summary>
    /// Resumes the count where it paused and starts the GUI guide for this window's bundle.
    /// </summary>
    void _OnLevelPanelClick(GameObject go) {
        _isPlayingAni = true;
        LevelPanel.SetActive(false);

        GuideWindow.DoGuiGuide(Bundle);
    }

    /// <summary>
    /// A type of 0 is sent as 1 and is also stored back on kupaoReady. The gold sent is the full
    /// coin total, doubled when double score is on.
    /// </summary>
    void SendResult() {
        Module.Singleton<User>.Instance.kupaoReady.type = Module.Singleton<User>.Instance.kupaoReady.type != 0 ? Module.Singleton<User>.Instance.kupaoReady.type : 1;

        KuPaoResultCmd cmd = new KuPaoResultCmd();
        cmd.data.type = Module.Singleton<User>.Instance.kupaoReady.type;

        cmd.data.timestamp = Module.Singleton<User>.Instance.kupaoStart.timestamp;
        cmd.data.score = Module.Singleton<User>.Instance.GetTotalScore(true);
        cmd.data.gold = Module.Singleton<User>.Instance.GetTotalCoins(true);
        if (Module.Singleton<User>.Instance.isDoubleScore){
            cmd.data.gold *= 2;
        }
        cmd.data.exp = Module.Singleton<User>.Instance.GetTotalExp();
        cmd.data.fly_distance = (int)Module.Singleton<User>.Instance.GetTotalDistance();

        cmd.data.get_item_list.AddRange(Module.Singleton<User>.Instance.kupaoResult.get_item_list);
        cmd.data.use_item_list.AddRange(Module.Singleton<User>.Instance.kupaoResult.use_item_list);
        cmd.data.pick_up_item_list.AddRange(Module.Singleton<User>.Instance.kupaoResult.pick_up_item_list);
        cmd.data.jump_times = Module.Singleton<User>.Instance.kupaoResult.jump_times;
        cmd.data.use_player_skill = Module.Singleton<User>.Instance.kupaoResult.use_player_skill;
        cmd.data.rainbow_times = Module.Singleton<User>.Instance.kupaoResult.rainbow_times;
        cmd.data.kill_boss_list.AddRange(Module.Singleton<User>.Instance.kupaoResult.kill_boss_list);

        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }

    /// <summary>
    /// The rows are 220 units apart and centred on x = 0. An odd count starts at -220 * (count /
    /// 2), so 3 items sit at -220, 0 and 220. An even count starts at -110 - 220 * max(count / 2 -
    /// 1, 0), so 4 items sit at -330, -110, 110 and 330, and 2 items sit at -110 and 110.
    /// </summary>
    void CreateBoxReward(GameObject boxItemPref) {
        Vector2 c_item_pos = new Vector2(0,0);
        Vector2 box_item_space = new Vector2(82f, 82f);
        Vector2 adjust_pos = new Vector2(220f, 0);
        Vector2 start_pos = new Vector2(0,0);
        bool isSeat = (TreasureBoxDataMgr.Instance.BoxRewardItemList.Count % 2 == 0 ? 0 : 1) == 1;

        if (isSeat) {
            start_pos.x = c_item_pos.x - adjust_pos.x * (TreasureBoxDataMgr.Instance.BoxRewardItemList.Count / 2);
        } else {
            int num = (TreasureBoxDataMgr.Instance.BoxRewardItemList.Count / 2 - 1) <= 0 ? 0 : TreasureBoxDataMgr.Instance.BoxRewardItemList.Count / 2 - 1;
            start_pos.x = c_item_pos.x - (adjust_pos.x / 2) - adjust_pos.x * num;
        }

        for (int i = 0; i < TreasureBoxDataMgr.Instance.BoxRewardItemList.Count; i++) {
            GameObject box_item = Utils.Instantiate(boxItemPref, _box_pos);
            box_item.transform.localPosition = new Vector3(start_pos.x + adjust_pos.x * i, 0, 0);
            Utils.Find<UISprite>(box_item, "Sprite").spriteName = ConfigItemDataMgr.Get(TreasureBoxDataMgr.Instance.BoxRewardItemList[i].base_id).icon;
            Utils.Find<UILabel>(box_item, "Num").text = TreasureBoxDataMgr.Instance.BoxRewardItemList[i].num.ToString();
        }
    }

    void backToCity () {
        Close();
        StateManager.Instance.ChangeState("CityState");
    }

    public void SetBTNActive(bool value) {
        btnReturn.SetActive(value);
        btnRestart.SetActive(value);
        btnUpgrade.SetActive(value);
    }
}
