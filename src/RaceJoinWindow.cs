/*
 * Race sign-up screen for three qualifying races. Opening it pauses the city and sets voice volume
 * to 0, and OnClickClose resumes the city and restores the volume; CloseRaceJoinWindow also closes
 * through it. Refresh fills the currency bar and, through CreateItems, each race's entrant count,
 * first-place reward, entry cost and joined state. OnUpdate redraws a countdown every 30 frames.
 * Each join handler or OpenRaceN method records the chosen race in kupaoReady.sub_type. It then
 * sends QualifyingApplyCmd when the race is open, or switches to RaceStartWindow when the player
 * has already applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using protobuf;
using Cmd;
public class RaceJoinWindow : SingletonWindow<RaceJoinWindow>
{
            //=============================================
        // 私有数据
        //=============================================
        private UILabel m_lb_time_des;
        /// <summary>
        /// OnUpdate writes the countdown caption into this label and the digits into m_lb_time_des.
        /// </summary>
        private UILabel m_lb_time;
        /// <summary>
        /// Last span computed by OnUpdate; only its hours, minutes and seconds are shown.
        /// </summary>
        private TimeSpan m_ts;

        //=============================================
        // 重载IWindow的接口
        //=============================================
        public RaceJoinWindow()
            : base(GuiDefine.LayerType.Panel2)
        {

        }

        public override string Bundle
        {
            get
            {
                return @"RaceJoinWindow";
            }
        }

        /// <summary>
        /// Pairs with OnClickClose: the city pause and zero voice volume set here last until that
        /// method resumes the city and sets the volume back to 1.
        /// </summary>
        public override void Open()
        {

            base.Open();
            Module<CityManager>.Instance.city.Pause();
            SoundManager.Instance.SetVoiceVolume(0);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Register(@"AnchorTopLeft/TopLeft/Btn_Back").onClick = OnClickClose;
            Register(@"AnchorT/Top/BTN-AddCoin").onClick += _OnAddCoinClick;
            Register(@"AnchorT/Top/BTN-AddDiamond").onClick += _OnAddDiamondClick;
            Register(@"AnchorT/Top/BTN-AddPower").onClick += _OnAddPowerClick;
            Register(@"AnchorCenter/Bnt_Help").onClick += _OnHelpClick;
            Register(@"AnchorCenter/Race1/BTN_Join").onClick += _OnRace1Click;
            Register(@"AnchorCenter/Race2/BTN_Join").onClick += _OnRace2Click;
            Register(@"AnchorCenter/Race3/BTN_Join").onClick += _OnRace3Click;
            m_lb_time_des = this.Find<UILabel>(@"AnchorCenter/RegisterTimeBG/TimeDes");
            m_lb_time = this.Find<UILabel>(@"AnchorCenter/RegisterTimeBG/Time");
            m_ts = new TimeSpan();
        }

        private void OnClickClose(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            SingletonWindow<RaceJoinWindow>.Instance.Close();
            Module<CityManager>.Instance.city.Resume();
            SoundManager.Instance.SetVoiceVolume(1);
        }

        /// <summary>
        /// id is the 1-based race number, 1–3. The qualifying entry at id − 1 is read only when the
        /// list has at least id entries; otherwise the count shows 0 and the race counts as not
        /// joined.
        /// </summary>
        private static void CreateItems(int id)
        {
            string join_num_str = "参赛人数：0";
            bool isJoined = false;
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count >= id && id != 0)
            {
                join_num_str = string.Format("参赛人数：{0}",Singleton<RaceDataMgr>.Instance.GetQualifyings()[id - 1].signup_count.ToString());
                // Any state other than STATE_ENABLED counts as joined, which hides the cost sprite
                // Spr_N and shows Spr_D.
                isJoined =
                    (Singleton<RaceDataMgr>.Instance.GetQualifyings()[id - 1].state == pbQualifying.STATE_ENABLED? false : true);
            }

            // Maps a config reward or cost type to a sprite name: 1 → item_1, 2 → item_2. A type
            // outside these keys throws KeyNotFoundException in the lookups below.
            Dictionary<int, string> iconDic = new Dictionary<int, string>();
            if (!iconDic.ContainsKey(1))
            {
                iconDic.Add(1, "item_1");
            }
            if (!iconDic.ContainsKey(2))
            {
                iconDic.Add(2, "item_2");
            }
            SingletonWindow<RaceJoinWindow>.Instance.SetUILabel(string.Format(@"AnchorCenter/Race{0}/JoinNum", id.ToString()), join_num_str);
            // Rewards are keyed three per race, and the first-place one is key (id − 1) × 3 + 1:
            // race 1 → 1, race 2 → 4, race 3 → 7.
            SingletonWindow<RaceJoinWindow>.Instance.SetUILabel(string.Format(@"AnchorCenter/Race{0}/RewardNum", id.ToString()), "第一名奖励" + ConfigQualifyingRewardDataMgr.Get((id - 1) * 3 + 1).reward_num);
            SingletonWindow<RaceJoinWindow>.Instance.SetUISprite(string.Format(@"AnchorCenter/Race{0}/RewardIcon", id.ToString()), iconDic[ConfigQualifyingRewardDataMgr.Get((id - 1) * 3 + 1).reward_type], false);
            SingletonWindow<RaceJoinWindow>.Instance.SetUILabel(string.Format(@"AnchorCenter/Race{0}/BTN_Join/Spr_N/num", id.ToString()), ConfigQualifyingDataMgr.Get(id).cost_num.ToString());
            SingletonWindow<RaceJoinWindow>.Instance.SetUISprite(string.Format(@"AnchorCenter/Race{0}/BTN_Join/Spr_N/gold", id.ToString()), iconDic[ConfigQualifyingDataMgr.Get(id).cost_type], false);
            SingletonWindow<RaceJoinWindow>.Instance.Find<UISprite>(string.Format(@"AnchorCenter/Race{0}/BTN_Join/Spr_N", id.ToString())).gameObject.SetActive(isJoined ? false : true);
            SingletonWindow<RaceJoinWindow>.Instance.Find<UISprite>(string.Format(@"AnchorCenter/Race{0}/BTN_Join/Spr_D", id.ToString())).gameObject.SetActive(isJoined);
            iconDic.Clear();
        }

        protected override void OnActive(bool active)
        {
            base.OnActive(active);
            if (active == true)
            {
                Refresh();
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            var dt = Singleton<Clock>.Instance.dateTime;
            string time_str = string.Empty;
            // The countdown is recomputed every 30th frame using the game Clock's time.
            if (Time.frameCount % 30 == 0)
            {
                // Before 04:00 it counts down to 03:59:59 today, so 02:30:00 shows 01:29:59.
                if (dt.Hour < 4)
                {
                    m_lb_time.text = "结算剩余时间:";
                    // Formatting the date as a short string and parsing it back gives midnight of
                    // today, and the target time is added to that.
                    var temp1 = DateTime.Parse(Singleton<Clock>.Instance.dateTime.ToShortDateString())
                        .AddHours(3)
                        .AddMinutes(59)
                        .AddSeconds(59);
                    m_ts = temp1 - Singleton<Clock>.Instance.dateTime;
                    time_str = string.Format("{0}:{1}:{2}", m_ts.Hours.ToString("D2"), m_ts.Minutes.ToString("D2"), m_ts.Seconds.ToString("D2"));
                }
                else if (dt.Hour >= 4 && dt.Hour < 6)
                {
                    // From 04:00 to 05:59 it counts down to 06:59:59 today, so 05:00:00 shows
                    // 01:59:59.
                    m_lb_time.text = "开赛剩余时间:";
                    var temp2 = DateTime.Parse(Singleton<Clock>.Instance.dateTime.ToShortDateString())
                        .AddHours(6)
                        .AddMinutes(59)
                        .AddSeconds(59);
                    m_ts = temp2 - Singleton<Clock>.Instance.dateTime;
                    time_str = string.Format("{0}:{1}:{2}", m_ts.Hours.ToString("D2"), m_ts.Minutes.ToString("D2"), m_ts.Seconds.ToString("D2"));
                }
                else
                {
                    // From 06:00 it counts down to the next midnight, so 22:15:00 shows 01:45:00.
                    // Every target here is less than a day away, so the days part of the span is
                    // always 0.
                    m_lb_time.text = "报名剩余时间:";
                    var temp3 = DateTime.Parse(Singleton<Clock>.Instance.dateTime.ToShortDateString()).AddDays(1);
                    m_ts = temp3 - Singleton<Clock>.Instance.dateTime;
                    time_str = string.Format("{0}:{1}:{2}", m_ts.Hours.ToString("D2"), m_ts.Minutes.ToString("D2"), m_ts.Seconds.ToString("D2"));
                }

                m_lb_time_des.text = time_str;
            }
        }

        /// <summary>
        /// Does nothing until the window instance exists and reports Done, so it can be called
        /// whether or not the window is loaded.
        /// </summary>
        public static void Refresh()
        {
            if (SingletonWindow<RaceJoinWindow>.Instance == null || !SingletonWindow<RaceJoinWindow>.Instance.Done)
                return;

            SingletonWindow<RaceJoinWindow>.Instance.SetUILabel("AnchorT/Top/LB-Coin", Singleton<User>.Instance.gold.ToString());
            SingletonWindow<RaceJoinWindow>.Instance.SetUILabel("AnchorT/Top/LB-Diamond", Singleton<User>.Instance.diamond.ToString());
            SingletonWindow<RaceJoinWindow>.Instance.SetUILabel("AnchorT/Top/LB-Power", Singleton<User>.Instance.vigor.ToString());
            SingletonWindow<RaceJoinWindow>.Instance.SetUILabel("AnchorCenter/RegisterTimeBG/TimeDes", Singleton<User>.Instance.gold.ToString());
            // Race numbers are 1-based; CreateItems reads list position id − 1.
            CreateItems(1);
            CreateItems(2);
            CreateItems(3);
        }
        private void _OnAddCoinClick(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            SingletonWindow<PurchaseWindow>.Instance.OpenGold();
        }

        private void _OnAddDiamondClick(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
        }

        private void _OnAddPowerClick(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            SingletonWindow<PurchaseWindow>.Instance.OpenTili();
        }

        private void _OnHelpClick(GameObject go)
        {
            SingletonWindow<RaceHelpWindow>.Instance.Open();
        }

        private void _OnRace1Click(GameObject go)
        {
            // With an empty qualifying list the click only logs; otherwise position 0 is read
            // below.
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count == 0)
            {
                Logger.Debug("Qualifyings为NULL");
                return;
            }

            // sub_type is set before the state check, so GetCurrentQualifyingUser (sub_type − 1)
            // points at this race whether the player applies now or goes straight to the start
            // window.
            Singleton<User>.Instance.kupaoReady.sub_type = 1;
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[0].state 
                == pbQualifying.STATE_ENABLED) 
            {
                // Race 1 is paid in gold. When gold is below cost_num, tip 28006 is formatted with
                // the cost and OK opens the gold tab of the purchase window; nothing is sent.
                if (Singleton<User>.Instance.gold < ConfigQualifyingDataMgr.Get(1).cost_num)
                {
                    var tips = ConfigTipsDataMgr.Get(28006);
                    var content = string.Format(tips.content, ConfigQualifyingDataMgr.Get(1).cost_num);
                    MessageBox.Open(tips.caption, content, MessageBox.Mode.OkCancel, v =>
                    {
                        SingletonWindow<PurchaseWindow>.Instance.OpenGold();
                    }, null, null);
                }
                else
                {
                    QualifyingApplyCmd cmd = new QualifyingApplyCmd();
                    cmd.data.id = 1;
                    Framework.Send(cmd);
                    Framework.Instance.SetTimeout();
                }
            }
            // pbQualifying.STATE_APLLIED 已报名
            else if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[0].state 
                == pbQualifying.STATE_APLLIED)
            {
                // Already applied: payment is skipped and the player goes to the start window.
                CloseRaceJoinWindow(); 
            }

            Logger.Debug("------_OnRace1Click()-----------");
        }

        private void _OnRace2Click(GameObject go)
        {
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count == 0)
            {
                Logger.Debug("Qualifyings为NULL");
                return;
            }

            Singleton<User>.Instance.kupaoReady.sub_type = 2;
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[1].state 
                == pbQualifying.STATE_ENABLED)
            {
                // Race 2 is paid in diamonds, using tip 28005 and the diamond tab when the player
                // is short.
                if (Singleton<User>.Instance.diamond < ConfigQualifyingDataMgr.Get(2).cost_num)
                {
                    var tips = ConfigTipsDataMgr.Get(28005);
                    var content = string.Format(tips.content, ConfigQualifyingDataMgr.Get(2).cost_num);
                    MessageBox.Open(tips.caption, content, MessageBox.Mode.OkCancel, v =>
                    {
                        SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
                    }, null, null);
                }
                else 
                {
                    QualifyingApplyCmd cmd = new QualifyingApplyCmd();
                    cmd.data.id = 2;
                    Framework.Send(cmd);
                }
            }
            // pbQualifying.STATE_APLLIED 已报名
            else if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[1].state 
                == pbQualifying.STATE_APLLIED)
            {
                CloseRaceJoinWindow();
            }
            Logger.Debug("------_OnRace2Click()-----------");
        }

        private void _OnRace3Click(GameObject go)
        {
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count == 0)
            {
                Logger.Debug("Qualifyings为NULL");
                return;
            }

            Singleton<User>.Instance.kupaoReady.sub_type = 3;
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[2].state 
                == pbQualifying.STATE_ENABLED)
            {
                // Race 3 sends the application without any client-side currency check.
                QualifyingApplyCmd cmd = new QualifyingApplyCmd();
                cmd.data.id = 3;
                Framework.Send(cmd);
            }
            // pbQualifying.STATE_APLLIED 已报名
            else if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[2].state
                == pbQualifying.STATE_APLLIED)
            {
                CloseRaceJoinWindow(); 
            }
            Logger.Debug("------_OnRace3Click()-----------");
        }

        //打开赛事1
        public void OpenRace1()
        {
            //获取第一场比赛的状态
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count == 0)
            {
                Logger.Debug("Qualifyings为NULL");
                return;
            }

            // This follows the same flow as _OnRace1Click without the gold check: an open race is
            // applied for at once, and an applied one goes to the start window.
            Singleton<User>.Instance.kupaoReady.sub_type = 1;
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[0].state
                == pbQualifying.STATE_ENABLED)
            {
                QualifyingApplyCmd cmd = new QualifyingApplyCmd();
                cmd.data.id = 1;
                Framework.Send(cmd);
                Framework.Instance.SetTimeout();
            }
            // pbQualifying.STATE_APLLIED 已报名
            else if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[0].state
                == pbQualifying.STATE_APLLIED)
            {
                CloseRaceJoinWindow();
            }
            Logger.Debug("------_OnRace1Click()-----------");
        }

        //打开赛事2
        public void OpenRace2()
        {
            //获取第二场比赛的状态
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count == 0)
            {
                Logger.Debug("Qualifyings为NULL");
                return;
            }

            // This is the race 2 version of OpenRace1, with no diamond check.
            Singleton<User>.Instance.kupaoReady.sub_type = 2;
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[1].state
                == pbQualifying.STATE_ENABLED)
            {
                QualifyingApplyCmd cmd = new QualifyingApplyCmd();
                cmd.data.id = 2;
                Framework.Send(cmd);
            }
            // pbQualifying.STATE_APLLIED 已报名
            else if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[1].state
                == pbQualifying.STATE_APLLIED)
            {
                CloseRaceJoinWindow();
            }
            Logger.Debug("------_OnRace2Click()-----------");
        }

        //打开赛事3
        public void OpenRace3()
        {
            //获取第三场比赛的状态
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count == 0)
            {
                Logger.Debug("Qualifyings为NULL");
                return;
            }

            // This is the race 3 version of OpenRace1.
            Singleton<User>.Instance.kupaoReady.sub_type = 3;
            if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[2].state
                == pbQualifying.STATE_ENABLED)
            {
                QualifyingApplyCmd cmd = new QualifyingApplyCmd();
                cmd.data.id = 3;
                Framework.Send(cmd);
            }
            // pbQualifying.STATE_APLLIED 已报名
            else if (Singleton<RaceDataMgr>.Instance.GetQualifyings()[2].state
                == pbQualifying.STATE_APLLIED)
            {
                CloseRaceJoinWindow();
            }
            Logger.Debug("------_OnRace3Click()-----------");
        }

        /// <summary>
        /// 已经报名 ，关闭RaceJoinWindow
        /// </summary>
        public void CloseRaceJoinWindow()
        {
            // The start window is opened and refreshed before this window closes. OnClickClose
            // then resumes the city and restores voice volume, and its click sound plays even
            // though no button was passed in.
            SingletonWindow<RaceStartWindow>.Instance.Open();
            RaceStartWindow.Refresh();
            OnClickClose(null);
        }
    }
