/*
 * Shows three treasure maps with their reward icons and cost, plus how many of item 22001 the user
 * holds. Activation enables TreasureManager clicks, mutes voice volume and pauses the city, and
 * the close button restores volume 1 and resumes the city. Each hunt button asks TreasureManager
 * to enter map 1, 2 or 3.
 */
using UnityEngine;
using protobuf;

public class TreasureWindow : SingletonWindow<TreasureWindow>
{
    private UILabel m_lb_tasknum;
    private UILabel m_lb_content;
    private UILabel m_lb_rewardnum;
    private UILabel m_lb_progress;
    private UISlider m_bar_progress;
    private UISprite m_spr_icon;
    public TreasureWindow()
        : base(GuiDefine.LayerType.Panel2)
    { }

    public override string Bundle
    {
        get { return "TreasureWindow"; }
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if(active)
        {
            // The count defaults to 0 when the user holds none of item 22001.
            int num = 0;
            var treasureItem = Singleton<User>.Instance.FindItem(22001);
            if(treasureItem != null)
            {
                num = treasureItem.num;
            }
            SingletonWindow<TreasureWindow>.Instance.SetUILabel("AnchorCenter/BG/CurrentNumSpr/CurrentNum", "当前拥有: " + num);
            TreasureManager._canClick = true;
            SoundManager.Instance.SetVoiceVolume(0);
            Module<CityManager>.Instance.city.Pause();
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        Register("AnchorCenter/BG/BTN_Close").onClick = OnClickClose;

        Register("AnchorCenter/Treasure1/HuntBtn").onClick = OnClickTreasure1;
        Register("AnchorCenter/Treasure2/HuntBtn").onClick = OnClickTreasure2;
        Register("AnchorCenter/Treasure3/HuntBtn").onClick = OnClickTreasure3;

        //initialize treasure icon
        for (int index = 1; index < 4; ++index)
        {
            // Map ids 1 to 3 match the Treasure1 to Treasure3 widgets.
            InitTreasureIcon(index);
        }
    }
    private void InitTreasureIcon(int id)
    {
        var map = ConfigTreasureMapDataMgr.Get(id);
        // Reads awards[0] to awards[3], so each map config needs at least four awards; the cost
        // label is rewritten with the same value on each pass.
        for (int index = 0; index < 4; ++index )
        { 
            SingletonWindow<TreasureWindow>.Instance.SetUISprite("AnchorCenter/Treasure"+id+"/Item"+(index+1), ConfigTreasureAwardDataMgr.Get(map.awards[index]).icon, false);
            SingletonWindow<TreasureWindow>.Instance.SetUILabel("AnchorCenter/Treasure" + id + "/Last" + "/num" ,map.cost_num.ToString());
        }
    }
    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        SingletonWindow<TreasureWindow>.Instance.Close();
        // Undoes what OnActive did: resumes the city and restores voice volume.
        Module<CityManager>.Instance.city.Resume();
        SoundManager.Instance.SetVoiceVolume(1);
    }
    private void OnClickTreasure1(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        Logger.Debug("OnClickTreasure1");
        TreasureManager.RequestEnterMap(1);
    }
    private void OnClickTreasure2(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        Logger.Debug("OnClickTreasure2");
        TreasureManager.RequestEnterMap(2);
    }
    private void OnClickTreasure3(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        Logger.Debug("OnClickTreasure3");
        TreasureManager.RequestEnterMap(3);
    }

    public void RefreshTreasureNum()
    {
        // Same count logic as OnActive, used to refresh the label while the window stays open.
        int num = 0;
        var treasureItem = Singleton<User>.Instance.FindItem(22001);
        if (treasureItem != null)
        {
            num = treasureItem.num;
        }
        SingletonWindow<TreasureWindow>.Instance.SetUILabel("AnchorCenter/BG/CurrentNumSpr/CurrentNum", "当前拥有: " + num);
    }

    void guideEnterMapOne()
    {
        // Enters map 1 directly, without the button sound or the log line.
        TreasureManager.RequestEnterMap(1);
    }
}
