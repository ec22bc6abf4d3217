/*
 * Drives the city menu screen. It slides four anchored panels in and out with HOTween, keeps badge
 * marks, the treasure count, team-slot buttons and race ranks in step with user and data-manager
 * state, and routes each button to another window, a scene switch or a server command. Activation
 * runs the fade-ins and refreshes. Only the bottom-left tween sets _isTweening, and IsOpened is
 * false while it is set, so click handlers ignore input during that animation. The static Refresh
 * methods return early unless the window object exists and is active.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Cmd;

public class CityWindow : SingletonWindow<CityWindow> {
	/// <summary>
	/// Set while the right panel is sliding; OnSideBoxClick ignores clicks until the tween's
	/// completion clears it.
	/// </summary>
	private bool _isSideBoxScrolling = false;
	/// <summary>
	/// Set true after a slide-out and false after a slide-in, so OnSideBoxClick can pass it to
	/// tweenRightFade to slide the other way.
	/// </summary>
	private bool _isSideBoxClosed = false;
	private UIInput _inputGM;
	/// <summary>
	/// One-shot requests: the next time the window activates, each set flag opens the matching race
	/// in RaceJoinWindow and is then cleared.
	/// </summary>
	public static bool isOpenRace1 = false;
	public static bool isOpenRace2 = false;
	public static bool isOpenRace3 = false;
	private GameObject _bottomRight;
	private GameObject _bottomLeft;
	private GameObject _topLeft;
	private GameObject _right;

	public CityWindow()
		: base(GuiDefine.LayerType.Menu)
	{
	}

	public override string Bundle
	{
		get { return "CityWindow"; }
	}

	public override bool IsOpened
	{ 
		// Reports closed while a bottom-left panel tween runs, so every click handler that checks
		// IsOpened does nothing mid-animation.
		get { return base.IsOpened && !_isTweening; }
	}

	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		if (active)
		{
			tweenTopFade(true);
			tweenRightFade(true);
			tweenBottomRightFade(true);

			// Only this tween takes a completion action. Here it plays a reminder sound when mail
			// is waiting or daily quest data exists.
			tweenBottomLeftFade(true, () => { 
				if(!EmailDataMgr.Instance.IsEmpty || DailyQuestDataMgr.Instance.DailyQuestData!=null) {
					SoundManager.PlayTixingSnd();
				}
			});
			Refresh();
			RefreshRaceStats();
		    // Below level 4 the challenge button shows its pressed sprite and its collider is off,
		    // so it takes no clicks.
		    if (User.Instance.lv < 4)
		    {
                Find("AnchorBR/BottomRight/BTN-Challenge/Background").GetComponent<UISprite>().spriteName = "BTN-Worldmission-pressed";
		        Find("AnchorBR/BottomRight/BTN-Challenge").collider.enabled = false;
		    }
		    else
		    {
                Find("AnchorBR/BottomRight/BTN-Challenge/Background").GetComponent<UISprite>().spriteName = "BTN-Worldmission-noemal";
                Find("AnchorBR/BottomRight/BTN-Challenge").collider.enabled = true;
		    }
			if (isOpenRace1){
				RaceJoinWindow.Instance.OpenRace1();
				isOpenRace1 = false;
			}
			if (isOpenRace2){
				RaceJoinWindow.Instance.OpenRace2();
				isOpenRace2 = false;
			}
			if (isOpenRace3){
				RaceJoinWindow.Instance.OpenRace3();
				isOpenRace3 = false;
			}
			// The badge shows the count of item 22001 divided by 3 and capped at 99. For example,
			// 7 items show 2 and 300 items show 99. 2 items give 0, which hides the badge. A
			// missing item counts as 0.
			int treasureCount = 0;
			if(User.Instance.FindItem(22001)==null){
				treasureCount = 0;
			}else {
				treasureCount = User.Instance.FindItem(22001).num;
			}
			if (treasureCount/3 == 0){
				Find("AnchorBL/BottomLeft/BTN-Treasure/Count").SetActive(false);
			}else {
				Find<UILabel>("AnchorBL/BottomLeft/BTN-Treasure/Count/Label").text = (treasureCount) /3 <=99 ? (treasureCount /3).ToString() : "99";
				Find("AnchorBL/BottomLeft/BTN-Treasure/Count").SetActive(true);
			}
			SetPlayerWindow.Enable = true;
			Find<UISprite>("AnchorBL/BottomLeft/BTN-Gift/Tanhao").enabled=GiftWindow.HasSuperGift();

		}
	}

	/// <summary>
	/// Lets other code update the treasure badge after the item count changes, using the same
	/// divide-by-3 and 99 cap as OnActive.
	/// </summary>
	public void RefreshTreasureCount(){
		int treasureCount = 0;
		if(User.Instance.FindItem(22001)==null){
			treasureCount = 0;
		}else {
			treasureCount = User.Instance.FindItem(22001).num;
		}
		if (treasureCount/3 == 0){
			Find("AnchorBL/BottomLeft/BTN-Treasure/Count").SetActive(false);
		}else {
			Find<UILabel>("AnchorBL/BottomLeft/BTN-Treasure/Count/Label").text = (treasureCount) /3 <=99 ? (treasureCount /3).ToString() : "99";
			Find("AnchorBL/BottomLeft/BTN-Treasure/Count").SetActive(true);
		}
	}

	public override void Close()
	{
		Close(null);
	}

	/// <summary>
	/// Closes the two main-frame top windows at once, then fades all four panels out. Only the
	/// bottom-left tween gets the callback, so onComplete runs first and then base.Close, after
	/// that half-second tween ends. A null onComplete just closes.
	/// </summary>
	public void Close(Action onComplete)
	{
		Action callback = () => {
			if (onComplete != null) onComplete();
			base.Close();
		};
		SingletonWindow<MainFrameTopWindow>.Instance.Close();
		SingletonWindow<MainFrameTopRightWindow>.Instance.Close();
		tweenTopFade(false);
		tweenRightFade(false);
		tweenBottomRightFade(false);
		tweenBottomLeftFade(false, callback);
	}

	public void SwitchToFlyAway()
	{
		Module<CityManager>.Instance.SwitchToFlyAway();
	}

	public bool isFlyClick = false;
	/// <summary>
	/// Caches the four panel objects that the tween methods move, so it must run before any of
	/// them. It then wires every button to its handler.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		_isTweening = false;
		_bottomRight = Find("AnchorBR/BottomRight");
		_bottomLeft = Find("AnchorBL/BottomLeft");
		_topLeft = Find("AnchorTL/TopLeft");
		_right = Find("AnchorR/Right");

		_inputGM = Find<UIInput>("AnchorT/Top/Input_GM/input");

		Register("AnchorBR/BottomRight/BTN-Challenge").onClick += _OnFlyAwayClick;
		Register("AnchorBR/BottomRight/BTN-Level").onClick += _OnLevelClick;
		Register("AnchorBL/BottomLeft/BTN-Team").onClick += _OnCharacterClick;
		Register("AnchorR/Right/BTN-Achievement").onClick += _OnAchievementClick;
		Register("AnchorR/Right/BTN-Email").onClick += _OnEmailClick;
		Register("AnchorBL/BottomLeft/BTN-DailyQuest").onClick += _OnDailyQuest;
		Register("AnchorR/Right/BTN-Duihuan").onClick += OnDuihuanClick;
		Register("AnchorR/Right/Arrow").onClick += OnSideBoxClick;
		Register("AnchorBL/BottomLeft/BTN-Treasure").onClick+=_OnTreasureClick;
		Register("AnchorBL/BottomLeft/BTN-Gift").onClick+=_OnGiftClick;
		Register("AnchorTL/TopLeft/BTN-Setting").onClick+=_OnSettingClick;
		Register("AnchorTL/TopLeft/BTN-Exit").onClick+=_OnExitClick;
		Register("AnchorTL/TopLeft/BTN-MoreGame").onClick += _OnMoreGameClick;
		Register("AnchorTL/TopLeft/Match/BTN-Match").onClick += OnMatchClick;
		Register("AnchorT/Top/BTN_SendGM").onClick+=_OnSendGMClick;
		Register("AnchorC/Center/BTN-Pos2").onClick += OnTeamPos2;
        Register("AnchorC/Center/BTN-Pos3").onClick += OnTeamPos3;
		// With no purchase data for the platform, the gift button is hidden.
		var purchaseItems = ConfigPurchaseDataMgr.GetPurchaseDataByPlatform();
		if(purchaseItems.Count == 0) {
			Find("AnchorBL/BottomLeft/BTN-Gift").SetActive(false);
		}

		// The GM input and send button start hidden; _OnSendGMClick can only be reached if
		// something shows them again.
		Find ("AnchorT/Top/BTN_SendGM").SetActive (false);
		Find ("AnchorT/Top/Input_GM").SetActive (false);
		// The more-game button stays visible only when the plugin reports the game center as
		// shown.
		if (PluginResponse.Instance.IsShowGameCenter) {	
		}else{
			Find("AnchorTL/TopLeft/BTN-MoreGame").SetActive(false);
		}
		SingletonWindow<MarqueelWindow>.Instance.Open ();
		// Asks the server for qualifying data as the window starts; OnMatchClick sends the same
		// query again on each click.
		var _cmd = new QualifyingQueryCmd();
		Framework.Send(_cmd);

	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Escape exits the game only when none of the windows listed in checkOtherWindowsIsOpen is
		// open.
		if(Input.GetKeyUp(KeyCode.Escape) && !checkOtherWindowsIsOpen()){
			Logger.Debug("City update");
			PluginRequest.Instance.ExitGame();
		}
	}

	/// <summary>
	/// Returns true as soon as one of the eight listed singleton windows exists and is open.
	/// Windows not listed here don't count.
	/// </summary>
	private bool checkOtherWindowsIsOpen(){
		if(SingletonWindow<SetWindow>.Instance != null && SingletonWindow<SetWindow>.Instance.IsOpened){
			return true;
		}
		if(SingletonWindow<RaceJoinWindow>.Instance != null && SingletonWindow<RaceJoinWindow>.Instance.IsOpened){
			return true;
		}
		if(SingletonWindow<PurchaseWindow>.Instance != null && SingletonWindow<PurchaseWindow>.Instance.IsOpened){
			return true;
		}
		if(SingletonWindow<EmailWindow>.Instance != null && SingletonWindow<EmailWindow>.Instance.IsOpened){
			return true;
		}
		if(SingletonWindow<AchievementWindow>.Instance != null && SingletonWindow<AchievementWindow>.Instance.IsOpened){
			return true;
		}
		if(SingletonWindow<AnnouncementsWindow>.Instance != null && SingletonWindow<AnnouncementsWindow>.Instance.IsOpened){
			return true;
		}
		if(SingletonWindow<TreasureWindow>.Instance != null && SingletonWindow<TreasureWindow>.Instance.IsOpened){
			return true;
		}
		if(SingletonWindow<DailyTaskWindow>.Instance != null && SingletonWindow<DailyTaskWindow>.Instance.IsOpened){
			return true;
		}
		return false;
	}

	/// <summary>
	/// This and the other static mark refreshers return quietly when the window or its root object
	/// is missing or inactive, so callers may use them at any time.
	/// </summary>
	public static void RefreshEmailMark()
	{
		if (SingletonWindow<CityWindow>.Instance == null || 
			SingletonWindow<CityWindow>.Instance.m_wnd == null || 
			!SingletonWindow<CityWindow>.Instance.m_wnd.activeSelf)
		{
			return;
		}
		SingletonWindow<CityWindow>.Instance._RefreshEmailMark();
	}

	private void _RefreshEmailMark()
	{
		Find<UISprite>("AnchorR/Right/BTN-Email/Tanhao").enabled = !EmailDataMgr.Instance.IsEmpty;
	}

	public static void RefreshAchievementMark()
	{
		if (SingletonWindow<CityWindow>.Instance == null || 
			SingletonWindow<CityWindow>.Instance.m_wnd == null || 
			!SingletonWindow<CityWindow>.Instance.m_wnd.activeSelf)
		{
			return;
		}
		SingletonWindow<CityWindow>.Instance._RefreshAchievementMark();
	}

	private void _RefreshAchievementMark()
	{
		Find<UISprite>("AnchorR/Right/BTN-Achievement/Tanhao").enabled = AchievementDataMgr.Instance.HasCompletedAchievement;
	}

	public static void RefreshDialyQuestMark()
	{
		if (SingletonWindow<CityWindow>.Instance == null || 
			SingletonWindow<CityWindow>.Instance.m_wnd == null ||
			!SingletonWindow<CityWindow>.Instance.m_wnd.activeSelf)
		{
			return;
		}
		SingletonWindow<CityWindow>.Instance._RefreshDialyQuestMark();
	}

	private void _RefreshDialyQuestMark()
	{
		Find<UISprite>("AnchorBL/BottomLeft/BTN-DailyQuest/Tanhao").enabled = DailyQuestDataMgr.Instance.HasCompletedQuest;
	}

	public static void RefreshGiftMark()
	{
		if (SingletonWindow<CityWindow>.Instance == null || 
			SingletonWindow<CityWindow>.Instance.m_wnd == null ||
			!SingletonWindow<CityWindow>.Instance.m_wnd.activeSelf)
		{
			return;
		}
		SingletonWindow<CityWindow>.Instance._RefreshGiftMark();
	}

	private void _RefreshGiftMark()
	{
		Find<UISprite>("AnchorBL/BottomLeft/BTN-Gift/Tanhao").enabled = GiftWindow.HasSuperGift();
	}

	/// <summary>
	/// Updates the email, achievement and daily quest marks, then the two extra team slots, 2 and 3
	/// (cityTeam index 1 and 2). An empty slot shows its effect and button, locked or unlocked by
	/// open_team_pos; a filled slot hides both. For example, with open_team_pos 2 and both slots
	/// empty, slot 2 shows unlocked and slot 3 shows locked.
	/// </summary>
	public static void Refresh()
	{
		if (SingletonWindow<CityWindow>.Instance == null || 
			SingletonWindow<CityWindow>.Instance.m_wnd == null ||
			!SingletonWindow<CityWindow>.Instance.m_wnd.activeSelf)
		{
			return;
		}
		SingletonWindow<CityWindow>.Instance._RefreshEmailMark();
		SingletonWindow<CityWindow>.Instance._RefreshAchievementMark();
		SingletonWindow<CityWindow>.Instance._RefreshDialyQuestMark();

		if(User.Instance.FindTeamPlayerId(2) == 0) {
			CityView.Instance.cityTeam[1].Base.Find("PosFx").gameObject.SetActive(true);
			SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos2").SetActive(true);
			// Slots numbered above open_team_pos are locked: glow2 and the Locked icon show
			// instead of glow1 and Unlocked.
			if (User.Instance.user.open_team_pos < 2){
				CityView.Instance.cityTeam[1].Base.Find("PosFx/glow2").gameObject.SetActive(true);
				CityView.Instance.cityTeam[1].Base.Find("PosFx/glow1").gameObject.SetActive(false);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos2/Unlocked").SetActive(false);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos2/Locked").SetActive(true);
			}else {
				CityView.Instance.cityTeam[1].Base.Find("PosFx/glow2").gameObject.SetActive(false);
				CityView.Instance.cityTeam[1].Base.Find("PosFx/glow1").gameObject.SetActive(true);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos2/Unlocked").SetActive(true);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos2/Locked").SetActive(false);
			}
		}else {
			SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos2").SetActive(false);
			CityView.Instance.cityTeam[1].Base.Find("PosFx").gameObject.SetActive(false);
		}

		if(User.Instance.FindTeamPlayerId(3) == 0) {
            CityView.Instance.cityTeam[2].Base.Find("PosFx").gameObject.SetActive(true);
			SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos3").SetActive(true);
			if (User.Instance.user.open_team_pos < 3){
				CityView.Instance.cityTeam[2].Base.Find("PosFx/glow2").gameObject.SetActive(true);
				CityView.Instance.cityTeam[2].Base.Find("PosFx/glow1").gameObject.SetActive(false);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos3/Unlocked").SetActive(false);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos3/Locked").SetActive(true);
			}else {
				CityView.Instance.cityTeam[2].Base.Find("PosFx/glow2").gameObject.SetActive(false);
				CityView.Instance.cityTeam[2].Base.Find("PosFx/glow1").gameObject.SetActive(true);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos3/Unlocked").SetActive(true);
				SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos3/Locked").SetActive(false);
			}
		}else {
            CityView.Instance.cityTeam[2].Base.Find("PosFx").gameObject.SetActive(false);
			SingletonWindow<CityWindow>.Instance.Find("AnchorC/Center/BTN-Pos3").SetActive(false);
		}
	}

	/// <summary>
	/// Shows all three race labels when at least one rank is nonzero, and gives each zero rank a
	/// fixed placeholder text. When all ranks are zero, only the generic match label shows. For
	/// example, gold 5 with the others 0 shows "5" and two placeholders.
	/// </summary>
	public void RefreshRaceStats()
	{	
	int goldRaceRank;
	int diamondRaceRank;
	int toyRaceRank;
	
	// The user's ranks win only when they changed after the last qualifying data. Otherwise the
	// stored ranks are read; a race with no qualifying reply yet counts as not entered (0).
	if(User.Instance.qualifyRankChangeTimestamp > RaceDataMgr.Instance.qualifyingTimestamp){
		goldRaceRank = User.Instance.goldRaceRank;
		diamondRaceRank = User.Instance.diamondRaceRank;
		toyRaceRank = User.Instance.toyRaceRank;
	}else{
		RaceDataMgr.Instance.RaceRankDic.TryGetValue((int)GeneralConst.QualifyingType.goldProc, out goldRaceRank);
		RaceDataMgr.Instance.RaceRankDic.TryGetValue((int)GeneralConst.QualifyingType.diamondProc, out diamondRaceRank);
		RaceDataMgr.Instance.RaceRankDic.TryGetValue((int)GeneralConst.QualifyingType.toyProc, out toyRaceRank);
	}
		var macthLabel = Find<UILabel>("AnchorTL/TopLeft/Match/Label");
		var goldMatchLabel = Find<UILabel>("AnchorTL/TopLeft/Match/GoldMatch");
		var diamondMatchLabel = Find<UILabel>("AnchorTL/TopLeft/Match/DiamondMatch");
		var toyMatchLabel = Find<UILabel>("AnchorTL/TopLeft/Match/ToyMatch");
		if(goldRaceRank!=0 || diamondRaceRank !=0 || toyRaceRank !=0) {
			goldMatchLabel.gameObject.SetActive(true);
			diamondMatchLabel.gameObject.SetActive(true);
			toyMatchLabel.gameObject.SetActive(true);
			goldMatchLabel.text = goldRaceRank==0 ? "未参赛" : goldRaceRank.ToString();
			diamondMatchLabel.text = diamondRaceRank==0 ? "未参赛" : diamondRaceRank.ToString();
			toyMatchLabel.text = toyRaceRank==0 ? "未参赛" : toyRaceRank.ToString();
			macthLabel.enabled = false;
		}else {
			macthLabel.enabled = true;
			goldMatchLabel.gameObject.SetActive(false);
			diamondMatchLabel.gameObject.SetActive(false);
			toyMatchLabel.gameObject.SetActive(false);
		}
	}

	// Button Event Listener
	private void _OnSettingClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<SetWindow>.Instance.Open();
	}

	private void _OnMoreGameClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();

		PluginRequest.Instance.ShowGameCenter();
	}

	private void _OnExitClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		PluginRequest.Instance.ExitGame();
	}

	/// <summary>
	/// Sets the run request to type 1 and sub type 1 and disables SetPlayerWindow. It switches to
	/// the fly-away scene only after the close fade finishes. guideClickFlyAway also enters here.
	/// </summary>
	private void _OnFlyAwayClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		SetPlayerWindow.Enable=false;
		User.Instance.kupaoReady.type = 1;
		User.Instance.kupaoReady.sub_type = 1;
		SoundManager.PlayAudio ("guodu");
		Close(() => Module<CityManager>.Instance.SwitchToFlyAway());
	}

	private void _OnLevelClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		SetPlayerWindow.Enable=false;
		// The state change runs only after the fade-out completes, through the bottom-left tween's
		// callback.
		Close(() =>
		{
			StateManager.Instance.ChangeState("MapState");
		});
	}

	private void _OnCharacterClick(GameObject go)
	{

		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		OpenCharacterScene();
	}

	/// <summary>
	/// Not gated by IsOpened. It plays the transition audio and switches to the character scene
	/// after the close fade.
	/// </summary>
	public void OpenCharacterScene(){
		SoundManager.PlayAudio ("guodu");
		Close(() => Module<CityManager>.Instance.SwitchToCharacterScene());
	}

	/// <summary>
	/// The sound and SetTimeout run before the IsOpened check, so they happen even when the click
	/// is then ignored.
	/// </summary>
	private void _OnAchievementClick(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		Framework.Instance.SetTimeout ();
		if (!IsOpened) return;
		SingletonWindow<AchievementWindow>.Instance.Open();
	}

	private void _OnTreasureClick(GameObject go) {
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<TreasureWindow>.Instance.Open();
	}

	// Email对话框
	private void _OnEmailClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<EmailWindow>.Instance.Open();
	}

	//每日任务对话框
	private void _OnDailyQuest(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<DailyTaskWindow>.Instance.Open();
	}

	// 兑换中心
	private void OnDuihuanClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		// Flags AnnouncementsWindow before sending the announcement request. This handler opens no
		// window itself.
		AnnouncementsWindow.is_request = true;
		var _cmd = new AnnouncementInfoCmd();
		Framework.Send(_cmd);
		Framework.Instance.SetTimeout();
	}

	// 两边滑动的数值框
	private void OnSideBoxClick(GameObject go)
	{
		// Clicks during a slide are dropped. A closed panel slides in and an open one slides out.
		if (!IsOpened || _isSideBoxScrolling) return;
		SoundManager.PlayBtnClickSnd();
		tweenRightFade(_isSideBoxClosed);
	}
	
	// 礼包
	private void _OnGiftClick(GameObject go)
	{
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<GiftWindow>.Instance.Open();
        Cmd.OpenPurchaseWindowCountCmd _cmd = new Cmd.OpenPurchaseWindowCountCmd();
        _cmd.data.id = 4;
        Framework.Send(_cmd);
	}

	private void OnMatchClick(GameObject go){
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		// The qualifying query goes out on every click, whichever window then opens. Players with
		// nickname_flag 0 get the name window instead of the race window.
		var _cmd = new QualifyingQueryCmd();
		Framework.Send(_cmd);
        
		if(User.Instance.user.nickname_flag == 0){
			SingletonWindow<SetNameWindow>.Instance.Open();
		}else{
			SingletonWindow<RaceJoinWindow>.Instance.Open();
		}

	}

	private void _OnSendGMClick(GameObject go)
	{
		// An empty input sends nothing; otherwise the raw text goes out as the command id.
		if (_inputGM.value == string.Empty) return;
		var _cmd = new GmInsUserCmd();
		_cmd.data.id = _inputGM.value;
		Framework.Send(_cmd);
		Logger.Debug ("_inputGM.value = {0}",_inputGM.value);
	}

	/// <summary>
	/// Guide hooks call the click handlers with a null object, which the handlers never read; the
	/// IsOpened check still applies.
	/// </summary>
	public void guideClickTeamPos2()
	{
		OnTeamPos2(null);
	}

	public void guideClickFlyAway()
	{
		_OnFlyAwayClick(null);
	}

    private void OnTeamPos2(GameObject go)
    {
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		// Needs the slot unlocked (open_team_pos at least 2) and user level 4 or more.
		// PositionNumber is set before Open so it is in place when the player window opens.
		if(User.Instance.user.open_team_pos < 2) {return;}
        if(User.Instance.lv >= 4){
			SetPlayerWindow.PositionNumber = 2;
			SingletonWindow<SetPlayerWindow>.Instance.Open();
		}
    }

    private void OnTeamPos3(GameObject go)
    {
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		if(User.Instance.user.open_team_pos < 3) {return;}
        if (User.Instance.lv >= 4){
			SetPlayerWindow.PositionNumber = 3;
        	SingletonWindow<SetPlayerWindow>.Instance.Open();
		}
    }

	/// <summary>
	/// Fades all four panels. On fade-out, the right panel is also deactivated once its slide ends.
	/// A fade-in still runs onTweenFadeIn through the bottom-left completion, even with a null
	/// callback.
	/// </summary>
	public void setGUIActive(bool flag)
	{
		tweenTopFade(flag);tweenRightFade(flag, true);tweenBottomRightFade(flag);tweenBottomLeftFade(flag,null);
	}

	/// <summary>
	/// Runs after each bottom-left fade-in and picks one follow-up. It starts the GUI guide if one
	/// is pending. Otherwise it opens the sign-in window when DiffDay is above 0. Failing both, it
	/// opens the announcement window and updates its auto-popup timestamp.
	/// </summary>
	private void onTweenFadeIn()
	{
		if (GuideWindow.HasGuide)
		{
			GuideWindow.DoGuiGuide(Bundle);
		}
		else if (LoginSignWindow.DiffDay() > 0)
		{
			LoginSignWindow.Instance.Open();
		}
		else
		{
			AnnounmentDataMgr.Instance.OpenAnnouncementWindow();
			SingletonWindow<AnnouncementsWindow>.Instance.UpdateAutoPopupTimestamp();
		}		
	}


	/// <summary>
	/// On fade-in, a panel already moved left (x below 0) tweens back to the origin. Otherwise
	/// HOTween.From starts it at x -185 and animates it back to its current place. Fade-out moves
	/// it to x -185. Each tween lasts 0.5 s with a cubic ease-in.
	/// </summary>
	private Tweener tweenTopFade(bool fadeIn)
	{
		if (fadeIn) {
            if(_topLeft.transform.localPosition.x < 0) {
                return HOTween.To(_topLeft.transform, 0.5f, new TweenParms()
                    .Prop("localPosition", Vector3.zero)
                    .Ease(EaseType.EaseInCubic));
            } else {
                return HOTween.From(_topLeft.transform, 0.5f, new TweenParms()
                    .Prop("localPosition", new Vector3(-185f, 0, 0))
                    .Ease(EaseType.EaseInCubic));
            }
		} else {
			return HOTween.To(_topLeft.transform, 0.5f, new TweenParms()
			                  .Prop("localPosition", new Vector3(-185f, 0, 0))
			                  .Ease(EaseType.EaseInCubic));
		}
	}

	/// <summary>
	/// Same pattern on the y axis with -180. Unlike the other tweens, it sets _isTweening and
	/// clears it on completion, after calling onComplete and, on fade-in, onTweenFadeIn.
	/// </summary>
	private Tweener tweenBottomLeftFade(bool fadeIn,Action onComplete = null)
	{
		_isTweening = true;
		TweenDelegate.TweenCallback callback = () => {
			if(onComplete != null) onComplete();
			_isTweening = false;
			if(fadeIn) {
				onTweenFadeIn();
			}
		};
		if (fadeIn) {
			if(_bottomLeft.transform.localPosition.y < 0) {
                return HOTween.To(_bottomLeft.transform, 0.5f, new TweenParms()
                    .Prop("localPosition", Vector3.zero)
                    .Ease(EaseType.EaseInCubic)
                    .OnComplete(callback));
            } else {
                return HOTween.From(_bottomLeft.transform, 0.5f, new TweenParms()
                    .Prop("localPosition", new Vector3(0, -180f, 0))
                    .Ease(EaseType.EaseInCubic)
                    .OnComplete(callback));
            }
        } else {
            return HOTween.To(_bottomLeft.transform, 0.5f, new TweenParms()
                .Prop("localPosition", new Vector3(0, -180f, 0))
                .Ease(EaseType.EaseInCubic)
                .OnComplete(callback));
		}
	}

	/// <summary>
	/// Moves like the bottom-left tween but has no callback and leaves _isTweening alone.
	/// </summary>
	private Tweener tweenBottomRightFade(bool fadeIn)
	{
		if (fadeIn) {
			if(_bottomRight.transform.localPosition.y < 0) {
                return HOTween.To(_bottomRight.transform, 0.5f, new TweenParms()
                    .Prop("localPosition", Vector3.zero)
                    .Ease(EaseType.EaseInCubic));
            } else {
                return HOTween.From(_bottomRight.transform, 0.5f, new TweenParms()
                    .Prop("localPosition", new Vector3(0, -180f, 0))
                    .Ease(EaseType.EaseInCubic));
            }
        } else {
            return HOTween.To(_bottomRight.transform, 0.5f, new TweenParms()
                .Prop("localPosition", new Vector3(0, -180f, 0))
                .Ease(EaseType.EaseInCubic));
		}
	}

	/// <summary>
	/// Set and cleared only by tweenBottomLeftFade, and reset to false in OnStart.
	/// </summary>
	private bool _isTweening = false;
	public bool IsTweening
	{
		get { return _isTweening; }
	}

	/// <summary>
	/// Slide-in returns null without moving anything when both email and achievement data are
	/// empty. Otherwise it activates the panel, sets the arrow to 0 and tweens to the origin,
	/// turning the arrow to 180 at the end. Slide-out goes to x 106 with the arrow angles swapped,
	/// and deactivates the panel afterwards only when easeInThenClose is true. Both completions
	/// clear _isSideBoxScrolling and record _isSideBoxClosed.
	/// </summary>
	private Tweener tweenRightFade(bool easeIn,bool easeInThenClose = false)
	{
		_isSideBoxScrolling = true;
		if (easeIn){
			if(EmailDataMgr.Instance.IsEmpty
				&& AchievementDataMgr.Instance.IsEmpty)
			{
				return null;
			}
			Find("AnchorR/Right/Arrow").transform.localRotation = Quaternion.Euler(Vector3.zero);
			_right.SetActive(true);
			return HOTween.To(_right.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero)
			                  .Ease(EaseType.EaseInCubic)
			                  .OnComplete(() =>
			                              {
				Find("AnchorR/Right/Arrow").transform.localRotation = Quaternion.Euler(new Vector3(0,180f, 0));
				_isSideBoxScrolling = false;
				_isSideBoxClosed = false;
				if(easeIn){
					_right.SetActive(true);
				}
			                              })
			                  );
		} else {
			Find("AnchorR/Right/Arrow").transform.localRotation = Quaternion.Euler(new Vector3(0,180f, 0));
			return HOTween.To(_right.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(106f, 0, 0))
			                  .Ease(EaseType.EaseInCubic)
			                  .OnComplete(() =>
			                              {
				Find("AnchorR/Right/Arrow").transform.localRotation = Quaternion.Euler(Vector3.zero);
				_right.SetActive(!easeInThenClose);
				_isSideBoxScrolling = false;
				_isSideBoxClosed = true;
			}));
		}
	}

	private void startGuiGuide(){

	}

	/// <summary>
	/// Advances the guide to the configured next step before opening the treasure window.
	/// </summary>
	private void guideOpenTreasureWnd(){
		SingletonWindow<GuideWindow>.Instance.CurrentGuideId = ConfigGuideDataMgr.Get(SingletonWindow<GuideWindow>.Instance.CurrentGuideId).next_id;
		SingletonWindow<TreasureWindow>.Instance.Open();
	}
	
	private void openModifyNamePanel(){
		SingletonWindow<GuideWindow>.Instance.OpenModifyNamePanel();
	}
	
	private void guideCloseInputNicknameCursor(){
		
	}	

	/// <summary>
	/// Same close-then-MapState path as _OnLevelClick, but SetPlayerWindow is left enabled.
	/// </summary>
	private void guideOpenMapScene(){
		if (!IsOpened) return;
		SoundManager.PlayBtnClickSnd();
		Close(() =>
		{
			StateManager.Instance.ChangeState("MapState");
		});
	}
}
