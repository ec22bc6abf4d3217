using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 新手引导: leads a new account through the steps of the Guide table. The account's progress is
/// the id of the step it is at (pbUser.guide_id, 0 before the first step), kept on the device as
/// the steps with a record_id are passed. A step of condition 0 waits for its window (trigger_wnd)
/// to call DoGuiGuide, then shows its cursor and dialog on the trigger; clicking the trigger runs
/// the window's guide method (trigger_func) and moves to next_id. Steps of condition 1 are the
/// flying guide of a run, started by GuideStep objects on the track. The guide is over when the
/// progress reaches the table's ceiling.
/// </summary>
public class GuideWindow : SingletonWindow<GuideWindow>
{
    static int s_progress;
    static bool s_inited;

    public event Utils.VoidHandle OnGuideFlyComplete;

    UILabel _dialog;
    GameObject _trigger;

    public GuideWindow()
        : base(GuiDefine.LayerType.LockPanel)
    {
    }

    public override string Bundle { get { return "GuideWindow"; } }

    static string ProgressKey { get { return Singleton<User>.Instance.user.id + ".guide"; } }

    public int CurrentGuideId
    {
        get { return s_progress; }
        set
        {
            s_progress = value;
            ConfigGuideData step = ConfigGuideDataMgr.Get(value);
            if (step != null && step.record_id > 0)
                PlayerPrefs.SetInt(ProgressKey, step.record_id);
        }
    }

    static ConfigGuideData CurrentStep { get { return s_inited ? ConfigGuideDataMgr.Get(s_progress) : null; } }

    public static bool HasGuide
    {
        get { return s_inited && s_progress < ConfigGuideDataMgr.GuideCeilId && CurrentStep != null; }
    }

    public static bool HasFlyingGuide
    {
        get { return HasGuide && s_progress < ConfigGuideDataMgr.GuideFlyingCeilId && CurrentStep.condition == 1; }
    }

    /// <summary>
    /// The state in which the current step's window is found.
    /// </summary>
    public static string GetGuideIdState
    {
        get
        {
            ConfigGuideData step = CurrentStep;
            if (step != null && (step.trigger_wnd == "MapWindow" || step.trigger_wnd == "LevelWindow"))
                return "MapState";
            return "CityState";
        }
    }

    public static void Init()
    {
        int progress = Mathf.Max(Singleton<User>.Instance.user.guide_id, PlayerPrefs.GetInt(ProgressKey, 0));
        if (progress == 0)
            progress = FirstStepId();
        s_inited = true;
        s_progress = progress;
        SkipDone();
    }

    public static void Free()
    {
        s_inited = false;
        s_progress = 0;
        if (Instance != null)
            Instance.Close();
    }

    /// <summary>
    /// The step no other step leads to.
    /// </summary>
    static int FirstStepId()
    {
        int first = 0;
        for (int id = 1; id < ConfigGuideDataMgr.GuideCeilId; ++id)
        {
            if (ConfigGuideDataMgr.Get(id) != null)
            {
                first = id;
                break;
            }
        }
        return first;
    }

    /// <summary>
    /// Passes over the steps whose skip condition holds for the account.
    /// </summary>
    static void SkipDone()
    {
        ConfigGuideData step = CurrentStep;
        while (step != null && IsSkipped(step))
        {
            s_progress = step.next_id;
            step = CurrentStep;
        }
    }

    static bool IsSkipped(ConfigGuideData step)
    {
        User user = Singleton<User>.Instance;
        switch (step.ignore_type)
        {
            case (int)GuideManager.SkipType.role:
                return user.FindPlayer(step.ignore_id) != null;
            case (int)GuideManager.SkipType.level:
                protobuf.pbPlayer player = user.FindPlayer(step.ignore_id);
                return player != null && player.lv >= step.ignore_count;
            case (int)GuideManager.SkipType.stage:
                return user.user.dungeon_biggest_id >= step.ignore_id;
            case (int)GuideManager.SkipType.teamPos:
                return user.user.team != null && user.user.team.pos_list.Exists(p => p.pos == step.ignore_id && p.base_id != 0);
        }
        return false;
    }

    /// <summary>
    /// Called by a window when it is ready; shows the current step if it belongs to that window.
    /// </summary>
    public static void DoGuiGuide(string bundle)
    {
        ConfigGuideData step = CurrentStep;
        if (!HasGuide || step.condition != 0 || step.trigger_wnd != bundle || Instance == null)
            return;
        Instance.Show(step);
    }

    public void DoFlyingGuideReady()
    {
        ConfigGuideData step = CurrentStep;
        if (step != null)
            Show(step);
    }

    public void DoFlyingGuide()
    {
        ConfigGuideData step = CurrentStep;
        if (step != null)
            Show(step);
    }

    public void OpenModifyNamePanel()
    {
        SingletonWindow<SetNameWindow>.Instance.Open();
    }

    void Show(ConfigGuideData step)
    {
        Open();
        _dialog.text = step.dialog;
    }

    protected override void OnStart()
    {
        base.OnStart();
        _dialog = Find<UILabel>("Dialog/Text");
        _trigger = Find("Trigger");
        Register(_trigger).onClick += OnClickTrigger;
    }

    void OnClickTrigger(GameObject go)
    {
        ConfigGuideData step = CurrentStep;
        if (step == null)
            return;
        Close();
        CurrentGuideId = step.next_id;
        if (step.condition == 1)
        {
            if (OnGuideFlyComplete != null)
                OnGuideFlyComplete();
            if (Module<KupaoModeMgr>.Instance != null)
                Module<KupaoModeMgr>.Instance.KupaoMode.Play();
        }
        RunTrigger(step);
        SkipDone();
        ConfigGuideData next = CurrentStep;
        if (next != null && next.condition == 0)
            DoGuiGuide(next.trigger_wnd);
    }

    /// <summary>
    /// Runs the step's guide method on its window.
    /// </summary>
    static void RunTrigger(ConfigGuideData step)
    {
        if (string.IsNullOrEmpty(step.trigger_func))
            return;
        Type type = Type.GetType(step.trigger_wnd);
        PropertyInfo instance = type == null ? null : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        object window = instance == null ? null : instance.GetValue(null, null);
        MethodInfo method = type == null ? null : type.GetMethod(step.trigger_func, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (window != null && method != null)
            method.Invoke(window, null);
    }
}
