/*
 * Lists the mailbox held by EmailDataMgr as rows in a scroll view and lets the player claim one
 * mail or all of them. Each activation clears the old rows, loads the row prefab and builds one
 * EmailRewardItem per mail; deactivation destroys them. Before each claim request the affected
 * mails are copied into EmailDataMgr.OldEmailList: a single mail from a row click, or the whole
 * list from the claim-all button. Opening pauses the city; closing through the close button or
 * after claim-all resumes it.
 */
using UnityEngine;
using System;
using protobuf;
using Cmd;
using System.Collections.Generic;

public class EmailWindow : SingletonWindow<EmailWindow>
{
    /// <summary>
    /// Parent transform for the instantiated rows; the scroll view itself is handed to each row for
    /// dragging.
    /// </summary>
    private UnityEngine.Transform m_item_list;
    private static string EmailRewardPrefName = "ui_mainscene_email_reward";
    private UIScrollView m_scroll_view;

    List<EmailRewardItem> m_rewards = new List<EmailRewardItem>();

    public EmailWindow() : base(GuiDefine.LayerType.Panel2) { }

    public override string Bundle { get { return "EmailWindow"; } }

    public override void Open()
    {
        base.Open();
        Module<CityManager>.Instance.city.Pause();
    }

    protected override void OnStart()
    {
        base.OnStart();
        Register("AnchorCenter/BG/BTN_Close").onClick = OnClickClose;
        Register("AnchorCenter/BG/BTN_Get").onClick = OnClickGetReward;
        m_item_list = Find("AnchorCenter/SCV_Items/ItemList").transform;
        m_scroll_view = Find<UIScrollView>("AnchorCenter/SCV_Items");
        Find("AnchorCenter/BG/BTN_Get/caidai_effect001").SetActive(false); 
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            RefreshEmail();
        }
        else
        {
            ClearEmailReward();
        }
    }

    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        EmailWindow.Instance.Close();
        Module<CityManager>.Instance.city.Resume();
    }

    private void OnClickGetReward(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // The snapshot of the whole list is taken before the request, so it reflects the mailbox
        // as it stood when claiming began.
        Singleton<EmailDataMgr>.Instance.InitOldEmailList();

        Singleton<EmailDataMgr>.Instance.EmailList.ForEach(i => {
            Singleton<EmailDataMgr>.Instance.OldEmailList.Add(i);
        });

        GainEmailAllRewardCmd cmd = new GainEmailAllRewardCmd();
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
        Find("AnchorCenter/BG/BTN_Get/caidai_effect001").SetActive(true);
        Find("AnchorCenter/BG/BTN_Get/caidai_effect001/caidai01").GetComponent<ParticleSystem>().Play();
        // Claim-all closes the window straight away through the close handler, which also resumes
        // the city; null is passed because the handler ignores its argument.
        OnClickClose(null);
    }

    private void ClearEmailReward()
    {
        // Each row destroys its own GameObject; the list is then emptied so rows are not destroyed
        // twice.
        for (int i = 0; i < m_rewards.Count; ++i)
        {
            m_rewards[i].Destroy();
        }
        m_rewards.Clear();
    }

    public void RefreshEmail()
    {
        if (!Done)
        {
            return;
        }
        ClearEmailReward();
        // Rows are stacked 86 units apart downward from y = 33, e.g. the third mail (i = 2) sits
        // at y = 33 - 172 = -139.
        Singleton<AssetMgr>.Instance.LoadUI(EmailRewardPrefName, (GameObject prefab) =>
        {
            for (int i = 0; i < Singleton<EmailDataMgr>.Instance.EmailList.Count; ++i)
            {
                var itemObj = Utils.Instantiate(prefab, m_item_list);
                itemObj.transform.localPosition = new Vector3(
                    1,
                    33 - 86 * i,
                    0
                );
                var m_reward = new EmailRewardItem(null, itemObj, m_scroll_view, Singleton<EmailDataMgr>.Instance.EmailList[i]);
                m_rewards.Add(m_reward);
            }
        }, false);

        // The button and the empty-list label are set from the count when RefreshEmail runs,
        // outside the load callback; an empty mailbox disables claim-all and shows the label.
        if (Singleton<EmailDataMgr>.Instance.EmailList.Count == 0)
        {
            Find<UIButton>("AnchorCenter/BG/BTN_Get").isEnabled = false;
            Find<UILabel>("AnchorCenter/BG/BG_Adorn/Label").gameObject.SetActive(true);
        }
        else
        {
            Find<UIButton>("AnchorCenter/BG/BTN_Get").isEnabled = true;
            Find<UILabel>("AnchorCenter/BG/BG_Adorn/Label").gameObject.SetActive(false);
        }
    }
}


/// <summary>
/// Binds one row to one mail: it shows title, content, an icon from the first reward and how long
/// ago the mail was sent, and claims that mail when clicked.
/// </summary>
class EmailRewardItem
{
    public GameObject m_panel;
    private UISprite m_icon;
    private UILabel m_lb_title;
    private UILabel m_lb_content;
    private UILabel m_lb_time;
    private UIDragScrollView m_drag_obj;
    private pbMail m_pbm;

    public EmailRewardItem(
        GameObject parent,
        GameObject panel,
        UIScrollView scrollView,
        pbMail pbm
    )
    {
        m_panel = panel;
        // The whole row is the click target, and its drag component forwards drags to the shared
        // scroll view so rows still scroll the list.
        UIEventListener.Get(m_panel).onClick = OnClickButton;
        m_icon = Utils.Find<UISprite>(m_panel, "icon");
        m_lb_title = Utils.Find<UILabel>(m_panel, "title");
        m_lb_content = Utils.Find<UILabel>(m_panel, "text");
        m_lb_time = Utils.Find<UILabel>(m_panel, "time");
        m_drag_obj = m_panel.GetComponent<UIDragScrollView>();
        m_drag_obj.scrollView = scrollView;

        if (pbm != null)
        {
            m_pbm = pbm;
            m_lb_title.text = pbm.title;
            m_lb_content.text = pbm.content;
            // Only the first reward's base_id picks the icon, as "item_" followed by that id; a
            // mail without rewards keeps the prefab's sprite.
            if (pbm.item_list != null && pbm.item_list.Count != 0)
            {
                var pbri = pbm.item_list[0];
                if (pbri != null)
                {
                    m_icon.spriteName = "item_" + pbri.base_id;
                    Logger.Debug("m_icon.spriteName = " + m_icon.spriteName);
                }
            }

            // Age is the clock's current seconds minus the send timestamp, both turned into
            // DateTime by the same Clock.
            DateTime dt = Singleton<Clock>.Instance.GetTime(pbm.send_timestamp);
            DateTime curTime = Singleton<Clock>.Instance.GetTime((int)Singleton<Clock>.Instance.seconds);
            TimeSpan time = curTime.Subtract(dt);

            // The largest non-zero unit wins: 1 day 5 hours shows only the day count, 0 days 3
            // hours shows hours, and anything under an hour shows minutes, which can be 0.
            if (time.Days != 0)
            {
                m_lb_time.text = time.Days + "天前";
            }
            else if (time.Hours != 0)
            {
                m_lb_time.text = time.Hours + "小时前";
            }
            else
            {
                 m_lb_time.text = time.Minutes + "分钟前";
            }
           
        }
    }

    public void Destroy()
    {
        if (m_panel != null)
        {
            GameObject.Destroy(m_panel);
            Resources.UnloadUnusedAssets();
        }
    }

    private void OnClickButton(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // Rows built without a mail have nothing to claim, so clicks on them only play the sound.
        if (m_pbm != null)
        {
            // The clicked mail alone becomes the snapshot, replacing any previous one, before the
            // claim request for its id is sent.
            Singleton<EmailDataMgr>.Instance.InitOldEmailList();
            Singleton<EmailDataMgr>.Instance.OldEmailList.Add(m_pbm);
            GainEmailRewardCmd cmd = new GainEmailRewardCmd();
            cmd.data.id = m_pbm.id;
            Framework.Send(cmd);
            Framework.Instance.SetTimeout();
        }
    }
}
