/*
 * Runs the endless-flight game modes: a manager holds one mode object, forwards the per-frame
 * Update to it, and disposes it, while the mode advances a small state machine (title intro,
 * character appear, game loop, death) driven by that Update. The challenge mode tracks a relay
 * team, switches between terrain, rainbow and storm scenes based on energy and the held transmit
 * flag, and on death either brings in the next live member or pauses for a revive dialog. The task
 * mode inherits all of this with a one-member team, counts flight-time statistics, awards up to
 * three stars, and ends the run by time or distance. The modes talk to the game mainly through
 * shared singletons such as Player.Instance, CameraController.Instance, User.Instance and the HUD
 * window. A separate MonoBehaviour base runs story sequences by waiting until a subclass marks
 * itself prepared and then handing the camera its follow target and callbacks.
 */
using protobuf;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml.Serialization;

// 模式管理器
// 对迷你挑战、任务玩法进行状态管理、流程管理
public class KupaoModeMgr : IDisposable
{
    /// <summary>
    /// Callback slot that subscribers can set; no code in this document invokes it.
    /// </summary>
    public Action onAppearTitlesStart;
    IKupaoMode _kupaoMode;

    public IKupaoMode KupaoMode
    {
        get
        {
            return _kupaoMode;
        }
    }

    public bool taskMode
    {
        get
        {
            // Reads the mode's type directly, so Init must have been called before this is used.
            return _kupaoMode.type == IKupaoMode.Types.Task;
        }
    }

    /// <summary>
    /// Plain reference cast: returns null when the current mode is not a T (for example, asking for
    /// the task mode while a challenge runs).
    /// </summary>
    public T To<T>() where T : IKupaoMode
    {
        return _kupaoMode as T;
    }

    /// <summary>
    /// Installs the mode for a new run: resets the time scale to 1 in case a previous run left it
    /// paused or slowed, then calls Enable(true) on the mode.
    /// </summary>
    public void Init(IKupaoMode mode)
    {
        if (mode == null)
        {
            Logger.Error("mode can not be null.");
        }
        Time.timeScale = 1f;
        Input.multiTouchEnabled = true; // 同时允许两个手指操作
        _kupaoMode = mode;
        _kupaoMode.Enable(true);
    }

    public void Dispose()
    {
        // Delegates all teardown to the mode; in the challenge mode that stops the death
        // coroutine, frees the player and hides scene objects.
        _kupaoMode.Free();
    }

    /// <summary>
    /// Called once per frame by the owner; it does nothing until a mode has been installed.
    /// </summary>
    public void Update()
    {
        if (_kupaoMode != null)
        {
            _kupaoMode.Update();
        }
    }
}

public abstract class IKupaoMode
{
    public enum Types
    {
        Challenge, // 迷你挑战玩法
        Task // 任务玩法
    }

    /// <summary>
    /// AppearTitles, Appear and Disappear are one-shot states handled in a single frame; GameLoop
    /// and Dead run every frame; Max is the idle state that Update ignores.
    /// </summary>
    public enum State
    {
        AppearTitles,
        Appear,
        Disappear,
        GameLoop,
        Dead,
        Max
    }

    /// <summary>
    /// Starts idle (Max), so Update does nothing until Start switches to AppearTitles.
    /// </summary>
    protected State m_state = State.Max;
    protected bool m_isPaused = false;
    /// <summary>
    /// Time scale saved by Pause and restored by Play; it defaults to 1 so a Play without a prior
    /// Pause still runs at normal speed.
    /// </summary>
    float m_lastTimeScale = 1f;
    float m_elapsedTime = 0f;
    /// <summary>
    /// 游戏内已经过的时间，已经过滤了暂停。
    /// </summary>
    public float elapsedTime
    {
        get
        {
            return m_elapsedTime;
        }
    }

    /// <summary>
    /// Set from outside while the transmit control is held; OnGameLoop reads it to enter the storm
    /// scene and, in the challenge mode, to leave it when released.
    /// </summary>
    bool m_isTransmit = false;
    /// <summary>
    /// 是否按住了传送
    /// </summary>
    public bool isTransmit
    {
        get { return m_isTransmit; }
        set { m_isTransmit = value; }
    }

    public abstract Types type
    {
        get;
    }

    public virtual void Update()
    {
        // While paused nothing advances, so elapsed time and scene transitions stop together.
        if (m_isPaused) return;

        // Each one-shot state switches to its next state before calling its hook, so a hook that
        // sets m_state itself (as RelayOrEnd does with Appear) takes precedence over this default.
        if (m_state == State.AppearTitles)
        {
            m_state = State.GameLoop;
            OnAppearTitles();
        }
        else if (m_state == State.Appear)
        {
            m_state = State.GameLoop;
            OnAppear();
        }
        else if (m_state == State.Disappear)
        {
            m_state = State.Max;
            OnDisapper();
        }
        else if (m_state == State.GameLoop)
        {
            // The hook runs before the death check, so the frame in which the player dies still
            // counts toward elapsed time and scene logic.
            OnGameLoop();

            if (Player.Instance != null && Player.Instance.isDead)
            {
                m_state = State.Dead;
                OnDead();
            }
        }
        else if (m_state == State.Dead)
        {
            // The Dead state keeps running the loop (time, energy drain, transitions) and returns
            // to GameLoop as soon as the player is no longer dead, for example after a revive or
            // relay.
            OnGameLoop();

            if (Player.Instance != null && !Player.Instance.isDead)
            {
                m_state = State.GameLoop;
            }
        }
    }

    public virtual void Enable(bool val) { }

    public virtual void Prepare() { }

    /// <summary>
    /// Arms the state machine: the next Update plays the title intro and then enters the game loop,
    /// with the run clock starting at zero.
    /// </summary>
    public virtual void Start()
    {
        m_state = State.AppearTitles;
        m_elapsedTime = 0f;
    }

    public virtual void Play()
    {
        Time.timeScale = m_lastTimeScale;
        m_isPaused = false;
    }

    public virtual void Pause(bool pausePlayer = true, bool pauseCamera = true)
    {
        // The guard keeps a second Pause from overwriting the saved scale with 0, which would
        // leave Play unable to resume.
        if (m_isPaused) return;
        m_lastTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        m_isPaused = true;
        Resources.UnloadUnusedAssets();//清理无用的内存
        System.GC.Collect();//强制内存回收
    }

    protected virtual void OnAppearTitles() { }
    protected virtual void OnAppear() { }
    protected virtual void OnDisapper() { }
    protected virtual void OnGameLoop()
    {
        // Time.deltaTime is scaled, so at a time scale of 0.5 a real second adds 0.5 here.
        m_elapsedTime += Time.deltaTime;
    }
    protected virtual void OnDead() { }

    public virtual void Free() { }
}

/// <summary>
/// Base for story sequences: Unity runs the IEnumerator Start as a coroutine, so subclasses fill in
/// Init and SetStoryContent and then set prepared once their content is ready.
/// </summary>
public abstract class IStoryMode : MonoBehaviour
{
    //是否已经Prepare处理完毕
    protected bool prepared;
    public abstract void Init();
    public abstract void SetStoryContent();
    public abstract void OnStoryBegin();
    public abstract void OnStoryOver();
    protected int configId;
    protected CameraController.TransitionMode transitionMode;
    protected Transform followTarget;
    protected float lerpTime = 1.0f;

    public IEnumerator Start()
    {
        Init();
        SetStoryContent();
        // Waits one frame at a time until a subclass sets prepared; if it is never set, the camera
        // hand-off below never happens.
        while (!prepared)
        {
            yield return null;
        }
        // Without a camera controller the story is never started, so OnStoryBegin and OnStoryOver
        // are not called.
        if (CameraController.Instance)
        {
            CameraController.Instance.SetPause(false);
            CameraController.Instance.followTarget = followTarget;
            // The camera receives both story callbacks and calls them as the story starts and
            // ends; configId, transitionMode and lerpTime must be set by the subclass before
            // prepared becomes true.
            CameraController.Instance.ChangeStoryState(configId,transitionMode, lerpTime, OnStoryBegin, OnStoryOver);
        }
    }
}

// 迷你挑战玩法
public class KupaoModeChallenge : IKupaoMode
{
    /// <summary>
    /// One relay slot: roleId selects the character config, pos is the ordering key, and dead marks
    /// a member who can no longer be brought in.
    /// </summary>
    public class TeamMember
    {
        public int roleId;
        public int pos;
        public bool dead;
    }

    protected List<TeamMember> m_teamMembers = new List<TeamMember>();
    protected bool m_kupaoStarted = false;
    private bool m_hasSpringAccel = false;

    GameObject m_speedLine;
    /// <summary>
    /// Handle of the running WaitToDead coroutine, kept so Free can stop it if the mode is torn
    /// down during the one-second wait.
    /// </summary>
    IEnumerator waitToDeadHandle = null;

    public override Types type
    {
        get { return Types.Challenge; }
    }

    public List<TeamMember> teamMembers
    {
        get
        {
            return m_teamMembers;
        }
    }

    public bool isStarted
    {
        get
        {
            return m_kupaoStarted;
        }
    }

    /// <summary>
    /// Source of the relay roster; the task mode overrides it with a single entry.
    /// </summary>
    protected virtual List<pbTeamPos> teamPosList
    {
        get
        {
            return Singleton<User>.Instance.team.pos_list;
        }
    }

    protected virtual bool canUseInitItems
    {
        get
        {
            return true;
        }
    }

    protected virtual string appearTitles
    {
        get
        {
            return "AppearTitles";
        }
    }

    protected virtual SceneController.Types startScene
    {
        get
        {
            return SceneController.Types.Terrain;
        }
    }

    // 根据pos设置当前玩家和死亡的成员。如果pos为-1的话，一个死亡成员也没有。
    protected void SetupTeamMembers(int pos = -1)
    {
        m_teamMembers.Clear();
        // 拿队伍名单
        List<pbTeamPos> list = this.teamPosList;
        for (var i = 0; i < list.Count; i++)
        {
            TeamMember tm = new TeamMember();
            tm.roleId = list[i].base_id;
            tm.pos = list[i].pos;
            tm.dead = pos != -1 && pos != list[i].pos;
            m_teamMembers.Add(tm);
        }

        // 按位置排序
        m_teamMembers.Sort(delegate (TeamMember a, TeamMember b)
        {
            return a.pos - b.pos;
        });
    }

    protected bool HasAliveMember()
    {
        for (var i = 0; i < m_teamMembers.Count; i++)
        {
            if (!m_teamMembers[i].dead)
            {
                return true;
            }
        }
        return false;
    }

    protected TeamMember FindAliveMember()
    {
        for (var i = 0; i < m_teamMembers.Count; i++)
        {
            if (!m_teamMembers[i].dead)
            {
                return m_teamMembers[i];
            }
        }
        return null;
    }

    protected void SetMemberDead(int roleId)
    {
        // Marks only the first member with this role id; an unknown id is ignored.
        TeamMember member = m_teamMembers.Find(m => m.roleId == roleId);
        if (member != null)
        {
            member.dead = true;
        }
    }

    // 把道具使用一次
    private void UseInitItems()
    {
        bool checkDeduct = true;
        // The current time divided by 1000 is compared with the user's free-until timestamp; while
        // that timestamp is still ahead, the items are used without deducting stock.
        int curTs = (int)(Utils.UnixNowTicks() / 1000);
        // 如果在限免期内，则不扣除库存
        if (User.Instance.user.all_items_free_timestamp - curTs > 0)
        {
            checkDeduct = false;
        }
        ConfigItemDataMgr.Loop((ConfigItemData cid) =>
        {
            // Only initial-prop items count, excluding the General subtype; a UI effect is spawned
            // only when ItemDef.Use reports success and the item config names one.
            if (cid.type == (int)ItemDef.MainType.InitProp && cid.sub_type != (int)ItemDef.SubType.General)
            {
                if (ItemDef.Use((ItemDef.MainType)cid.type, (ItemDef.SubType)cid.sub_type, checkDeduct, true))
                {
                    if (!string.IsNullOrEmpty(cid.hit_ui_effect))
                    {
                        AssetMgr.Instance.LoadEffect(cid.hit_ui_effect, (GameObject prefab) =>
                        {
                            // The pooled effect instance is bound for automatic release after 3
                            // seconds.
                            Utils.BindAutoFreePools(CachePools.Instance.Alloc(prefab, LayerDefine.Instance.Effects), 3f);
                        }, false);
                    }
                }
            }
            // The callback returns false for every config entry.
            return false;
        });
    }

    public void ShowSpeedLine(bool show = true)
    {
        Utils.PlayEffect(m_speedLine, show);
    }

    public override void Prepare()
    {
        base.Prepare();
        // Resets per-run user data from the same roster the team is later built from, so the task
        // mode's override applies here as well.
        User.Instance.ResetGameData(teamPosList);
        m_kupaoStarted = false;
    }

    public override void Start()
    {
        base.Start();
        // A fresh run starts with every member alive.
        SetupTeamMembers(-1);
        SceneHelper.Instance.type = startScene;
        // for spring accel
        m_hasSpringAccel = false;
        // The speed-line effect loads asynchronously, so m_speedLine stays null until the callback
        // runs; ShowSpeedLine passes whatever it holds at that moment.
        AssetMgr.Instance.LoadEffect("Scene_speed_effect001", (GameObject prefab) =>
        {
            m_speedLine = Utils.Instantiate(prefab, LayerDefine.Instance.Effects2);
        }, false);
    }

    public override void Play()
    {
        base.Play();
        if (Player.Instance != null)
        {
            Player.Instance.SetPause(false);
        }
        if (CameraController.Instance != null)
        {
            CameraController.Instance.SetPause(false);
        }
    }

    /// <summary>
    /// Unlike the base version, the flags choose whether the player and camera are frozen; the time
    /// scale is set to 0 in both cases.
    /// </summary>
    public override void Pause(bool pausePlayer, bool pauseCamera)
    {
        base.Pause(pausePlayer, pauseCamera);
        if (pausePlayer && Player.Instance != null)
        {
            Player.Instance.SetPause(true);
        }
        if (pauseCamera && CameraController.Instance != null)
        {
            CameraController.Instance.SetPause(true);
        }
    }

    /// <summary>
    /// Public entry point that ends the title intro from outside: it marks the run as started
    /// (which the task mode uses for flight statistics), grants a God buff and initial items, and
    /// opens the HUD.
    /// </summary>
    public virtual void OnEndAppearTitles()
    {
        m_kupaoStarted = true;
        Player.Instance.AddBuff(Buff.Types.God, 1);
        Player.Instance.CastPassiveSkill(Skill.PassiveTypes.Appear);
        if (canUseInitItems)
        {
            UseInitItems();
        }
        ShowSpeedLine(true);
        SingletonWindow<HUDWindow>.Instance.Open();
        SingletonWindow<HUDWindow>.Instance.Refresh();
        // 暂停玩家和相机
        if (GuideWindow.HasFlyingGuide)
        {
            var mgr = Module<KupaoModeMgr>.Instance;
            mgr.KupaoMode.Pause(true, true);
            SingletonWindow<GuideWindow>.Instance.DoFlyingGuideReady();
        }
    }

    protected override void OnAppearTitles()
    {
        SoundManager.CurrentMusicLayer.Stop(0f);
        SingletonWindow<HUDWindow>.Instance.Close();
        // The title prefab name comes from appearTitles, so the task mode loads its own intro
        // here.
        AssetMgr.Instance.LoadMap(appearTitles, (GameObject prefab) =>
        {
            Utils.Instantiate(prefab, (Transform)null);
        }, false);
    }

    // 将自己移动到目标终点
    protected override void OnAppear()
    {
        TeamMember member = FindAliveMember();
        GameObject deadRole = null;
        // The arrival z comes from the camera's target position; x is taken from the old player
        // when one exists, otherwise it stays 0.
        Vector3 pos = new Vector3(0f, 0f, CameraController.Instance.TargetPos.z);
        float speed = 0f;
        int targetTrack = 0;
        int curTrack = 0;
        // 没有设置Z，则换一个
        if (pos.z <= 0) pos.z = 5f;
        // 死亡
        if (Player.Instance != null)
        {
            deadRole = Player.Instance.gameObject;
            speed = Player.Instance.speed;
            targetTrack = Player.Instance.targetTrack;
            curTrack = Player.Instance.curTrack;
            pos.x = Player.Instance.cachedTr.position.x;
            // 停用一些组件
            Player.Instance.OnOffScripts(false);
            Player.Instance.Free();
            Player.Instance = null;
        }
        // Assumes a live member exists; callers set the Appear state only after HasAliveMember or
        // a revive.
        ConfigPlayerData roleCfg = ConfigPlayerDataMgr.Get(member.roleId);
        AssetMgr.Instance.LoadCharacter(roleCfg.model, (GameObject prefab) =>
        {
            Utils.Instantiate(prefab, LayerDefine.Instance.Roles);
            Vector3 outsidePos = pos;
            // Worked example: with a target z of 5, the new character starts at z = -5 and its
            // height is set from the floor under that starting point.
            outsidePos.z -= 10f;
            // 停用一些组件
            Player.Instance.OnOffScripts(false);
            pos.y = outsidePos.y = Player.Instance.GetFloorHeight(outsidePos);
            Player.Instance.cachedTr.position = outsidePos;
            // When there was no previous player, speed is 0, so the new character's own speed is
            // kept and then used for the tween timing.
            if (speed > 0)
            {
                Player.Instance.speed = speed;
            }
            else
            {
                speed = Player.Instance.speed;
            }
            Player.Instance.baseId = member.roleId;
            Player.Instance.targetTrack = targetTrack;
            Player.Instance.curTrack = curTrack;
            Player.Instance.Init();
            Player.Instance.SetTransformAnimByScene(SceneHelper.Instance.type);

            CameraController.Instance.ClearState();
            CameraController.Instance.SetPause(false);
            if (Player.Instance.cachedTr != null)
            {
                CameraController.Instance.followTarget = Player.Instance.cachedTr;
            }
            CameraController.Instance.ChangeState(Player.Instance.isFlying ? "Born" : "R_Born", true);
            Player.Instance.AddBuff(Buff.Types.God, 1);

            float distance = (Player.Instance.cachedTr.position - pos).magnitude;
            // Example: starting 10 units away at speed 20 gives a 0.5 second linear entry tween.
            float seconds = distance / speed;
            HOTween.To(Player.Instance.cachedTr, seconds,
                new TweenParms().Ease(EaseType.Linear).Prop("position", pos).OnComplete(() =>
                {
                    CameraController.Instance.followTarget = Player.Instance.cachedTr;
                    Player.Instance.OnOffScripts(true);
                    if (GuideWindow.HasFlyingGuide)
                    {
                        SingletonWindow<GuideWindow>.Instance.DoFlyingGuideReady();
                    }
                    else
                    {
                        Player.Instance.CastPassiveSkill(Skill.PassiveTypes.Appear);
                        Player.Instance.PlayRelayVoice();
                        Player.Instance.PlayNormalFlyingSnd();
                    }
                }));

            if (deadRole != null)
            {
                // Tweens the old body to its own current position, so it stays still for five
                // times the entry duration and is then destroyed.
                HOTween.To(deadRole.transform, seconds * 5, new TweenParms().Ease(EaseType.Linear).Prop("position", deadRole.transform.position).OnComplete(() =>
                {
                    GameObject.Destroy(deadRole);
                }));
            }

            SingletonWindow<HUDWindow>.Instance.Refresh();
        }, false);
    }

    protected override void OnDisapper()
    {
    }

    void OnRainbowEnter()
    {
        // PushArgs here must pair with PopArgs in OnRainbowLeave; entering twice without leaving
        // would stack two saves.
        SceneHelper.Instance.PushArgs();    // 预存当前场景参数
        SceneHelper.Instance.type = SceneController.Types.Rainbow;

        // The rainbow uses a fixed speed of 50 and places the player at the current fly height at
        // the origin.
        Player.Instance.speed = 50f;
        Player.Instance.cachedTr.position = new Vector3(0, SceneHelper.Instance.GetCurFlyHeight(Vector3.zero), 0f);
        Player.Instance.SetFlyMode(Player.FlyModes.Freefly);
        Player.Instance.SetTransformAnimByScene(SceneController.Types.Rainbow);
        Player.Instance.RemoveBuff(Buff.Types.Propeller);
        Player.Instance.PlayRainbowEnterVoice();
        SingletonWindow<HUDWindow>.Instance.OpenControlButton(false);
        SingletonWindow<HUDWindow>.Instance.RefreshBuffs();        
        SingletonWindow<HUDWindow>.Instance.SetEnergyBarBurning(true);
        CameraController.Instance.ChangeState(Player.Instance.isFlying ? "Freefly" : "R_Freefly", true);
    }

    void OnRainbowLeave()
    {
        SceneHelper.Instance.PopArgs();     // 恢复场景参数
        SceneHelper.Instance.type = SceneController.Types.Terrain;

        Player.Instance.SetFlyMode(Player.FlyModes.Trackfly);
        Player.Instance.SetTransformAnimByScene(SceneController.Types.Terrain);
        SingletonWindow<HUDWindow>.Instance.SetEnergyBarBurning(false);
        SingletonWindow<HUDWindow>.Instance.OpenControlButton(true);
        CameraController.Instance.ChangeState(Player.Instance.isFlying ? "Freefly" : "R_Freefly", false);
        // Each completed rainbow adds one to the run's rainbow count.
        User.Instance.AddKupaoResultRainbows(1);
    }

    void OnStormEnter()
    {
        SceneHelper.Instance.PushArgs();        // 预存当前场景参数
        SceneHelper.Instance.type = SceneController.Types.Storm;
        Player.Instance.cachedTr.position = new Vector3(0, SceneHelper.Instance.GetCurFlyHeight(Vector3.zero), 0f);
        Player.Instance.SetFlyMode(Player.FlyModes.Trackfly);
        Player.Instance.SetTransformAnimByScene(SceneController.Types.Storm);
        SingletonWindow<HUDWindow>.Instance.SetLockedButtons(true);
        // 再次清理没用的内存
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Restores the scene arguments saved by OnStormEnter and returns to terrain.
    /// </summary>
    void OnStormLeave()
    {
        SceneHelper.Instance.PopArgs();         // 恢复场景参数
        Player.Instance.SetFlyMode(Player.FlyModes.Trackfly);
        Player.Instance.SetTransformAnimByScene(SceneController.Types.Terrain);
        SceneHelper.Instance.type = SceneController.Types.Terrain;
        SingletonWindow<HUDWindow>.Instance.SetLockedButtons(false);
    }

    protected override void OnGameLoop()
    {
        base.OnGameLoop();
        if (Player.Instance == null)
        {
            return;
        }

        // 进入彩虹或者传送门的状态
        if (!SingletonWindow<HUDWindow>.Instance.isTransition && !Player.Instance.isDead)
        {
            if (SceneHelper.Instance.type == SceneController.Types.Terrain)
            {
                // Full energy takes priority: if energy is at 100 while transmit is held, the
                // rainbow is chosen.
                if (User.Instance.energy >= 100)
                {
                    SoundManager.PlayRainbowLoadingSnd();
                    Player.Instance.AddBuff(Buff.Types.God, 1);
                    SingletonWindow<HUDWindow>.Instance.StartTransition(OnRainbowEnter);                    
                }
                else if (isTransmit)
                {
                    Player.Instance.AddBuff(Buff.Types.God, 1);
                    SingletonWindow<HUDWindow>.Instance.StartTransition(OnStormEnter);
                }
            }
            else if (SceneHelper.Instance.type == SceneController.Types.Rainbow)
            {
                if (User.Instance.energy > 0)
                {
                    // Drains 100/30 energy per second of game time, so a full bar of 100 lasts 30
                    // seconds; at a 1/60 s frame that is about 0.056 per frame.
                    float val = Time.deltaTime * 100f / 30f;
                    User.Instance.AddEnergy(-val);
                    // 彩虹消失了
                    if (User.Instance.energy <= 0)
                    {
                        Player.Instance.AddBuff(Buff.Types.God, 1);
                        SingletonWindow<HUDWindow>.Instance.StartTransition(OnRainbowLeave);
                    }
                }
            }
            else if (SceneHelper.Instance.type == SceneController.Types.Storm && type == Types.Challenge)
            {
                // 传送门状态且松手
                if (!isTransmit)
                {
                    Player.Instance.AddBuff(Buff.Types.God, 1);
                    SingletonWindow<HUDWindow>.Instance.StartTransition(OnStormLeave);
                }
            }
        }
    }

    protected override void OnDead()
    {
        // Forces normal speed so the death camera and the one-second wait run in real time even if
        // the game was slowed.
        Time.timeScale = 1f;
        Player.Instance.OnOffScripts(false);
        CameraController.Instance.ChangeState(Player.Instance.isFlying ? "Dead" : "R_Dead", true);
        // The coroutine runs on the framework object, not on this plain class, so its handle is
        // stored for Free.
        waitToDeadHandle = Framework.Instance.StartCoroutine(WaitToDead());
    }

    IEnumerator WaitToDead()
    {
        yield return new WaitForSeconds(1f);
        Player.Instance.OnOffScripts(true);
        // All buffs are cleared before the Dead passive skill is cast; if Sprint is present after
        // that, RelayOrEnd is not called from here.
        Player.Instance.ClearBuffs(); // 去掉所有buff
        SingletonWindow<HUDWindow>.Instance.RefreshBuffs();
        if (m_hasSpringAccel)
        {
            Player.Instance.AddBuff(Buff.Types.Sprint, 1);
            m_hasSpringAccel = false;
        }
        Player.Instance.CastPassiveSkill(Skill.PassiveTypes.Dead);
        if (!Player.Instance.HasBuffs(Buff.Types.Sprint))
        {
            RelayOrEnd();
        }
        waitToDeadHandle = null;
    }

    public void RelayOrEnd()
    {
        // Starts the death animation; the next step depends on whether the character is airborne.
        Player.Instance.PlayAnim(Player.Instance.animDie, 0f);
        // 飞机飞行中
        if (Player.Instance.isFlying)
        {
            // 下落
            CameraController.Instance.followTarget = null;
            CameraController.Instance.SetPause(true);
            Vector3 pos = Player.Instance.cachedTr.position;
            Vector3 down = new Vector3(pos.x, pos.y - 10f, pos.z);
            HOTween.To(Player.Instance.cachedTr, 1f, new TweenParms().Ease(EaseType.EaseInSine).Prop("position", down).OnComplete(() =>
            {
                // 不再接力
                SetMemberDead(Player.Instance.baseId);
                // With another live member the state becomes Appear, and the next Update runs
                // OnAppear to bring them in.
                if (HasAliveMember())
                {
                    m_state = State.Appear;
                }
                else
                {
                    if (Player.Instance.isFlying)
                    {
                        Player.Instance.OnOffHelicopter(true);
                    }
                    // 重新上升.回到原位
                    HOTween.To(Player.Instance.cachedTr, 1f, new TweenParms().Ease(EaseType.EaseOutSine).Prop("position", pos).OnComplete(() =>
                    {
                        HOTween.To(Player.Instance.cachedTr, 0.5f, new TweenParms().Prop("position", pos).OnComplete(() =>
                        {
                            // 暂停玩家和相机
                            Pause(true, true);
                            SingletonWindow<HUDWindow>.Instance.OpenReviveDialog(true);
                        }));
                    }));
                }
            }));
        }
        else        // 地面玩家死亡后等1.5秒弹出UI
        {
            // Ground deaths skip the fall and use the scheduler delay before the same
            // relay-or-revive decision.
            Scheduler.RegisterEvent(1500, new FunctionPointer(() =>
            {
                // 不再接力
                SetMemberDead(Player.Instance.baseId);
                if (HasAliveMember())
                {
                    m_state = State.Appear;
                }
                else
                {
                    // 暂停玩家和相机
                    Pause(true, true);
                    SingletonWindow<HUDWindow>.Instance.OpenReviveDialog(true);
                }
            }));
        }
    }

    /// <summary>
    /// pos &gt;= 0 keeps only the member at that position alive; -1 revives the whole team.
    /// </summary>
    public void ReviveContinuePlay(int pos)
    {
        User.Instance.AddReviveCount(pos >= 0, 1);
        SingletonWindow<HUDWindow>.Instance.OpenReviveDialog(false);
        SetupTeamMembers(pos);
        // Play comes before the state change so that the Appear state is handled on the next
        // Update instead of being held up by the pause.
        Play();
        m_state = State.Appear;
    }

    /// <summary>
    /// Safe to call mid-run: it stops a pending death wait, removes the speed line, frees the
    /// player and hides scene objects.
    /// </summary>
    public override void Free()
    {
        base.Free();
        if (waitToDeadHandle != null)
        {
            Framework.Instance.StopCoroutine(waitToDeadHandle);
            waitToDeadHandle = null;
        }
        if (m_speedLine != null)
        {
            UnityEngine.Object.Destroy(m_speedLine);
            m_speedLine = null;
        }
        if (Player.Instance != null)
        {
            Player.Instance.Free();
        }
        DisableSceneObjects();
    }

    /// <summary>
    /// Static so the task mode's end-of-run job can hide the HUD, music and main scene roots
    /// without a Free.
    /// </summary>
    public static void DisableSceneObjects()
    {
        SingletonWindow<HUDWindow>.Instance.Close();
        SoundManager.CurrentMusicLayer.Stop(0f);
        LayerDefine.Instance.gameObject.SetActive(false);
        TerrainController.Instance.gameObject.SetActive(false);
        Skyboxes.Instance.gameObject.SetActive(false);
    }
}

// 任务玩法
public class KupaoModeTask : KupaoModeChallenge
{
    /// <summary>
    /// Set once by SetGameOver; it stops the time and distance end checks from firing again during
    /// the 2-second ending.
    /// </summary>
    bool m_gameOver = false;

    public override Types type
    {
        get { return Types.Task; }
    }

    /// <summary>
    /// A fresh single-member roster at position 1, built on each read, so the first death always
    /// leads to the revive dialog instead of a relay.
    /// </summary>
    protected override List<pbTeamPos> teamPosList
    {
        get
        {
            var list = new List<pbTeamPos>();
            pbTeamPos teamPos = new pbTeamPos();
            teamPos.base_id = User.Instance.user.dungeon_player_base_id;
            teamPos.pos = 1;
            list.Add(teamPos);
            return list;
        }
    }

    protected override bool canUseInitItems
    {
        get
        {
            return false;
        }
    }

    protected override string appearTitles
    {
        get
        {
            return "AppearTitlesTask";
        }
    }

    protected override SceneController.Types startScene
    {
        get
        {
            // Read from the current dungeon on each use, both when Start sets the scene and in
            // OnEndAppearTitles.
            return User.Instance.dungeonData.GetStartScene();
        }
    }

    public override void Prepare()
    {
        base.Prepare();
    }

    public override void Start()
    {
        base.Start();
        SingletonWindow<LevelDialogue>.Instance.CheckDialog(LevelDialogue.Trigger.Prelude);
    }

    public override void OnEndAppearTitles()
    {
        base.OnEndAppearTitles();
        // The dungeon's base speed replaces the character's default after the base intro logic has
        // run.
        Player.Instance.speed = User.Instance.dungeonData.GetBaseSpeed();
        SoundManager.PlayMusic(User.Instance.dungeonData.music[0]);
        // 如果开始场景是沙漏场景，则启动它
        if (startScene == SceneController.Types.Storm)
        {
            // This one dungeon id gets Easy storm difficulty; every other dungeon that starts in
            // the storm gets Normal.
            if (User.Instance.dungeonData.id == 1001010)
            {
                StormController.Instance.difficulty = (int)GameDef.Difficulty.Easy;
            }
            else
            {
                StormController.Instance.difficulty = (int)GameDef.Difficulty.Normal;
            }
            StormController.Instance.ManualStart();
            SingletonWindow<HUDWindow>.Instance.SetLockedButtons(true);
        }
    }

    protected override void OnGameLoop()
    {
        base.OnGameLoop();
        if (Player.Instance == null)
        {
            return;
        }
        if (m_kupaoStarted)
        {
            // Flight time is counted only after the intro has ended, and only one buff category
            // receives the frame's time, in the order Magnet, Propeller, CoinConverter.
            User.Instance.AddKupaoResultFlySeconds(Time.deltaTime);
            // 计入配件带来的各项飞行时间
            if (Player.Instance.HasBuffs(Buff.Types.Magnet))
            {
                User.Instance.AddKupaoResultFlySecondsByMagnet(Time.deltaTime);
            }
            else if (Player.Instance.HasBuffs(Buff.Types.Propeller))
            {
                User.Instance.AddKupaoResultFlySecondsByPropeller(Time.deltaTime);
            }
            else if (Player.Instance.HasBuffs(Buff.Types.CoinConverter))
            {
                User.Instance.AddKupaoResultFlySecondsByGoldStar(Time.deltaTime);
            }
        }
        // At most one star is awarded per frame, checked again while numStars is below 3; the
        // third star ends the run as a victory.
        if (User.Instance.numStars < 3)
        {
            bool noQuest = User.Instance.CheckObjectiveStatus();
            if (noQuest)
            {
                User.Instance.numStars++;
                switch (User.Instance.numStars)
                {
                    case 1:
                        OnDoneStar1();
                        break;
                    case 2:
                        OnDoneStar2();
                        break;
                    case 3:
                        OnDoneStar3();
                        break;
                }
            }
        }
        if (!m_gameOver)
        {
            var dungeonData = User.Instance.dungeonData;
            // The end limit comes from the condition for the current star count: type 13 compares
            // fly seconds with arg2, type 14 compares total distance with arg3; either limit being
            // exceeded ends the run without victory.
            if (dungeonData.objective_type == 13)
            {
                // 条件中配置的时间
                ConfigDungeonData.Condition condition = dungeonData.GetConditionByStar(User.Instance.numStars);
                // Example: with arg2 = 60, the run ends on the first frame in which
                // dungeonFlySeconds goes above 60.
                float totalTime = condition.arg2;
                // 游戏结束
                if (User.Instance.dungeonFlySeconds > totalTime)
                {
                    SetGameOver(false);
                }
            }
            else if (dungeonData.objective_type == 14)
            {
                float distance = dungeonData.GetConditionByStar(User.Instance.numStars).arg3;
                if (User.Instance.GetTotalDistance() > distance)
                {
                    SetGameOver(false);
                }
            }
        }
    }

    void OnDoneStar1()
    {
        Logger.Debug("OnDoneStar1");
        SoundManager.PlayAudio("shengji");
        SingletonWindow<HUDWindow>.Instance.SetQuestStatusFlash();
    }

    void OnDoneStar2()
    {
        Logger.Debug("OnDoneStar2");
        SoundManager.PlayAudio("shengji");
        SingletonWindow<HUDWindow>.Instance.SetQuestStatusFlash();
        string[] musics = User.Instance.dungeonData.music;
        string musicName = string.Empty;
        // Uses the second track when it exists and is non-empty, otherwise the first; an empty
        // array leaves musicName empty.
        if (musics.Length >= 1)
        {
            if (musics.Length >= 2 && !string.IsNullOrEmpty(musics[1]))
            {
                musicName = musics[1];
            }
            else
            {
                musicName = musics[0];
            }
        }
        SoundManager.PlayMusic(musicName);
    }

    void OnDoneStar3()
    {
        Logger.Debug("OnDoneStar3");
        SoundManager.PlayAudio("shengji");
        SingletonWindow<HUDWindow>.Instance.SetQuestStatusFlash();
        SetGameOver(true);
    }

    void SetGameOver(bool victory)
    {
        m_gameOver = true;
        // A God buff is granted so the player is protected during the 2-second wait before the
        // result window.
        Player.Instance.AddBuff(Buff.Types.God, 2);
        Framework.Instance.StartCoroutine(Job());
        // The victory flag only chooses which UI effect is shown; the same end job runs in both
        // cases.
        if (victory)
        {
            AssetMgr.Instance.LoadEffect("UI_complete_effect001", (GameObject prefab) =>
            {
                Utils.BindAutoFreePools(CachePools.Instance.Alloc(prefab, LayerDefine.Instance.Effects), 3f);
            }, false);
        }
        else
        {
            AssetMgr.Instance.LoadEffect("UI_shijiandao_effect001", (GameObject prefab) =>
            {
                Utils.BindAutoFreePools(CachePools.Instance.Alloc(prefab, LayerDefine.Instance.Effects), 3f);
            }, false);
        }
    }

    IEnumerator Job()
    {
        // WaitForSeconds uses scaled time, so this delay follows Time.timeScale.
        yield return new WaitForSeconds(2f);
        DisableSceneObjects();
        // Time scale is reset before the result window opens, so the UI does not run under a pause
        // left by gameplay.
        Time.timeScale = 1f;
        SingletonWindow<LevelResultWindow>.Instance.Open();
    }
}
