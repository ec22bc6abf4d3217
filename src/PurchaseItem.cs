/*
 * Builds one row of the shop or recharge list from a prefab instance. Each constructor looks up
 * the same child widgets by path, fills them from one config record and binds the pay button once.
 * A shop record (ConfigItemShopData) is paid in diamonds and, when the player has enough, sends
 * BuyItemUserCmd. A recharge record (ConfigPurchaseData) sends PurchaseOrderRequestCmd after
 * storing the record on PluginResponse. Each instance keeps only the record it was built from, so
 * OnClickPay is bound only on shop rows and OnClickPayRMB only on recharge rows.
 */
using System;
using UnityEngine;
using Cmd;

/// <summary>
/// 商店/充值条目
/// </summary>
class PurchaseItem
{
    /// <summary>
    /// Root of the row: every widget field below is a child found under it by path, and Destroy
    /// deletes it.
    /// </summary>
    public GameObject m_panel;
    private UISprite m_icon;
    private UISprite m_pay_icon;
    private UISprite m_yuan_icon;
    private UISprite m_hot;
    private UILabel m_lb_title;
    private UILabel m_lb_content;
    private UILabel m_lb_price;
    private UIButton m_btn_pay;
    /// <summary>
    /// Only one of m_cisd and m_cpd is set, depending on which constructor ran; the other stays
    /// null.
    /// </summary>
    private ConfigItemShopData m_cisd;
    private ConfigPurchaseData m_cpd;
    private UISprite m_title;
    private GameObject m_youhui;
    private UILabel m_youhui_num;

    public PurchaseItem(GameObject panel, ConfigItemShopData cisd)
    {
        m_panel = panel;
        m_cisd = cisd;

        // All paths are relative to panel, so the prefab must contain these children; both
        // constructors look up the same set.
        m_icon = Utils.Find<UISprite>(m_panel, "bg/icon");
        m_hot = Utils.Find<UISprite>(m_panel, "bg/hot");
        m_lb_price = Utils.Find<UILabel>(m_panel, "payBtn/price");
        m_lb_title = Utils.Find<UILabel>(m_panel, "bg/title");
        m_lb_content = Utils.Find<UILabel>(m_panel, "bg/content");
        m_btn_pay = Utils.Find<UIButton>(m_panel, "payBtn");
        m_pay_icon = Utils.Find<UISprite>(m_panel, "payBtn/icon");
        m_yuan_icon = Utils.Find<UISprite>(m_panel, "payBtn/yuan");
        m_title = Utils.Find<UISprite>(m_panel, "bg/titlesprite");
        m_youhui = Utils.Find(m_panel, "bg/youhui").gameObject;
        m_youhui_num = Utils.Find<UILabel>(m_panel, "bg/youhui/Label");

        Logger.Debug("cisd.price_type == " + cisd.price_type.ToString());
        m_lb_content.text = cisd.desc;
        m_lb_title.text = cisd.name;
        m_icon.spriteName = cisd.icon;
        m_icon.MakePixelPerfect();
        m_title.spriteName = cisd.caption;
        m_title.MakePixelPerfect();

        // The string "0" in hot_icon means no badge, so the badge is hidden instead of being given
        // a sprite name.
        if (cisd.hot_icon == "0")
        {
            m_hot.gameObject.SetActive(false);
        }
        else
        {
            m_hot.spriteName = cisd.hot_icon;
        }

        Logger.Debug("price_icon == " + cisd.price_icon.ToString());
        // A price_icon of "0" shows the price next to the yuan sprite, with the label moved to x
        // -68. Any other value is used as the pay-icon sprite name, and the label sits at (-33, 5)
        // beside it.
        if (cisd.price_icon == "0")
        {
            m_lb_price.text = cisd.price.ToString();
            m_lb_price.transform.localPosition = new Vector3(-68f, 0f, 0f);
            m_pay_icon.gameObject.SetActive(false);
            m_yuan_icon.gameObject.SetActive(true);
        }
        else
        {
            m_lb_price.text = cisd.price.ToString();
            m_pay_icon.spriteName = cisd.price_icon;
            m_lb_price.transform.localPosition = new Vector3(-33f, 5f, 0f);
            m_pay_icon.gameObject.SetActive(true);
            m_yuan_icon.gameObject.SetActive(false);
        }

        // Shop rows never show the discount badge.
        m_youhui.SetActive(false);

        // The handler is chosen once, at construction. If a type-3 item is built while infinite
        // vigor time is left, the button only shows the already-bought warning for the life of
        // this row, even after that time runs out.
        if (m_cisd.type == 3 && Singleton<User>.Instance.infiniteVigorLeftTime > 0)
        {
            EventDelegate.Add(m_btn_pay.onClick, () =>
            {
                MessageBox.Open("提示", "您已购买无限体力，请勿继续购买！", MessageBox.Mode.Ok, null, null, null);
            });
        }
        else
        {
            EventDelegate.Add(m_btn_pay.onClick, () =>
            {
                OnClickPay();
            });
        }
    }

    public PurchaseItem(GameObject panel, ConfigPurchaseData cpd)
    {
        m_panel = panel;
        m_cpd = cpd;

        m_icon = Utils.Find<UISprite>(m_panel, "bg/icon");
        m_hot = Utils.Find<UISprite>(m_panel, "bg/hot");
        m_lb_price = Utils.Find<UILabel>(m_panel, "payBtn/price");
        m_lb_title = Utils.Find<UILabel>(m_panel, "bg/title");
        m_lb_content = Utils.Find<UILabel>(m_panel, "bg/content");
        m_btn_pay = Utils.Find<UIButton>(m_panel, "payBtn");
        m_pay_icon = Utils.Find<UISprite>(m_panel, "payBtn/icon");
        m_yuan_icon = Utils.Find<UISprite>(m_panel, "payBtn/yuan");
        m_title = Utils.Find<UISprite>(m_panel, "bg/titlesprite");
        m_youhui = Utils.Find(m_panel, "bg/youhui").gameObject;
        m_youhui_num = Utils.Find<UILabel>(m_panel, "bg/youhui/Label");

        // The description is picked in this order. For type 3 while infinite vigor lasts, it shows
        // the remaining time. When the user has no first purchase yet (flag 0) and the config has
        // first_recharge_desc, it shows desc plus that text on a new line. Otherwise it shows
        // plain desc.
        if (m_cpd.type == 3 && Singleton<User>.Instance.infiniteVigorLeftTime > 0)
        {
            m_lb_content.text = "无限体力剩余" + Utils.FormatCdTime(Singleton<User>.Instance.infiniteVigorLeftTime);
        }
        else if (Singleton<User>.Instance.user.first_purchase_flag == 0 && !string.IsNullOrEmpty(cpd.first_recharge_desc))
        {
            m_lb_content.text = cpd.desc + "\n" + cpd.first_recharge_desc;
        }
        else
        {
            m_lb_content.text = cpd.desc;
        }

        m_lb_title.text = cpd.name;
        m_icon.spriteName = cpd.icon;
        m_icon.MakePixelPerfect();
        m_title.spriteName = cpd.caption;
        m_title.MakePixelPerfect();

        if (cpd.hot_icon == "0")
        {
            m_hot.gameObject.SetActive(false);
        }
        else
        {
            m_hot.spriteName = cpd.hot_icon;
        }

        // Recharge prices are always shown with the yuan sprite, and the pay icon is hidden
        // whatever the record holds.
        m_lb_price.text = cpd.price.ToString();
        m_pay_icon.gameObject.SetActive(false);
        m_yuan_icon.gameObject.SetActive(true);
        m_lb_price.transform.localPosition = new Vector3(-68f, 5f, 0f);

        // A non-empty discount string is shown as-is on the youhui badge; an empty or null one
        // hides the badge.
        if (string.IsNullOrEmpty(cpd.discount))
        {
            m_youhui.SetActive(false);
        }
        else
        {
            m_youhui_num.text = cpd.discount;
            m_youhui.SetActive(true);
        }

        // This uses the same one-time choice as the shop constructor, but the normal path goes to
        // OnClickPayRMB.
        if (m_cpd.type == 3 && Singleton<User>.Instance.infiniteVigorLeftTime > 0)
        {
            EventDelegate.Add(m_btn_pay.onClick, () =>
            {
                MessageBox.Open("提示", "您已购买无限体力，请勿继续购买！", MessageBox.Mode.Ok, null, null, null);
            });
        }
        else
        {
            EventDelegate.Add(m_btn_pay.onClick, () =>
            {
                OnClickPayRMB();
            });
        }
    }

    /// <summary>
    /// Deletes the row and asks Unity to release assets that are no longer referenced; it does
    /// nothing when m_panel is null.
    /// </summary>
    public void Destroy()
    {
        if (m_panel != null)
        {
            UnityEngine.Object.Destroy(m_panel);
            Resources.UnloadUnusedAssets();
        }
    }

    private void OnClickPay()
    {
        SoundManager.PlayBtnClickSnd();
        // Compares the player's diamonds with the shop price. When they are short, tip 28005 is
        // formatted with the price, and OK switches the purchase window to the diamond tab;
        // nothing is sent.
        if (Singleton<User>.Instance.diamond < m_cisd.price)
        {
            var tips = ConfigTipsDataMgr.Get(28005);
            var content = string.Format(tips.content, m_cisd.price);
            MessageBox.Open(tips.caption, content, MessageBox.Mode.OkCancel, v =>
            {
                SingletonWindow<PurchaseWindow>.Instance.SwitchToDiamond();
            }, null, null);
        }
        else
        {
            BuyItemUserCmd cmd = new BuyItemUserCmd();
            cmd.data.id = m_cisd.id;
            Framework.Send(cmd);
            Framework.Instance.SetTimeout();
        }
    }

    private void OnClickPayRMB()
    {
        SoundManager.PlayBtnClickSnd();
        Logger.Debug("OnClickPayRMB == {0}", m_cpd.id);
        // The record is set on PluginResponse before the order request is sent, so it is already
        // in place when any reply is handled.
        PluginResponse.Instance.m_cpd = m_cpd;
        PurchaseOrderRequestCmd cmd = new PurchaseOrderRequestCmd();
        cmd.data.id = m_cpd.id;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }
}
