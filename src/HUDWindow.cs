/*
 * Runs the in-game heads-up display. OnStart binds widgets found under fixed child paths and wraps
 * groups of them in small nested helper classes, and OnUpdate reads the User and Player singletons
 * every frame to push score, speed, buff timers, skill cooldowns, rank progress, quest stars and
 * energy into those widgets. Nested dialogs (revive, pause, ready countdown, purchase, fade
 * transition) are opened by public methods such as SetPause and OpenReviveDialog and by each
 * other: pause leads to the ready countdown, whose Close resumes the mode, and the revive dialog
 * ends in a result window. Helpers reach back through SingletonWindow<HUDWindow>.Instance for
 * shared members and to run coroutines. Most public entry points return early while Done is false,
 * because the helpers they touch are created only in OnStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cmd;
using protobuf;

// 游戏内界面

public class HUDWindow : SingletonWindow<HUDWindow>
{
    #region 基本功能

    /// <summary>
    /// Puts the window on the Menu layer. No widgets are looked up here; that happens in OnStart.
    /// </summary>
    public HUDWindow()
        : base(GuiDefine.LayerType.Menu)
    {

    }

    /// <summary>
    /// Returns the bundle name the base window uses for this window.
    /// </summary>
    public override string Bundle
    {
        get { return "HUDWindow"; }
    }

    /// <summary>
    /// Builds every helper from fixed child paths, so renaming a child in the prefab breaks the
    /// matching Find here.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        // Pause reacts to a click. The two steer buttons use onPress, so they get both the press
        // and the release and hold a direction for as long as the finger stays down.
        Register("Panel_TopRight/btn_pause").onClick = OnClickPause;
        Register("Panel_BottomLeft/btn_left").onPress = OnPressLeft;
        Register("Panel_BottomRight/btn_right").onPress = OnPressRight;

        // These loops fix the slot counts: three avatars, four buff slots and one skill button.
        // RefreshAvatars, RefreshBuffs and RefreshSkills fill exactly these lists.
        for (int i = 1; i <= 3; ++i)
        {
            m_avatars.Add(new Avatar(Find("Panel_TopLeft/Avatar" + i)));
        }

        for (int i = 1; i <= 4; ++i)
        {
            m_statuses.Add(new Status(Find("Panel_TopLeft/BuffStatus/buff" + i)));
        }

        for (int i = 0; i < 1; ++i)
        {
            m_skillButtons.Add(new SkillButton(Find("Panel_BottomLeft/btn_skill")));
        }
        // Each item button stores the config id of the scene-prop entry for its sub type. The
        // lookup runs once here, so the item config must already be loaded when OnStart runs.
        m_itemButtons.Add(new ItemButton(Find("Panel_TopRight/ItemButtons/btn_magnet"), ConfigItemDataMgr.Get(ItemDef.MainType.SceneProp, ItemDef.SubType.Magnet).id));
        m_itemButtons.Add(new ItemButton(Find("Panel_TopRight/ItemButtons/btn_goldstar"), ConfigItemDataMgr.Get(ItemDef.MainType.SceneProp, ItemDef.SubType.GoldStar).id));

        m_jumpButton = new JumpButton(Find("Panel_BottomRight/btn_flip"));
        m_userRank = new UserRank(Find("Panel_TopRight/Rank"));
        // UserRank's constructor does not use m_userRankNotify. It reaches the notify only later
        // from OnUpdate through the singleton, so the notify can be created after it.
        m_userRankNotify = new UserRankNotify(Find("Panel_Center/Notify/Rank"));
        m_questStatus = new QuestStatus(Find("Panel_TopRight/QuestStatus"));
        m_energyBar = new EnergyBar(Find("Panel_TopLeft/EnergyBar"));
        m_reviveDlg = new ReviveDialog(Find("Panel_Center/ReviveDialog"));
        m_pauseDlg = new PauseDialog(Find("Panel_Center/PauseDialog"));
        m_readyDlg = new ReadyDialog(Find("Panel_Center/ReadyDialog"));
        m_purchaseDlg = new PurchaseDialog(Find("Panel_Center/PurchaseDialog"));
        m_transition = new Transition(Find("Panel_Center/Transition"));

        m_labScore = Find<UILabel>("Panel_TopRight/lab_score");
        m_labGold = Find<UILabel>("Panel_TopLeft/lab_gold");
        m_labTreasure = Find<UILabel>("Panel_TopLeft/lab_treasure");
        m_labSpeed = Find<UILabel>("Panel_Bottom/lab_speed");
        m_labInfo = Find<UILabel>("Panel_Top/lab_info");

        // The info label starts hidden, but OnUpdate still rewrites its text every frame.
        m_labInfo.gameObject.SetActive(false);

        // Task mode swaps the displays: item buttons and the score label are hidden and the quest
        // objective panel is shown. Otherwise it is the reverse.
        if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            for (int i = 0; i < m_itemButtons.Count; ++i)
            {
                m_itemButtons[i].show = false;
            }
            m_questStatus.show = true;
            m_labScore.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < m_itemButtons.Count; ++i)
            {
                m_itemButtons[i].show = true;
            }
            m_questStatus.show = false;
            m_labScore.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs each frame. Helpers that own countdowns or progress are polled here rather than driving
    /// themselves.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Buff timers and skill cooldowns refresh every frame. Each helper returns at once when
        // its slot holds no buff or skill.
        for (int i = 0; i < m_statuses.Count; ++i)
        {
            m_statuses[i].OnUpdate();
        }
        for (int i = 0; i < m_skillButtons.Count; ++i)
        {
            m_skillButtons[i].OnUpdate();
        }

        m_userRank.OnUpdate();
        // Quest, energy and dialog helpers are polled only while visible or open, so the revive
        // and ready countdowns advance only while their dialog is showing.
        if (m_questStatus.show)
        {
            m_questStatus.OnUpdate();            
        }
        if(m_energyBar.show)
        {
            m_energyBar.OnUpdate();
        }
        if (m_reviveDlg.opened)
        {
            m_reviveDlg.OnUpdate();
        }
        if (m_readyDlg.opened)
        {
            m_readyDlg.OnUpdate();
        }

        m_labScore.text = Singleton<User>.Instance.GetTotalScore().ToString();
        m_labGold.text = Singleton<User>.Instance.GetTotalCoins().ToString();
        m_labTreasure.text = Singleton<User>.Instance.GetTotalTreasure().ToString();

        // The speed label changes once per second. The accumulator is reset to zero rather than
        // reduced by one, so any time past the full second is dropped.
        m_speedRefreshTicks += Time.deltaTime;
        if (m_speedRefreshTicks >= 1.0f)
        {
            m_speedRefreshTicks = 0.0f;

            if (Player.Instance != null && !Player.Instance.isDead)            
            {
                // Maps total speed to a display value. For example, speed 30 gives (30-25)*32+200
                // = 360, and the label shows an int drawn between 352.8 and 367.2. Any speed of
                // 18.75 or less gives 0 after the clamp.
                float s = (Player.Instance.GetTotalSpeed() - 25.0f) * 32 + 200; 
                s = Mathf.Max(s, 0);
                m_labSpeed.text = ((int)Utils.Rnd(s * 0.98f, s * 1.02f)).ToString() + "km/h";
            }
            else
            {
                // A missing or dead player shows a flat 0 instead of a jittered value.
                m_labSpeed.text = "0km/h";
            }
        }

        // unvalidDistance is the distance covered since m_invalidDistance was first captured after
        // the mode started, and it stays 0 until then.
        float unvalidDistance = 0;
        KupaoModeChallenge mode = Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>();
        if (mode.isStarted && Player.Instance != null)
        {
            // The first frame whose total distance is non-zero sets the baseline. While the total
            // is still 0, the baseline stays 0 and is captured again next frame. For example,
            // baseline 120 and total 450 give 330.
            if (m_invalidDistance >0)
            {
                unvalidDistance =(Singleton<User>.Instance.GetTotalDistance() - m_invalidDistance);
            }
            else
            {
                m_invalidDistance = Singleton<User>.Instance.GetTotalDistance();
            }
        }
        // Shows the mode's elapsed time and that distance, truncated to an int.
        m_labInfo.text = string.Format("{0}, {1}", Utils.FormatTime(mode.elapsedTime, Utils.FormatTimeFlags.All), (int)unvalidDistance);
    }

    #endregion

    #region UI事件

    /// <summary>
    /// Plays the click sound, then pauses the mode and opens the pause dialog through SetPause.
    /// </summary>
    private void OnClickPause(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        
        SetPause();
    }

    /// <summary>
    /// When the player is dead the press is forced to false, so a held direction is released
    /// instead of being carried across death.
    /// </summary>
    private void OnPressLeft(GameObject go, bool press)
    {
        if (Player.Instance.isDead)
        {
            press = false;
        }

        Player.Instance.leftPressed = press;
    }

    /// <summary>
    /// Same rule as the left button, for the right steer flag.
    /// </summary>
    private void OnPressRight(GameObject go, bool press)
    {
        if (Player.Instance.isDead)
        {
            press = false;
        }

        Player.Instance.rightPressed = press;
    }

    #endregion

    #region 玩家头像

    /// <summary>
    /// Wraps one team avatar slot. Setting type alone changes nothing on screen, because only the
    /// roleId setter calls Refresh, so callers must set type before roleId.
    /// </summary>
    class Avatar
    {
        public enum Types
        {
            normal,     // 未选到
            bright,     // 队长选到
            gray        // 未选到且死亡的
        }

        private GameObject m_panel;
        private int m_roleId;
        private Types m_type;

        public Avatar(GameObject go)
        {
            m_panel = go;
        }

        /// <summary>
        /// Assigning a role id redraws the slot at once with whatever type is currently stored.
        /// </summary>
        public int roleId
        {
            get { return m_roleId; }
            set
            {
                m_roleId = value;
                Refresh();
            }
        }

        public Types type
        {
            set { m_type = value; }
        }

        /// <summary>
        /// Draws the avatar from the player config for m_roleId and picks a tint and background
        /// from m_type.
        /// </summary>
        private void Refresh()
        {
            if (m_roleId != 0)
            {
                ConfigPlayerData cpd = ConfigPlayerDataMgr.Get(m_roleId);
                UISprite sprAvatar = Utils.Find<UISprite>(m_panel, "spr_avatar");
                sprAvatar.spriteName = cpd.avatar;
                // Only dead members are tinted gray. Normal and bright keep full color and differ
                // only by background sprite.
                sprAvatar.color = (m_type != Types.gray) ? Color.white : Color.gray;

                UISprite sprBackground = Utils.Find<UISprite>(m_panel, "Background");
                switch (m_type)
                {
                    case Types.normal:
                        sprBackground.spriteName = "BG-player001-normal";
                        break;
                    case Types.bright:
                        sprBackground.spriteName = "BG-player002-normal";
                        break;
                    case Types.gray:
                        sprBackground.spriteName = "BG-player002-disabled";
                        break;
                }
            }
            else
            {
                // roleId 0 marks an empty slot and hides the panel. The non-zero branch never
                // calls SetActive(true).
                m_panel.SetActive(false);
            }
        }
    }
    
    #endregion

    #region 玩家排名

    /// <summary>
    /// Shows the next qualifying player to overtake and the score gap to them, and steps to the
    /// next target each time the gap reaches zero.
    /// </summary>
    class UserRank
    {
        private GameObject m_panel;
        private pbQualifyingUser m_user;
        private bool m_isTransition;

        /// <summary>
        /// The qualifying list is copied only in rank mode. Outside rank mode it stays empty,
        /// NextUser returns null and the panel never tweens in.
        /// </summary>
        private List<pbQualifyingUser> m_pbqUsers = new List<pbQualifyingUser>();

        public UserRank(GameObject go)
        {
            m_panel = go;

            if(Singleton<User>.Instance.IsRankMode())
            {
                m_pbqUsers.AddRange(Singleton<RaceDataMgr>.Instance.GetCurrentQualifyingUser());
            }

            // The first target is picked and drawn, then the panel slides in. m_isTransition stays
            // true until that tween ends, so OnUpdate leaves the label alone during the animation.
            m_user = NextUser();
            if (m_user != null)
            {
                m_isTransition = true;
                Refresh();
                TweenIn(delegate() // Tween
                {
                    m_isTransition = false;
                });
            }
        }

        /// <summary>
        /// Returns early with no target or during a transition. Otherwise it rewrites lab_score
        /// every frame, overriding the value Refresh wrote.
        /// </summary>
        public void OnUpdate()
        {
            if (m_user == null || m_isTransition)
            {
                return;
            }

            int score = Singleton<User>.Instance.GetTotalScore();
            // While the target is another player, the label shows the remaining gap. For example,
            // target score 800 and own total 650 show 150, and a negative gap is clamped to 0.
            if (m_user.user_id != Singleton<User>.Instance.id)
            {
                score = m_user.score - score;
                score = Mathf.Max(score, 0);
                // When the gap is closed the next target is taken and a banner plays. The banner's
                // finish callback runs the out/in tween, and only the end of the in tween clears
                // m_isTransition.
                if (score <= 0)
                {
                    m_isTransition = true;
                    m_user = NextUser();

                    // ShowFirst is used when NextUser hands back the local user, meaning no listed
                    // player is left above.
                    if(m_user.user_id != Singleton<User>.Instance.id)
                    {
                        SingletonWindow<HUDWindow>.Instance.m_userRankNotify.Show(delegate()
                        {
                            Tween(delegate() // Tween
                            {
                                m_isTransition = false;
                            });
                        });
                    }
                    else
                    {
                        // The local user is now the target, so later frames take the else-if
                        // branch below and show the user's own score.
                        SingletonWindow<HUDWindow>.Instance.m_userRankNotify.ShowFirst(delegate()
                        {
                            Tween(delegate() // Tween
                            {
                                m_isTransition = false;
                            });
                        });
                    }
                }
            }
            else if(score < m_user.score) // 自己超出预估分
            {
                // With the local user as target, the label never shows less than that entry's
                // stored score, even before the live total has caught up.
                score = m_user.score;
            }

            UILabel labScore = Utils.Find<UILabel>(m_panel, "lab_score");
            labScore.text = string.Format("{0}分", score);
        }

        /// <summary>
        /// Fills icon, name and score for the current target. The icon comes from the team member
        /// whose pos is 1.
        /// </summary>
        private void Refresh()
        {
            if (m_user == null)
            {
                return;
            }

            pbTeamPos pbTp = m_user.pos_list.Find(delegate(pbTeamPos p){
                return p.pos == 1;
            });
            ConfigPlayerData cpd = ConfigPlayerDataMgr.Get(pbTp.base_id);

            UISprite sprIcon = Utils.Find<UISprite>(m_panel, "spr_icon");
            sprIcon.spriteName = cpd.icon;

            UILabel labName = Utils.Find<UILabel>(m_panel, "lab_name");
            labName.text = m_user.nickname;

            UILabel labScore = Utils.Find<UILabel>(m_panel, "lab_score");
            labScore.text = string.Format("{0}分", m_user.score);
        }

        /// <summary>
        /// Plays the panel's TweenPosition forward and attaches the handle as its finish callback,
        /// replacing any earlier one.
        /// </summary>
        private void TweenIn(EventDelegate.Callback handle)
        {
            TweenPosition tp = m_panel.GetComponent<TweenPosition>();
            tp.SetOnFinished(handle);
            tp.PlayForward();
        }

        /// <summary>
        /// Plays the same tween in reverse to slide the panel out, with the handle as finish
        /// callback.
        /// </summary>
        private void TweenOut(EventDelegate.Callback handle)
        {
            TweenPosition tp = m_panel.GetComponent<TweenPosition>();
            tp.SetOnFinished(handle);
            tp.PlayReverse();
        }

        /// <summary>
        /// Chains out then in. The panel is redrawn while hidden, so the new target appears with
        /// the in tween. If m_user is null, neither Refresh nor handle runs, so m_isTransition
        /// stays true and OnUpdate stays idle.
        /// </summary>
        private void Tween(EventDelegate.Callback handle)
        {            
            TweenOut(delegate{
                if (m_user != null)
                {
                    Refresh();
                    TweenIn(handle);
                }
            });
        }

        /// <summary>
        /// Walks the list from the front and stops at the local user's entry, keeping the entry
        /// just before it. If the user is at index 0 it returns the user's own entry, and if the
        /// user is absent it returns the last entry.
        /// </summary>
        private pbQualifyingUser NextUser()
        {
            if(m_pbqUsers.Count <= 0)
            {
                return null;
            }


            // Example: list [A, B, Me, C] returns B, then [A, Me, C] returns A, then [Me, C]
            // returns Me, which leads to ShowFirst.
            pbQualifyingUser current = m_pbqUsers[0];
            for (int i = 0; i < m_pbqUsers.Count; ++i)
            {
                if (Singleton<User>.Instance.id == m_pbqUsers[i].user_id)
                {
                    break;
                }
                else
                {
                    current = m_pbqUsers[i];
                }
            }

            // The chosen entry is removed, so each later call moves one place higher in the
            // ranking.
            m_pbqUsers.Remove(current);

            return current;
        }
    }

    /// <summary>
    /// Plays the overtake banners in the center panel. It holds no state beyond its root object.
    /// </summary>
    class UserRankNotify
    {
        private GameObject m_panel;

        public UserRankNotify(GameObject go)
        {
            m_panel = go;
        }

        /// <summary>
        /// Both tweens on spr_rank1 are reset before playing, so repeated overtakes replay the
        /// banner from the start. The callback is attached to the alpha tween only.
        /// </summary>
        public void Show(EventDelegate.Callback handle = null)
        {
            TweenPosition tp = Utils.Find<TweenPosition>(m_panel, "spr_rank1");
            tp.ResetToBeginning();
            tp.PlayForward();

            TweenAlpha ta = Utils.Find<TweenAlpha>(m_panel, "spr_rank1");
            ta.SetOnFinished(handle);
            ta.ResetToBeginning();
            ta.PlayForward();
        }

        /// <summary>
        /// Same sequence on spr_rank2, used when the target becomes the local user.
        /// </summary>
        public void ShowFirst(EventDelegate.Callback handle = null)
        {
            TweenPosition tp = Utils.Find<TweenPosition>(m_panel, "spr_rank2");
            tp.ResetToBeginning();
            tp.PlayForward();

            TweenAlpha ta = Utils.Find<TweenAlpha>(m_panel, "spr_rank2");
            ta.SetOnFinished(handle);
            ta.ResetToBeginning();
            ta.PlayForward();
        }
    }

    #endregion

    #region 副本目标状态

    /// <summary>
    /// Shows dungeon objective progress as three stars with fill bars, a tip label for the current
    /// count and, for objective types 13 and 14, a timer panel.
    /// </summary>
    class QuestStatus
    {
        private ConfigDungeonData m_cdd;
        private GameObject m_panel;
        private GameObject m_effect;
        private Transform m_tips;
        private UILabel m_labTips;
        private UILabel m_labDesc;
        private UILabel m_labTitle;
        private UILabel m_labTime;
        private UISprite m_sprTimeBar;
        private UISprite[] m_sprStars = new UISprite[3];
        private UISprite[] m_sprBars = new UISprite[3];
        /// <summary>
        /// One condition per star count, indexes 0 to 3. Index 3 is read only by RefreshDescription
        /// once all three stars are held.
        /// </summary>
        private ConfigDungeonData.Condition[] m_conds = new ConfigDungeonData.Condition[4];

        public QuestStatus(GameObject go)
        {
            m_cdd = Singleton<User>.Instance.dungeonData;
            m_panel = go;

            // The flash effect loads asynchronously, so m_effect stays null until the callback
            // runs. PlayFlash checks for that.
            Singleton<AssetMgr>.Instance.LoadEffect("UI_XX_effect001", delegate(GameObject prefab)
            {
                m_effect = Utils.Instantiate(prefab, m_panel.transform);
                Utils.PlayEffect(m_effect, false);
            });

            m_tips = Utils.Find(m_panel.transform, "Status/Tips");
            m_labTips = Utils.Find<UILabel>(m_tips, "lab_tips");
            m_labDesc = Utils.Find<UILabel>(m_panel, "Quests/Quest1/lab_content");
            for (int i = 0; i < 3; ++i)
            {
                m_sprStars[i] = Utils.Find<UISprite>(m_panel, "Status/spr_star" + (i + 1));
                m_sprBars[i] = Utils.Find<UISprite>(m_panel, "Status/spr_bar" + (i + 1));
            }

            GameObject pnlTimer = Utils.Find(m_panel, "Timer");
            m_labTitle = Utils.Find<UILabel>(pnlTimer, "lab_title");
            m_labTime = Utils.Find<UILabel>(pnlTimer, "lab_time");
            m_sprTimeBar = Utils.Find<UISprite>(pnlTimer, "spr_bar");
            // The timer panel starts hidden and is shown only for objective types 13 and 14.
            // Refresh also writes timer text only for those two types.
            pnlTimer.SetActive(false);

            if (m_cdd != null)
            {
                if (m_cdd.objective_type == 13 || m_cdd.objective_type == 14)
                {
                    pnlTimer.SetActive(true);
                }
                // Fills all four condition slots, including index 3, from the dungeon config.
                for (int i = 0; i <= 3; ++i)
                {
                    m_conds[i] = m_cdd.GetConditionByStar(i);
                }
            }

            Refresh();
        }

        public bool show
        {
            get { return m_panel.activeSelf; }
            set { m_panel.SetActive(value); }
        }

        public void OnUpdate()
        {
            Refresh();
        }

        /// <summary>
        /// Does nothing without dungeon data. Otherwise it redraws all stars and the description
        /// each call, and OnUpdate calls it every frame while the panel is visible.
        /// </summary>
        private void Refresh()
        {
            if (m_cdd == null)
            {
                return;
            }

            for (int i = 0; i < 3; ++i)
            {
                RefreshStar(i);
            }            
            RefreshDescription();

            if(m_cdd.objective_type == 13)
            {
                // Type 13 counts time down from star 1's arg2. For example, arg2 60 and 15 flown
                // seconds show 45 seconds with the bar at 0.75; elapsed time is capped so the
                // remainder never goes below 0.
                ConfigDungeonData.Condition cond = m_cdd.GetConditionByStar(1);

                float maxSeconds = cond.arg2;
                float elapsedSeconds = Mathf.Min(Singleton<User>.Instance.dungeonFlySeconds, maxSeconds);
                float remainSeconds = maxSeconds - elapsedSeconds;
                m_labTitle.text = "倒计时";
                m_labTime.text = Utils.FormatTime(remainSeconds, Utils.FormatTimeFlags.All);
                m_sprTimeBar.fillAmount = remainSeconds / maxSeconds;
            }
            else if (m_cdd.objective_type == 14)
            {
                // Type 14 counts distance down from star 1's arg3. For example, arg3 2000 and
                // total distance 500 show 1500米 with the bar at 0.75.
                float maxdistance = m_cdd.GetConditionByStar(1).arg3;
                float invalidDistance = Mathf.Min(Singleton<User>.Instance.GetTotalDistance(), maxdistance);
                float remainDistance = maxdistance - invalidDistance;
                m_labTitle.text = "倒数距离";
                m_labTime.text = string.Format("{0}米", ((int)remainDistance).ToString());
                m_sprTimeBar.fillAmount = remainDistance / maxdistance;
            }
        }

        /// <summary>
        /// Redraws one star by comparing its index with the user's numStars. Indexes outside 0..2
        /// are ignored.
        /// </summary>
        private void RefreshStar(int idx)
        {
            if (idx < 0 || idx > 2)
            {
                return;
            }
            if (idx < Singleton<User>.Instance.numStars) // 已获取
            {
                // For the last star, once earned, the tip label switches to the third condition's
                // required number, since no later goal is left to count.
                if (idx == 2)
                {
                    m_labTips.text = m_cdd.GetConditionNum(m_conds[idx]).ToString();
                }

                m_sprStars[idx].color = Color.white;
                m_sprBars[idx].fillAmount = 1;
            }
            else if (idx == Singleton<User>.Instance.numStars) // 当前目标
            {
                // This is the current goal. The bar fills across the span between the previous
                // threshold and this one. For example, previous 10, goal 30 and count 20 give 0.5;
                // for star 0 the previous threshold is 0.
                int conditionNum = m_cdd.GetConditionNum(m_conds[idx]);
                int currentNum = Singleton<User>.Instance.GetObjectiveNum();
                int prevConditionNum = 0;
                if(idx > 0)
                {
                    prevConditionNum = m_cdd.GetConditionNum(m_conds[idx - 1]);
                }

                // Moves the tip 26 units left of the current star's x and keeps its y and z, so
                // the counter follows whichever star is active.
                m_tips.localPosition = new Vector3(m_sprStars[idx].transform.localPosition.x - 26, m_tips.localPosition.y, m_tips.localPosition.z);
                m_labTips.text = currentNum.ToString();
                m_sprStars[idx].color = (currentNum < conditionNum) ? Color.gray : Color.white;
                m_sprBars[idx].fillAmount = (float)(currentNum - prevConditionNum) / (conditionNum - prevConditionNum);
            }
            else if (idx > Singleton<User>.Instance.numStars) // 以后目标
            {
                // Future stars are gray with empty bars.
                m_sprStars[idx].color = Color.gray;
                m_sprBars[idx].fillAmount = 0;
            }
        }

        private void RefreshDescription()
        {
            // numStars indexes m_conds directly, so it must stay within 0..3.
            m_labDesc.text = m_cdd.GetDescription(m_conds[Singleton<User>.Instance.numStars]);
        }

        /// <summary>
        /// Needs at least one earned star and a loaded effect. It moves the effect onto the most
        /// recently earned star and plays it.
        /// </summary>
        public void PlayFlash()
        {
            if (Singleton<User>.Instance.numStars <= 0 || m_effect == null)
            {
                return;
            }
            Transform trans = m_sprStars[Singleton<User>.Instance.numStars - 1].transform;
            m_effect.transform.localPosition = trans.localPosition;
            Utils.PlayEffect(m_effect, true);
        }        
    }

    #endregion

    #region Buff状态

    /// <summary>
    /// Shows one active buff's icon and remaining seconds, and hides its panel when no buff is
    /// assigned.
    /// </summary>
    class Status
    {
        private GameObject m_panel;
        private UITexture m_texIcon;
        private UILabel m_labTime;
        private Buff m_buff;

        public Status(GameObject go)
        {
            m_panel = go;
            m_texIcon = Utils.Find<UITexture>(m_panel, "tex_icon");
            m_labTime = Utils.Find<UILabel>(m_panel, "lab_time");
        }

        /// <summary>
        /// Assigning redraws at once. null hides the slot.
        /// </summary>
        public Buff buff
        {
            get
            {
                return m_buff;
            }
            set
            {
                m_buff = value;
                Refresh();
            }
        }

        public void OnUpdate()
        {
            if (m_buff == null)
            {
                return;
            }
            // Seconds are rounded up, so 2.1 remaining shows 3 and 0 shows 0.
            m_labTime.text = Mathf.CeilToInt(m_buff.remainSeconds).ToString();
        }

        private void Refresh()
        {
            if(m_buff != null)
            {
                Utils.SetUITexture(m_texIcon, m_buff.data.icon);
                m_labTime.text = Mathf.CeilToInt(m_buff.remainSeconds).ToString();
                m_panel.SetActive(true);
            }
            else
            {
                m_panel.SetActive(false);
            }
        }
    }

    #endregion

    #region 技能、道具、飞翔按钮

    /// <summary>
    /// Shared base for HUD buttons. It binds the press handler, exposes the enabled and visible
    /// state, and shows a lock sprite while disabled.
    /// </summary>
    public class BaseButton
    {
        protected GameObject m_panel;
        protected UIButton m_button;
        protected UISprite m_sprLock;

        public BaseButton(GameObject go)
        {
            m_panel = go;
            m_button = m_panel.GetComponent<UIButton>();
            m_sprLock = Utils.Find<UISprite>(m_panel, "spr_lock");

            // The base listener sends press and release to the virtual OnPress, which subclasses
            // override. The base version does nothing.
            UIEventListener.Get(m_panel).onPress = OnPress;
        }

        /// <summary>
        /// Setting enable updates the UIButton and then calls OnEnable, where subclasses gray their
        /// own widgets after the base toggles the lock.
        /// </summary>
        public bool enable
        {
            get { return m_button.isEnabled; }
            set 
            {
                m_button.isEnabled = value;
                OnEnable(value);
            }
        }

        public bool show
        {
            get { return m_panel.activeSelf; }
            set { m_panel.SetActive(value); }
        }

        protected virtual void OnPress(GameObject go, bool press)
        {

        }

        protected virtual void OnEnable(bool enable)
        {
            m_sprLock.gameObject.SetActive(!enable);
        }
    }

    /// <summary>
    /// Shows one skill's icon, cooldown fill and ready effect, and casts the skill on press when
    /// the player is able to.
    /// </summary>
    public class SkillButton : BaseButton
    {
        private UITexture m_texIcon;
        private UISprite m_sprCd;
        private UILabel m_labCount;
        private Skill m_skill;
        private GameObject m_effect;
        private GameObject m_tip;
        /// <summary>
        /// Tips are allowed by default. While the flying guide runs, m_hasTip is false until the
        /// guide's fly-complete event fires.
        /// </summary>
        private bool m_hasTip = true;

        public SkillButton(GameObject go)
            :base(go)
        {
            m_panel = go;
            m_texIcon = Utils.Find<UITexture>(m_panel, "tex_icon");
            m_sprCd = Utils.Find<UISprite>(m_panel, "spr_cd");
            m_labCount = Utils.Find<UILabel>(m_panel, "lab_count");
            m_tip = Utils.Find(m_panel, "tip");
            m_tip.SetActive(false);
            Singleton<AssetMgr>.Instance.LoadEffect("UI_quan", delegate(GameObject prefab)
            {
                m_effect = Utils.Instantiate(prefab, m_panel.transform);
                Utils.PlayEffect(m_effect, false);
            });

            // Subscribes to the guide's completion only when a flying guide is active and the
            // guide window exists.
            if (GuideWindow.HasFlyingGuide && SingletonWindow<GuideWindow>.Instance != null)
            {
                m_hasTip = false;
                SingletonWindow<GuideWindow>.Instance.OnGuideFlyComplete += OnTip;
            }
        }

        public Skill skill
        {
            set
            {
                m_skill = value;
                Refresh();
            }
        }

        /// <summary>
        /// Turns tips back on and shows one, then unsubscribes itself so it runs only once.
        /// </summary>
        private void OnTip()
        {
            m_hasTip = true;
            m_tip.SetActive(true);
            SingletonWindow<GuideWindow>.Instance.OnGuideFlyComplete -= OnTip;
        }

        public void OnUpdate()
        {
            if (m_skill == null)
            {
                return;
            }
            // Cooldown fraction, for example 3 of 10 seconds gives 0.3.
            m_sprCd.fillAmount = m_skill.cdSeconds / m_skill.cdMax;
            // When the cooldown ends the ready effect is played. The activeSelf check keeps it
            // from restarting while it is already showing. The tip appears only for user level 2
            // or lower and only once tips are allowed.
            if (!m_skill.isCD && m_effect != null && !m_effect.activeSelf)
            {
                Utils.PlayEffect(m_effect, true);
                if(Singleton<User>.Instance.lv <= 2 && m_hasTip)
                {
                    m_tip.SetActive(true);
                }
            }            
        }

        /// <summary>
        /// Acts on press-down only. The click sound plays before the checks, so a refused press
        /// still makes the sound.
        /// </summary>
        protected override void OnPress(GameObject go, bool press)
        {
            if(!press)
            {
                return;
            }

            SoundManager.PlayBtnClickSnd();

            if (m_skill == null || m_skill.isCasting || m_skill.isCD)
            {
                return;
            }

            // Casting is refused while the player is dead or in a jump.
            if (Player.Instance.isDead || Player.Instance.isJump)
            {
                return;
            }
            // After casting, the use is counted for the run result and the ready effect is
            // stopped, so OnUpdate can play it again after the next cooldown. The tip is also
            // hidden.
            m_skill.Cast();
            m_labCount.text = string.Empty;
            Singleton<User>.Instance.AddKupaoResultUseSkills(1);
            Player.Instance.PlayManualSkillVoice();
            Utils.PlayEffect(m_effect, false);
            m_tip.SetActive(false);
        }

        protected override void OnEnable(bool enable)
        {
            base.OnEnable(enable);

            if(enable)
            {
                m_texIcon.color = Color.white;
            }
            else
            {
                m_texIcon.color = Color.gray;
            }
        }

        /// <summary>
        /// Simulates a full tap for GuideClickSkill: the press-down casts and the release is
        /// ignored.
        /// </summary>
        public void OnClick()
        {
            OnPress(null, true);
            OnPress(null, false);
        }

        /// <summary>
        /// Shows the skill's fly icon and clears the count label.
        /// </summary>
        private void Refresh()
        {
            Utils.SetUITexture(m_texIcon, m_skill.data.fly_ui_icon);
            m_labCount.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows the owned count of one scene item. A press either uses the item or opens the purchase
    /// dialog for it.
    /// </summary>
    class ItemButton : BaseButton
    {
        private int m_itemId;

        public ItemButton(GameObject go, int itemId)
            : base(go)
        {
            m_itemId = itemId;

            Refresh();
        }

        protected override void OnPress(GameObject go, bool press)
        {
            if(!press)
            {
                return;
            }

            if (Player.Instance.isDead)
            {
                return;
            }
            SoundManager.PlayBtnClickSnd();

            ConfigItemData cid = ConfigItemDataMgr.Get(m_itemId);
            // If ItemDef.Use reports success, the count is redrawn. Otherwise the purchase dialog
            // is set to this item and opened, and its Open pauses the mode.
            if(ItemDef.Use((ItemDef.MainType)cid.type, (ItemDef.SubType)cid.sub_type, true))
            {
                Refresh();
            }
            else
            {
                SingletonWindow<HUDWindow>.Instance.m_purchaseDlg.itemId = m_itemId;
                SingletonWindow<HUDWindow>.Instance.m_purchaseDlg.Open();
            }
        }

        protected override void OnEnable(bool enable)
        {
            base.OnEnable(enable);

            // Grays the count label and its backing sprite while disabled, on top of the base lock
            // sprite.
            UILabel labCount = Utils.Find<UILabel>(m_panel, "lab_count");
            UISprite sprCount = Utils.Find<UISprite>(m_panel, "spr_count");
            if (enable)
            {
                labCount.color = Color.white;
                sprCount.color = Color.white;
            }
            else
            {
                labCount.color = Color.gray;
                sprCount.color = Color.gray;
            }
        }

        /// <summary>
        /// Reads the owned count from the user's items. 150 shows 99 because of the cap, and no
        /// entry shows 0.
        /// </summary>
        public void Refresh()
        {
            UILabel labCount = Utils.Find<UILabel>(m_panel, "lab_count");
            ConfigItemData cid = ConfigItemDataMgr.Get(m_itemId);

            pbItem pbi = Singleton<User>.Instance.FindItem(cid.id);
            if (pbi != null)
            {
                labCount.text = Mathf.Min(pbi.num, 99).ToString();
            }
            else
            {
                labCount.text = "0";
            }
        }
    }

    /// <summary>
    /// Triggers a jump on press-down and ignores the release.
    /// </summary>
    class JumpButton : BaseButton
    {
        public JumpButton(GameObject go)
            :base(go)
        {

        }

        protected override void OnPress(GameObject go, bool press)
        {
            if (!press)
            {
                return;
            }
            Player.Instance.Jump();
        }
    }

    #endregion

    #region 体力条

    /// <summary>
    /// Shows energy as a fill bar with a percent label, plus a glow layer and a flame effect that
    /// tracks the bar's end while burning is on.
    /// </summary>
    class EnergyBar
    {
        private GameObject m_panel;
        private UISprite m_sprBar;
        private UISprite m_sprGlow;
        private UISprite m_sprBarGlow;
        private UILabel m_labPercent;
        private GameObject m_burning;

        private IEnumerator m_jobHandle;

        public EnergyBar(GameObject go)
        {
            m_panel = go;
            m_sprBar = Utils.Find<UISprite>(m_panel, "spr_bar");
            m_sprGlow = Utils.Find<UISprite>(m_panel, "spr_glow");
            m_sprBarGlow = Utils.Find<UISprite>(m_panel, "spr_bar_glow");
            m_labPercent = Utils.Find<UILabel>(m_panel, "lab_percent");
            Singleton<AssetMgr>.Instance.LoadEffect("UI_burning_effect001", delegate(GameObject prefab)
            {
                m_burning = Utils.Instantiate(prefab, m_panel.transform);
                Utils.PlayEffect(m_burning, false);
            });
        }

        public bool show
        {
            get { return m_panel.activeSelf; }
            set { m_panel.SetActive(value); }
        }

        public void OnUpdate()
        {
            // Energy is read as a value out of 100. The percent label truncates, so 57.9 shows
            // 57%.
            float rate = Singleton<User>.Instance.energy / 100.0f;
            m_sprBar.fillAmount = rate;            
            m_sprBarGlow.fillAmount = rate;
            m_labPercent.text = string.Format("{0}%", (int)(rate * 100.0f));
            // The flame is repositioned only while active. Its x is the glow sprite's x plus the
            // filled width inside the sprite's padding.
            if(m_burning != null && m_burning.activeSelf)
            {
                if(rate > 0.04f)
                {
                    Vector3 pos = m_burning.transform.localPosition;
                    UISpriteData sd = m_sprBarGlow.GetAtlasSprite();
                    // Example: width 300, padding 10 on each side, rate 0.5 gives 10 + 280*0.5 =
                    // 150.
                    float x = sd.paddingLeft + (m_sprBarGlow.width - sd.paddingLeft - sd.paddingRight) * rate;
                    pos.x = m_sprBarGlow.transform.localPosition.x + x;
                    m_burning.transform.localPosition = pos;
                }
                else
                {
                    // At 4% or less the flame is stopped instead of moved.
                    Utils.PlayEffect(m_burning, false);
                }
            }
        }

        /// <summary>
        /// Stops any fade still running, so two fades don't fight over the glow alpha. The new fade
        /// then runs on the window, because EnergyBar is a plain class with no coroutine runner of
        /// its own.
        /// </summary>
        public void SetBurning(bool burning)
        {
            if (m_jobHandle != null)
            {
                SingletonWindow<HUDWindow>.Instance.StopCoroutine(m_jobHandle);
            }
            m_jobHandle = SingletonWindow<HUDWindow>.Instance.StartCoroutine(Job(burning));
        }



        /// <summary>
        /// Fades at 2 alpha per second, about half a second. Fading in shows the glows, then plays
        /// the flame and hides the plain bar. Fading out first restores the plain bar and stops the
        /// flame, then fades and hides the glows.
        /// </summary>
        private System.Collections.IEnumerator Job(bool burning)
        {
            if (burning)
            {
                float alpha = 0;
                m_sprGlow.gameObject.SetActive(true);
                m_sprBarGlow.gameObject.SetActive(true);
                while (alpha < 1)
                {
                    alpha += Time.deltaTime * 2;
                    alpha = Mathf.Min(alpha, 1);
                    m_sprGlow.alpha = alpha;
                    m_sprBarGlow.alpha = alpha;
                    yield return null;
                }

                Utils.PlayEffect(m_burning, true);
                m_sprBar.gameObject.SetActive(false);
            }
            else
            {
                float alpha = 1;
                m_sprBar.gameObject.SetActive(true);
                Utils.PlayEffect(m_burning, false);

                while (alpha > 0)
                {
                    alpha -= Time.deltaTime * 2;
                    alpha = Mathf.Max(alpha, 0);
                    m_sprGlow.alpha = alpha;
                    m_sprBarGlow.alpha = alpha;
                    yield return null;
                }

                m_sprGlow.gameObject.SetActive(false);
                m_sprBarGlow.gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region 对话框

    /// <summary>
    /// Offers a revive during a 9.9 second real-time countdown, using the revive item if owned or
    /// diamonds otherwise, and ends the run when the countdown runs out or the user declines.
    /// </summary>
    private class ReviveDialog : DialogBase
    {
        /// <summary>
        /// With 9.9 as the limit, the shown count starts at 9 and the run ends at 9.9 seconds.
        /// </summary>
        private const float TimeMax = 9.9f;
        private UILabel m_labTime;
        private float m_lastTime;
        private int m_tick;
        private UISprite m_itemIcon;
        private UISprite m_revive;
        private UITexture m_sure;
        private GameObject m_revive_banshou;
        private GameObject m_revive_diamond;
        /// <summary>
        /// Counts diamond offers across every opening of this dialog instance outside task mode. It
        /// drives both the cost and the 5-offer limit.
        /// </summary>
        public int m_usingDiamondCount = 0;

        public ReviveDialog(GameObject go)
            : base(go)
        {
            Register("btn_close").onClick = OnClickClose;
            Register("btn_return").onClick = OnClickClose;
            m_labTime = Find<UILabel>("lab_time");
            m_itemIcon = Find<UISprite>("btn_revive_team/spr_money");
            m_revive = Find<UISprite>("btn_revive_team/Sprite");
            m_sure = Find<UITexture>("btn_revive_team/spr_sure");

            m_revive_banshou = Find("btn_revive_team/revive_banshou");
            m_revive_diamond = Find("btn_revive_team/revive_diamond");

        }

        /// <summary>
        /// Sets the message and the revive button's handler for this opening, then opens the
        /// dialog.
        /// </summary>
        public override void Open()
        {
            // Looks up the user's entry for item id 25009. A non-zero count picks the item path
            // below.
            pbItem pbi = Singleton<User>.Instance.FindItem(25009);
            UILabel labCost = Find<UILabel>("btn_revive_team/lab_cost");

            UILabel label1 = Find<UILabel>("lab_content1");
            
            // The countdown uses realtimeSinceStartup, so it keeps running when Time.timeScale is
            // 0.
            m_tick = Mathf.FloorToInt(TimeMax);
            m_labTime.text = m_tick.ToString();
            m_lastTime = Time.realtimeSinceStartup;
            if (Module<KupaoModeMgr>.Instance.taskMode)
            {
                // 任务模式
                ConfigDungeonData cdd = Singleton<User>.Instance.dungeonData;
                // In task mode the message describes what is left to reach the next star. With all
                // three stars, label1 keeps whatever text it already had.
                int count = Singleton<User>.Instance.numStars;
                if (count != 3)
                {
                    label1.text = cdd.GetDescriptionToNext(cdd.GetConditionByStar(count), Singleton<User>.Instance.GetObjectiveNum());
                }
            }
            else
            {
                if (Singleton<User>.Instance.IsRankMode())
                {
                    List<pbQualifyingUser> pbqUsers = Singleton<RaceDataMgr>.Instance.GetCurrentQualifyingUser();
                    // Rank mode messages. With one entry or none, the own total is shown. When the
                    // user is first, the lead over second place is shown. Otherwise the gap to the
                    // entry above is shown with that entry's rank, for example scores 800, 500,
                    // 420 with the user third give 80 points to rank 2.
                    if (pbqUsers.Count <= 1)
                    {
                        label1.text = string.Format("已经超过排名第2的玩家{0}分，请问是否继续飞行？", Singleton<User>.Instance.GetTotalScore());
                    }
                    else if (pbqUsers[0].user_id == Singleton<User>.Instance.id)
                    {
                        label1.text = string.Format("已经超过排名第2的玩家{0}分，请问是否继续飞行？", pbqUsers[0].score - pbqUsers[1].score);
                    }
                    else
                    {
                        for (int i = 1; i < pbqUsers.Count; ++i)
                        {
                            if (pbqUsers[i].user_id == Singleton<User>.Instance.id)
                            {
                                int distance = pbqUsers[i - 1].score - pbqUsers[i].score;
                                label1.text = string.Format("还差{0}分就能超过排名第{1}的玩家，请问是否继续飞行？", distance, i);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Outside rank mode the message compares the run with the weekly best. For
                    // example, 900 against 1000 says 100 short, and 1200 says 200 ahead.
                    int distance = Singleton<User>.Instance.GetTotalScore() - Singleton<User>.Instance.user.weekly_best_score;
                    if (distance >= 0)
                    {
                        label1.text = string.Format("已经超过本周最佳成绩{0}分，请问是否继续飞行？", distance);
                    }
                    else
                    {
                        label1.text = string.Format("还差{0}分就能超过本周最佳成绩，请问是否继续飞行？", -distance);
                    }
                }
            }

            if (pbi != null && pbi.num != 0)
            {
                m_itemIcon.spriteName = "ICO_banshou_normal";
                labCost.text = "1";

                Utils.Find<UILabel>(m_revive_banshou, "Num").text = "x"+pbi.num.ToString();
                m_revive_banshou.SetActive(true);
                m_revive_diamond.SetActive(false);
                Register("btn_revive_team").onClick = OnClickReviveTeamByItem;
            }
            else if (m_usingDiamondCount < 5)
            {
                
                // Outside task mode each opening that reaches this branch counts one diamond
                // offer. The label shows earlier offers, so the first offer reads 0/5.
                if (!Module<KupaoModeMgr>.Instance.taskMode)
                {
                    m_usingDiamondCount++;

                    Utils.Find<UILabel>(m_revive_diamond, "Label").text = String.Format("已复活：{0}/5次", m_usingDiamondCount-1);
                    m_revive_diamond.SetActive(true);
                }
                else
                {
                    m_revive_diamond.SetActive(false);
                }
                m_itemIcon.spriteName = "ICO_diamond_normal";
                // The cost is read after the counter is raised, so the first offer costs 20, the
                // second 40, and so on up to 100.
                labCost.text = GetReviveCost().ToString();
                Register("btn_revive_team").onClick = OnClickReviveTeam;
                m_revive_banshou.SetActive(false);
            }
            else
            {
                // After five diamond offers, m_lastTime -1 stops the countdown, since OnUpdate
                // needs a value above 0. The revive button now leads to game over.
                label1.text = "你已消耗完本次飞行的复活次数，请下次再努力。";
                m_lastTime = -1;
                m_labTime.gameObject.SetActive(false);
                m_itemIcon.gameObject.SetActive(false);
                labCost.gameObject.SetActive(false);
                m_revive.gameObject.SetActive(false);
                m_sure.gameObject.SetActive(true);
                Register("btn_revive_team").onClick = OnClickClose;
                m_revive_banshou.SetActive(false);
                m_revive_diamond.SetActive(false);
            }

            // The base open runs only after the widgets and button handler above are set for this
            // opening.
            base.Open();

            SoundManager.PlayVoice("jimbo_fuhuo");
        }

        /// <summary>
        /// Example: after 0.5 seconds floor(9.4) is still 9 and nothing changes. At 1.0 second
        /// floor(8.9) is 8, and the tick sound plays once. At 9.9 seconds the run ends.
        /// </summary>
        public void OnUpdate()
        {
            if (m_lastTime > 0)
            {
                float elapsedTime = Time.realtimeSinceStartup - m_lastTime;
                elapsedTime = Mathf.Min(elapsedTime, TimeMax);
                if (elapsedTime < TimeMax)
                {
                    int tick = Mathf.FloorToInt(TimeMax - elapsedTime);
                    if (m_tick != tick)
                    {
                        m_tick = tick;
                        OnTickSound();
                    }
                    m_labTime.text = m_tick.ToString();
                }
                else
                {
                    SetGameOver();
                }
            }
        }

        private void OnClickClose(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            SetGameOver();
        }

        /// <summary>
        /// Plays the purchase sound before checking the diamond balance.
        /// </summary>
        private void OnClickReviveTeam(GameObject go)
        {
            SoundManager.PlayAudio("goumaichenggong");
            int cost = GetReviveCost();
            if (cost <= Singleton<User>.Instance.diamond)
            {
                // m_lastTime 0 freezes the countdown while the revive request is pending, so the
                // dialog cannot time out into game over in the meantime.
                m_lastTime = 0;

                Cmd.RevivePlayerUserCmd cmd = new Cmd.RevivePlayerUserCmd();
                cmd.data.id = 2;
                Framework.Send(cmd);

                // 防止消息未收到
                Framework.Instance.SetTimeout();
            }
            else
            {
                // When diamonds are short, the countdown is frozen and the current start time and
                // real time are saved for later.
                float lastTime = m_lastTime;
                float realTime = Time.realtimeSinceStartup;
                m_lastTime = 0;

                ConfigTipsData ctd = ConfigTipsDataMgr.Get(28005);
                string content = string.Format(ctd.content, cost);
                // Both the OK path (when the diamond shop closes) and the cancel path move the
                // saved start time forward by the time spent away. For example, started at 100,
                // frozen at 104 and back at 130 gives 126, so 4 seconds are counted as already
                // gone.
                MessageBox.Open(ctd.caption, content, MessageBox.Mode.OkCancel, delegate(Array args)
                {
                    SingletonWindow<PurchaseWindow>.Instance.CloseHandle = delegate()
                    {
                        m_lastTime = lastTime + (Time.realtimeSinceStartup - realTime);
                    };

                    SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
                }, null, delegate()
                {
                    m_lastTime = lastTime + (Time.realtimeSinceStartup - realTime);
                });
            }
        }

        /// <summary>
        /// Sends the same revive command as the diamond path, with no balance check.
        /// </summary>
        private void OnClickReviveTeamByItem(GameObject go)
        {
            SoundManager.PlayAudio("goumaichenggong");
            Cmd.RevivePlayerUserCmd cmd = new Cmd.RevivePlayerUserCmd();
            cmd.data.id = 2;
            Framework.Send(cmd);

            // 防止消息未收到
            Framework.Instance.SetTimeout();
        }


        /// <summary>
        /// Task mode always costs 20. Otherwise the cost is 20 times the offer count.
        /// </summary>
        private int GetReviveCost()
        {
            int cost = 20;
            if (!Module<KupaoModeMgr>.Instance.taskMode)
            {
                cost = 20 * m_usingDiamondCount;
            }
            return cost;
        }

        /// <summary>
        /// The tick sound plays only while the dialog is open.
        /// </summary>
        private void OnTickSound()
        {
            if (opened)
            {
                SoundManager.PlayAudio("jishi");
            }
        }

        /// <summary>
        /// Closes the dialog, disables scene objects and restores normal time scale before opening
        /// the result window for the current mode.
        /// </summary>
        private void SetGameOver()
        {          
            Close();
            KupaoModeChallenge.DisableSceneObjects();
            Time.timeScale = 1.0f;

            if (Module<KupaoModeMgr>.Instance.taskMode)
            {
                SingletonWindow<LevelResultWindow>.Instance.Open();
            }
            else
            {
                SingletonWindow<ResultWindow>.Instance.Open();
            }
        }
    }

    /// <summary>
    /// Shown while the mode is paused. Resume goes through the ready countdown, and quit changes
    /// state.
    /// </summary>
    private class PauseDialog : DialogBase
    {
        public PauseDialog(GameObject go)
            : base(go)
        {
            Register("btn_resume").onClick = OnClickResume;
            Register("btn_quit").onClick = OnClickQuit;

            // Players at level 1 or lower get no quit button.
            if(Singleton<User>.Instance.user.lv <= 1)
            {
                Find("btn_quit").SetActive(false);
            }
        }

        public override void Open()
        {
            base.Open();

            // Muting is deferred through Scheduler.RegisterEvent with a delay of 100. Volume is
            // set back to 1 by ReadyDialog.Close or by the quit and restart paths.
            Scheduler.RegisterEvent(100, delegate(){
                AudioListener.volume = 0;
            });
        }

        

        /// <summary>
        /// Opens the ready countdown before closing itself. The game resumes only when that
        /// countdown closes.
        /// </summary>
        private void OnClickResume(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            SingletonWindow<HUDWindow>.Instance.m_readyDlg.Open();
            Close();
        }

        private void OnClickRestart(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            // On confirm, restores volume and restarts by changing state to
            // KupaoModeChallengeState.
            MessageBox.Open("重新开始", "确定要重新开始游戏吗？", MessageBox.Mode.OkCancel, delegate(Array args)
            {
                Close();
                AudioListener.volume = 1;
                StateManager.Instance.ChangeState("KupaoModeChallengeState");
            }, null);
        }

        private void OnClickQuit(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            // On confirm, task mode returns to MapState and other modes return to CityState.
            // Volume is restored first because the pause muted it.
            MessageBox.Open("退出飞行", "退出飞行将不返还本局使用的体力和道具！", MessageBox.Mode.OkCancel, delegate(Array args)
            {
                if (Module<KupaoModeMgr>.Instance.taskMode)
                {
                    SoundManager.PlayBtnClickSnd();
                    Close();
                    AudioListener.volume = 1;
                    StateManager.Instance.ChangeState("MapState");
                }
                else
                {
                    Close();
                    AudioListener.volume = 1;
                    StateManager.Instance.ChangeState("CityState");
                }                
            }, null);
        }
    }

    /// <summary>
    /// A 3-count countdown before play resumes. Its Close is what actually resumes the mode.
    /// </summary>
    class ReadyDialog : DialogBase
    {
        private const float TimeMax = 3.0f;
        private UILabel m_labTime;
        private float m_lastTime;
        
        public ReadyDialog(GameObject go)
            : base(go)
        {
            m_labTime = Find<UILabel>("lab_num");
        }

        public override void Open()
        {
            // ceil(3.0) shows 3 at the start.
            m_labTime.text = Mathf.CeilToInt(TimeMax).ToString();
            m_lastTime = Time.realtimeSinceStartup;
            
            base.Open();
        }

        /// <summary>
        /// Every close, including the automatic one from OnUpdate, resumes the mode. It also clears
        /// m_lastTime so OnUpdate stops, and restores volume.
        /// </summary>
        public override void Close()
        {
            Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>().Play();
            m_lastTime = 0;
            base.Close();
            AudioListener.volume = 1;
        }
        
        public void OnUpdate()
        {
            if (m_lastTime > 0)
            {
                float elapsedTime = Time.realtimeSinceStartup - m_lastTime;
                // Elapsed time is scaled by 1.5, so the 3-count lasts 2 real seconds. After 1 real
                // second, 1.5 counts have passed and ceil(1.5) shows 2.
                elapsedTime *= 1.5f;
                elapsedTime = Mathf.Min(elapsedTime, TimeMax);
                if (elapsedTime < TimeMax)
                {
                    m_labTime.text = Mathf.CeilToInt(TimeMax - elapsedTime).ToString();
                }
                else
                {
                    Close();
                }
            }
        }
        
    }

    /// <summary>
    /// In-game shop dialog for one item. It pauses the mode while open and resumes it on close.
    /// </summary>
    class PurchaseDialog : DialogBase
    {
        private int m_itemId;
        public PurchaseDialog(GameObject go)
            :base(go)
        {
            Register("btn_close").onClick = OnClickClose;
            Register("btn_purchase").onClick = OnClickPurchase;
        }

        public int itemId
        {
            set
            {
                m_itemId = value;
                Refresh();
            }
        }

        private void OnClickClose(GameObject go)
        {
            Close();
        }

        private void OnClickPurchase(GameObject go)
        {
            // Commits the user's used items once per opening, before the first purchase attempt.
            if(m_sync)
            {
                Singleton<User>.Instance.CommitUsedItems();
                m_sync = false;
            }

            ConfigItemShopData cisd = ConfigItemShopDataMgr.GetInGameShopItemData(m_itemId);
            // With too few diamonds, a tips message (config 28005) shows the price, and OK opens
            // the diamond shop. This dialog stays open.
            if(Singleton<User>.Instance.diamond < cisd.price)
            {
                ConfigTipsData ctd = ConfigTipsDataMgr.Get(28005);
                string content = string.Format(ctd.content, cisd.price);
                MessageBox.Open(ctd.caption, content, MessageBox.Mode.OkCancel, delegate(Array args)
                {
                    SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
                }, null);
            }
            else
            {
                // Otherwise sends the buy command for the shop entry's id. ShowPurchaseTips is the
                // HUD hook that later plays the tips tween and redraws the item counts.
                Cmd.BuyItemUserCmd cmd = new Cmd.BuyItemUserCmd();
                cmd.data.id = cisd.id;
                Framework.Send(cmd);

                // 防止失败
                Framework.Instance.SetTimeout();
            }            
        }

        /// <summary>
        /// Reset to true on every Open, so each opening commits at most once.
        /// </summary>
        private bool m_sync = true;

        /// <summary>
        /// Pauses the mode before showing the dialog.
        /// </summary>
        public override void Open()
        {
            m_sync = true;
            Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>().Pause(true, true);
            base.Open();
        }

        /// <summary>
        /// Resumes the mode on every close, whether or not an item was bought.
        /// </summary>
        public override void Close()
        {
            base.Close();
            Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>().Play();
        }

        /// <summary>
        /// Fills icon, name, pack size, description and price from the shop entry and item config
        /// for the same item id.
        /// </summary>
        protected override void Refresh()
        {
            ConfigItemShopData cisd = ConfigItemShopDataMgr.GetInGameShopItemData(m_itemId);
            ConfigItemData cid = ConfigItemDataMgr.Get(m_itemId);

            UISprite sprIcon = Find<UISprite>("spr_item");
            sprIcon.spriteName = cid.icon;

            UILabel labName = Find<UILabel>("lab_name");
            labName.text = cid.name;

            UILabel labCount = Find<UILabel>("lab_count");
            labCount.text = string.Format("x{0}", cisd.GetItemNum());

            UILabel labDesc = Find<UILabel>("lab_desc");
            labDesc.text = cisd.desc;

            UILabel labCost = Find<UILabel>("btn_purchase/lab_cost");
            labCost.text = cisd.price.ToString();
        }

        /// <summary>
        /// Restarts the alpha and position tweens on the Tips child from the beginning, so each
        /// call replays the banner.
        /// </summary>
        public void ShowTips()
        {
            GameObject pnlTips = Find("Tips");

            TweenAlpha ta = pnlTips.GetComponent<TweenAlpha>();
            ta.ResetToBeginning();
            ta.PlayForward();
            TweenPosition tp = pnlTips.GetComponent<TweenPosition>();
            tp.ResetToBeginning();
            tp.PlayForward();
        }
    }

    /// <summary>
    /// A full-screen fade that darkens, runs a handle at full opacity, then clears and closes.
    /// </summary>
    private class Transition : DialogBase
    {
        public Transition(GameObject go)
            :base(go)
        {
            m_sprTransition = Find<UISprite>("spr_transition");
        }

        public Utils.VoidHandle handle
        {
            set { m_handle = value; }
        }

        public override void Open()
        {
            base.Open();
            // Runs the fade on the window's coroutine runner. isTransition reports opened until
            // Close at the end of Job.
            SingletonWindow<HUDWindow>.Instance.StartCoroutine(Job());
        }

        /// <summary>
        /// Alpha rises by deltaTime per frame, about one second, before the handle runs. The handle
        /// runs inside try/catch, so an exception is logged and the fade-out and Close still
        /// happen.
        /// </summary>
        private IEnumerator Job()
        {
            m_sprTransition.alpha = 0;
            while (m_sprTransition.alpha < 1)
            {
                m_sprTransition.alpha += Time.deltaTime;
                yield return null;
            }

            try
            {
                if (m_handle != null)
                {
                    m_handle();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Transition exception {0}", e.Message);
            }

            while (m_sprTransition.alpha > 0)
            {
                m_sprTransition.alpha -= Time.deltaTime;
                yield return null;
            }

            Close();
        }

        private UISprite m_sprTransition;
        private Utils.VoidHandle m_handle;
    }

    #region 成员
    private List<Avatar> m_avatars = new List<Avatar>();
    private List<Status> m_statuses = new List<Status>();
    private List<SkillButton> m_skillButtons = new List<SkillButton>();
    private List<ItemButton> m_itemButtons = new List<ItemButton>();
    private JumpButton m_jumpButton;

    private UILabel m_labScore;
    private UILabel m_labGold;
    private UILabel m_labTreasure;
    private UILabel m_labSpeed;
    private UILabel m_labInfo;

    private UserRank m_userRank;
    private UserRankNotify m_userRankNotify;
    private QuestStatus m_questStatus;
    private EnergyBar m_energyBar;
    private ReviveDialog m_reviveDlg;
    private PauseDialog m_pauseDlg;
    private ReadyDialog m_readyDlg;
    private PurchaseDialog m_purchaseDlg;
    private Transition m_transition;

    /// <summary>
    /// Accumulates frame time for the once-per-second speed label.
    /// </summary>
    private float m_speedRefreshTicks = 0.0f;
    /// <summary>
    /// Baseline total distance for the info label. 0 means it has not been captured yet.
    /// </summary>
    private float m_invalidDistance = 0.0f;
    #endregion

    #endregion

    /// <summary>
    /// Pauses the mode, then opens the pause dialog. Unlike the other entry points, it has no Done
    /// check.
    /// </summary>
    public void SetPause()
    {
        Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>().Pause(true, true);
        m_pauseDlg.Open();
    }

    /// <summary>
    /// Taps the first skill button for the guide, if any skill button exists.
    /// </summary>
    public void GuideClickSkill()
    {
        if (!Done)
            return;

        if (m_skillButtons.Count <= 0)
        {
            return;
        }

        m_skillButtons[0].OnClick();
    }

    /// <summary>
    /// Opens or closes the revive dialog. Opening rebuilds its message and raises the diamond offer
    /// count outside task mode.
    /// </summary>
    public void OpenReviveDialog(bool open = true)
    {
        if (!Done)
            return;

        if(open)
        {
            m_reviveDlg.Open();
        }
        else
        {
            m_reviveDlg.Close();
        }        
    }

    /// <summary>
    /// Stores the handle, then starts the fade. The handle runs once the screen is fully covered.
    /// </summary>
    public void StartTransition(Utils.VoidHandle handle)
    {
        if (!Done)
            return;

        m_transition.handle = handle;
        m_transition.Open();
    }

    /// <summary>
    /// Reports false before OnStart has built the window, so callers never touch a null transition.
    /// </summary>
    public bool isTransition
    {
        get
        {
            if (!Done)
                return false;

            return m_transition.opened;
        }
    }

    /// <summary>
    /// Toggles the control buttons by path. In task mode the item buttons are left alone and stay
    /// hidden as set in OnStart.
    /// </summary>
    public void OpenControlButton(bool open = true)
    {
        if (!Done)
            return;
        Find("Panel_BottomLeft/btn_skill").SetActive(open);
        Find("Panel_BottomLeft/btn_left").SetActive(open);
        Find("Panel_BottomRight/btn_right").SetActive(open);
        Find("Panel_BottomRight/btn_flip").SetActive(open);
        if(!Module<KupaoModeMgr>.Instance.taskMode)
        {
            for (int i = 0; i < m_itemButtons.Count; ++i)
            {
                m_itemButtons[i].show = open;
            }
        }        
    }

    /// <summary>
    /// Starts the energy bar's glow fade in or out. A newer call stops any fade still running.
    /// </summary>
    public void SetEnergyBarBurning(bool burning)
    {
        if (!Done)
            return;
        m_energyBar.SetBurning(burning);
    }

    /// <summary>
    /// Item counts are redrawn on every call. The tips banner plays only if the purchase dialog is
    /// open.
    /// </summary>
    public void ShowPurchaseTips()
    {
        if (!Done)
            return;

        if (m_purchaseDlg.opened)
        {
            m_purchaseDlg.ShowTips();
        }
        for (int i = 0; i < m_itemButtons.Count; ++i)
        {
            m_itemButtons[i].Refresh();
        }
    }

    /// <summary>
    /// Hides or shows skill, item and jump buttons together. The steer buttons are not affected.
    /// </summary>
    public void SetLockedButtons(bool locked)
    {
        if (!Done)
            return;

        for (int i = 0; i < m_skillButtons.Count; ++i)
        {
            m_skillButtons[i].show = !locked;
        }
        for (int i = 0; i < m_itemButtons.Count; ++i)
        {
            m_itemButtons[i].show = !locked;
        }

        m_jumpButton.show = !locked;
    }

    /// <summary>
    /// Flashes the most recently earned quest star.
    /// </summary>
    public void SetQuestStatusFlash()
    {
        if (!Done)
            return;

        m_questStatus.PlayFlash();
    }

    /// <summary>
    /// Redraws avatars, skills and buffs from the current mode and player.
    /// </summary>
    public void Refresh()
    {
        if (!Done)
            return;

        RefreshAvatars();
        RefreshSkills();
        RefreshBuffs();
    }

    /// <summary>
    /// Living members fill slots first, then dead ones, and leftover slots are cleared. For
    /// example, with members 1, 2 and 3 where 2 is dead, the slots show 1, 3, then a gray 2. The
    /// type is set before roleId because only the roleId setter redraws.
    /// </summary>
    private void RefreshAvatars()
    {
        KupaoModeChallenge mode = Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>();
        List<KupaoModeChallenge.TeamMember> teamMembers = mode.teamMembers;

        int avatarIndex = 0;
        for (int i = 0; i < teamMembers.Count; ++i)
        {
            if (teamMembers[i].dead)
            {
                continue;
            }

            if (teamMembers[i].roleId == Player.Instance.baseId)
            {
                m_avatars[avatarIndex].type = Avatar.Types.bright;
            }
            else
            {
                m_avatars[avatarIndex].type = Avatar.Types.normal;
            }

            m_avatars[avatarIndex++].roleId = teamMembers[i].roleId;
        }
        for (int i = 0; i < teamMembers.Count; ++i)
        {
            if (!teamMembers[i].dead)
            {
                continue;
            }
            
            m_avatars[avatarIndex].type = Avatar.Types.gray;
            m_avatars[avatarIndex++].roleId = teamMembers[i].roleId;
        }
        for (int i = avatarIndex; i < m_avatars.Count; ++i)
        {
            m_avatars[i].roleId = 0;
        }
    }

    public void RefreshBuffs()
    {
        if (!Done)
            return;

        // Buffs fill slots in the player's list order, and slots beyond the buff count are set to
        // null and hidden. For example, two buffs leave slots 3 and 4 hidden.
        for (int i = 0; i < m_statuses.Count; ++i)
        {
            if (i < Player.Instance.buffs.Count)
            {
                m_statuses[i].buff = Player.Instance.buffs[i];
            }
            else
            {
                m_statuses[i].buff = null;
            }
        }

        // Repositions the table so the visible buff slots close up after slots are hidden.
        Find<UITable>("Panel_TopLeft/BuffStatus").Reposition();
    }

    public void RefreshSkills()
    {
        if (!Done)
            return;

        for (int i = 0; i < m_skillButtons.Count; ++i)
        {
            // Slot i gets the highest-level skill the player has for UI position i.
            m_skillButtons[i].skill = Player.Instance.FindSkillByUIPosMaxLv(i);
        }
    }

    /// <summary>
    /// Pauses the run when the application is paused, only if the window exists, is built and is
    /// open. Resume does nothing here, so play continues through the pause dialog.
    /// </summary>
    public static void OnApplicationPause(bool pause)
    {
        if(SingletonWindow<HUDWindow>.Instance == null || !SingletonWindow<HUDWindow>.Instance.Done || !SingletonWindow<HUDWindow>.Instance.IsOpened)
        {
            return;
        }

        if (pause)
        {
            // Skipped while a flying guide runs, while the ready countdown is showing, or when
            // time scale is already 0.
            if (!GuideWindow.HasFlyingGuide && !SingletonWindow<HUDWindow>.Instance.m_readyDlg.opened && Time.timeScale != 0)
            {
                SingletonWindow<HUDWindow>.Instance.SetPause();
            }
        }
    }
}
