/*
 * Shows a shop panel holding sixteen goods items laid out in a scroll view, and pauses the city
 * while the panel is open. Open pauses the city, OnStart builds the items through Init, and the
 * close button closes the window and resumes the city.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopWindow : SingletonWindow<ShopWindow>
{
    GameObject m_parent;
    GameObject m_item_pref;
    UIScrollView m_scroll_view;
    List<GoodsItem> m_goods = new List<GoodsItem>();
    public ShopWindow() : base(GuiDefine.LayerType.Panel2) { }
    public override string Bundle { get { return "ShopWindow"; } }
    public override void Open()
    {
        base.Open();
        Module<CityManager>.Instance.city.Pause();
    }
    protected override void OnStart()
    {
        base.OnStart();
        Init();
    }
    void OnClickEnter(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
    }
    void Init()
    {
        Register("AnchorCenter/BG/BTN_Close").onClick = OnClickClose;
        m_scroll_view = Find<UIScrollView>("AnchorCenter/SCV_Items");
        m_item_pref = Singleton<ResourceMgr>.Instance.LoadUI("ui_mainscene_mall_item");

        Vector2 lp = new Vector2(-342, 117);
        Vector2 rp = new Vector2(-122, 117);
        Vector2 tp = new Vector2(-342, -137);
        // Column step is 220 (gap between the first two slots) and row step is -254 (gap down to
        // the second row).
        Vector2 offset = new Vector2(rp.x - lp.x, tp.y - lp.y);
        for (int i = 0; i < 16; ++i)
        {
            // Index i maps to block i/8, row (i%8)/4 and column (i%8)%4, giving two 4x2 grids.
            int creativity_type = i / 8;
            int per10 = i % 8;
            int multi_type = (i - creativity_type * 8) / 4;
            int per4 = (i - creativity_type * 8) % 4;
            GameObject goods_go = Utils.Instantiate(m_item_pref, m_scroll_view.transform);
            // Each block shifts four columns right; i=13 (block 1, row 1, column 1) lands at x =
            // 880 - 342 + 220 = 758, y = 117 - 254 = -137.
            goods_go.transform.localPosition = new Vector3(creativity_type * 4 * offset.x + lp.x + offset.x * per4, lp.y + offset.y * multi_type, 0f);
            // Items get no config data; the constructor only writes the index into the title
            // label.
            GoodsItem item = new GoodsItem(goods_go, null, i);
            m_goods.Add(item);
        }
    }
    void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        SingletonWindow<ShopWindow>.Instance.Close();
        Module<CityManager>.Instance.city.Resume();
    }
}

public class GoodsItem
{
    UISprite m_icon;
    UISprite m_hot_spr;
    UILabel m_lb_price, m_lb_title, m_lb_describe, m_lb_hot;
    public GoodsItem(GameObject parent, ConfigLoginRewardData data, int id)
    {
        m_icon = Utils.Find<UISprite>(parent, "icon");
        m_hot_spr = Utils.Find<UISprite>(parent, "state");
        m_lb_price = Utils.Find<UILabel>(parent, "huntBtn/price_text");
        m_lb_title = Utils.Find<UILabel>(parent, "title_text");
        m_lb_describe = Utils.Find<UILabel>(parent, "describe_text");
        m_lb_hot = Utils.Find<UILabel>(parent, "state/hot_text");
        m_lb_title.text = id.ToString();
    }
}
