/*
 * Drives the city screen as a state machine over three scenes: the city, where team members take
 * turns playing show animations, the fly-away scene and the character scene. The owner calls
 * Update each frame, and setting state to Initialize makes the next Update run Init, which picks a
 * scene from the two static flags with the character scene first. City and FlyAway each load their
 * team asynchronously from the user's team position list and destroy it on Clear.
 * onCityInitialized fires once when a scene is entered and is then dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protobuf;
using ProtoBuf;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

public class CityManager : System.IDisposable{
	public enum State{
		None,
        Initialize,
		City,
		FlyAway,
        Character,
	}

    /// <summary>
    /// Init reads these flags to choose the starting scene, and Dispose resets both. When both are
    /// set, the character scene wins.
    /// </summary>
    public static bool openCharacterScene = false;
    public static bool openFlyAwayScene = false;

    State _state;
    City _city;
    FlyAway _flyAway;

    /// <summary>
    /// OnEnterCity invokes this callback and then clears it, so a handler added after a scene is
    /// entered waits for the next entry.
    /// </summary>
    public System.Action onCityInitialized;

    public CityManager(){
        _state = State.None;
        _city = new City();
        _flyAway = new FlyAway();
    }

	void Init(){

		// Restores normal time and single touch before any scene starts; City's touch handling
		// acts only when exactly one touch is present.
		Time.timeScale = 1.0f;
		UnityEngine.Input.multiTouchEnabled = false;

        CityCamera.Instance.SetDepth(0);
        CityCamera.Instance.SetFOV(24);

        FlyAwayWindow.ClearAllItems();

        SoundManager.Instance.SetMusicVolume(1);

        SoundManager.PlayCityMusic();
        
        //进入城市之前优先级最高
        if (openCharacterScene == true) {

            SwitchToCharacterScene();
            // The character scene may still be loading; moving off Initialize stops Update from
            // calling Init again every frame while it loads. If the scene was already loaded, the
            // state is already Character and stays.
            if (_state == State.Initialize) {
                _state = State.None;
            }

        } else if (openFlyAwayScene == true) {
            // Enters the fly-away scene directly, without the sinking bases that SwitchToFlyAway
            // plays.
            CityView.Instance.UnActiveCity();
            CityView.Instance.UnActiveCharacterScene();
            CityView.Instance.ActiveFlyAway();

            _flyAway.Init();
            SingletonWindow<FlyAwayWindow>.Instance.Open();

            _state = State.FlyAway;

            OnEnterCity();
        }else{

            SwitchToCity();
        }
	}

    /// <summary>
    /// Clears the static flags so the next Init opens the city, and destroys both loaded teams.
    /// </summary>
    public void Dispose() {
        openCharacterScene = false;
        openFlyAwayScene = false;
        _city.Clear();
        _flyAway.Clear();
    }
	
	/// <summary>
	/// Only Initialize and City do work here; None, FlyAway and Character do nothing per frame.
	/// </summary>
	public void Update(){

        switch (_state) {
            case State.Initialize:
                Init();
                break;
            case State.City:
                _city.Update();
                break;
            default:
                break;
        }
	}

    void OnEnterCity() {

        if (onCityInitialized != null) {

            onCityInitialized();
            onCityInitialized = null;
        }
    }

    public void SwitchToCity() {
        CityView.Instance.UnActiveFlyAway();
        CityView.Instance.UnActiveCharacterScene();
        CityView.Instance.ShowCity();

        // Entry is announced from the team-load callback, so onCityInitialized runs only once
        // every team member has been instantiated; with an empty team list it never runs.
        _city.Init(OnEnterCity);
        SingletonWindow<CityWindow>.Instance.Open();
        SingletonWindow<MainFrameTopWindow>.Instance.Open();
        SingletonWindow<MainFrameTopRightWindow>.Instance.Open();

        _state = State.City;

        // When a recovery timestamp is set and the clock is past it, an UpdateUserCmd is sent; a
        // timestamp of zero sends nothing.
        if (Singleton<User>.Instance.user.vigor_recover_timestamp != 0 && Singleton<Clock>.Instance.seconds > Singleton<User>.Instance.user.vigor_recover_timestamp) {
            Framework.Send(new Cmd.UpdateUserCmd());
            Framework.Instance.SetTimeout();
        }
    }

    /// <summary>
    /// Planes transform and the city window closes first; BeginSwitchToFlyAway then runs from the
    /// completion of the base sink tweens.
    /// </summary>
    public void SwitchToFlyAway() {
        _city.TeamTransformPlane();
        SingletonWindow<CityWindow>.Instance.Close();
        CityView.Instance.TweenCityTeamSink(BeginSwitchToFlyAway);
    }

    void BeginSwitchToFlyAway() {
        CityView.Instance.UnActiveCity();
        CityView.Instance.UnActiveCharacterScene();
        // CityManager is not a MonoBehaviour, so the half-second wait runs on CoroutineProvider.
        CoroutineProvider.Instance.StartCoroutine(EndSwitchFlyAway(0.5f));
    }

    IEnumerator EndSwitchFlyAway(float delay) {
        yield return new WaitForSeconds(delay);
        // The sink callback fires once per base, so several of these coroutines can be waiting;
        // only the first to resume sets up the scene, and the rest find FlyAway and skip.
        if(_state != State.FlyAway){
            CityView.Instance.ActiveFlyAway();
            _flyAway.Init();
            SingletonWindow<FlyAwayWindow>.Instance.Open();
            _state = State.FlyAway;
        }
    }

    //激活直接prefab角色展示摄像机背景
    void SwitchToCharacterSceneInternal() {
        CityView.Instance.UnActiveCity();
        CityView.Instance.ActiveCharacterScene();

        SingletonWindow<CharacterWindow>.Instance.Open();

        _state = State.Character;

        OnEnterCity();
    }

    /// <summary>
    /// Loads the character models on first use; later calls reuse the ones already loaded.
    /// </summary>
    public void SwitchToCharacterScene() {

        if (CityView.Instance.IsCharacterInitialized) {
            SwitchToCharacterSceneInternal();
        }
        else {
            CityView.Instance.CharacterInitialize(SwitchToCharacterSceneInternal);
        }
    }

    /// <summary>
    /// The setter lets the owner force a state, such as Initialize to run Init on the next Update.
    /// </summary>
    public State state {
        get {
            return _state;
        }
        set {
            _state = value;
        }
    }

    public City city {
        get {
            return _city;
        }
    }

    public FlyAway flyAway {
        get {
            return _flyAway;
        }
    }

    /// <summary>
    /// Runs the idle show on the city screen: after each six-second countdown one team member plays
    /// a random standby animation, then the next member follows in turn, and a tap on a member
    /// starts its show at once.
    /// </summary>
    public class City{
        enum State{
            None,
            ShowCountDown,
            Show,
            Edit,
        }

        /// <summary>
        /// Seconds of idle time before the next member starts its show.
        /// </summary>
        const float SHOW_COUNT_DOWN_INTERVAL = 6.0f;

        State _state;

        List<CityPlayer> _team;
        float _countDownTime;
        int _currShowPlayerIdx;
        Vector3 _currTouchPos;

        Ray _touchRay;
        RaycastHit _touchHit;

        //暂停
        bool _paused;

        //不被广告遮挡
        public static bool TouchEnable = true;

        public City(){
            _state = State.None;
            _team = new List<CityPlayer>();
            _countDownTime = 0.0f;
            _currShowPlayerIdx = 0;
            _currTouchPos = Vector3.zero;
        }

        /// <summary>
        /// Update does nothing while paused; Resume clears the flag and also restarts the countdown
        /// from member 0.
        /// </summary>
        public void Pause(){
            _paused = true;
        }

        public void Resume(){
            Reset();
        }

        void Reset(){
            _paused = false;
            _countDownTime = 0.0f;
            _currShowPlayerIdx = 0;
            _currTouchPos = Vector3.zero;
        }

        public List<CityPlayer> team{
            get{
                return _team;
            }
        }

        /// <summary>
        /// The team is cleared and reloaded before Reset restarts the countdown; the state itself
        /// only becomes ShowCountDown once every load completes.
        /// </summary>
        public void Init(System.Action cb){
            SetupTeam(cb);
            Reset();
        }

        public void Clear(){
            _ClearTeam();
        }

        public void TeamTransformPlane() {
            foreach (CityPlayer i in _team) {
                i.animCtrl.PlayCityTransformPlane();
            }
        }

        /// <summary>
        /// Loads are asynchronous; completion is detected when the loaded count reaches the team
        /// size, whatever order the loads finish in.
        /// </summary>
        public void SetupTeam(System.Action cb = null) {
            _ClearTeam();
            for (int i = 0; i < Singleton<User>.Instance.team.pos_list.Count; ++i) {
                // playerInfo and playerData are declared inside the loop, so each load callback
                // captures its own member.
                int teamIdx = i;
                pbTeamPos playerInfo = Singleton<User>.Instance.team.pos_list[teamIdx];
                ConfigPlayerData playerData = ConfigPlayerDataMgr.Get(playerInfo.base_id);
                Singleton<AssetMgr>.Instance.LoadCharacter(playerData.city_model,
                    (prefab) => {
                        // pos is 1-based: a member at position 1 mounts on cityTeam[0].
                        GameObject go = (GameObject)Utils.Instantiate(prefab, CityView.Instance.cityTeam[playerInfo.pos - 1].PlayerMountPos);
                        CityPlayer instance = go.GetComponent<CityPlayer>();
                        instance.Init(playerData, playerInfo.pos);

                        _team.Add(instance);

                        if (_team.Count == Singleton<User>.Instance.team.pos_list.Count) {
                            // Sorting by config id gives a fixed show order whichever load
                            // finished first; ids 10002 then 10001 end up as 10001, 10002.
                            _team.Sort((CityPlayer a, CityPlayer b) => { return a.config.id - b.config.id; });

                            if (cb != null) {
                                cb();
                            }

                            _state = State.ShowCountDown;
                        }
                    });
            }
        }

        /// <summary>
        /// Destroys each member's GameObject, then asks Unity to unload assets no longer
        /// referenced, even when the team was already empty.
        /// </summary>
        void _ClearTeam(){
            if(_team.Count > 0){
                foreach(CityPlayer i in _team){
                    GameObject.Destroy(i.gameObject);
                }
                _team.Clear();
            }
            Resources.UnloadUnusedAssets();
        }

        public void Update(){
            if(_paused){
                return;
            }
            switch(_state){
            case State.ShowCountDown:
                _UpdateShowCountDown();
                break;
            case State.Show:
                _UpdateShow();
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Taps are handled during the countdown too, so a tap can start a show early.
        /// </summary>
        void _UpdateShowCountDown(){
            _UpdateTouch();

            _countDownTime += Time.deltaTime;
            if(_countDownTime < SHOW_COUNT_DOWN_INTERVAL){
                return;
            }

            // With no team loaded the timer keeps counting, so a show starts on the first frame
            // after members exist.
            if(_team.Count == 0){
                return;
            }

            _team[_currShowPlayerIdx].StartShow();

            _countDownTime = 0.0f;
            _state = State.Show;
        }

        void _UpdateShow(){
            if(_team.Count == 0){
                return;
            }
            if(_team[_currShowPlayerIdx].IsShowing == false){
                // Pre-increment then modulo wraps the index: with three members, index 2 becomes 3
                // % 3 = 0.
                _currShowPlayerIdx = ++_currShowPlayerIdx % _team.Count;
                _state = State.ShowCountDown;
            }
            _UpdateTouch();
        }

        void _UpdateTouch(){
            if(Input.touchCount == 1){
                // Touches that UICamera has no record of are ignored.
                var t = UICamera.GetTouch(Input.touches[0].fingerId);
                // Acts only on the frame the touch begins, so a held touch is checked once.
                if (t == null || Input.touches[0].phase != TouchPhase.Began) return;

                _currTouchPos.x = Input.touches[0].position.x;
                _currTouchPos.y = Input.touches[0].position.y;
                _CheckTouch();
            }
        }

        /// <summary>
        /// Ignores taps while the guide window is open, while the city window is tweening or when
        /// the pointer is over a UI element; otherwise it raycasts up to 50 units from the city
        /// camera.
        /// </summary>
        void _CheckTouch(){
            // 打开引导中不接受点击飞机
            if (null != SingletonWindow<GuideWindow>.Instance && SingletonWindow<GuideWindow>.Instance.IsOpened) return;

            if (SingletonWindow<CityWindow>.Instance.IsTweening) return;

            // 碰到UI按钮等不处理飞机点击
            if (UICamera.Raycast(Input.mousePosition))
                return;

            _touchRay = CityCamera.Instance.cam.ScreenPointToRay(_currTouchPos);
            if(Physics.Raycast(_touchRay, out _touchHit, 50) && TouchEnable){
                // GetComponentInChildren also checks the hit object itself, so the collider may
                // sit on the player or on a parent of it.
                CityPlayer p = _touchHit.transform.GetComponentInChildren<CityPlayer>();
                if(p != null){
                    // Puts the cycle into Show with a fresh timer and moves the show index on by
                    // one, wrapping as in _UpdateShow.
                    _currShowPlayerIdx = ++_currShowPlayerIdx % _team.Count;
                    _countDownTime = 0.0f;
                    _state = State.Show;
                    p.StartShow();

                    // From user level 4, a tap also opens the setup window for the tapped member's
                    // team position.
                    if (Singleton<User>.Instance.lv >= 4) {
                        SetPlayerWindow.PositionNumber = p.TeamNum;
                        SingletonWindow<SetPlayerWindow>.Instance.Open();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the team models for the fly-away scene; it has no completion callback or per-frame
    /// logic, and members are kept in load order without sorting.
    /// </summary>
    public class FlyAway{
        List<FlyAwayPlayer> _team;
        public FlyAway(){
            _team = new List<FlyAwayPlayer>();
        }
        public void Init(){
            _SetupTeam();
        }

        public void Clear(){
            _ClearTeam();
        }

        public void TeamPlayFlyAwaySetout(){
            foreach (FlyAwayPlayer i in _team){
                i.animCtrl.PlayFlyAwaySetout();
            }
        }

        public void TeamPlayPlaneIdle() {
            foreach (FlyAwayPlayer i in _team){
                // Config ids 10003 and 10004 play the clip city_plane_idle_01 instead of the
                // shared plane idle.
                if (i.config.id == 10003 || i.config.id == 10004) {
                    i.animCtrl.Play("city_plane_idle_01");
                }else{
                    i.animCtrl.PlayCityPlaneIdle();
                }
            }
        }

        void _SetupTeam(){
            _ClearTeam();
            for (int i = 0; i < Singleton<User>.Instance.team.pos_list.Count; ++i){
                pbTeamPos playerInfo = Singleton<User>.Instance.team.pos_list[i];
                ConfigPlayerData data = ConfigPlayerDataMgr.Get(playerInfo.base_id);
                Singleton<AssetMgr>.Instance.LoadCharacter(data.flyaway_model,
                (prefab) => {
                    // pos is 1-based, so position 1 uses flyAwayTeamPos[0].
                    GameObject go = (GameObject)Utils.Instantiate(prefab, CityView.Instance.flyAwayTeamPos[playerInfo.pos - 1]);
                    FlyAwayPlayer f = go.GetComponent<FlyAwayPlayer>();
                    f.config = data;
                    _team.Add(f);
                });
            }
        }

        void _ClearTeam(){
            if (_team.Count > 0){
                foreach (FlyAwayPlayer i in _team){
                    GameObject.Destroy(i.gameObject);
                }
                _team.Clear();
            }
            Resources.UnloadUnusedAssets();
        }
    }
}
