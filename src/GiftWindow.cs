/*
 * Presents three gifts, configured as purchase records 1, 2 and 3, and turns button clicks into
 * server requests. OnStart wires the buttons and loads the three textures once. Each activation
 * reapplies the textures and descriptions, then RefreshButtonState sets each button's look from
 * the user record. The click handlers test the same user fields as RefreshButtonState, so a click
 * only sends a request when its button shows a price or the unclaimed super gift state. Purchases
 * store the chosen config on PluginResponse before sending PurchaseOrderRequestCmd; an unclaimed
 * super gift instead sends GetVIPGiftCmd.
 */
using UnityEngine;
using Cmd;
using protobuf;
using System;
public class GiftWindow : SingletonWindow<GiftWindow>
{
    private UITexture SuperGiftTexture;
    private UITexture DailyGiftTexture;
    private UITexture TimeGiftTexture;

    private Texture txtSuperGift;
    private Texture txtDailyGift;
    private Texture txtTimeGift;

    private GameObject btnSuperGift;
    private GameObject btnDailyGift;
    private GameObject btnTimeGift;

    UILabel SuperGiftDes;
    UILabel DailyGiftDes;
    UILabel TimeGiftDes;

    /// <summary>
    /// Tip label, switched on in OnStart and not changed again here.
    /// </summary>
    GameObject lbTips;

    public GiftWindow() : base(GuiDefine.LayerType.Panel2) { }

    public override string Bundle { get { return "GiftWindow"; } }

    protected override void OnStart()
    {
        base.OnStart();
        Register("AnchorCenter/Gift1/BTN_Buy").onClick = OnBuySuperGift;
        Register("AnchorCenter/Gift2/BTN_Buy").onClick = OnBuyDailyGift;
        Register("AnchorCenter/Gift3/BTN_Buy").onClick = OnBuyTimeGift;
        Register("AnchorTopLeft/TopLeft/Btn_Back").onClick = OnReturn;

        SuperGiftTexture = Find<UITexture>("AnchorCenter/Gift1/Reward");
        DailyGiftTexture = Find<UITexture>("AnchorCenter/Gift2/Reward");
        TimeGiftTexture = Find<UITexture>("AnchorCenter/Gift3/Reward");

        btnSuperGift = Find("AnchorCenter/Gift1/BTN_Buy");
        btnDailyGift = Find("AnchorCenter/Gift2/BTN_Buy");
        btnTimeGift = Find("AnchorCenter/Gift3/BTN_Buy");

        SuperGiftDes = Find<UILabel>("AnchorCenter/Gift1/GiftDes");
        DailyGiftDes = Find<UILabel>("AnchorCenter/Gift2/GiftDes");
        TimeGiftDes = Find<UILabel>("AnchorCenter/Gift3/GiftDes");

        lbTips = Find("AnchorCenter/LB_Tips");
        lbTips.SetActive(true);

        // Textures are loaded once per window start and reused on every activation.
        txtSuperGift = Singleton<AssetMgr>.Instance.LoadTexture(ConfigPurchaseDataMgr.GetGiftData(1).texture, false);
        txtDailyGift = Singleton<AssetMgr>.Instance.LoadTexture(ConfigPurchaseDataMgr.GetGiftData(2).texture, false);
        txtTimeGift = Singleton<AssetMgr>.Instance.LoadTexture(ConfigPurchaseDataMgr.GetGiftData(3).texture, false);
    }

    public override void Open()
    {
        base.Open();
    }

    protected override void OnActive(bool active)
    {
        // Only activation does work; deactivation leaves the widgets as they are.
        if (active)
        {
            InitSuperGift();
            InitDaylyGift();
            InitTimeGift();
            // Must run after the Init methods, because when super_vip_times is above zero it
            // overwrites the description they set.
            RefreshButtonState();
        }
    }

    private void InitSuperGift()
    {
        SuperGiftTexture.mainTexture = txtSuperGift;
        SuperGiftDes.text = ConfigPurchaseDataMgr.GetGiftData(1).desc;
    }

    private void InitDaylyGift()
    {
        DailyGiftTexture.mainTexture = txtDailyGift;
        DailyGiftDes.text = ConfigPurchaseDataMgr.GetGiftData(2).desc;
    }

    private void InitTimeGift()
    {
        TimeGiftTexture.mainTexture = txtTimeGift;

        // ts3 is the absolute gap between now and the current gift's end, so it is positive on
        // either side of the end; e.g. 2 days 5 hours 40 minutes gives "2天5小时", with the minutes
        // dropped.
        DateTime now = Singleton<Clock>.Instance.dateTime;
        DateTime endTime = ConfigTimeLimitGiftDataMgr.GetCurrentGiftEndDateTime();

        TimeSpan t1 = new TimeSpan(now.Ticks);
        TimeSpan t2 = new TimeSpan(endTime.Ticks);
        TimeSpan ts3 = t1.Subtract(t2).Duration();

        string strValue = string.Format("{0}天{1}小时", ts3.Days, ts3.Hours);

        // The gift's config description is a format string whose {0} receives that remaining-time
        // text.
        TimeGiftDes.text = string.Format(ConfigPurchaseDataMgr.GetGiftData(3).desc, strValue);
    }

    public void RefreshButtonState()
    {
        // With super_vip_times above zero the description shows that count and the price is
        // hidden; super_vip_flag 0 picks one state sprite and any other value another.
        if (Singleton<User>.Instance.user.super_vip_times > 0)
        {
            SuperGiftDes.text = string.Format("剩余{0}天可领取", Singleton<User>.Instance.user.super_vip_times); 
            if (Singleton<User>.Instance.user.super_vip_flag == 0)
            {
                // advice: 未领取
                btnSuperGift.GetComponent<UISprite>().spriteName = "BTN-anniu001-normal";
                Utils.Find(btnSuperGift, "num").SetActive(false);
                Utils.Find<UISprite>(btnSuperGift, "state").spriteName = "LAB-lingque001-normal";
                Utils.Find<UISprite>(btnSuperGift, "state").MakePixelPerfect();
                Utils.Find(btnSuperGift, "state").SetActive(true);
            }
            else
            {
                // advice: 显示为“已领取”
                btnSuperGift.GetComponent<UISprite>().spriteName = "BTN-anniu003-normal";
                Utils.Find(btnSuperGift, "num").SetActive(false);
                Utils.Find<UISprite>(btnSuperGift, "state").spriteName = "LAB-yilingque001-normal";
                Utils.Find<UISprite>(btnSuperGift, "state").MakePixelPerfect();
                Utils.Find(btnSuperGift, "state").SetActive(true);
            }

        }
        else
        {
            // With no remaining times the button shows the config price and hides the state
            // sprite, matching the purchase branch of OnBuySuperGift.
            SuperGiftDes.text = ConfigPurchaseDataMgr.GetGiftData(1).desc;
            btnSuperGift.GetComponent<UISprite>().spriteName = "BTN-anniu001-normal";
            Utils.Find<UILabel>(btnSuperGift, "num").text = ConfigPurchaseDataMgr.GetGiftData(1).price.ToString();
            Utils.Find(btnSuperGift, "num").SetActive(true);
            Utils.Find(btnSuperGift, "state").SetActive(false);

        }

        // daily_gift_flag 0 shows the daily gift's price; any non-zero value hides it and shows
        // the state sprite.
        if (Singleton<User>.Instance.user.daily_gift_flag == 0)
        {
            // advice: 可以购买，显示价格
            btnDailyGift.GetComponent<UISprite>().spriteName = "BTN-anniu004-normal";
            Utils.Find<UILabel>(btnDailyGift, "num").text = ConfigPurchaseDataMgr.GetGiftData(2).price.ToString();
            Utils.Find(btnDailyGift, "num").SetActive(true);
            Utils.Find(btnDailyGift, "state").SetActive(false);

        }
        else
        {
            // advice: 显示为“已购买”
            btnDailyGift.GetComponent<UISprite>().spriteName = "BTN-anniu003-normal";
            Utils.Find(btnDailyGift, "num").SetActive(false);
            Utils.Find<UISprite>(btnDailyGift, "state").spriteName = "LAB-yigouami001-normal";
            Utils.Find(btnDailyGift, "state").SetActive(true);
        }

        // Buyable only when time_limit_gift_timestamp is at or before the current gift's start
        // timestamp and no player has the gift's first item base_id; e.g. a timestamp equal to the
        // start still passes, one a second later does not.
        if (Singleton<User>.Instance.user.time_limit_gift_timestamp <= ConfigTimeLimitGiftDataMgr.GetCurrentGiftStartTimestamp()
            && (!hasCharacter()))
        {
            // advice: 可以购买，显示价格
            btnTimeGift.GetComponent<UISprite>().spriteName = "BTN-button002-normal";
            Utils.Find<UILabel>(btnTimeGift, "num").text = ConfigPurchaseDataMgr.GetGiftData(3).price.ToString();
            Utils.Find(btnTimeGift, "num").SetActive(true);
            Utils.Find(btnTimeGift, "state").SetActive(false);
        }
        else
        {
            // advice: 显示为“已购买”
            btnTimeGift.GetComponent<UISprite>().spriteName = "BTN-anniu003-normal";
            Utils.Find(btnTimeGift, "num").SetActive(false);
            Utils.Find<UISprite>(btnTimeGift, "state").spriteName = "LAB-yigouami001-normal";
            Utils.Find(btnTimeGift, "state").SetActive(true);
        }
    }

    private bool hasCharacter()
    {
        // Only the first item of the current gift is checked, against the base_id of every player
        // the user holds.
        int base_id = ConfigTimeLimitGiftDataMgr.GetCurrentGift().GetGiftItems()[0].base_id;

        foreach (pbPlayer player in Singleton<User>.Instance.players)
        {
            if (player.base_id == base_id)
            {
                return true;
            }
        }
        return false;
    }

    private void OnBuySuperGift(GameObject go)
    {
        // Mirrors RefreshButtonState: with remaining times only the unclaimed state sends a claim,
        // otherwise the click does nothing.
        if (Singleton<User>.Instance.user.super_vip_times > 0)
        {
            if (Singleton<User>.Instance.user.super_vip_flag == 0)
            {
                GetVIPGiftCmd cmdget = new GetVIPGiftCmd();
                Framework.Send(cmdget);
                Framework.Instance.SetTimeout();
            }
        }
        else
        {
            ConfigPurchaseData cpdItem = ConfigPurchaseDataMgr.GetGiftData(1);
            // The chosen config is stored on PluginResponse before the order request for its id
            // goes out.
            PluginResponse.Instance.m_cpd = cpdItem;
            PurchaseOrderRequestCmd cmdrequest = new PurchaseOrderRequestCmd();
            cmdrequest.data.id = cpdItem.id;
            Framework.Send(cmdrequest);
            Framework.Instance.SetTimeout();
        }
    }

    private void OnBuyDailyGift(GameObject go)
    {
        // Any non-zero daily_gift_flag makes the click a no-op.
        if (Singleton<User>.Instance.user.daily_gift_flag == 0)
        {

            ConfigPurchaseData cpdItem = ConfigPurchaseDataMgr.GetGiftData(2);
            PluginResponse.Instance.m_cpd = cpdItem;
            PurchaseOrderRequestCmd cmdrequest = new PurchaseOrderRequestCmd();
            cmdrequest.data.id = cpdItem.id;
            Framework.Send(cmdrequest);
            Framework.Instance.SetTimeout();
        }
    }

    private void OnBuyTimeGift(GameObject go)
    {
        // Same condition as the time gift branch in RefreshButtonState, so the button's look and
        // the click agree.
        if (Singleton<User>.Instance.user.time_limit_gift_timestamp <= ConfigTimeLimitGiftDataMgr.GetCurrentGiftStartTimestamp()
            && (!hasCharacter()))
        {
            ConfigPurchaseData cpdItem = ConfigPurchaseDataMgr.GetGiftData(3);
            PluginResponse.Instance.m_cpd = cpdItem;
            PurchaseOrderRequestCmd cmdrequest = new PurchaseOrderRequestCmd();
            cmdrequest.data.id = cpdItem.id;
            Framework.Send(cmdrequest);
            Framework.Instance.SetTimeout();
        }
    }

    private void OnReturn(GameObject go)
    {
        // Re-enables buttons on whichever result windows are open before closing; either, both or
        // neither may be open.
        if (ResultWindow.Instance != null && ResultWindow.Instance.IsOpened)
        {
            ResultWindow.Instance.SetBTNActive(true);
        }

        if (LevelResultWindow.Instance != null && LevelResultWindow.Instance.IsOpened)
        {
            LevelResultWindow.Instance.SetBTNActive(true);
        }

        Close();
    }

    /// <summary>
    /// True under exactly the condition that gives the super gift its unclaimed look in
    /// RefreshButtonState.
    /// </summary>
    public static bool HasSuperGift()
    {
        if (Singleton<User>.Instance.user.super_vip_times > 0)
        {
            if (Singleton<User>.Instance.user.super_vip_flag == 0)
                return true;
        }
        return false;
    }
}
