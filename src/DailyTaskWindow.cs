/*
 * Shows the player's single daily quest, lets them claim its reward, and keeps the view in step
 * with the quest record held by DailyQuestDataMgr. Activating the window runs RefreshDaily. It
 * rewrites the count label, drops any previous DailyTaskItem and loads the item prefab so
 * CreateItems can build a fresh one; deactivating drops the item again. Opening pauses the city
 * and the close button resumes it. Claiming sends GainDailyRewardCmd and plays the particle effect
 * under the claim button; OnStart and Close switch that effect off.
 */
using UnityEngine;
using protobuf;
using Cmd;

public class DailyTaskWindow : SingletonWindow<DailyTaskWindow>
{
    private UILabel m_lb_tasknum;
    private UIScrollView m_scroll_view;
    private DailyTaskItem m_dailyTaskItem;
    private UIButton m_btn_get;

    public DailyTaskWindow() : base(GuiDefine.LayerType.Panel2) { }

    public override string Bundle { get { return "DailyTaskWindow"; } }

    public override void Open()
    {
        base.Open();
        // This pause is paired with the Resume call in OnClickClose.
        Module<CityManager>.Instance.city.Pause();
    }

    protected override void OnStart()
    {
        base.OnStart();
        m_lb_tasknum = Find<UILabel>("AnchorCenter/BG/LB_TaskNum");
        m_scroll_view = Find<UIScrollView>("AnchorCenter/SCV_Items");
        m_btn_get = Find<UIButton>("AnchorCenter/BG/BTN_Get");
        Register("AnchorCenter/BG/BTN_Close").onClick = OnClickClose;
        Register("AnchorCenter/BG/BTN_Get").onClick = OnClickGet;
        Find("AnchorCenter/BG/BTN_Get/caidai_effect001").SetActive(false);

        // The label shows seq_n over a fixed denominator of 3, e.g. seq_n 1 gives "(1/3)";
        // RefreshDaily rewrites the same text on every activation.
        string num = "(" + Singleton<DailyQuestDataMgr>.Instance.DailyQuestData.seq_n.ToString() + "/3)";
        m_lb_tasknum.text = num;
    }

    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        DailyTaskWindow.Instance.Close();
        Module<CityManager>.Instance.city.Resume();
    }

    private void OnClickGet(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        GainDailyRewardCmd cmd = new GainDailyRewardCmd();
        // SetTimeout follows the send, the same pairing every server request in these windows
        // uses.
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
        // The effect object is switched on before its particle system is played, since the object
        // starts out inactive after OnStart.
        Find("AnchorCenter/BG/BTN_Get/caidai_effect001").SetActive(true);
        Find("AnchorCenter/BG/BTN_Get/caidai_effect001/caidai01").GetComponent<ParticleSystem>().Play();
    }

    private void CreateItems(GameObject itemPrefab)
    {
        // The claim button is enabled only for quest state 2, the same value HasCompletedQuest
        // tests; any other state, 1 included, leaves it disabled.
        if (Singleton<DailyQuestDataMgr>.Instance.DailyQuestData.state == 2)
        {
            m_btn_get.isEnabled=  true;
        }
        else
        {
            m_btn_get.isEnabled = false;
        }
        // line stays 0, so the one item lands at local (-5, 22); the x step of 748 would only
        // matter if more items were placed.
        Vector2 leftTopCorner = new Vector2(-5, 22);
        Vector2 itemSize = new Vector2(748, 0);
        int line = 0;
        Logger.Debug("DailyQuestData items.Count == " + ConfigDailyQuestDataMgr.GetDailyQuestData().Count);
        if (Singleton<DailyQuestDataMgr>.Instance.DailyQuestData != null)
        {
            // The config record, looked up by the quest's base_id, supplies the description and
            // reward count; the server record supplies the progress numbers.
            ConfigDailyQuestData tempData = ConfigDailyQuestDataMgr.Get(Singleton<DailyQuestDataMgr>.Instance.DailyQuestData.base_id);
            var itemObj = Utils.Instantiate(itemPrefab, m_scroll_view.transform);
            itemObj.transform.localPosition = new Vector3(
                leftTopCorner.x + itemSize.x * line,
                leftTopCorner.y,
                0
            );
            // The item is kept so ClearDailyTaskItem can destroy it before the next refresh builds
            // another.
            m_dailyTaskItem = new DailyTaskItem(itemObj,tempData, Singleton<DailyQuestDataMgr>.Instance.DailyQuestData);
        }
    }

    public void ClearDailyTaskItem()
    {
        // The null check lets this run repeatedly, e.g. on deactivate after a refresh that never
        // built an item.
        if (m_dailyTaskItem != null)
        {
            m_dailyTaskItem.Destroy();
            m_dailyTaskItem = null;
        }
    }

    public void RefreshDaily()
    {
        // Until the window's Done flag is set the call returns without touching any widget, so
        // early calls are dropped rather than queued.
        if (!DailyTaskWindow.Instance.Done)
        {
            return;
        }
        string num = string.Format("({0}/3)", Singleton<DailyQuestDataMgr>.Instance.DailyQuestData.seq_n.ToString());
        m_lb_tasknum.text = num;
        // Clearing before the load keeps at most one item under the scroll view when refreshes
        // repeat.
        ClearDailyTaskItem();
        Singleton<AssetMgr>.Instance.LoadUI("DailyTaskItem", (GameObject prefab) =>
        {
            CreateItems(prefab);
        }, false);

        // The city window's daily quest marker is refreshed alongside this window's contents.
        CityWindow.RefreshDialyQuestMark();
    }  

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            RefreshDaily();
        }
        else
        {
            // Deactivating destroys the item so a stale quest row is not shown when the window
            // next activates.
            ClearDailyTaskItem();
        }
    }

    public override void Close()
    {
        base.Close();
        // Hides the claim effect so it is off when the window is shown again.
        Find("AnchorCenter/BG/BTN_Get/caidai_effect001").SetActive(false);
    }
}

/// <summary>
/// Fills one instantiated row from a config record and the server's quest record; after
/// construction it only destroys itself.
/// </summary>
class DailyTaskItem
{
    public GameObject m_panel;
    private UILabel m_lb_content;
    private UILabel m_lb_rewardnum;
    private UILabel m_lb_progress;
    private UISlider m_bar_progress;
    private UISprite m_spr_icon;


    public DailyTaskItem(GameObject panel, ConfigDailyQuestData cdqd,pbDailyQuest _pbDailyQuestData)
    {
        m_panel = panel;
        m_lb_content = Utils.Find<UILabel>(m_panel, "BG_Content/LB_Content");
        m_lb_rewardnum = Utils.Find<UILabel>(m_panel, "Spr_Icon/Lb_Num");
        m_lb_progress = Utils.Find<UILabel>(m_panel, "Bar_bg/LB_Task");
        m_bar_progress = Utils.Find<UISlider>(m_panel, "Bar_bg/Bar_Task");
        m_spr_icon = Utils.Find<UISprite>(m_panel, "Spr_Icon");
        // Progress is times divided by need_times as floats, e.g. 2 of 5 gives slider value 0.4
        // and label "2/5".
        float progress =
            ((float)_pbDailyQuestData.times) /
            ((float)_pbDailyQuestData.need_times);
        m_bar_progress.value = progress;
        m_lb_content.text = cdqd.desc;
        m_lb_progress.text = string.Format("{0}/{1}",_pbDailyQuestData.times.ToString(),_pbDailyQuestData.need_times.ToString());
        m_lb_rewardnum.text = cdqd.reward_num.ToString();
    }

    public void Destroy()
    {
        if (m_panel != null)
        {
            GameObject.Destroy(m_panel);
            // After the row is destroyed, assets no longer referenced are unloaded.
            Resources.UnloadUnusedAssets();
        }
    }
}

/// <summary>
/// Holds the latest daily quest record; both flags return false while no record has been stored.
/// </summary>
class DailyQuestDataMgr : Singleton<DailyQuestDataMgr>
{
    private pbDailyQuest m_pbDailyQuestData;

    public pbDailyQuest DailyQuestData
    {
        get { return m_pbDailyQuestData; }
        set { m_pbDailyQuestData = value; }
    }

    public bool HasCompletedQuest
    {
        get
        {
            return m_pbDailyQuestData != null && m_pbDailyQuestData.state == 2;
        }
    }

    public bool HasUnfinishedQuest
    {
        get
        {
            return m_pbDailyQuestData != null && m_pbDailyQuestData.state == 1;
        }
    }
}
