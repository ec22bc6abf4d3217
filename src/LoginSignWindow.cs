/*
 * Shows a seven-day login reward track and sends the claim for the current reward. OnStart places
 * one prefab instance under each of Day_1 to Day_7 with login reward config 1 to 7.
 * RefreshLoginDay then marks the slots from the user's last claim timestamp and claimed day count.
 * After a claim, OnUpdate closes the window once more than 0.7 seconds have passed, through the
 * same path as the close button, which opens the announcements and resumes the city.
 */
using UnityEngine;
using Cmd;
using System.Collections.Generic;

public class LoginSignWindow : SingletonWindow<LoginSignWindow>
{
    float m_stay_time;
    bool m_is_geted;

    public LoginSignWindow() : base(GuiDefine.LayerType.Panel2) { }

    public override string Bundle { get { return "LoginSignWindow"; } }

    List<LoginDay> m_day_list = new List<LoginDay>();

    public override void Open()
    {
        base.Open();
        Module<CityManager>.Instance.city.Pause();
    }

    protected override void OnStart()
    {
        base.OnStart();
        Register("AnchorCenter/BG/BTN_Close").onClick = OnClickClose;
        Register("AnchorCenter/BG/BTN_Get").onClick = OnClickGet;
        Transform bg = Find("AnchorCenter/BG").transform;
        Singleton<AssetMgr>.Instance.LoadUI("ui_mainscene_day", (GameObject prefab) =>
        {
            for (int i = 0; i < 7; ++i)
            {
                GameObject day_obj = Find("AnchorCenter/BG/Day_" + (i + 1));
                var itemObj = Utils.Instantiate(prefab, day_obj.transform);
                ConfigLoginRewardData clr_data = ConfigLoginRewardDataMgr.Get(i + 1);
                LoginDay ld = new LoginDay(itemObj, clr_data);
                m_day_list.Add(ld);
            }
            RefreshLoginDay();
        }, false);
    }

    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        SingletonWindow<LoginSignWindow>.Instance.Close();
        Singleton<AnnounmentDataMgr>.Instance.OpenAnnouncementWindow();
        AnnouncementsWindow.Instance.UpdateAutoPopupTimestamp();
        Module<CityManager>.Instance.city.Resume();
    }

    public void RefreshLoginDay()
    {
        if (!LoginSignWindow.Instance.Done)
        {
            return;
        }
        int diffday = DiffDay();
        // tar_day is the slot to offer next: e.g. login_reward_day 3 with diffday 1 gives 3, so
        // slots 0 to 2 are marked signed and slot 3 is offered; with diffday 0 it is 2 and no slot
        // is offered.
        int tar_day = diffday + (int)Singleton<User>.Instance.login_reward_day - 1;
        for (int i = 0; i < m_day_list.Count; ++i)
        {
            m_day_list[i].Init();
        }
        for (int i = 0; i < m_day_list.Count; ++i)
        {
            // Past slot 6, with no earlier claim, or after a gap of more than one day, the track
            // restarts: all slots stay reset and only slot 0 is offered, because the loop breaks
            // at i 0.
            if (tar_day > 6 || Singleton<User>.Instance.login_reward_timestamp == 0 || diffday > 1)
            {
                if (i == 0)
                {
                    m_day_list[0].willSign();
                    break;
                }
            }
            if (i < Singleton<User>.Instance.login_reward_day)
            {
                m_day_list[i].Signed();
            }
            if (diffday > 0 && tar_day == i)
            {
                m_day_list[i].willSign();
            }
        }
    }

    public static int DiffDay()
    {
        // Both times are shifted by 28800 seconds before dividing by 86400, so days roll over at
        // that offset; e.g. seconds 100000 and a claim at 50000 give 1 - 0 = 1.
        long diffday = ((Singleton<Clock>.Instance.seconds + 28800) / 86400)
            - ((Singleton<User>.Instance.login_reward_timestamp + 28800) / 86400);
        return (int)diffday;
    }

    public void OnClickGet(GameObject go)
    {
        SoundManager.PlayAudio("huode");
        GainLoginRewardUserCmd cmd = new GainLoginRewardUserCmd();
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
        // Restarting the timer here makes the close delay count from the claim click.
        m_stay_time = 0;
        m_is_geted = true;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        m_stay_time += Time.deltaTime;
        if (m_stay_time > 0.7f && m_is_geted)
        {
            OnClickClose(null);
            m_stay_time = 0;
            m_is_geted = false;
        }
    }
}
