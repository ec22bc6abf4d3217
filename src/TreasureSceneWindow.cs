/*
 * Runs the dice-roll treasure-hunt screen. A dice click sends a cast request, and the reply
 * arrives in OnCastShaizi, which updates the remaining rolls, plays the roll and 2 s later tells
 * the treasure player to move. After the move, OnFlyingEnd must run before OnShowItemIcon and
 * OnUnShowItemIcon, because both read the award it stores. OnShowItemIcon shows the award;
 * OnUnShowItemIcon flies it to the item slots or the coin and diamond counters, then re-arms the
 * dice or, with no rolls left, opens the game-over panel.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// 寻宝抽骰子窗口
/// </summary>
public class TreasureSceneWindow : SingletonWindow<TreasureSceneWindow>
{
    // 丢出的的骰子点数
    private int _diceNum;

    // 骰子剩余抛掷次数
    private int _restDices;

    // 骰子动画
    private Animator _shaiziAnimator;

    // 吃了道具的数目
    private int _itemEatsCount;

    /// <summary>
    /// Running totals; they grow in OnUnShowItemIcon, but the labels only catch up when the flying
    /// icon is destroyed.
    /// </summary>
    private int _goldCount;
    private int _diamondCount;

    /// <summary>
    /// Icons of collected items, indexed by _itemEatsCount - 1; the tween in OnUnShowItemIcon
    /// always moves the newest one.
    /// </summary>
    private Transform[] _itemIcons = new Transform[4];

    private Transform _goldIcon;
    private Transform _diamondIcon;

    // 宝箱奖励面板
    private GameObject _rewardPanel;

    // 骰子点击次数
    private int _shaiziClickCount;

    /// <summary>
    /// 宝箱道具
    /// </summary>
    private ConfigTreasureAwardData _awardConfig;

    public TreasureSceneWindow()
        : base(GuiDefine.LayerType.Panel)
    {
    }

    public override string Bundle
    {
        get { return "TreasureSceneWindow"; }
    }

    protected override void OnStart()
    {
        base.OnStart();

        _shaiziAnimator = Find("BR/BTN-Treasure/Treasure_Item_shaizi/Treasure_Item_shaizi").GetComponent<Animator>();
        _rewardPanel = Find("C/C");
        // Hidden until an award is shown.
        _rewardPanel.SetActive(false);

        Register("TR/BTN-Quit").onClick += _OnOpenQuitNotifyClick;
        Register("BR/BTN-Treasure").onClick += _OnShaiziClick;
        Register("C/Over/BTN-TreasureAgain").onClick += _OnTreasureAgainClick;
        Register("C/Over/BTN-Return").onClick += _OnQuitClick;
        // The game-over panel with retry and return buttons stays hidden until the rolls run out.
        Find("C/Over").SetActive(false);

        _SetCoinCount(0);
        _SetDiamondCount(0);

        // The portrait comes from the first team member's config id; an id outside the table gives
        // a null sprite name.
        _SetCharacterIcon(_GetCharacterIcon(ConfigPlayerDataMgr.Get(Singleton<User>.Instance.FindTeamPlayerId(1)).id));

        // Local starting value until the first server reply overwrites it in OnCastShaizi.
        _restDices = 5; // just fixed
        _SetShaiziRestCount(_restDices);
    }

    /// <summary>
    /// 设置金币数量
    /// </summary>
    /// <param name="val">Value.</param>
    private void _SetCoinCount(int val)
    {
        SetUILabel("TL/LB-Coin", val.ToString());
    }

    /// <summary>
    /// 设置钻石数量
    /// </summary>
    /// <param name="val">Value.</param>
    private void _SetDiamondCount(int val)
    {
        SetUILabel("TL/LB-Diamond", val.ToString());
    }

    /// <summary>
    /// 设置角色头像
    /// </summary>
    /// <param name="icon">Icon.</param>
    private void _SetCharacterIcon(string icon)
    {
        SetUISprite("BL/CharacterIcon", icon, false);
    }

    /// <summary>
    /// 设置骰子抛掷次数
    /// </summary>
    /// <param name="count">Count.</param>
    private void _SetShaiziRestCount(int count)
    {
        SetUILabel("BR/BTN-Treasure/LB-Count", count.ToString());
    }

    /// <summary>
    /// 抛掷骰子
    /// </summary>
    /// <param name="go">Go.</param>
    private void _OnShaiziClick(GameObject go)
    {
        // Only the first click after re-arming gets through; _PlayShaiziRotAnim resets the counter
        // to 0. So with clicks at counts 1, 2 and 3 during one roll, only the first plays the
        // sound and effect and may send a request.
        _shaiziClickCount++;
        if (_shaiziClickCount > 1)
        {
            return;
        }

        // play shaizi sound
        SoundManager.PlayShaiziSnd();

        // 点击效果
        TreasureView.Instance.cachedTr.localPosition = Vector3.zero;
        // The glow effect is spawned under the clicked button.
        Singleton<AssetMgr>.Instance.LoadEffect("TreasureHuntglowT_effect001", delegate(GameObject prefab)
            {
                Utils.Instantiate(prefab, go.transform);
            }, false);

        // With no rolls left, a click still plays the sound and effect but sends nothing.
        if (_restDices > 0)
        {
            Framework.Send(new Cmd.CastShaiziCmd());
            Framework.Instance.SetTimeout();
        }
    }

    /// <summary>
    /// 退出寻宝界面
    /// </summary>
    /// <param name="go">Go.</param>
    private void _OnQuitClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();

        Close();
        StateManager.Instance.ChangeState("CityState");
    }

    /// <summary>
    /// 打开退出提示窗口
    /// </summary>
    /// <param name="go">Go.</param>
    private void _OnOpenQuitNotifyClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        MessageBox.Open("提 示", "结束本次寻宝吗？", MessageBox.Mode.OkCancel, delegate(System.Array args)
            {
                Close();
                StateManager.Instance.ChangeState("CityState");
            }, null, null);
    }

    /// <summary>
    /// 再寻宝一次
    /// </summary>
    /// <param name="go">Go.</param>
    private void _OnTreasureAgainClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        TreasureManager.RequestEnterMap(TreasureManager.mapId);
    }

    /// <summary>
    /// 获近点击骰子回调
    /// </summary>
    public void OnCastShaizi(int diceNum, int restDices)
    {
        int mapIdx = TreasurePlayer.Instance.CurrentMapIdx + diceNum;

        _diceNum = diceNum;
        _restDices = restDices;
        _SetShaiziRestCount(restDices);

        // A one-digit value gives the animator state name, e.g. 3 → "number03".
        string animName = string.Format("number0{0:d}", _diceNum);
        _shaiziAnimator.CrossFade(animName, 0f);

        // After 2000 ms, _OnShaiziAnimEnd switches to the result pose and starts the player's
        // move.
        Scheduler.RegisterEvent(2000, _OnShaiziAnimEnd);
    }

    /// <summary>
    /// 骰子动画播放完事件
    /// </summary>
    private void _OnShaiziAnimEnd()
    {
        // Follow-up state of the same roll, e.g. 3 → "number03_1".
        _shaiziAnimator.CrossFade(string.Format("number0{0:d}_1", _diceNum), 0f);
        TreasurePlayer.Instance.OnCastShaizi(_diceNum);
    }

    /// <summary>
    /// 播放骰子展示动作
    /// </summary>
    /// <returns>The shaizi rot anim.</returns>
    private IEnumerator _PlayShaiziRotAnim()
    {
        // Half-second pause after the reward clears, before the idle pose is shown and clicks are
        // re-enabled.
        yield return new WaitForSeconds(0.5f);

        // Unity's null check also treats a destroyed animator as null.
        if (null != _shaiziAnimator)
        {
            _shaiziAnimator.CrossFade("number01_2", 0f);
        }

        // Re-arms _OnShaiziClick for the next roll.
        _shaiziClickCount = 0;
    }

    /// <summary>
    /// 获取角色头像
    /// </summary>
    /// <returns>The character icon.</returns>
    /// <param name="id">Identifier.</param>
    private string _GetCharacterIcon(int id)
    {
        // Maps player config ids to portrait sprite names; any other id returns null.
        switch (id)
        {
            case 10001:
                return "BG-xunbao003-normal";
            case 10002:
                return "BG-xunbao007-normal";
            case 10003:
                return "BG-xunbao005-normal";
            case 10004:
                return "BG-xunbao016-normal";
            case 10005:
                return "BG-xunbao006-normal";
            case 10006:
                return "BG-xunbao008-normal";
        }

        return null;
    }

    /// <summary>
    /// 角色移动已经结束
    /// </summary>
    public void OnFlyingEnd(ConfigTreasureAwardData config)
    {
        // Kept for OnShowItemIcon and OnUnShowItemIcon, which both read it.
        _awardConfig = config;

        // 打开宝箱
        Singleton<AssetMgr>.Instance.LoadEffect("TreasureHuntglowT_effect002", delegate(GameObject prefab)
            {
                Utils.Instantiate(prefab, Find("C").transform);
            }, false);
    }

    /// <summary>
    /// 展开道具图标
    /// </summary>
    public void OnShowItemIcon()
    {
        SoundManager.PlayAudio("kaibaoxiang");

        // show panels
        _rewardPanel.SetActive(true);

        // load showing item
        Singleton<AssetMgr>.Instance.LoadUI("TreasureItemIcon", 
                delegate(GameObject prefab) 
                {
                    SetUILabel("C/LB-ItemCount", string.Format("{0:s} X{1:d}", _awardConfig.name, _awardConfig.award_count));
                    Transform tf = Utils.Instantiate(prefab, Find("C").transform).transform;
                    // The name lets OnUnShowItemIcon find this icon under "C" as "C/Item" plus the
                    // id.
                    tf.gameObject.name = "Item" + _awardConfig.id;
                    tf.GetComponentInChildren<UISprite>().spriteName = _awardConfig.icon;

                    // An award that is none of the three kinds is still shown, but no reference is
                    // kept for the fly-out.
                    if (_awardConfig.IsItem()) 
                    {
                        // Count goes up before indexing, so the first item goes to slot 0 and
                        // later to ItemPos1; items past the fourth reuse the last slot.
                        if (_itemEatsCount < _itemIcons.Length)
                        {
                            _itemEatsCount ++;
                        }

                        Find("C/C/GetItem").SetActive(true);
                        Find("C/C/GetDiamond").SetActive(false);
                        Find("C/C/GetGold").SetActive(false);

                        _itemIcons[_itemEatsCount - 1] = tf;
                    }
                    else if (_awardConfig.IsDiamond()) 
                    {
                        Find("C/C/GetItem").SetActive(false);
                        Find("C/C/GetDiamond").SetActive(true);
                        Find("C/C/GetGold").SetActive(false);

                        _diamondIcon = tf;
                    }
                    else if (_awardConfig.IsGold()) 
                    {
                        Find("C/C/GetItem").SetActive(false);
                        Find("C/C/GetDiamond").SetActive(false);
                        Find("C/C/GetGold").SetActive(true);

                        _goldIcon = tf;
                    }

                }, false);
    }

    /// <summary>
    /// 取消道具显示
    /// </summary>
    public void OnUnShowItemIcon()
    {
        SetUILabel("C/LB-ItemName", string.Empty);
        SetUILabel("C/LB-ItemCount", string.Empty);

        _rewardPanel.SetActive(false);

        // Set by whichever branch matches; the landing effect below is parented to it.
        Transform pos = null;

        if (_awardConfig.IsItem()) 
        {
            // Strips the Animator from the displayed icon before it is tweened.
            Object.Destroy(Find("C/Item" + _awardConfig.id).GetComponentInChildren<Animator>());

            // The slot uses the 1-based count, so array index 0 pairs with ItemPos1; from the
            // fourth item on, both stay at the last slot.
            pos = Find("TL/Background2/ItemPos" + _itemEatsCount).transform;

            // Flies the icon to the slot over 0.25 s while shrinking it to 0.3 scale; the icon is
            // kept, not destroyed.
            HOTween.To(_itemIcons[_itemEatsCount - 1], 0.25f, new TweenParms().
                Prop("position", pos.transform.position).
                Prop("localScale", new Vector3(0.3f, 0.3f, 0.3f)).Ease(EaseType.EaseInQuart).OnComplete(delegate() {

                        // 获取的是骰子道具
                        if (TreasureView.Instance.mapItems[TreasurePlayer.Instance.CurrentMapIdx].config.id == 5)
                        {
                            _SetShaiziRestCount(_restDices);
                        }

            }));
        } 
        else if (_awardConfig.IsDiamond()) 
        {
            // The total rises now, but the label changes only when _DestroyDiamondIcon runs 500 ms
            // after the tween ends.
            _diamondCount += _awardConfig.award_count;

            pos = Find("TL/Background/Diamond").transform;

            HOTween.To(_diamondIcon, 0.25f, new TweenParms().
                Prop("position", pos.transform.position).
                Prop("localScale", Vector3.zero).Ease(EaseType.EaseInQuart).OnComplete(delegate() {
                        Scheduler.RegisterEvent(500, _DestroyDiamondIcon);
                    }));
        }
        else if (_awardConfig.IsGold())
        {
            // Same as diamonds: the coin label updates 500 ms after the tween, in
            // _DestroyGoldIcon.
            _goldCount += _awardConfig.award_count;

            pos = Find("TL/Background/Gold").transform;

            HOTween.To(_goldIcon, 0.25f, new TweenParms().
                Prop("position", pos.transform.position).
                Prop("localScale", Vector3.zero).Ease(EaseType.EaseInQuart).OnComplete(delegate() {
                        Scheduler.RegisterEvent(500, _DestroyGoldIcon);
                    }));
        }
        

        // effect
        Singleton<AssetMgr>.Instance.LoadEffect("TreasureHuntglowT_effect003", delegate(GameObject prefab)
            {
                Utils.Instantiate(prefab, pos);
            }, false);

        // With rolls left, the dice re-arm after the 0.5 s delay. Otherwise the music switches and
        // the game-over panel opens, and the click counter stays above 1, so the dice stay
        // blocked.
        if (_restDices > 0)
        {
            StartCoroutine(_PlayShaiziRotAnim());
        }
        else
        {
            SoundManager.CurrentMusicLayer.Stop(0f);
            SoundManager.PlayResultWndMusic();
            Find("C/Over").SetActive(true);
        }
    }

    /// <summary>
    /// 销毁金币
    /// </summary>
    private void _DestroyGoldIcon()
    {
        // Unity's null check skips an icon that is already destroyed; the label is refreshed
        // either way.
        if (null != _goldIcon)
        {
            Object.Destroy(_goldIcon.gameObject);
            // Asks Unity to release assets that are no longer referenced once the icon is gone.
            Resources.UnloadUnusedAssets();
        }

        SetUILabel("TL/LB-Coin", _goldCount.ToString());
    }

    /// <summary>
    /// 销毁钻石
    /// </summary>
    private void _DestroyDiamondIcon()
    {
        if (null != _diamondIcon)
        {
            Object.Destroy(_diamondIcon.gameObject);
            Resources.UnloadUnusedAssets();
        }

        SetUILabel("TL/LB-Diamond", _diamondCount.ToString());
    }
}
