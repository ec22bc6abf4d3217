/*
 * Drives the pre-run screen. Opening slides the top-left, center and bottom-right groups in and
 * opens MainFrameTopWindow and MainFrameTopRightWindow; closing slides them out and calls
 * base.Close only when the bottom-right tween ends. OnStart builds one FlyAwayItem row per
 * fly-away shop item, and each row registers in a static list that RefreshAll updates. The
 * fly-away button checks vigor, sends the enter command and locks clicks until
 * PrepareSwitchToChallenge's track tween ends in _SwitchToChallenge. While a bottom-right tween
 * runs, _isTweening makes IsOpened report false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class FlyAwayWindow : SingletonWindow<FlyAwayWindow>
{
    private GameObject _topLeft;
    private GameObject _bottomRight;
    private GameObject _center;

    public FlyAwayWindow() : base(GuiDefine.LayerType.Panel) { }

    public override string Bundle
    {
        get { return "FlyAwayWindow"; }
    }

    /// <summary>
    /// Off-screen offsets. Fade-out tweens move the top and bottom groups here, and fade-in starts
    /// from them when a group sits at its shown position.
    /// </summary>
    private static readonly Vector3 TOP_INIT_POS = new Vector3(0f, 70f, 0f);
    private static readonly Vector3 BOTTOM_INIT_POS = new Vector3(0f, -160f, 0f);

    /// <summary>
    /// _canClick blocks repeat fly-away sends until _SwitchToChallenge resets it. hasFlyAwayClicked
    /// blocks the return button after a send and is cleared each time the window activates.
    /// </summary>
    private bool _canClick = true;
    private bool hasFlyAwayClicked = false;
    /// <summary>
    /// True while a bottom-right tween runs; IsOpened reads it.
    /// </summary>
    private bool _isTweening = false;

    /// <summary>
    /// Only empties the static row list; the row objects themselves are not destroyed.
    /// </summary>
    public static void ClearAllItems()
    {
        FlyAwayItem.ItemList.Clear();
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            hasFlyAwayClicked = false;
            SingletonWindow<MainFrameTopWindow>.Instance.Open();
            SingletonWindow<MainFrameTopRightWindow>.Instance.Open();
            tweenTopLeftFade(true);
            tweenCenterFade(true);
            // Only the bottom-right tween carries a callback. When it ends, the center panel's
            // position and clip offset are reset to zero and a voice line plays.
            tweenBottomRightFade(true, delegate()
            {
                UIPanel center = _center.GetComponentInChildren<UIPanel>();
                center.transform.localPosition = Vector3.zero;
                center.clipOffset = Vector2.zero;
                SoundManager.PlayVoice("jimbo_zhunbei");
            });
            // RefreshAll does work only when the window's root object is active.
            FlyAwayItem.RefreshAll();
        }
    }

    public override void Close()
    {
        Close(null);
    }

    public void Close(Action onComplete)
    {
        // The caller's action runs first, then base.Close. Both wait for the 0.5 s bottom-right
        // fade-out to finish.
        Action callback = delegate()
        {
            if (onComplete != null)
            {
                onComplete();
            }

            base.Close();
        };
        SingletonWindow<MainFrameTopWindow>.Instance.Close();
        SingletonWindow<MainFrameTopRightWindow>.Instance.Close();
        tweenTopLeftFade(false);
        tweenCenterFade(false);
        tweenBottomRightFade(false, callback);
    }

    public override bool IsOpened
    {
        get 
        {
            // Reports closed while the bottom-right group is tweening. As a result, the click
            // handlers here that check IsOpened ignore input during the 0.5 s slide in or out.
            return base.IsOpened && !_isTweening;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        _isTweening = false;

        _topLeft = Find("AnchorTL/TopLeft");
        _bottomRight = Find("AnchorBR/BottomRight");
        _center = Find("AnchorC/Center");
        Register("AnchorTL/TopLeft/BTN-Return").onClick += _OnReturnClick;
        Register("AnchorBR/BottomRight/BTN-FlyAway").onClick += _OnFlyAwayClick;
        Transform itemParent = Find("AnchorC/Center/Center/ItemList/Grid").transform;
        List<ConfigItemShopData> itemData = ConfigItemShopDataMgr.GetFlyAwayItemsList();

        // Rows are created inside the load callback. Row i is placed at y = -100 * i, so the third
        // row (i = 2) sits at -200.
        Singleton<AssetMgr>.Instance.LoadUI("FlyAwayItem", delegate(GameObject prefab)
        {
            for (int i = 0; i < itemData.Count; i ++)
            {
                GameObject go = Utils.Instantiate(prefab, itemParent);
                go.transform.localPosition = new Vector3(0f, -100 * i);
                ConfigItemShopData data = itemData[i];
                go.name = "Item_" + data.id;

                // The new row adds itself to ItemList from its constructor, so the instance need
                // not be kept here.
                new FlyAwayItem(go, data);
            }
        });
    }

    private void _OnReturnClick(GameObject go)
    {
        // Ignored after a fly-away has been sent, until the window is activated again.
        if (!IsOpened || hasFlyAwayClicked)
        {
            return;
        }
        SoundManager.PlayBtnClickSnd();
        SoundManager.PlayAudio("guodu");
        Close(delegate()
        {
            Module<CityManager>.Instance.SwitchToCity();
        });
    }

    private void _OnFlyAwayClick(GameObject go)
    {
        if (!IsOpened)
        {
            return;
        }
        SoundManager.PlayBtnClickSnd();
        ClickFlyAway();
    }

    public void ClickFlyAway()
    {
        int infiniteVigorLeftTime = Singleton<User>.Instance.infiniteVigorLeftTime;
        int curVigor = -1;
        // When infinite vigor time remains, the vigor check is skipped and curVigor stays -1.
        if (infiniteVigorLeftTime <= 0)
        {
            // Current vigor is stored vigor plus one for each full 600 seconds since the recover
            // timestamp, using integer division. Example: vigor 0, clock 1300 and timestamp 100
            // give 0 + 1200 / 600 = 2.
            curVigor = Singleton<User>.Instance.user.vigor + ((int)Singleton<Clock>.Instance.seconds - Singleton<User>.Instance.user.vigor_recover_timestamp) / 600;
            if (curVigor < 1)
            {
                string head = "提 示";
                string mess = ConfigTipsDataMgr.Get(26001).content;
                MessageBox.Mode state = MessageBox.Mode.OkCancel;
                // OK opens the vigor purchase view; the launch is abandoned either way.
                MessageBox.Open(head, mess, state, delegate(Array args)
                {
                    SingletonWindow<PurchaseWindow>.Instance.OpenTili();
                    }, null, null);
                return;
            }
        }

        // These guards come after the vigor check, so the low-vigor prompt can still appear while
        // the window is tweening.
        if (!IsOpened)
        {
            return;
        }
        if (!_canClick)
        {
            return;
        }
        SoundManager.PlayBtnClickSnd();
        // Both flags are set before the command is sent, so a second tap does nothing until
        // _SwitchToChallenge runs.
        _canClick = false;
        hasFlyAwayClicked = true;
        Cmd.EnterKuPaoUserCmd cmd = new Cmd.EnterKuPaoUserCmd();
        // The payload is whatever kupaoReady holds; guideChallengeFly sets its type and sub_type
        // to 1 before calling here.
        cmd.data = Singleton<User>.Instance.kupaoReady;
        Debug.Log("cmd.data:" + cmd.data.type + ", " + cmd.data.sub_type);
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
        Module<CityManager>.Instance.flyAway.TeamPlayPlaneIdle();
        Singleton<AssetMgr>.Instance.LoadEffect("UI_PhysicalStrength_effect001", delegate(GameObject prefab)
        {
            Utils.Instantiate(prefab, m_wnd.transform);
        });
    }

    /// <summary>
    /// Completion target of the track tween: it unlocks fly-away clicks and then changes to the
    /// challenge state.
    /// </summary>
    private void _SwitchToChallenge()
    {
        _canClick = true;
        StateManager.Instance.ChangeState("KupaoModeChallengeState");
    }

    public static void PrepareSwitchToChallenge()
    {
        // Both branches run the same launch sequence. With a guide active, the sequence runs only
        // if the window instance exists; otherwise the state changes at once, with no track
        // animation.
        if (!GuideWindow.HasGuide)
        {
            SoundManager.PlayFlyAwaySnd();
            SoundManager.PlayVoice("jimbo_chufa");
            SingletonWindow<FlyAwayWindow>.Instance.tweenCenterFade(false);
            Vector3 z = CityView.Instance.flyAwayTrack.transform.localPosition;
            z.z = -25f;
            // The state change waits for the 2.5 s linear slide of the track to z = -25. Closing
            // the window is scheduled separately through Scheduler with a delay value of 1000.0.
            HOTween.To(CityView.Instance.flyAwayTrack.transform, 2.5f, new TweenParms().Prop("localPosition", z)
                .Ease(global::Holoville.HOTween.EaseType.Linear)
                .OnComplete(SingletonWindow<FlyAwayWindow>.Instance._SwitchToChallenge));
            double delay = 1000.0;
            Scheduler.RegisterEvent(delay, delegate()
            {
                SingletonWindow<FlyAwayWindow>.Instance.Close();
            });
        }
        else
        {
            if (SingletonWindow<FlyAwayWindow>.Instance != null)
            {
                SoundManager.PlayFlyAwaySnd();
                SoundManager.PlayVoice("jimbo_chufa");
                SingletonWindow<FlyAwayWindow>.Instance.tweenCenterFade(false);
                Vector3 z = CityView.Instance.flyAwayTrack.transform.localPosition;
                z.z = -25f;
                HOTween.To(CityView.Instance.flyAwayTrack.transform, 2.5f, new TweenParms().Prop("localPosition", z)
                    .Ease(global::Holoville.HOTween.EaseType.Linear)
                    .OnComplete(SingletonWindow<FlyAwayWindow>.Instance._SwitchToChallenge));
                double delay = 1000.0;
                Scheduler.RegisterEvent(delay, delegate()
                {
                    SingletonWindow<FlyAwayWindow>.Instance.Close();
                });
            }
            else
            {
                StateManager.Instance.ChangeState("KupaoModeChallengeState");
            }
        }
    }

    /// <summary>
    /// One shop row. The constructor fills labels and icons from config, hides the timer and owned
    /// marker, refreshes, wires the click and adds the row to ItemList.
    /// </summary>
    public class FlyAwayItem
    {
        public GameObject go;
        public ConfigItemShopData config;

        public FlyAwayItem(GameObject go, ConfigItemShopData config)
        {
            // A null object leaves the instance empty and unregistered, so it never appears in
            // ItemList.
            if (go == null)
            {
                return;
            }
            this.go = go;
            this.config = config;

            Utils.Find<UILabel>(this.go, "LB-Name").text = this.config.name;
            Utils.Find<UISprite>(this.go, "ICO-Icon").spriteName = this.config.icon;
            Utils.Find<UILabel>(this.go, "LB-Desc").text = this.config.desc;

            Utils.Find<UILabel>(this.go, "LB-Cost").text = this.config.price.ToString();
            Utils.Find<UISprite>(this.go, "ICO-Cost").spriteName = this.config.price_icon;
            Utils.Find<UISprite>(this.go, "ICO-Type").spriteName = this.config.hot_icon;

            // Both start hidden; Refresh turns them on as the owned count and the timers require.
            Utils.Find(go, "LB-ValidTimeleft").SetActive(false);
            Utils.Find(go, "ICO-Valid").SetActive(false);
            Refresh();
            UIEventListener.Get(go).onClick = _OnClick;
            ItemList.Add(this);
        }

        /// <summary>
        /// Static, so it outlives any single window build. Rows leave it only through Destroy or
        /// ClearAllItems.
        /// </summary>
        public static List<FlyAwayItem> ItemList = new List<FlyAwayItem>();

        public void Refresh()
        {
            GameObject icoItem = Utils.Find(go, "ICO-Valid");
            UILabel curCount = Utils.Find<UILabel>(go, "ICO-Valid/LB-Count");
            UISprite curCount_infinite = Utils.Find<UISprite>(go, "ICO-Valid/LB-Count-infinite");
            UILabel curTimeleftTips = Utils.Find<UILabel>(go, "LB-ValidTimeleft");

            //配件数量
            protobuf.pbItem pro;
            pro = Singleton<User>.Instance.FindItem(config.GetItemId());
            // Counts of 100 or more display as 99, so 250 shows 99; counts from 1 to 99 show as
            // they are.
            if (pro != null && pro.num > 0)
            {
                icoItem.SetActive(true);
                curCount.gameObject.SetActive(true); ;
                if (pro.num >= 100)
                {
                    curCount.text = "99";
                }
                else
                {
                    curCount.text = pro.num.ToString();
                }
            }
            else
            {
                icoItem.SetActive(false);
            }

            //全部道具免费倒计时
            int all_items_free_timeleft = Singleton<User>.Instance.user.all_items_free_timestamp - (int)(Utils.UnixNowTicks() / 1000);
            // While this timer runs, the owned marker is shown even when no item is owned, with
            // the infinite sprite in place of the count.
            if (all_items_free_timeleft > 0)
            {
                icoItem.SetActive(true);
                curCount.gameObject.SetActive(false);
                curCount_infinite.gameObject.SetActive(true);
            }
            else
            {
                curCount.gameObject.SetActive(true);
                curCount_infinite.gameObject.SetActive(false);
            }

            // The two special rows override the display above. They hide the cost icon and owned
            // marker, show a price from the purchase table with a text suffix, and show a
            // countdown while their own timer runs: the all-items timer here, infinite vigor for
            // 30106.
            if (config.id == 30105)
            {
                Utils.Find(go, "ICO-Cost").SetActive(false);
                Utils.Find<UILabel>(go, "LB-Cost").text = ConfigPurchaseDataMgr.Get(40060101).price + "元";
                icoItem.SetActive(false);

                if (all_items_free_timeleft > 0)
                {
                    curTimeleftTips.gameObject.SetActive(true);
                    curTimeleftTips.text = "剩余" + Utils.FormatCdTime(all_items_free_timeleft);
                }
                else
                {
                    curTimeleftTips.gameObject.SetActive(false);
                }
            }

            if (config.id == 30106)
            {
                Debug.Log("+++++++++++++++++++++++++++++++Tili");
                Utils.Find(go, "ICO-Cost").SetActive(false);
                Utils.Find<UILabel>(go, "LB-Cost").text = ConfigPurchaseDataMgr.Get(40060102).price + "元";
                icoItem.SetActive(false);
                //时间
                int Tili_timeleft = Singleton<User>.Instance.infiniteVigorLeftTime;
                if (Tili_timeleft > 0)
                {
                    Debug.Log("+++++++++++++++++++++++++++++++daojishi");
                    curTimeleftTips.gameObject.SetActive(true);
                    curTimeleftTips.text = "剩余" + Utils.FormatCdTime(Tili_timeleft);
                }
                else
                {
                    curTimeleftTips.gameObject.SetActive(false);
                }
            }
        }

        public static void RefreshAll()
        {
            // Does nothing unless the window exists and its root object is active, so rows keep
            // their old display otherwise. A voice line plays on each refresh that does run.
            if (SingletonWindow<FlyAwayWindow>.Instance != null
                && SingletonWindow<FlyAwayWindow>.Instance.m_wnd != null
                && SingletonWindow<FlyAwayWindow>.Instance.m_wnd.activeSelf)
            {
                Debug.Log("+++++++++++++++++++++++++++++refresh");
                SoundManager.PlayVoice("jimbo_goumai");
                foreach (FlyAwayItem item in ItemList)
                {
                    item.Refresh();
                }
            }
        }

        /// <summary>
        /// Removes the row from ItemList and destroys its object. Resources.UnloadUnusedAssets runs
        /// on every single row removal.
        /// </summary>
        public void Destroy()
        {
            ItemList.Remove(this);
            GameObject.Destroy(go);
            Resources.UnloadUnusedAssets();
        }

        private void _OnClick(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            if(SingletonWindow<FlyAwayWindow>.Instance != null 
                && SingletonWindow<FlyAwayWindow>.Instance.IsOpened)
            {
                // Rows 30105 and 30106 are bought with money through an order request after
                // confirmation, each refused while its own unlimited timer runs. Every other row
                // is refused while the unlimited item timer runs and is then checked against
                // diamonds or gold by price_type.
                if(config.id == 30105)
                {
                    if(Singleton<User>.Instance.infiniteItemLeftTime > 0)
                    {
                        MessageBox.Open("提示", "您已购买无限出发道具，请勿继续购买！", MessageBox.Mode.Ok, null, null, null);
                        return;
                    }
                    else
                    {
                         // cpd is stored on PluginResponse.Instance only when the player confirms,
                         // just before the order request is sent.
                         ConfigPurchaseData cpd = ConfigPurchaseDataMgr.GetVIPPurchaseDate(1);

                         PromptBox.Open(string.Format("是否花费{0}{1}购买[{2:s}]?", cpd.price, "元", config.name), "提 示", delegate()
                        {
                            PluginResponse.Instance.m_cpd = cpd;
                            Cmd.PurchaseOrderRequestCmd cmdOrder = new Cmd.PurchaseOrderRequestCmd();
                            cmdOrder.data.id = cpd.id;
                            Framework.Send(cmdOrder);
                            Framework.Instance.SetTimeout();
                        }, null);
                    }
                }
                else if (config.id == 30106)
                {
                    if (Singleton<User>.Instance.infiniteVigorLeftTime > 0)
                    {
                        MessageBox.Open("提示", "您已购买无限体力，请勿继续购买！", MessageBox.Mode.Ok, null, null, null);
                        return;
                    }
                    else
                    {
                        ConfigPurchaseData cpd = ConfigPurchaseDataMgr.GetVIPPurchaseDate(2);
                        PromptBox.Open(string.Format("是否花费{0}{1}购买[{2:s}]?", cpd.price, "元", config.name), "提 示", delegate()
                        {
                            PluginResponse.Instance.m_cpd = cpd;
                            Cmd.PurchaseOrderRequestCmd cmdOrder = new Cmd.PurchaseOrderRequestCmd();
                            cmdOrder.data.id = cpd.id;
                            Framework.Send(cmdOrder);
                            Framework.Instance.SetTimeout();
                        }, null);
                    }
                }
                else
                {
                    if (Singleton<User>.Instance.infiniteItemLeftTime > 0)
                    {
                        MessageBox.Open("提示", "您已购买无限出发道具，请勿继续购买！", MessageBox.Mode.Ok, null, null, null);
                        return;
                    }

                    string head;
                    string message;
                    // price_type 1 is checked against diamond and 2 against gold. Any other value
                    // skips both balance checks and is labelled like type 2 in the prompt.
                    if (config.price_type == 1 && Singleton<User>.Instance.diamond < config.price)
                    {
                        ConfigTipsData data = ConfigTipsDataMgr.Get(28005);
                        // The tip text receives the price as its first format argument.
                        message = string.Format(data.content, config.price);
                        head = data.caption;
                        MessageBox.Mode state = MessageBox.Mode.OkCancel;
                        MessageBox.Open(head, message, state, delegate(Array args)
                        {
                            SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();//비젤 구매창가기
                        }, null, null);
                        return;
                    }
                    else if (config.price_type == 2 && Singleton<User>.Instance.gold < config.price)
                    {
                        ConfigTipsData data = ConfigTipsDataMgr.Get(28006);
                        message = string.Format(data.content, config.price);
                        head = data.caption;
                        MessageBox.Mode state = MessageBox.Mode.OkCancel;
                        MessageBox.Open(head, message, state, delegate(Array args)
                        {
                            SingletonWindow<PurchaseWindow>.Instance.OpenGold();
                        }, null, null);
                        return;
                    }

                    PromptBox.Open(string.Format("是否花费{0:d}{1:s}购买[{2:s}]?",
                        config.price, config.price_type == 1 ? "钻石" : "金币", config.name), "提 示", delegate()
                    {
                        // Only the row id is sent. The balance was checked when the row was
                        // tapped, not when OK is pressed.
                        Cmd.BuyItemUserCmd cmd = new Cmd.BuyItemUserCmd();
                        cmd.data.id = config.id;
                        Framework.Send(cmd);
                        Framework.Instance.SetTimeout();
                    }, null);
                }
            }
        }
    }

    #region 引导
    /// <summary>
    /// Shows the prompt for row 30101 with no confirm action; guideBuyItem sends that purchase and
    /// closes the prompt.
    /// </summary>
    private void guideShowBuyItemTip()
    {
        ConfigItemShopData configItem = ConfigItemShopDataMgr.Get(30101);
        PromptBox.Open(string.Format("是否花费{0:d}{1:s}购买[{2:s}]?",
                        configItem.price, configItem.price_type == 1 ? "钻石" : "金币", configItem.name), "提 示", null, null);
    }

    private void guideBuyItem()
    {
        Cmd.BuyItemUserCmd cmd = new Cmd.BuyItemUserCmd();
        cmd.data.id = 30101;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
        SingletonWindow<PromptBox>.Instance.Close();
    }

    /// <summary>
    /// Forces type and sub_type 1 into the ready data, then runs the same vigor and click checks as
    /// the button.
    /// </summary>
    private void guideChallengeFly()
    {
        Singleton<User>.Instance.kupaoReady.type = 1;
        Singleton<User>.Instance.kupaoReady.sub_type = 1;
        ClickFlyAway();
    }
    #endregion

    #region Tween

    private Tweener tweenTopLeftFade(bool easeIn)
    {
        if (easeIn)
        {
            // After a fade-out the group sits at y 70 and tweens back to zero. When it is already
            // at or below zero, as on first open, From starts it at y 70 and animates it back to
            // where it is.
            if (_topLeft.transform.localPosition.y > 0)
            {
                return HOTween.To(_topLeft.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero)
                    .Ease(global::Holoville.HOTween.EaseType.EaseOutBack));
            }
            else
            {
                return HOTween.From(_topLeft.transform, 0.5f, new TweenParms().Prop("localPosition", TOP_INIT_POS)
                    .Ease(global::Holoville.HOTween.EaseType.EaseOutBack));
            }
        }
        else
        {
            return HOTween.To(_topLeft.transform, 0.5f, new TweenParms().Prop("localPosition", TOP_INIT_POS)
                .Ease(global::Holoville.HOTween.EaseType.EaseOutBack));
        }
    }
    
    private Tweener tweenBottomRightFade(bool easeIn, Action onComplete = null)
    {
        // Set before the tween starts and cleared only in its completion callback, after the
        // caller's onComplete has run.
        _isTweening = true;
        Holoville.HOTween.Core.TweenDelegate.TweenCallback callback =  delegate()
        {
            if (onComplete != null)
            {
                onComplete();
            }
            _isTweening = false;
        };
        if (easeIn)
        {
            // Mirror of the top group. A group below zero, as at y -160 after fade-out, tweens up
            // to zero; otherwise From starts it at y -160.
            if (_bottomRight.transform.localPosition.y < 0)
            {
                return HOTween.To(_bottomRight.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero)
                    .Ease(global::Holoville.HOTween.EaseType.EaseOutBack)
                    .OnComplete(callback));
            }
            else
            {
                return HOTween.From(_bottomRight.transform, 0.5f, new TweenParms().Prop("localPosition", BOTTOM_INIT_POS)
                    .Ease(global::Holoville.HOTween.EaseType.EaseOutBack)
                    .OnComplete(callback));
            }
        }
        else
        {
            return HOTween.To(_bottomRight.transform, 0.5f, new TweenParms().Prop("localPosition", BOTTOM_INIT_POS)
                .Ease(global::Holoville.HOTween.EaseType.EaseOutBack)
                .OnComplete(callback));
        }
    }

    /// <summary>
    /// Sliding in goes to zero and then asks GuideWindow for any guide step tied to this bundle.
    /// Sliding out moves the group to x = -650 with no callback.
    /// </summary>
    private Tweener tweenCenterFade(bool easeIn)
    {
        if (easeIn)
        {
			return HOTween.To(_center.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero)
                .Ease(global::Holoville.HOTween.EaseType.EaseOutBack)
                .OnComplete(delegate()
                {
                    GuideWindow.DoGuiGuide(Bundle);
                }));
        }
        else
        {
			return HOTween.To(_center.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-650f, 0f))
                .Ease(global::Holoville.HOTween.EaseType.EaseOutBack));
        }
    }
    #endregion
}
