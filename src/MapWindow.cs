/*
 * Level map panel. OnStart wires the return and special-level buttons, caches the star label, tip
 * objects and guide markers, places the guide markers over the first two level points when a guide
 * is running, and opens two top bar windows. Each activation enables touch and drag on the level
 * view, shows total stars and toggles the special-level button. It then either runs the unlock
 * animation coroutine before checking dialog 1, or checks dialog 1 at once. OnUpdate repeats the
 * touch enable once, on the update after activation.
 */
using UnityEngine;
using System.Collections;

public class MapWindow: SingletonWindow<MapWindow>
{
	UILabel StarCount;

	public UnityEngine.GameObject UnOpenTip;
	/// <summary>
	/// Four slots, filled in OnStart from LevelTip/Tip1 to LevelTip/Tip4.
	/// </summary>
	public UnityEngine.GameObject[] tips = new UnityEngine.GameObject[4];

	public MapWindow() : base(GuiDefine.LayerType.Panel) { }
	public override string Bundle { get { return "MapWindow"; } }
	public static System.Action onOpen;
	public static bool OpenLevelWindow;

	public UnityEngine.GameObject Guide1;
	public UnityEngine.GameObject Guide2;

	private bool isInitComplete;

	protected override void OnStart()
	{
		base.OnStart();
		Register("AnchorTL/TopLeft/BTN_Return").onClick += _OnReturnClick;
		Register("AnchorTR/TopRight/BTN-SpecialLevel").onClick += _OnSpecialLevelClick;
		StarCount = Find<UILabel>("AnchorTR/TopRight/Star/Count"); 
		UnOpenTip = Find("UnOpenTip");
		Guide1 = Find ("Guide1");
		Guide2 = Find ("Guide2");

		// i from 0 to 3 gives names Tip1 to Tip4.
		for (int i = 0; i < 4; ++i) {
			tips[i] = Find("LevelTip/Tip" + (i + 1).ToString());
		}

		// Guide markers are only moved when a guide is active; otherwise they keep their prefab
		// positions.
		if (GuideWindow.HasGuide) {
			Guide1.transform.position = LevelManager.Instance.GetPosition_Guide("Level_1/Guanqia_dunzi_pt/1001001");
			Guide2.transform.position = LevelManager.Instance.GetPosition_Guide("Level_1/Guanqia_dunzi_pt/1001002");
		}

		SingletonWindow<MainFrameTopWindow>.Instance.Open ();
		SingletonWindow<MainFrameTopRightWindow>.Instance.Open ();
	}

	protected override void OnActive(bool active)
	{
		base.OnActive (active);
		if (!active)
			return;

		// Set touch and drag active for level view
		LevelManager.Instance.SetTouchAndDragActive(true);

		StarCount.text = Singleton<User>.Instance.user.dungeon_total_stars.ToString();

		if (LevelManager.Instance.isSpecialLevelOpen) {
			Find("AnchorTR/TopRight/BTN-SpecialLevel").SetActive(true);
		} else {
			Find("AnchorTR/TopRight/BTN-SpecialLevel").SetActive(false);
		}

		// A nonzero playUnlockAni means an unlock animation is pending.
		int id = Singleton<User>.Instance.playUnlockAni;
		if (id != 0) {
			StartCoroutine(CheckUnlockLevel());
		} else {
			SingletonWindow<LevelDialogue>.Instance.CheckDialog(1);
		}

		// Read by OnUpdate, which acts on it once and clears it.
		isInitComplete = true;
	}

	protected override void OnUpdate()
	{
		// Runs once per activation, because the flag is cleared right after.
		if (isInitComplete)
		{
			// Set touch and drag active for level view
			LevelManager.Instance.SetTouchAndDragActive(true);

			isInitComplete = false;
		}
	}


	/// <summary>
	/// Touch and drag stay off while the unlock animation runs on CoroutineProvider. They are
	/// switched back on when it ends, followed by the same dialog 1 check used when no animation is
	/// pending.
	/// </summary>
	public System.Collections.IEnumerator CheckUnlockLevel()
	{
		LevelManager.Instance.SetTouchAndDragActive(false);
		yield return CoroutineProvider.Instance.StartCoroutine(LevelManager.Instance.PlayUnlockAni());
		LevelManager.Instance.SetTouchAndDragActive(true);

		SingletonWindow<LevelDialogue>.Instance.CheckDialog(1);
	}

	private void _OnReturnClick(UnityEngine.GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		StateManager.Instance.ChangeState("CityState");
	}

	private void _OnSpecialLevelClick(UnityEngine.GameObject go)
	{
		LevelManager.Instance.ScrollToSpecialLevel();
	}

	//guide open level window
	void guideOpenLevelWindow1()
	{
		// Closes the map and both top bars, then opens the level window for dungeon 1001001; the
		// second guide method differs only in the id.
		SingletonWindow<MapWindow>.Instance.Close ();
		SingletonWindow<MainFrameTopWindow>.Instance.Close ();
		SingletonWindow<MainFrameTopRightWindow>.Instance.Close ();
		// The dungeon config is stored on the user before the level window is opened.
		Singleton<User> .Instance.dungeonData = ConfigDungeonDataMgr.Get (1001001);
		SingletonWindow<LevelWindow> .Instance.Open ();
		LevelManager.Instance.SetCharacterCamera (true);
		LevelManager.Instance.SetSelectedLevel (1001001);
	}

	void guideOpenLevelWindow2()
	{
		SingletonWindow<MapWindow>.Instance.Close ();
		SingletonWindow<MainFrameTopWindow>.Instance.Close ();
		SingletonWindow<MainFrameTopRightWindow>.Instance.Close ();
		Singleton<User> .Instance.dungeonData = ConfigDungeonDataMgr.Get (1001002);
		SingletonWindow<LevelWindow> .Instance.Open ();
		LevelManager.Instance.SetCharacterCamera (true);
		LevelManager.Instance.SetSelectedLevel (1001002);
	}
	}
