/*
 * Drives a character-selection screen. A paged strip of avatar slots picks one entry of the
 * character config list, the matching team model is scrolled into view, and side panels show its
 * info, upgrade stats, team-position editing and a countdown HUD. OnStart builds the nested
 * dialogs, whose constructors publish themselves through static Instance fields that the other
 * nested classes call; OnDestroy clears those fields. Open first copies the user's team into
 * _teamPosList, and every team edit changes only that copy and sets mTeamPosDirty until
 * OpenCityWindow sends it. Most input handlers check IsOpened, which stays false while the bottom
 * panel tweens, and IsScrolling, which stays true while a swipe animation runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using protobuf;

/// <summary>
/// Singleton panel-layer window that holds the working team copy and the tween state; the nested
/// dialogs reach both through SingletonWindow&lt;CharacterWindow&gt;.Instance.
/// </summary>
public class CharacterWindow : SingletonWindow<CharacterWindow>
{
    /// <summary>
    /// Offscreen offset of the top-left group: tweenTopFade moves the group to it on close and
    /// animates from it on open.
    /// </summary>
    private static readonly Vector3 TOP_INIT_POS = new Vector3(0, 70, 0);
    /// <summary>
    /// Offscreen offset of the bottom group, used by tweenBottomFade the same way TOP_INIT_POS is
    /// used for the top group.
    /// </summary>
    private static readonly Vector3 BOTTOM_INIT_POS = new Vector3(0, -200, 0);

    /// <summary>
    /// Working copy of the user's team, rebuilt by _InitTeamPosList on every Open. Entries returned
    /// by FindTeamPos are the list's own objects, so _TeamEdit and OnEnqueue change it in place.
    /// OpenCityWindow sends it to the server only when mTeamPosDirty is set.
    /// </summary>
    private pbTeamPosList _teamPosList = new pbTeamPosList();
    private GameObject _topLeft;
    private GameObject _bottom;
    private GameObject _right;
    /// <summary>
    /// True while AvatarPage's swipe tween runs; guarded buttons and slot clicks ignore input until
    /// the tween's OnComplete clears it.
    /// </summary>
    private bool _isScrolling;
    /// <summary>
    /// Set by every change to _teamPosList and cleared only by _InitTeamPosList; it decides whether
    /// returning sends EditTeamUserCmd or closes the window directly.
    /// </summary>
    private bool mTeamPosDirty = false;

    /// <summary>
    /// True from the start of tweenBottomFade until its completion callback fires, which makes
    /// IsOpened report false during the 0.5 s of each open or close slide.
    /// </summary>
    private bool _isTweening = false;

    public CharacterWindow() : base(GuiDefine.LayerType.Panel)
    {
    }

    //----------------------------public properties----------------------------
    public bool TeamPosDirty
    {
        // Write-only; CharacterInfo.OnEnqueue sets it after removing an entry so the change is
        // sent on return.
        set
        {
            mTeamPosDirty = value;
        }
    }

    /// <summary>
    /// Written by AvatarPage.SwipeCharacter around its scroll tween and read by every guarded
    /// handler.
    /// </summary>
    public bool IsScrolling
    {
        get
        {
            return _isScrolling;
        }
        set
        {
            _isScrolling = value;
        }
    }

    public override string Bundle
    {
        // Also passed to GuideWindow.DoGuiGuide when the right panel finishes sliding in.
        get { return "CharacterWindow"; }
    }

    /// <summary>
    /// Static callback for a character unlock; it does nothing unless the window is open and not
    /// tweening. It redraws the upgrade panel at level 1 for the selected character, shows the
    /// config tip, and updates the purchased mark.
    /// </summary>
    public static void OnCharacterUnlock()
    {
        if(Instance == null || !Instance.IsOpened)
            return;
        AvatarPage.Instance.OnCharacterUnlock();
        // 提示玩家已获得新主角
        ConfigTipsData data = ConfigTipsDataMgr.Get(22002);
        // Caption and text come from tip config 22002; for character 10002 the same word is
        // swapped in both before display.
        string caption = data.caption;
        string tip = data.content;
        if(AvatarPage.Instance.CurrentCharacterId == 10002)
        {
            // 特例，10002的购买描述为领取飞鹰
            caption = caption.Replace("购买", "领取");
            tip = tip.Replace("购买", "领取");
        }
        PromptBox.Open(tip, caption, null, null);
        AvatarPage.Instance.RefreshPurchasedIcon();
    }

    /// <summary>
    /// 角色升级
    /// </summary>
    public static void OnCharacterUpgrade(protobuf.pbPlayer player)
    {
        // Static callback after a level-up. The player argument already carries the new level, so
        // the star count, character name and skill name are all looked up for that level.
        if (Instance == null || !Instance.IsOpened)
            return;

        // Tip
        int star = ConfigPlayerLvDataMgr.GetData(player.base_id, player.lv).star;
        string charName = ConfigPlayerDataMgr.Get(player.base_id).name;
        string skillName = ConfigSkillDataMgr.GetByJob_Lv(player.base_id, player.lv).name;
        string tip;
        // Three tip templates by new level: levels below 5 use 22008, level 5 uses 22009, and 6 or
        // more use 22013, which receives only the name. Example: lv 3 formats 22008 with name,
        // star and skill name.
        if (player.lv < 5)
        {// 1~4级角色升级
            ConfigTipsData data = ConfigTipsDataMgr.Get(22008);
            tip = string.Format(data.content, charName, star, skillName);
        }
        else if (player.lv < 6)
        {// 5级角色突破
            ConfigTipsData data = ConfigTipsDataMgr.Get(22009);
            tip = string.Format(data.content, charName, star, skillName);
        }
        else
        {// 6级角色突破
            ConfigTipsData data = ConfigTipsDataMgr.Get(22013);
            tip = string.Format(data.content, charName);
        }
        // Each '@' in the formatted text becomes a line break before the prompt opens.
        tip = tip.Replace('@', '\n');
        PromptBox.Open(tip, "提 示", null, null);
        // 刷新数据
        AvatarPage.Instance.OnCharacterUpgrade();
    }

    //-------------------------------------------------------------------------

    public void Closed()
    {
        // Closes through the base class at once. It skips the slide-out sequence and does not
        // close the top frame windows that the overridden Close handles.
        base.Close();
    }

    //-------------------
    //---- overrides ----
    //-------------------
    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if(active)
        {
            // tween
            tweenTopFade(true);
            tweenRightFade(true);
            tweenBottomFade(true);

            // The shared top frame windows open with this one and are closed again in
            // Close(Action).
            SingletonWindow<MainFrameTopWindow>.Instance.Open();
            SingletonWindow<MainFrameTopRightWindow>.Instance.Open();

            // Reset jumps back to page 1, slot 1 and anchor zero before slots and HUD are
            // refreshed, so each opening starts on the first character.
            AvatarPage.Instance.Reset();
            AvatarPage.Instance.RefreshData();
            CharacterInfo.Instance.Open();
            // The info panel opens and team editing closes, so a reopen always starts on the info
            // view even if the window was left in TeamEdit.
            TeamEdit.Instance.Close();
        }
    }

    protected override void OnDestroy()
    {
        // Each nested dialog clears its static Instance, and AvatarPage also unsubscribes from
        // InputMgr, so nothing keeps calling into this window's dialogs; the null checks skip
        // dialogs whose Instance is already null.
        if(CharacterInfo.Instance != null)
            CharacterInfo.Instance.OnDestroy();
        if(UpgradeInfo.Instance != null)
            UpgradeInfo.Instance.OnDestroy();
        if(AvatarPage.Instance != null)
            AvatarPage.Instance.OnDestroy();
        if(TrialHUD.Instance != null)
            TrialHUD.Instance.OnDestroy();
        if(TeamEdit.Instance != null)
            TeamEdit.Instance.OnDestroy();
        base.OnDestroy();
    }

    public override void Open()
    {
        // The team copy is rebuilt before the base open, so later refreshes that call FindTeamPos
        // read the user's current team and a clean dirty flag.
        _InitTeamPosList();
        base.Open();
    }

    public override void Close()
    {
        // Closing always goes through the animated path, with no extra callback.
        Close(null);
    }

    public void Close(Action onComplete)
    {
        // The real base close is deferred into this callback, which runs only when the bottom
        // panel's slide-out completes. onComplete runs first, then the window closes.
        Action listener = delegate 
        {
            if(onComplete != null)
                onComplete();
            base.Close();
        };
        // Top frame windows close immediately, while the three panel groups slide out over 0.5 s.
        SingletonWindow<MainFrameTopWindow>.Instance.Close(); 
        SingletonWindow<MainFrameTopRightWindow>.Instance.Close();
        tweenTopFade(false);
        tweenRightFade(false);
        // Only the bottom tween carries the listener; all three slides last 0.5 s.
        tweenBottomFade(false, listener);
    }

    public override bool IsOpened
    {
        get
        {
            // Reports closed while a bottom-panel tween runs; this is how handlers that check
            // IsOpened ignore input during the open and close slides. Example: for 0.5 s after
            // Open, base.IsOpened is true but this returns false.
            return base.IsOpened && !_isTweening;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        _isTweening = false;
        // Panel roots moved by the three fade tweens.
        _topLeft = Find("AnchorTL/TopLeft");
        _bottom = Find("AnchorB/Bottom");
        _right = Find("AnchorR/Right");
        // Construction order matters: CharacterInfo and TrialHUD must set their Instance fields
        // before AvatarPage is built. Its constructor calls CharacterInfo.Instance.RefreshData
        // and, through RefreshData, TrialHUD.Instance.Show.
        new CharacterInfo(Find("AnchorR/Right/CharacterInfo"));
        // The HUD gets its root, background sprite and label, and starts hidden.
        TrialHUD trialHud = new TrialHUD(Find("AnchorTL/TopLeft/TrialHUD"), this.Find<UISprite>("AnchorTL/TopLeft/TrialHUD"), this.Find<UILabel>("AnchorTL/TopLeft/TrialHUD/Label"));
        trialHud.Show(false);
        // TeamEdit and UpgradeInfo are built and closed right away.
        new TeamEdit(Find("AnchorR/Right/TeamEdit")).Close();
        new AvatarPage(Find("AnchorB/Bottom/AvatarPage"));
        new UpgradeInfo(Find("AnchorR/Right/UpgradeInfo")).Close();
        Register("AnchorTL/TopLeft/BTN-Return").onClick += _OnReturnClick;
    }

    /// <summary>
    /// Return button. While the upgrade panel is open, it only switches back to the info panel.
    /// Otherwise, once the window is fully open and not scrolling, it leaves for the city through
    /// OpenCityWindow and its team checks, or for the level window when a LevelManager exists.
    /// </summary>
    private void _OnReturnClick(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // This check comes before the IsOpened and IsScrolling guard, so backing out of the
        // upgrade panel works even during a tween.
        if(UpgradeInfo.Instance.opened)
        {
            UpgradeInfo.Instance.OpenCharacterInfo();
            return;
        }
        if(!IsOpened || _isScrolling)
            return;
        SoundManager.PlayBtnClickSnd();
        // A present LevelManager.Instance selects the level window path. OpenCityWindow may
        // instead stay on this screen to warn or to send the team.
        if(LevelManager.Instance == null)
            OpenCityWindow();
        else
            LevelManager.Instance.SwitchToLevelWindow();
    }

    /// <summary>
    /// Info panel for the selected character: name, descriptions, stars, first skill, and a set of
    /// buttons chosen by ownership, state and level. mBaseId names the character shown; mLevel is
    /// the level used for the stars and handed to UpgradeInfo.
    /// </summary>
    public class CharacterInfo : DialogBase
    {
        public static CharacterInfo Instance;
        
        private int mBaseId;
        private int mLevel;
        
        public CharacterInfo(GameObject go) : base(go)
        {
            Instance = this;

            // Both buy buttons share one handler that opens the upgrade panel, where the purchase
            // itself is made.
            Register("BTN-Buy").onClick += OnBuy;
            Register("BTN-TrialBuy").onClick += OnBuy;
            Register("BTN-Enqueue").onClick += OnEnqueue;
            Register("BTN-Upgrade").onClick += OnUpgrade;
            Register("BTN-Attribute").onClick += OnAttributeBtnClick;
        }

        public int BaseId
        {
            set { mBaseId = value; }
        }

        //-------------------
        //---- overrides ----
        //-------------------
        public override void Open()
        {
            base.Open();
            // Zero keeps the previously shown character, so reopening redraws it with fresh data.
            RefreshData(0);
        }

        public override void Close()
        {
            base.Close();
        }

        public void OnDestroy()
        {
            // Cleared by CharacterWindow.OnDestroy so the static field drops this dialog.
            Instance = null;
        }

        //-------------------------------------------------------------------------

        public void RefreshData(int baseId = 0)
        {
            // A baseId of 0 means keep the current mBaseId.
            if (baseId != 0)
                mBaseId = baseId;
            ConfigPlayerData data = ConfigPlayerDataMgr.Get(mBaseId);
            // A null player means the user does not own this character, which selects the locked
            // layout below.
            protobuf.pbPlayer player = Singleton<User>.Instance.FindPlayer(mBaseId);
            // 左侧信息
            if (player != null)
            {
                // mLevel comes from the player record; locked characters get 1 further down.
                mLevel = player.lv;
                // “入队”按钮
                if (Singleton<User>.Instance.lv >= 4)
                {
                    Find("BTN-Enqueue").SetActive(true);
                }
                else
                {
                    Find("BTN-Enqueue").SetActive(false);
                }
                // “购买”接钮
                if (player.state == 1)
                {// 试用
                    Find("BTN-Upgrade").SetActive(false);
                    Find("BTN-Buy").SetActive(false);
                    Find("BTN-TrialBuy").SetActive(true);
                }
                else if (player.state == 2)
                {// 已购
                    Find("BTN-Upgrade").SetActive(true);
                    Find("BTN-Buy").SetActive(false);
                    Find("BTN-TrialBuy").SetActive(false);
                }
                // 入队/布阵
                pbTeamPos teamPos = SingletonWindow<CharacterWindow>.Instance.FindTeamPos(mBaseId);
                if (teamPos != null)
                {
                    Find("BTN-Enqueue/Enqueue").SetActive(false);
                    Find("BTN-Enqueue/TeamPos").SetActive(true);
                    UISprite num = this.Find<UISprite>("BTN-Enqueue/TeamPos/1");
                    // Team position picks the badge sprite: pos 1 uses 007, pos 2 uses 005, and
                    // any other value uses 006.
                    switch (teamPos.pos)
                    {
                        case 1:
                            num.spriteName = "LAB-feixia007-normal";
                            break;
                        case 2:
                            num.spriteName = "LAB-feixia005-normal";
                            break;
                        default:
                            num.spriteName = "LAB-feixia006-normal";
                            break;
                    }
                }
                else
                {
                    Find("BTN-Enqueue/Enqueue").SetActive(true);
                    Find("BTN-Enqueue/TeamPos").SetActive(false);
                }

                // “升级”按钮
                if (mLevel < 5)
                {// 0~4
                    Find("BTN-Upgrade/Upgrade").SetActive(true);
                    Find("BTN-Upgrade/Break").SetActive(false);
                    Find("BTN-Upgrade/Attributes").SetActive(false);
                }
                else if (mLevel < 6)
                {// 5
                    Find("BTN-Upgrade/Upgrade").SetActive(false);
                    Find("BTN-Upgrade/Break").SetActive(true);
                    Find("BTN-Upgrade/Attributes").SetActive(false);
                }
                else
                {// 6
                    Find("BTN-Upgrade/Upgrade").SetActive(false);
                    Find("BTN-Upgrade/Break").SetActive(false);
                    Find("BTN-Upgrade/Attributes").SetActive(true);
                }
            }
            else
            {// 未解锁角色
                // Locked characters are shown at level 1, which RefreshStars then uses for the
                // star row.
                mLevel = 1;
                // “购买”按钮
                Find("BTN-TrialBuy").SetActive(false);
                Find("BTN-Enqueue").SetActive(false);
                Find("BTN-Upgrade").SetActive(false);
                Find("BTN-Buy").SetActive(true);
                // The unlock cost kind decides icon and price; any value other than gold, diamond
                // or fragment leaves both as they were.
                string buyType = data.GetUnlockCostType();
                switch (buyType)
                {
                    case "gold":
                        this.Find<UISprite>("BTN-Buy/Icon").spriteName = "ICO_gold_normal";
                        this.Find<UILabel>("BTN-Buy/Price").text = data.GetGoldCost().ToString();
                        break;
                    case "diamond":
                        this.Find<UISprite>("BTN-Buy/Icon").spriteName = "ICO_diamond_normal";
                        this.Find<UILabel>("BTN-Buy/Price").text = data.GetDiamondCost().ToString();
                        break;
                    case "fragment":
                        KeyValuePair<int, int> fragment = data.GetFragmentCost();
                        this.Find<UISprite>("BTN-Buy/Icon").spriteName = ConfigItemDataMgr.Get(fragment.Key).icon;
                        // 玩家拥有的碎片数量
                        pbItem playerItem = Singleton<User>.Instance.FindItem(fragment.Key);
                        // Price reads owned/required; for example, 3 held of 10 needed gives
                        // "3/10". No item record counts as 0.
                        this.Find<UILabel>("BTN-Buy/Price").text = (playerItem == null ? 0 : playerItem.num) + "/" + fragment.Value;
                        break;
                }
            }
            // These run for owned and locked characters alike, after mLevel has been set in either
            // branch.
            SetName(data.name);
            SetEngName(data.eng_name);
            SetDesc(data.desc);
            RefreshStars();
            SetSkill();
        }

        /// <summary>
        /// 刷新星级
        /// </summary>
        private void RefreshStars()
        {
            int star = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel).star;
            int maxStarByLevel = ConfigPlayerLvDataMgr.GetMaxStar(mBaseId);
            // Number of star sprites the row holds.
            int maxStar = 8;
            int i;
            UISprite starSprite;
            for (i = 1; i <= star; ++i)
            {
                starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                starSprite.enabled = true;
                starSprite.spriteName = "LAB-roleRating001-normal";
            }
            if (star < maxStarByLevel)
            {
                for (i = star + 1; i <= maxStarByLevel; ++i)
                {
                    starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                    starSprite.enabled = true;
                    starSprite.spriteName = "LAB-roleRating001-dissabled";
                }
            }
            if (maxStarByLevel < maxStar)
            {
                for (i = maxStarByLevel + 1; i <= maxStar; ++i)
                {
                    starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                    starSprite.enabled = false;
                }
            }
            // 角色头像/星星高亮
            if (mLevel == 6)
            {// 角色已突破
                for (i = 1; i <= star; ++i)
                {
                    starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                    starSprite.enabled = true;
                    starSprite.spriteName = "LAB-roleRating001-pressed";
                }
            }
        }

        public void SetName(string name)
        {
            this.Find<UILabel>("Name").text = name;
        }

        public void SetEngName(string engName)
        {
            this.Find<UILabel>("EngName").text = engName;
        }

        public void SetDesc(string desc)
        {
            this.Find<UILabel>("Desc").text = desc;
        }

        /// <summary>
        /// Always shows the level-1 skill, whatever mLevel is.
        /// </summary>
        public void SetSkill()
        {
            // 手动技能
            ConfigSkillData skillData = ConfigSkillDataMgr.GetByJob_Lv(mBaseId, 1);
            this.Find<UISprite>("SkillIcon").spriteName = skillData.icon;
            this.Find<UILabel>("SkillDesc").text = skillData.desc;
        }
        //-------------------------------------------------------------------------
        private void OnBuy(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            if (SingletonWindow<CharacterWindow>.Instance.IsOpened && !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
                OpenUpgradeInfo();
        }

        /// <summary>
        /// Toggles team membership. A character already in the working team is removed at once,
        /// with no dialog, and the change stays local until return. Otherwise the TeamEdit panel
        /// opens so a position can be picked.
        /// </summary>
        private void OnEnqueue(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            pbTeamPos teamPos = SingletonWindow<CharacterWindow>.Instance.FindTeamPos(mBaseId);
            if (teamPos != null)
            {// 出队
                // Remove works by reference, because FindTeamPos returned the list's own entry.
                SingletonWindow<CharacterWindow>.Instance._teamPosList.pos_list.Remove(teamPos);

                // The info panel and avatar badges are redrawn from the edited copy.
                RefreshData();
                AvatarPage.Instance.RefreshData();
                SingletonWindow<CharacterWindow>.Instance.TeamPosDirty = true;
            }
            else
            {// 站位编辑入队
                OpenTeamEdit();
            }
        }

        /// <summary>
        /// Swaps the info panel for TeamEdit, which reads the current character from AvatarPage.
        /// </summary>
        public void OpenTeamEdit()
        {
            Close();
            TeamEdit.Instance.Open();
        }

        /// <summary>
        /// Upgrade and attribute buttons both open the upgrade panel, where the level-dependent
        /// action is chosen.
        /// </summary>
        private void OnUpgrade(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            OpenUpgradeInfo();
        }

        private void OnAttributeBtnClick(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            OpenUpgradeInfo();
        }

        //------------------------------ Open/Close----------------------------
        public void OpenUpgradeInfo()
        {
            Close();
            AvatarPage.Instance.Close();
            UpgradeInfo.Instance.Open();
            UpgradeInfo.Instance.RefreshData(mBaseId, mLevel);
            Vector3 lclpos = AvatarPage.Instance.CurrentCharacter.transform.localPosition;
            AvatarPage.Instance.CurrentCharacter.transform.localPosition = new Vector3(lclpos.x + 0.8f, 0f, 0f);
        }
    }

    /// <summary>
    /// Detailed upgrade panel. It shows current stats next to the next level's gain, and its
    /// buttons request level-ups, a full upgrade, the level-5 break purchase or the unlock. It only
    /// sends commands; the static callbacks OnCharacterUnlock and OnCharacterUpgrade later call
    /// RefreshData with the new level.
    /// </summary>
    public class UpgradeInfo : DialogBase
    {
        public static UpgradeInfo Instance;

        private int mBaseId;
        private int mLevel;

        public UpgradeInfo(GameObject go) : base(go)
        {
            Instance = this;

            // Regular upgrade and break buttons share OnUpgrade; Upgrade chooses between them by
            // mLevel.
            Register("BTN-Upgrade").onClick += OnUpgrade;
            Register("BTN-UpgradeBreak").onClick += OnUpgrade;
            Register("BTN-UpgradeFull").onClick += OnUpgradeFull;
            Register("BTN-Buy").onClick += OnBuy;
        }

        public int BaseId
        {
            set { mBaseId = value; }
        }

        public void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Redraws everything for the given character and level. The level comes from the caller,
        /// such as CharacterInfo's mLevel, or 1 after an unlock.
        /// </summary>
        public void RefreshData(int baseId, int level)
        {
            mBaseId = baseId;
            mLevel = level;
            ConfigPlayerData data = ConfigPlayerDataMgr.Get(mBaseId);
            // --左侧--
            SetName(data.name);
            SetEngName(data.eng_name);
            RefreshStars();
            // --右侧--
            ConfigPlayerLvData currData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel);
            SetScoreAdd(currData);
            SetCoinAdd(currData);
            SetMagnetTime(currData);
            SetEjectTime(currData);
            SetGoldenStarTime(currData);
            SetManualSkill();
            SetPassiveSkills();
            // 按钮
            protobuf.pbPlayer player = Singleton<User>.Instance.FindPlayer(mBaseId);
            // Unowned characters and state 1 both get the buy layout; every other owned state gets
            // the upgrade controls.
            if (player != null && player.state != 1)
            {// 已解锁
                Find("BTN-Buy").SetActive(false);
                // Controls by level: below 5, upgrade and full upgrade; at 5, the break purchase;
                // at 6 or more, only the already-broken mark.
                if (mLevel < 5)
                {// 0~4
                    Find("BTN-Upgrade").SetActive(true);
                    Find("BTN-UpgradeFull").SetActive(true);
                    Find("ICO-UpgradeBreaked").SetActive(false);
                    Find("BTN-UpgradeBreak").SetActive(false);

                    // The gold price is used when the row has any gold cost, otherwise the diamond
                    // price. Upgrade applies the same rule when paying.
                    if (currData.gold > 0)
                    {
                        this.Find<UILabel>("BTN-Upgrade/Price").text = currData.gold.ToString();
                        this.Find<UISprite>("BTN-Upgrade/Icon").spriteName = "ICO_gold_normal";
                    }
                    else
                    {
                        this.Find<UILabel>("BTN-Upgrade/Price").text = currData.diamond.ToString();
                        this.Find<UISprite>("BTN-Upgrade/Icon").spriteName = "ICO_diamond_normal";
                    }
                    this.Find<UILabel>("BTN-UpgradeFull/Price").text = currData.quick_lv_up_diamond.ToString();
                }
                else if (mLevel < 6)
                {// 5
                    Find("BTN-Upgrade").SetActive(false);
                    Find("BTN-UpgradeFull").SetActive(false);
                    Find("ICO-UpgradeBreaked").SetActive(false);
                    Find("BTN-UpgradeBreak").SetActive(true);
                    // The break price comes from the purchase config with a currency suffix
                    // appended, and its icon is hidden.
                    this.Find<UILabel>("BTN-UpgradeBreak/Price").text = ConfigPurchaseDataMgr.GetBreakPrice(mBaseId) + "元";
                    Find("BTN-UpgradeBreak/Icon").SetActive(false);
                }
                else
                {// 6
                    Find("BTN-Upgrade").SetActive(false);
                    Find("BTN-UpgradeFull").SetActive(false);
                    Find("ICO-UpgradeBreaked").SetActive(true);
                    Find("BTN-UpgradeBreak").SetActive(false);
                }
            }
            else
            {// 未解锁
                Find("BTN-Buy").SetActive(true);
                Find("BTN-Upgrade").SetActive(false);
                Find("BTN-UpgradeFull").SetActive(false);
                Find("ICO-UpgradeBreaked").SetActive(false);
                Find("BTN-UpgradeBreak").SetActive(false);
                // Same cost display as the locked branch of CharacterInfo.RefreshData.
                string buyType = data.GetUnlockCostType();
                switch (buyType)
                {
                    case "gold":
                        this.Find<UISprite>("BTN-Buy/Icon").spriteName = "ICO_gold_normal";
                        this.Find<UILabel>("BTN-Buy/Price").text = data.GetGoldCost().ToString();
                        break;
                    case "diamond":
                        this.Find<UISprite>("BTN-Buy/Icon").spriteName = "ICO_diamond_normal";
                        this.Find<UILabel>("BTN-Buy/Price").text = data.GetDiamondCost().ToString();
                        break;
                    case "fragment":
                        KeyValuePair<int, int> fragment = data.GetFragmentCost();
                        this.Find<UISprite>("BTN-Buy/Icon").spriteName = ConfigItemDataMgr.Get(fragment.Key).icon;
                        // 玩家拥有的碎片数量
                        pbItem playerItem = Singleton<User>.Instance.FindItem(fragment.Key);
                        this.Find<UILabel>("BTN-Buy/Price").text = (playerItem == null ? 0 : playerItem.num) + "/" + fragment.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// 刷新星级
        /// </summary>
        private void RefreshStars()
        {
            // Same star painting as CharacterInfo.RefreshStars, applied to this panel's own
            // Stars/1 to Stars/8.
            int star = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel).star;
            int maxStarByLevel = ConfigPlayerLvDataMgr.GetMaxStar(mBaseId);
            int maxStar = 8;
            int i;
            UISprite starSprite;
            for (i = 1; i <= star; ++i)
            {
                starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                starSprite.enabled = true;
                starSprite.spriteName = "LAB-roleRating001-normal";
            }
            if (star < maxStarByLevel)
            {
                for (i = star + 1; i <= maxStarByLevel; ++i)
                {
                    starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                    starSprite.enabled = true;
                    starSprite.spriteName = "LAB-roleRating001-dissabled";
                }
            }
            if (maxStarByLevel < maxStar)
            {
                for (i = maxStarByLevel + 1; i <= maxStar; ++i)
                {
                    starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                    starSprite.enabled = false;
                }
            }
            // 角色头像/星星高亮
            if (mLevel == 6)
            {// 角色已突破
                for (i = 1; i <= star; ++i)
                {
                    starSprite = this.Find<UISprite>(string.Format("Stars/{0:d}", i));
                    starSprite.enabled = true;
                    starSprite.spriteName = "LAB-roleRating001-pressed";
                }
            }
        }

        public void SetName(string name)
        {
            this.Find<UILabel>("Name").text = name;
        }

        public void SetEngName(string engName)
        {
            this.Find<UILabel>("EngName").text = engName;
        }

        public void SetScoreAdd(ConfigPlayerLvData currData)
        {
            // Shows the score factor truncated to an integer percent and, below level 6, the
            // truncated increase to the next level. Example: 10.6 now and 15.2 next shows "10%"
            // and "+4%". At level 6 the increase label is blank and no next row is read.
            this.Find<UILabel>("ScoreAdd").text = (int)currData.point_co + "%";
            if (mLevel < 6)
            {// 1~5
                ConfigPlayerLvData nextData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel + 1);
                this.Find<UILabel>("ScoreAddInc").text = "+" + (int)(nextData.point_co - currData.point_co) + "%";
            }
            else
            {// 6
                this.Find<UILabel>("ScoreAddInc").text = string.Empty;
            }
        }

        public void SetCoinAdd(ConfigPlayerLvData currData)
        {
            // Same layout for the coin factor, with gold_co in place of point_co.
            this.Find<UILabel>("CoinAdd").text = (int)currData.gold_co + "%";
            if (mLevel < 6)
            {// 1~5
                ConfigPlayerLvData nextData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel + 1);
                this.Find<UILabel>("CoinAddInc").text = "+" + (int)(nextData.gold_co - currData.gold_co) + "%";
            }
            else
            {// 6
                this.Find<UILabel>("CoinAddInc").text = string.Empty;
            }
        }

        /// <summary>
        /// 吸铁石(磁铁)--保底持续时间
        /// </summary>
        /// <returns></returns>
        private float MagnetBaseTime()
        {
            // Base duration from buff config 12001; the per-level magnet value is a multiplier on
            // it.
            return ConfigBuffDataMgr.Get(12001).duration;
        }

        /// <summary>
        /// 弹射--保底持续时间
        /// </summary>
        /// <returns></returns>
        private float EjectBaseTime()
        {
            // Base duration from buff config 10001, multiplied by jet_time in SetEjectTime.
            return ConfigBuffDataMgr.Get(10001).duration;
        }

        /// <summary>
        /// 黄金星--保底持续时间
        /// </summary>
        /// <returns></returns>
        private float GoldenStarBaseTime()
        {
            // Base duration from buff config 19001, multiplied by gold_time in SetGoldenStarTime.
            return ConfigBuffDataMgr.Get(19001).duration;
        }

        public void SetMagnetTime(ConfigPlayerLvData currData)
        {
            // Time is multiplier × base duration, shown with at most one decimal: 1.25 × 6 gives
            // 7.5, and 2 × 6 gives 12. The bar fills to time / max_magnet. Below level 6, a second
            // bar and label show the next level's value and its gain.
            float magnetTime = currData.magnet * MagnetBaseTime();
            this.Find<UILabel>("MagnetTimeAdd").text = string.Format("{0:0.#}秒", magnetTime);
            this.Find<UISlider>("MagnetTimeBar").value = magnetTime / currData.max_magnet;
            // 进阶栏
            if (mLevel < 6)
            {// 1~5
                ConfigPlayerLvData nextData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel + 1);
                float nextMagTime = nextData.magnet * MagnetBaseTime();
                this.Find<UISlider>("MagnetTimeIncBar").value = nextMagTime / nextData.max_magnet;
                // Gain is next time minus current time, formatted like the main label with a
                // leading plus.
                this.Find<UILabel>("MagnetTimeAddInc").text = "+" + string.Format("{0:0.#}秒", nextMagTime - magnetTime);
            }
            else
            {// 6
                // At level 6 the next-level bar is emptied and its label cleared.
                this.Find<UISlider>("MagnetTimeIncBar").value = 0;
                this.Find<UILabel>("MagnetTimeAddInc").text = string.Empty;
            }
        }

        public void SetEjectTime(ConfigPlayerLvData currData)
        {
            // Same pattern as SetMagnetTime, using jet_time, max_jet_time and the eject base
            // duration.
            float ejectTime = currData.jet_time * EjectBaseTime();
            this.Find<UILabel>("EjectTimeAdd").text = string.Format("{0:0.#}秒", ejectTime);
            this.Find<UISlider>("EjectTimeBar").value = ejectTime / currData.max_jet_time;
            // 进阶栏
            if (mLevel < 6)
            {// 1~5
                ConfigPlayerLvData nextData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel + 1);
                float nextEjetTime = nextData.jet_time * EjectBaseTime();
                this.Find<UISlider>("EjectTimeIncBar").value = nextEjetTime / nextData.max_jet_time;
                this.Find<UILabel>("EjectTimeAddInc").text = "+" + string.Format("{0:0.#}秒", nextEjetTime - ejectTime);
            }
            else
            {//  6
                this.Find<UISlider>("EjectTimeIncBar").value = 0;
                this.Find<UILabel>("EjectTimeAddInc").text = string.Empty;
            }
        }

        public void SetGoldenStarTime(ConfigPlayerLvData currData)
        {
            // Same pattern again, using gold_time, max_gold_time and the golden-star base
            // duration.
            float goldStarTime = currData.gold_time * GoldenStarBaseTime();
            this.Find<UILabel>("GoldenStarTimeAdd").text = string.Format("{0:0.#}秒", goldStarTime);
            this.Find<UISlider>("GoldenStarTimeBar").value = goldStarTime / currData.max_gold_time;
            // 进阶栏
            if (mLevel < 6)
            {// 1~5
                ConfigPlayerLvData nextData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel + 1);
                float nextGoldStarTime = nextData.gold_time * GoldenStarBaseTime();
                this.Find<UISlider>("GoldenStarTimeIncBar").value = nextGoldStarTime / nextData.max_gold_time;
                this.Find<UILabel>("GoldenStarTimeAddInc").text = "+" + string.Format("{0:0.#}秒", nextGoldStarTime - goldStarTime);
            }
            else
            {// 6
                this.Find<UISlider>("GoldenStarTimeIncBar").value = 0;
                this.Find<UILabel>("GoldenStarTimeAddInc").text = string.Empty;
            }
        }

        public void SetManualSkill()
        {
            // 手动技能
            ConfigSkillData skillData = ConfigSkillDataMgr.GetByJob_Lv(mBaseId, 1);
            // The manual skill is always the level-1 skill row, matching CharacterInfo.SetSkill.
            this.Find<UISprite>("Skill/ManualSkillIcon").spriteName = skillData.icon;
            this.Find<UILabel>("Skill/ManualSkillDesc").text = skillData.desc;
        }

        public void SetPassiveSkills()
        {
            // Skill rows for levels 2 to 5 go into slots 1 to 4. A slot whose level is above
            // mLevel gets "_2" appended to its icon name and the unlock level added to its
            // description. Example: mLevel 3 leaves slots 1 and 2 normal and marks slots 3 and 4
            // (levels 4 and 5) as locked.
            for (int i = 2; i <= 5; ++i)
            {// 被动技能
                ConfigSkillData skillData = ConfigSkillDataMgr.GetByJob_Lv(mBaseId, i);
                this.Find<UISprite>(string.Format("Skill/SkillIcon_{0:d}", i - 1)).spriteName = (mLevel >= i ? skillData.icon : skillData.icon + "_2");
                this.Find<UILabel>(string.Format("Skill/SkillDesc_{0:d}", i - 1)).text = (mLevel >= i ? skillData.desc : skillData.desc + string.Format("【{0:d}级解锁】", i));
            }
        }
        //-------------------------------------------------------------------------

        private void OnUpgrade(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            // Runs the upgrade only when the window is open and not scrolling.
            if (SingletonWindow<CharacterWindow>.Instance.IsOpened && !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
                Upgrade();
        }

        /// <summary>
        /// 角色升级或突破
        /// </summary>
        public void Upgrade()
        {
            // At level 5 this requests a break purchase order. At any other level it pays with
            // gold when the row has a gold cost, else with diamonds. A shortfall opens an
            // OK/Cancel box whose OK opens the matching shop tab, and nothing is sent; otherwise
            // UpgradePlayerUserCmd goes out. Each send is followed by
            // Framework.Instance.SetTimeout.
            if (mLevel == 5)
            {// 突破
                ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.GetBreakPurchaseData(mBaseId);
                // The purchase row is stored on PluginResponse before the order request is sent.
                PluginResponse.Instance.m_cpd = purchaseData;
                Cmd.PurchaseOrderRequestCmd cmd = new Cmd.PurchaseOrderRequestCmd();
                cmd.data.id = purchaseData.id;

                Framework.Send(cmd);
                Framework.Instance.SetTimeout();//判断同步超时，超时则搁置等待下一次同步。
            }
            else
            {// 升级
                ConfigPlayerLvData currData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel);
                if (currData.gold > 0)
                {// 金币升级
                    // Balance check only; the server command carries just the character id.
                    if (currData.gold > Singleton<User>.Instance.gold)
                    {
                        ConfigTipsData data = ConfigTipsDataMgr.Get(28006); // 金币不足，是否购买金币?
                        string msg = string.Format(data.content, currData.gold);
                        MessageBox.Open(data.caption, msg, MessageBox.Mode.OkCancel, delegate(System.Array args) { SingletonWindow<PurchaseWindow>.Instance.OpenGold(); }, null, null);
                    }
                    else
                    {
                        Cmd.UpgradePlayerUserCmd cmd = new Cmd.UpgradePlayerUserCmd();
                        cmd.data.id = mBaseId;
                        Framework.Send(cmd);
                        Framework.Instance.SetTimeout();
                    }
                }
                else
                {// 钻石升级
                    if (currData.diamond > Singleton<User>.Instance.diamond)
                    {
                        ConfigTipsData data = ConfigTipsDataMgr.Get(28005); // 宝石不足，是否购买宝石?
                        string msg = string.Format(data.content, currData.diamond);
                        MessageBox.Open(data.caption, msg, MessageBox.Mode.OkCancel, delegate(System.Array args) { SingletonWindow<PurchaseWindow>.Instance.OpenDiamond(); }, null, null);
                    }
                    else
                    {
                        Cmd.UpgradePlayerUserCmd upgradecmd = new Cmd.UpgradePlayerUserCmd();
                        upgradecmd.data.id = mBaseId;
                        Framework.Send(upgradecmd);
                        Framework.Instance.SetTimeout();
                    }
                }
            }
        }

        private void OnUpgradeFull(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            if (SingletonWindow<CharacterWindow>.Instance.IsOpened && !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
            {
                // Full upgrade is always priced in diamonds from quick_lv_up_diamond. With enough
                // diamonds it sends UpgradeAllPlayerUserCmd for this character; otherwise the
                // diamond shop prompt opens.
                ConfigPlayerLvData currData = ConfigPlayerLvDataMgr.GetData(mBaseId, mLevel);
                if (currData.quick_lv_up_diamond > Singleton<User>.Instance.diamond)
                {
                    ConfigTipsData data = ConfigTipsDataMgr.Get(28005); // 宝石不足，是否购买宝石?
                    string msg = string.Format(data.content, currData.quick_lv_up_diamond);
                    MessageBox.Open(data.caption, msg, MessageBox.Mode.OkCancel, delegate(System.Array args) { SingletonWindow<PurchaseWindow>.Instance.OpenDiamond(); }, null, null);
                }
                else
                {
                    Cmd.UpgradeAllPlayerUserCmd cmd = new Cmd.UpgradeAllPlayerUserCmd();
                    cmd.data.id = mBaseId;
                    Framework.Send(cmd);
                    Framework.Instance.SetTimeout();
                }
            }
        }

        private void OnBuy(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            Buy();
        }

        public void Buy()
        {
            // Unlocks the character with the cost kind from config, mapped to the cost_type sent:
            // gold 2, diamond 1, fragment 3. Gold and diamond shortfalls open the shop prompt. A
            // fragment shortfall offers to make up the difference in diamonds.
            if (SingletonWindow<CharacterWindow>.Instance.IsOpened && !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
            {
                ConfigPlayerData data = ConfigPlayerDataMgr.Get(mBaseId);
                string buyType = data.GetUnlockCostType();
                switch (buyType)
                {
                    case "gold":
                        if (data.GetGoldCost() > Singleton<User>.Instance.gold)
                        {
                            ConfigTipsData msgData = ConfigTipsDataMgr.Get(28006); // 金币不足，是否购买金币?
                            string msg = string.Format(msgData.content, data.GetGoldCost());
                            MessageBox.Open(msgData.caption, msg, MessageBox.Mode.OkCancel, delegate(System.Array args) { SingletonWindow<PurchaseWindow>.Instance.OpenGold(); }, null, null);
                        }
                        else
                        {
                            SendUnlockCmd(2);
                        }
                        break;
                    case "diamond":
                        if (data.GetDiamondCost() > Singleton<User>.Instance.diamond)
                        {
                            ConfigTipsData msgData = ConfigTipsDataMgr.Get(28005); // 宝石不足，是否购买宝石?
                            string msg = string.Format(msgData.content, data.GetDiamondCost());
                            MessageBox.Open(msgData.caption, msg, MessageBox.Mode.OkCancel, delegate(System.Array args) { SingletonWindow<PurchaseWindow>.Instance.OpenDiamond(); }, null, null);
                        }
                        else
                        {
                            SendUnlockCmd(1);
                        }
                        break;
                    case "fragment":
                        KeyValuePair<int, int> fragment = data.GetFragmentCost();
                        pbItem playerItem = Singleton<User>.Instance.FindItem(fragment.Key);
                        if (playerItem == null)
                        {// 碎片不足
                            ConfigTipsData tipData = ConfigTipsDataMgr.Get(22005);
                            // With no fragments held, the shortfall is the full count, so the
                            // quoted price is the whole diamond cost: 10 needed at 100 diamonds
                            // gives ceil(10 × 100 / 10) = 100.
                            int costDiamond = Mathf.CeilToInt(fragment.Value * (float)data.GetDiamondCost() / fragment.Value);
                            string tip = string.Format(tipData.content, fragment.Value, costDiamond);
                            PromptBox.Open(tip, tipData.caption, delegate
                            {
                                // On confirm, the balance is compared with the full
                                // GetDiamondCost(); then either a shortage prompt shows or cost
                                // type 3 is sent.
                                if (data.GetDiamondCost() > Singleton<User>.Instance.diamond)
                                    PromptBox.Open("宝石不足，请先购买宝石!", "提 示", null, null);
                                else
                                    SendUnlockCmd(3);
                            }, null);
                        }
                        else if (playerItem.num < fragment.Value)
                        {// 碎片不足
                            ConfigTipsData tipData = ConfigTipsDataMgr.Get(22005);
                            // Quoted diamonds scale with the missing share, rounded up: 10 needed,
                            // 4 held and cost 100 gives ceil(6 × 100 / 10) = 60.
                            int costDiamond = Mathf.CeilToInt((fragment.Value - playerItem.num) * (float)data.GetDiamondCost() / fragment.Value);
                            string tip = string.Format(tipData.content, fragment.Value, costDiamond);
                            PromptBox.Open(tip, tipData.caption, delegate
                            {
                                if (data.GetDiamondCost() > Singleton<User>.Instance.diamond)
                                    PromptBox.Open("宝石不足，请先购买宝石!", "提 示", null, null);
                                else
                                    SendUnlockCmd(3);
                            }, null);
                        }
                        else
                        {
                            // Enough fragments: unlock with cost type 3 straight away.
                            SendUnlockCmd(3);
                        }
                        break;
                }
            }
        }

        private void SendUnlockCmd(int costType)
        {
            // Builds and sends the unlock request for mBaseId with the given cost type, then arms
            // the framework timeout like every other request here.
            Cmd.UnlockPlayerUserCmd cmd = new Cmd.UnlockPlayerUserCmd();
            cmd.data.base_id = mBaseId;
            cmd.data.cost_type = costType;

            Framework.Send(cmd);
            Framework.Instance.SetTimeout();
        }

        //------------------------------ Open/Close----------------------------

        public void OpenCharacterInfo()
        {
            // Reverse of CharacterInfo.OpenUpgradeInfo: closes this panel, reopens the info panel
            // and avatar strip, and moves the model back 0.8 units on x.
            Instance.Close();
            CharacterInfo.Instance.Open();
            AvatarPage.Instance.Open();
            Vector3 lclpos = AvatarPage.Instance.CurrentCharacter.transform.localPosition;
            AvatarPage.Instance.CurrentCharacter.transform.localPosition = new Vector3(lclpos.x - 0.8f, 0f, 0f);
        }
    }

    /// <summary>
    /// Avatar strip and character carousel. mCurrCharIdx indexes both the character config list and
    /// CityView's team models, while the strip shows pages of NumAvatarSlot slots, tracked by
    /// 1-based mCurrPageNum and mCurrSlotNum. Every move keeps idx = (page - 1) × 5 + slot - 1 and
    /// places CharacterAnchor at x = 3 × idx. For example, page 2, slot 3 is index 7 at x 21.
    /// </summary>
    public class AvatarPage : DialogBase
    {
        public static AvatarPage Instance;

        private static readonly int NumAvatarSlot = 5;

        /// <summary>
        /// Character configs in display order; index i here is also CityView's team model i.
        /// </summary>
        private List<ConfigPlayerData> mCharacterDatas;
        private int mNumPage;
        private int mCurrPageNum;
        private Transform mCurrSlotIcon; // 当前头像指示光圈
        private GameObject mPurchasedIcon; // 已购买图标

        private int mCurrSlotNum;
        private Transform _characterAnchor;
        private TeamCharacter[] _team;
        private Avatar[] mAvatarSlots = new Avatar[NumAvatarSlot];
        private int mCurrCharIdx; // 当前主角队列下标
        /// <summary>
        /// Frame of the last handled swipe; it starts at -1 so the first swipe always passes.
        /// </summary>
        private int mLastSwipeFrame = -1;
        /// <summary>
        /// One dot per page. The current page's dot uses the fanye002 sprite, and the neighbour
        /// repainted by PageSwitch uses fanye001.
        /// </summary>
        private UISprite[] mPageCirclePoints;

        //-------------------
        //--- constructor ---
        //-------------------
        public AvatarPage(GameObject go) : base(go)
        {
            Instance = this;
            mCharacterDatas = ConfigPlayerDataMgr.GetPlayerList();
            if(mCharacterDatas == null) Logger.Error("ConfigPlayerData表为空。");
            mCurrCharIdx = 0;
            // The first model is shown and reset to match mCurrCharIdx 0.
            CurrentTeamCharacter.gameObject.SetActive(true);
            CurrentTeamCharacter.Reset();

            mCurrSlotIcon = Find("SlotIcon").transform;
            // The purchased mark lives under the window's own root rather than this dialog, so it
            // is looked up through CharacterWindow's Wnd.
            mPurchasedIcon = Utils.Find(SingletonWindow<CharacterWindow>.Instance.Wnd, "AnchorC/Center/Purchased");
            // 页码、page point
            mNumPage = Mathf.CeilToInt(mCharacterDatas.Count / (float)NumAvatarSlot);
            mPageCirclePoints = new UISprite[mNumPage];
            // Dots are named Page_1 to Page_N.
            for (int i = 1; i <= mNumPage; ++i)
            { // 对UI数据结构所了解，约定了命名方式
                mPageCirclePoints[i - 1] = this.Find<UISprite>(string.Format("Page_{0:d}", i));
            }
            // With a single page, the dots Page_1 and Page_2 are both hidden.
            if (mNumPage == 1)
            {// 隐藏page point
                this.Find<UISprite>(string.Format("Page_{0:d}", 1)).gameObject.SetActive(false);
                this.Find<UISprite>(string.Format("Page_{0:d}", 2)).gameObject.SetActive(false);
            }
            Register("LeftArrow").onClick += OnLeft;
            Register("RightArrow").onClick += OnRight;
            mCurrPageNum = 1;
            mCurrSlotNum = 1;

            // Builds the five fixed slot objects, Avatar_1 to Avatar_5; which character each shows
            // depends on the current page.
            for (int i = 1; i <= NumAvatarSlot; ++i)
            {
                string slotPath = string.Format("Avatar_{0:d}", i);
                GameObject slotGo = Find(slotPath);
                UISprite icon = this.Find<UISprite>(string.Format("{0:s}/Background", slotPath));
                UISprite posIcon = this.Find<UISprite>(string.Format("{0:s}/TeamPos", slotPath));
                UISprite activityIcon = this.Find<UISprite>(string.Format("{0:s}/ActivityType", slotPath));
                Avatar avatar = new Avatar(i, slotGo, icon, posIcon, activityIcon);
                mAvatarSlots[i - 1] = avatar;
            }

            // Slots and HUD are drawn, the info panel gets the first character, and swipes from
            // InputMgr start arriving here.
            RefreshData();
            CharacterInfo.Instance.RefreshData(CurrentCharacterId);
            InputMgr.OnTouchEvent += OnSwipeCharacter;
        }

        public void Reset()
        {
            // Back to page 1, slot 1. ClickSlot moves to index 0, and the anchor is then set to
            // zero outright, which matches x = 3 × 0.
            mCurrPageNum = 1;
            ClickSlot(1);
            this.CharacterAnchor.localPosition = Vector3.zero;
        }

        public int CurrentCharacterId
        {
            // The same index selects both the config row and the team model.
            get { return mCharacterDatas[mCurrCharIdx].id; }
        }

        public GameObject CurrentCharacter
        {
            get { return CityView.Instance.GetTeamChar(mCurrCharIdx).gameObject; }
        }

        public Transform CharacterAnchor
        {
            get
            {
                // Cached from CityView on first use.
                if(_characterAnchor == null)
                    _characterAnchor = CityView.Instance.characterAnchor;
                return _characterAnchor;
            }
        }

        public TeamCharacter CurrentTeamCharacter
        {
            get { return CityView.Instance.GetTeamChar(mCurrCharIdx); }
        }

        public TeamCharacter GetTeamChar(int teamCharIdx)
        {
            return CityView.Instance.GetTeamChar(teamCharIdx);
        }

        public TeamCharacter[] Team
        {
            get
            {
                // Team array cached on first use; its Length is the wrap point for swipes.
                if(_team == null)
                    _team = CityView.Instance.CharacterTeam;
                return _team;
            }
        }


        public void OnDestroy()
        {
            // Guarded so the InputMgr handler is removed only once.
            if(Instance != null)
            {
                InputMgr.OnTouchEvent -= OnSwipeCharacter;
                Instance = null;
            }
        }

        public override void Open()
        {
            base.Open();
            RefreshData();
        }

        public override void Close()
        {
            base.Close();
            // Hiding the strip also hides the trial HUD.
            CharacterWindow.TrialHUD.Instance.Show(false);
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// 刷新试用/活动/升级按钮的数据
        /// </summary>
        public void RefreshData()
        {
            RefreshTrialHud();
            RefreshAvatarSlots();
        }

        /// <summary>
        /// 刷新试用HUD
        /// </summary>
        private void RefreshTrialHud()
        {
            // Hides the HUD, then shows it for the current character. State 1 shows the Shiyong
            // countdown to the player's timeout. Otherwise, if the last shop bundle matched by
            // IsCharacterLibao has a positive end timestamp, it shows the Youhui countdown.
            CharacterWindow.TrialHUD.Instance.Show(false);
            pbPlayer player = Singleton<User>.Instance.FindPlayer(CurrentCharacterId);
            if(player != null && player.state == 1 /*试用状态*/)
            {
                CharacterWindow.TrialHUD.Instance.Show(true, CharacterWindow.TrialHUD.TrialType.Shiyong, player.timeout_timestamp);
                return;
            }
            // 优惠礼包
            List<ConfigItemShopData> libaos = ConfigItemShopDataMgr.GetLibaoList();
            ConfigItemShopData libaoData = null;
            // Every entry is checked, so when several match, the last one wins.
            foreach(ConfigItemShopData data in libaos)
            {
                if(data.IsCharacterLibao(CurrentCharacterId))
                {
                    libaoData = data;
                }
            }
            if(libaoData != null)
            {
                int endTimestamp = libaoData.GetEndTimestamp();
                if(endTimestamp > 0)
                    CharacterWindow.TrialHUD.Instance.Show(true, CharacterWindow.TrialHUD.TrialType.Youhui, endTimestamp);
            }
        }

        /// <summary>
        /// 是否已购买标记
        /// </summary>
        public void RefreshPurchasedIcon()
        {
            pbPlayer player = Singleton<User>.Instance.FindPlayer(CurrentCharacterId);
            // Only state 2 turns the mark on; unowned characters and every other state hide it.
            if(player != null && player.state == 2 /*已购买状态*/)
            { // 显示已购买图标
                mPurchasedIcon.SetActive(true);
            }
            else
            { // 不显示已购买图标
                mPurchasedIcon.SetActive(false);
            }
        }

        /// <summary>
        /// 刷新头像
        /// </summary>
        private void RefreshAvatarSlots()
        {
            for(int i = 0; i < NumAvatarSlot; ++i)
            {
                mAvatarSlots[i].RefreshData();
            }
        }
        //-------------------------------------------------------------------------
        private void OnSwipeCharacter(InputMgr.TouchType swipeType)
        {
            // A left swipe moves to the next character, a right swipe to the previous one; other
            // touch types are ignored.
            if(swipeType == InputMgr.TouchType.SwipeLeft)
            {
                SoundManager.PlayCharScrollingSnd();
                SwipeCharacter(true);
            }
            else if(swipeType == InputMgr.TouchType.SwipeRight)
            {
                SoundManager.PlayCharScrollingSnd();
                SwipeCharacter(false);
            }
        }

        public void SwipeCharacter(bool left)
        {
            // Moves one character forward (left) or back, and only while the info panel is open
            // and TeamEdit is closed. At the ends it wraps through SwithToFirstCharacter or
            // SwithToLastCharacter, and at a page edge it hands off to PageSwitch. Otherwise it
            // animates the anchor by 3 units over 0.3 s.
            if(!SingletonWindow<CharacterWindow>.Instance.IsOpened ||
                SingletonWindow<CharacterWindow>.Instance.IsScrolling)
                return;
            // One swipe arrives twice in the same frame (InputMgr and TeamSwipeController); the wrap
            // and page-turn paths set no IsScrolling, so the second call is dropped here.
            if(mLastSwipeFrame == Time.frameCount)
                return;
            mLastSwipeFrame = Time.frameCount;
            if(!CharacterWindow.CharacterInfo.Instance.opened ||
                CharacterWindow.TeamEdit.Instance.opened)
                return;
            if(left)
            {
                // The last index wraps to the first character.
                if(mCurrCharIdx == Team.Length - 1)
                {
                    SwithToFirstCharacter();
                    return;
                }
                // 更改选中的角色头像
                if(mCurrSlotNum < NumAvatarSlot)
                {// 不换页
                    ++mCurrSlotNum;
                }
                else
                { // 换页
                    PageSwitch(!left, 1);
                    return;
                }
            }
            else
            {
                // Index 0 wraps to the last character.
                if(mCurrCharIdx == 0)
                {
                    SwithToLastCharacter();
                    return;
                }
                // 更改选中的角色头像
                if(mCurrSlotNum > 1)
                {// 不换页
                    --mCurrSlotNum;
                }
                else
                { // 换页
                    PageSwitch(!left, NumAvatarSlot);
                    return;
                }
            }
            int step;
            if(left)
            {
                // The incoming model is activated and reset before the tween, so it is visible as
                // it slides in.
                step = 3;
                TeamCharacter teamChar = CityView.Instance.GetTeamChar(mCurrCharIdx + 1);
                teamChar.gameObject.SetActive(true);
                teamChar.Reset();
            }
            else
            {
                step = -3;
                TeamCharacter teamChar = CityView.Instance.GetTeamChar(mCurrCharIdx - 1);
                teamChar.gameObject.SetActive(true);
                teamChar.Reset();
            }
            // mCurrSlotNum has already moved, while mCurrCharIdx moves only in OnComplete, so
            // IsScrolling blocks other navigation until the two agree.
            SingletonWindow<CharacterWindow>.Instance.IsScrolling = true;
            Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
            parms.Prop("localPosition", new Vector3(step + CharacterAnchor.localPosition.x, 0, 0))
            .Ease(Holoville.HOTween.EaseType.EaseOutBack).OnComplete(() =>
            {
                // Completion hides the old model and advances the index. It then redraws info, the
                // new slot, the ring, the purchased mark and the HUD before releasing IsScrolling.
                CurrentTeamCharacter.OnFocus(false);
                CurrentCharacter.SetActive(false);
                mCurrCharIdx = (!left ? mCurrCharIdx - 1 : mCurrCharIdx + 1);
                CurrentTeamCharacter.OnFocus(true);
                CharacterInfo.Instance.RefreshData(CurrentCharacterId);
                mAvatarSlots[mCurrSlotNum - 1].RefreshData();
                mCurrSlotIcon.localPosition = mAvatarSlots[mCurrSlotNum - 1].tr.localPosition;
                RefreshPurchasedIcon();
                RefreshTrialHud();
                SingletonWindow<CharacterWindow>.Instance.IsScrolling = false;
            });
            Holoville.HOTween.HOTween.To(CharacterAnchor, 0.3f, parms);
        }

        public ConfigPlayerData GetCharacterData(int slot)
        {
            // Maps a 1-based slot on the current page to a config row, or null past the end.
            // Example with 12 characters on page 3: slot 2 gives position 12 and row 11, while
            // slot 3 gives 13, which returns null and shows an empty slot.
            int charDataIdx = (mCurrPageNum - 1) * NumAvatarSlot + slot;
            if(charDataIdx > mCharacterDatas.Count) return null;
            return mCharacterDatas[charDataIdx - 1];
        }

        /// <summary>
        /// 翻页换页
        /// </summary>
        private void PageSwitch(bool left, int slot)
        {
            // Turns to the previous page (left true) or the next, wrapping at both ends, then
            // jumps without animation to the given slot on that page. It first drops back from
            // TeamEdit to the info panel. With a single page, it keeps page 1 and only moves the
            // slot.
            if(CharacterWindow.TeamEdit.Instance.opened)
            {
                CharacterWindow.TeamEdit.Instance.Close();
                CharacterWindow.CharacterInfo.Instance.Open();
            }
            if(mNumPage == 1)
            {
            }
            else if(left)
            {
                // Moving back repaints the page just left (index mCurrPageNum after the decrement)
                // and the new one.
                if(mCurrPageNum > 1)
                {
                    --mCurrPageNum;
                    mPageCirclePoints[mCurrPageNum].spriteName = "LAB-fanye001-normal";
                    mPageCirclePoints[mCurrPageNum - 1].spriteName = "LAB-fanye002-normal";
                }
                else
                {
                    // Wrap from page 1 to the last page.
                    mCurrPageNum = mNumPage;
                    mPageCirclePoints[mCurrPageNum - 2].spriteName = "LAB-fanye001-normal";
                    mPageCirclePoints[mCurrPageNum - 1].spriteName = "LAB-fanye002-normal";
                }
            }
            else
            {
                if(mCurrPageNum < mNumPage)
                {
                    ++mCurrPageNum;
                    mPageCirclePoints[mCurrPageNum - 2].spriteName = "LAB-fanye001-normal";
                    mPageCirclePoints[mCurrPageNum - 1].spriteName = "LAB-fanye002-normal";
                }
                else
                {
                    // Wrap from the last page back to page 1.
                    mCurrPageNum = 1;
                    mPageCirclePoints[mCurrPageNum].spriteName = "LAB-fanye001-normal";
                    mPageCirclePoints[mCurrPageNum - 1].spriteName = "LAB-fanye002-normal";
                }
            }

            // The target index and the anchor jump keep x = 3 × idx. Going from index 4 to page 2,
            // slot 1 (index 5) moves the anchor 3 units.
            int idx = (mCurrPageNum - 1) * NumAvatarSlot + slot - 1;
            int step = 3 * (idx - mCurrCharIdx);
            this.CharacterAnchor.localPosition = new Vector3(step + this.CharacterAnchor.localPosition.x, 0, 0);
            // The old model loses focus and is hidden; the target one is shown, focused and reset.
            CurrentTeamCharacter.OnFocus(false);
            CurrentCharacter.SetActive(false);
            GetTeamChar(idx).gameObject.SetActive(true);
            mCurrCharIdx = idx;
            CurrentTeamCharacter.OnFocus(true);
            CurrentTeamCharacter.Reset();
            mCurrSlotNum = slot;
            CharacterInfo.Instance.RefreshData(CurrentCharacterId);
            mCurrSlotIcon.localPosition = mAvatarSlots[mCurrSlotNum - 1].tr.localPosition;
            RefreshPurchasedIcon();
            // Full refresh: redraws all five slots for the new page, plus the HUD.
            RefreshData();
        }

        /// <summary>
        /// 切换到第一个角色
        /// </summary>
        private void SwithToFirstCharacter()
        {
            // Jumps to index 0, page 1, slot 1 and anchor zero, without a tween.
            int idx = 0;
            this.CharacterAnchor.localPosition = Vector3.zero;
            CurrentTeamCharacter.OnFocus(false);
            CurrentTeamCharacter.gameObject.SetActive(false);
            GetTeamChar(idx).gameObject.SetActive(true);
            mCurrCharIdx = idx;
            CurrentTeamCharacter.OnFocus(true);
            mCurrPageNum = 1;
            mCurrSlotNum = 1;
            CharacterInfo.Instance.RefreshData(CurrentCharacterId);
            mCurrSlotIcon.localPosition = mAvatarSlots[mCurrSlotNum - 1].tr.localPosition;
            RefreshPurchasedIcon();
            RefreshData();
        }

        /// <summary>
        /// 切换到最后一个角色
        /// </summary>
        private void SwithToLastCharacter()
        {
            // The last index comes from the config's maximum player id taken modulo 100, less one.
            // The anchor goes to 3 × idx to match.
            int idx = ConfigPlayerDataMgr.GetPlayerMaxID() % 100 - 1;
            this.CharacterAnchor.transform.localPosition = new Vector3(idx * 3, 0, 0);
            CurrentTeamCharacter.OnFocus(false);
            CurrentTeamCharacter.gameObject.SetActive(false);
            GetTeamChar(idx).gameObject.SetActive(true);
            mCurrCharIdx = idx;
            CurrentTeamCharacter.OnFocus(true);
            // Page and slot follow from idx: 11 gives page 3, slot 2. With one page, idx / 5 is 0
            // anyway.
            if(mNumPage == 1)
            {
                mCurrPageNum = 1;
                mCurrSlotNum = idx % NumAvatarSlot + 1;
            }
            else
            {
                // The page and slot are derived from the last character's index.
                mCurrPageNum = idx / NumAvatarSlot + 1;
                mCurrSlotNum = idx % NumAvatarSlot + 1;
            }
            CharacterInfo.Instance.RefreshData(CurrentCharacterId);
            mCurrSlotIcon.localPosition = mAvatarSlots[mCurrSlotNum - 1].tr.localPosition;
            RefreshPurchasedIcon();
            RefreshData();
        }

        private void OnLeft(GameObject go)
        {
            // Arrow buttons jump to slot 1 of the previous or next page.
            SoundManager.PlayBtnClickSnd();
            if(SingletonWindow<CharacterWindow>.Instance.IsOpened &&
                !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
                PageSwitch(true, 1);
        }

        private void OnRight(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            if(SingletonWindow<CharacterWindow>.Instance.IsOpened &&
                !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
                PageSwitch(false, 1);
        }

        public void OnClickSlot(int slot)
        {
            // Ignores a click on the slot already selected, and any click while the window is
            // tweening or scrolling.
            if(slot == mCurrSlotNum ||
                !SingletonWindow<CharacterWindow>.Instance.IsOpened ||
                SingletonWindow<CharacterWindow>.Instance.IsScrolling)
                return;

            ClickSlot(slot);
        }

        private void ClickSlot(int slot)
        {
            // Selects a slot on the current page without animation, closing TeamEdit first. A slot
            // past the end of the list does nothing. The anchor moves 3 units per slot: going from
            // slot 4 to slot 2 moves it -6.
            if(CharacterWindow.TeamEdit.Instance.opened)
            {
                CharacterWindow.TeamEdit.Instance.Close();
                CharacterWindow.CharacterInfo.Instance.Open();
            }

            int idx = (mCurrPageNum - 1) * NumAvatarSlot + slot - 1;
            if(idx < mCharacterDatas.Count)
            {
                int step = -3 * (mCurrSlotNum - slot);
                CurrentCharacter.SetActive(false);
                GetTeamChar(idx).gameObject.SetActive(true);
                mCurrCharIdx = idx;
                CurrentTeamCharacter.Reset();
                CurrentTeamCharacter.OnFocus(true);
                this.CharacterAnchor.localPosition = new Vector3(step + this.CharacterAnchor.localPosition.x, 0, 0);
                mCurrSlotNum = slot;
                mCurrSlotIcon.localPosition = mAvatarSlots[mCurrSlotNum - 1].tr.localPosition;
                CharacterInfo.Instance.RefreshData(CurrentCharacterId);
                mAvatarSlots[mCurrSlotNum - 1].RefreshData();
                RefreshTrialHud();
                RefreshPurchasedIcon();
            }
        }
        //----------------------
        //------ notifications

        public void OnCharacterUnlock()
        {
            // After an unlock, the upgrade panel is redrawn at level 1.
            CharacterWindow.UpgradeInfo.Instance.RefreshData(CurrentCharacterId, 1);
        }

        public void OnCharacterUpgrade()
        {
            // The new level is read back from the user's player record, so that record must
            // already hold the upgraded player.
            CharacterWindow.UpgradeInfo.Instance.RefreshData(CurrentCharacterId, Singleton<User>.Instance.FindPlayer(CurrentCharacterId).lv);
            Instance.CurrentTeamCharacter.PlayUpgradeFx();
            SoundManager.PlayCharUpgradeSnd();
            // The voice clip name is the model config's eng_name followed by "_shengji".
            SoundManager.PlayVoice(string.Format("{0}_shengji", this.CurrentTeamCharacter.config.eng_name));
        }
        //-------------------------------------------------------------------------
        public class Avatar
        {
            /// <summary>
            /// One of the five fixed slots. slot is 1-based and constant, while the character shown
            /// depends on AvatarPage's current page.
            /// </summary>
            public int slot;
            public Transform tr;
            public UISprite icon; // 头像
            public UISprite posIcon; // 站位标识
            public UISprite activityIcon; // 活动标识
            public UISprite outlineIcon; // 角色头像/星星高亮标识

            public Avatar(int slot, GameObject go, UISprite icon, UISprite posIcon, UISprite activityIcon)
            {
                tr = go.transform;
                this.slot = slot;
                this.icon = icon;
                this.posIcon = posIcon;
                this.activityIcon = activityIcon;
                UIEventListener.Get(go).onClick += OnClick;
            }

            public void RefreshData()
            {
                // 头像、是否上主角队列、主角等级和星级、主角所有试用/活动/哪个阶段的升级服务
                // 以一个号位为单位：角色头像/试用与升级与促销活动/主角等级与星级/上主角队列标识 <-- 最上层显示一个光圈(指示当前主角)
                // UI上把未解锁的显示(灰色剪影、解锁按钮); 已解锁显示新手教程、升级服务
                ConfigPlayerData charData = AvatarPage.Instance.GetCharacterData(slot);
                // charData is null for slots past the end of the list; those get the empty-slot
                // look below.
                if(charData != null)
                {
                    icon.spriteName = charData.icon;
                    pbTeamPos teamPos = SingletonWindow<CharacterWindow>.Instance.FindTeamPos(charData.id);
                    if(teamPos != null)
                    { // 显示上下场队列标识
                        posIcon.enabled = true;
                        // The badge sprite name is built from the position digit; for example, pos
                        // 2 gives "LAB-feixia002-normal".
                        posIcon.spriteName = string.Format("LAB-feixia00{0:d}-normal", teamPos.pos);
                    }
                    else
                    { // 不显示上下场队列标识
                        posIcon.enabled = false;
                    }
                    pbPlayer player = Singleton<User>.Instance.FindPlayer(charData.id);
                    // Owned characters show the trial mark only in state 1. Unowned ones show the
                    // promotion mark whenever a shop bundle matches, without checking its end
                    // time.
                    if(player != null)
                    {
                        if(player.state == 1)
                        { // 显示试用标记
                            activityIcon.enabled = true;
                            activityIcon.spriteName = "LAB-afreetrial003-normal";
                        }
                        else
                        { // 不显示
                            activityIcon.enabled = false;
                        }
                    }
                    else
                    {
                        List<ConfigItemShopData> libaos = ConfigItemShopDataMgr.GetLibaoList();
                        ConfigItemShopData libaoData = null;
                        foreach(ConfigItemShopData data in libaos)
                        {
                            if(data.IsCharacterLibao(charData.id))
                            {
                                libaoData = data;
                            }
                        }
                        if(libaoData != null)
                        { // 显示限时优惠标记
                            activityIcon.enabled = true;
                            activityIcon.spriteName = "LAB-youhuicuxiao002-normal";
                        }
                        else
                        { // 不显示
                            activityIcon.enabled = false;
                        }
                    }
                }
                else
                {
                    icon.spriteName = "BG-touxiang001-dissabled";
                    posIcon.enabled = false;
                    activityIcon.enabled = false;
                }
            }

            private void OnClick(GameObject go)
            {
                SoundManager.PlayBtnClickSnd();
                // Selection goes through AvatarPage.OnClickSlot, which applies the open and
                // scrolling checks.
                AvatarPage.Instance.OnClickSlot(slot);
            }
        }
    } // AvatarPage

    /// <summary>
    /// Countdown badge shown by AvatarPage.RefreshTrialHud; a plain class that holds the root
    /// object, background sprite and label.
    /// </summary>
    public class TrialHUD
    {
        public static TrialHUD Instance;

        public enum TrialType
        {
            Shiyong,
            Youhui,
        }

        public GameObject go;
        private UISprite mBackground;
        public UILabel trialTxt;

        public TrialHUD(GameObject go, UISprite bg, UILabel trialTxt)
        {
            Instance = this;
            this.go = go;
            mBackground = bg;
            this.trialTxt = trialTxt;
        }

        public void OnDestroy()
        {
            Instance = null;
        }

        public void Show(bool show, TrialType trialType = TrialType.Shiyong, int timestamp = 0)
        {
            // Shows or hides the badge. With a future end timestamp, it picks a background by
            // trial type and writes the remaining time with a unit chosen by size: days over 86400
            // s, hours over 3600 s, otherwise minutes. Example: 7200 s left picks hours. An
            // expired or zero timestamp leaves the badge visible with empty text and the
            // background unchanged.
            go.SetActive(show);
            if(show)
            {
                string time = "分钟";
                int diff = timestamp - Utils.UnixNowTicksInSecond();
                if(diff > 0)
                {
                    if(diff > 3600 * 24)
                        time = "天";
                    else if(diff > 3600)
                        time = "小时";
                    mBackground.spriteName = (trialType == TrialType.Shiyong) ? "LAB-afreetrial001-normal" : "LAB-youhuicuxiao001-normal";
                    // The text wraps the fixed word, the value from Utils.FormatCdTime2 and the
                    // unit in color markup tags.
                    trialTxt.text = string.Format("[000000]剩余[-][ff0000]{0:s}[-][000000]{1:s}[-]", Utils.FormatCdTime2(diff), time);
                }
                else
                {
                    trialTxt.text = string.Empty;
                }
            }
        }
    } // TrialHud

    /// <summary>
    /// Position picker. Each of the three buttons puts the current character into that team
    /// position through _TeamEdit, then refreshes the avatar badges and returns to the info panel.
    /// </summary>
    public class TeamEdit : DialogBase
    {
        public static TeamEdit Instance;

        public TeamEdit(GameObject go) : base(go)
        {
            Instance = this;

            Register("BTN-TeamOne").onClick += OnTeamOne;
            Register("BTN-TeamTwo").onClick += OnTeamTwo;
            Register("BTN-TeamThree").onClick += OnTeamThree;
            Register("BTN-Return").onClick += OnReturn;
        }

        public void OnDestroy()
        {
            Instance = null;
        }

        //-------------------
        //---- overrides ----
        //-------------------
        public override void Open()
        {
            base.Open();
            // The title shows whichever character AvatarPage has selected.
            ConfigPlayerData data = ConfigPlayerDataMgr.Get(AvatarPage.Instance.CurrentCharacterId);
            SetName(data.name);
            SetEngName(data.eng_name);
        }

        public void SetName(string name)
        {
            this.Find<UILabel>("Name").text = name;
        }

        public void SetEngName(string engName)
        {
            this.Find<UILabel>("EngName").text = engName;
        }

        //-------------------------------------------------------------------------
        private void OnTeamOne(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            if(SingletonWindow<CharacterWindow>.Instance.IsOpened &&
                !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
            {
                SingletonWindow<CharacterWindow>.Instance._TeamEdit(1);
                Close();
                AvatarPage.Instance.RefreshData();
                CharacterInfo.Instance.Open();
            }
        }

        private void OnTeamTwo(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            if(SingletonWindow<CharacterWindow>.Instance.IsOpened &&
                !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
            {
                ClickTeamTwo();
            }
        }

        public void ClickTeamTwo()
        {
            // Public entry that skips the open and scrolling checks OnTeamTwo applies.
            SingletonWindow<CharacterWindow>.Instance._TeamEdit(2);
            Close();
            AvatarPage.Instance.RefreshData();
            CharacterInfo.Instance.Open();
        }

        private void OnTeamThree(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            if(SingletonWindow<CharacterWindow>.Instance.IsOpened &&
                !SingletonWindow<CharacterWindow>.Instance.IsScrolling)
            {
                // Position 3 needs open_team_pos of at least 3 and at least three owned players;
                // the first tip is formatted with the number 10.
                if(Singleton<User>.Instance.user.open_team_pos < 3)
                { // 没玩家等级没达到
                    ConfigTipsData tipsData = ConfigTipsDataMgr.Get(22014);
                    PromptBox.Open(string.Format(tipsData.content, 10), "提 示", null, null);
                }
                else if(Singleton<User>.Instance.players.Count < 3)
                { // 没拥有3架飞机
                    PromptBox.Open("至少拥有3架飞机，才能装备3号仓位。", "提 示", null, null);
                }
                else
                {
                    SingletonWindow<CharacterWindow>.Instance._TeamEdit(3);
                    Close();
                    AvatarPage.Instance.RefreshData();
                    CharacterInfo.Instance.Open();
                }
            }
        }

        private void OnReturn(GameObject go)
        {
            SoundManager.PlayBtnClickSnd();
            // Return puts the info panel back without editing the team.
            Close();
            CharacterInfo.Instance.Open();
        }
    } // TeamEdit

    //------------------------------------ Utility methods-------------------
    /// <summary>
    /// 处理3个站位的逻辑
    /// </summary>
    private void _TeamEdit(int num)
    {
        // Puts the current character into position num in the working copy. Not in the team and
        // the position is free: a new entry is added. Not in the team and the position is taken:
        // the occupant's entry gets this character's id, dropping the occupant. In the team and
        // the position is free: the entry moves. Same entry: nothing changes. Both occupied:
        // positions swap, so with A at 1 and B at 2, choosing 2 for A leaves B at 1. The dirty
        // flag is set in every case.
        SoundManager.PlayCharEquipSnd();

        pbTeamPos curTeamPos = FindTeamPos(AvatarPage.Instance.CurrentCharacterId);
        pbTeamPos tmpTeamPos = _FindTeamPosByNum(num);
        if(curTeamPos == null)
        {// 无其他角色占位该位置
            if(tmpTeamPos == null)
            {// 该位置没人坐
                curTeamPos = new pbTeamPos();
                curTeamPos.base_id = AvatarPage.Instance.CurrentCharacterId;
                curTeamPos.pos = num;
                _teamPosList.pos_list.Add(curTeamPos);
            }
            else
            {// 该位置有人
                tmpTeamPos.base_id = AvatarPage.Instance.CurrentCharacterId;
            }
        }
        else
        {// 有其他角色占位该位置
            if(tmpTeamPos == null)
            {// 该位置没人坐
                curTeamPos.pos = num;
            }
            else if(ReferenceEquals(curTeamPos, tmpTeamPos))
            {
            }
            else
            {
                tmpTeamPos.pos = curTeamPos.pos;
                curTeamPos.pos = num;
            }
        }
        mTeamPosDirty = true;
    }

    ///为当前操作角色按照当前用户的阵列备份出一份队形列表
    private void _InitTeamPosList()
    {
        // Clears first so reopening does not pile up entries. It then copies base_id and pos into
        // new objects, so edits never touch the user's own team list.
        _teamPosList.pos_list.Clear();
        for(int i = 0; i < Singleton<User>.Instance.user.team.pos_list.Count; ++i)
        {
            pbTeamPos temp = new pbTeamPos();
            temp.base_id = Singleton<User>.Instance.user.team.pos_list[i].base_id;
            temp.pos = Singleton<User>.Instance.user.team.pos_list[i].pos;
            _teamPosList.pos_list.Add(temp);
        }

        // A fresh copy matches the user's team, so nothing is pending.
        mTeamPosDirty = false;
    }

    /// <summary>
    /// 根据传入的角色ID查询该ID的角色登场与否与队列放置
    /// </summary>
    private pbTeamPos FindTeamPos(int baseId)
    {
        // Returns the first entry with this base_id, or null. The object is the list's own, so
        // callers edit the working team through it.
        for(int i = 0; i < _teamPosList.pos_list.Count; ++i)
        {
            if(_teamPosList.pos_list[i].base_id == baseId)
                return _teamPosList.pos_list[i];
        }
        return null;
    }

    // 根据传入的位置ID查询满足位置位置条件的英雄的登场与否以及队列编辑
    private pbTeamPos _FindTeamPosByNum(int num)
    {
        // Same lookup, keyed by position number.
        for(int i = 0; i < _teamPosList.pos_list.Count; ++i)
        {
            if(_teamPosList.pos_list[i].pos == num)
                return _teamPosList.pos_list[i];
        }
        return null;
    }


    //---------------------------------------  Tweeners -----------------
    /// <summary>
    /// Top、Right、Bottom对应的Tween动画
    /// </summary>
    private Holoville.HOTween.Tweener tweenTopFade(bool easeIn)
    {
        // Top-left slide. On open, a group still above y 0 (left offset by an earlier close)
        // tweens back to zero; otherwise HOTween.From starts it at TOP_INIT_POS and animates it to
        // its current place. On close it tweens to TOP_INIT_POS.
        if(easeIn)
        {
            if(_topLeft.transform.localPosition.y > 0.0f)
                return Holoville.HOTween.HOTween.To(_topLeft.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", Vector3.zero)
                                    .Ease(Holoville.HOTween.EaseType.EaseOutBack));
            else
                return Holoville.HOTween.HOTween.From(_topLeft.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", TOP_INIT_POS)
                                .Ease(Holoville.HOTween.EaseType.EaseOutBack));
        }
        else
        {
            return Holoville.HOTween.HOTween.To(_topLeft.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", TOP_INIT_POS)
                              .Ease(Holoville.HOTween.EaseType.EaseOutBack));
        }
    }

    private Holoville.HOTween.Tweener tweenRightFade(bool easeIn)
    {
        // The right panel slides to zero on open and fires the window's GUI guide when done; on
        // close it moves to x 600.
        if(easeIn)
        {
            return Holoville.HOTween.HOTween.To(_right.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", Vector3.zero)
                              .Ease(Holoville.HOTween.EaseType.EaseOutBack).OnComplete(delegate() { GuideWindow.DoGuiGuide(Bundle); }));
        }
        else
        {
            return Holoville.HOTween.HOTween.To(_right.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(600f, 0.0f, 0f))
                              .Ease(Holoville.HOTween.EaseType.EaseOutBack));
        }
    }

    private Holoville.HOTween.Tweener tweenBottomFade(bool easeIn, Action onComplete = null)
    {
        // Bottom slide, the only one tied to window state. _isTweening is set now and cleared in
        // the completion callback after onComplete runs; Close(Action) and IsOpened depend on
        // this.
        _isTweening = true;
        Holoville.HOTween.Core.TweenDelegate.TweenCallback listener = delegate 
        {
            if(onComplete != null)
                onComplete();
            _isTweening = false;
        };
        if(easeIn)
        {
            // Below y 0 means the group was left offset by an earlier close, so it tweens back to
            // zero; otherwise it is animated in from BOTTOM_INIT_POS.
            if(_bottom.transform.localPosition.y < 0.0f)
                return Holoville.HOTween.HOTween.To(_bottom.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", Vector3.zero)
                                  .Ease(Holoville.HOTween.EaseType.EaseOutBack).OnComplete(listener));
            else
                return Holoville.HOTween.HOTween.From(_bottom.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", BOTTOM_INIT_POS)
                                  .Ease(Holoville.HOTween.EaseType.EaseOutBack).OnComplete(listener));
        }
        else
        {
            return Holoville.HOTween.HOTween.To(_bottom.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", BOTTOM_INIT_POS)
                              .Ease(Holoville.HOTween.EaseType.EaseOutBack).OnComplete(listener));
        }
    }

    /// <summary>
    /// 打开城市界面——角色
    /// </summary>
    public void OpenCityWindow()
    {
        // Leaving for the city needs a character in position 1; otherwise a prompt opens and the
        // window stays. With unsent team edits, it sends EditTeamUserCmd and does not close here.
        // With none, it slides out, then plays the transition sound and switches to the city.
        pbTeamPos teamPos = _FindTeamPosByNum(1);
        if (teamPos == null)
        {
            PromptBox.Open("您的一号仓还没有装备飞机哦~", "提 示", null, null);
            return;
        }

        if (mTeamPosDirty)
        {
            //Update the team informaion.
            Cmd.EditTeamUserCmd cmd = new Cmd.EditTeamUserCmd();
            // The working list object itself is sent as the command data.
            cmd.data = _teamPosList;

            Framework.Send(cmd);
            Framework.Instance.SetTimeout();
        }
        else
        {
            Action listener = delegate
            {
                SoundManager.PlayAudio("guodu");
                Module<CityManager>.Instance.SwitchToCity();
            };
            Close(listener);
        }
    }
} // CharacterWindow
