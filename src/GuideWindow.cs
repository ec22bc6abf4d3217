using System;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// 新手引导: leads an account through the Guide table. Steps chain by next_id into groups; a group
/// starts at a head step once the user's level reaches its cond_value, and a step with a record_id
/// marks its bit (record_id2) in the account's guide record when passed. The record starts from
/// pbUser.guide_id and is kept on the device (no command reports it to the server). A window step
/// (condition 0) shows when its window (trigger_wnd) calls DoGuiGuide: the mask, the cursor on the
/// trigger and the dialog; clicking the trigger runs the step's guide method (trigger_func, on
/// trigger_wnd or as "Window.method") and moves on. Flying steps (condition 1) are shown in a run
/// by the GuideStep objects on the track. A step whose skip condition holds is passed over.
/// </summary>
public class GuideWindow : SingletonWindow<GuideWindow>
{
    static bool s_inited;
    static int s_records;
    static ConfigGuideData s_current;

    public event Utils.VoidHandle OnGuideFlyComplete;

    UILabel _dialog;
    UITexture _portrait;
    GameObject _mask;
    GameObject _cursor;
    bool _ready;

    public GuideWindow()
        : base(GuiDefine.LayerType.LockPanel)
    {
    }

    public override string Bundle { get { return "GuideWindow"; } }

    static string RecordKey { get { return Singleton<User>.Instance.user.id + ".guide"; } }

    /// <summary>
    /// The current step; when none is in progress, the next group the account may start.
    /// </summary>
    static ConfigGuideData Current
    {
        get
        {
            if (s_inited && s_current == null)
            {
                s_current = NextHead();
                SkipSatisfied();
            }
            return s_current;
        }
    }

    public int CurrentGuideId
    {
        get { return Current == null ? 0 : Current.id; }
        set { s_current = ConfigGuideDataMgr.Get(value); }
    }

    public static bool HasGuide
    {
        get { return Current != null && Current.condition == 0; }
    }

    public static bool HasFlyingGuide
    {
        get { return Current != null && Current.condition == 1; }
    }

    /// <summary>
    /// The state in which the current step's window is found.
    /// </summary>
    public static string GetGuideIdState
    {
        get
        {
            string wnd = Current == null ? null : Current.trigger_wnd;
            return wnd == "MapWindow" || wnd == "LevelWindow" || wnd == "LevelResultWindow" ? "MapState" : "CityState";
        }
    }

    public static void Init()
    {
        s_records = Singleton<User>.Instance.user.guide_id | PlayerPrefs.GetInt(RecordKey, 0);
        s_current = null;
        s_inited = true;
    }

    public static void Free()
    {
        s_inited = false;
        s_current = null;
        if (Instance != null)
            Instance.Close();
    }

    static bool IsRecorded(ConfigGuideData step)
    {
        for (ConfigGuideData s = step; s != null; s = ConfigGuideDataMgr.Get(s.next_id))
        {
            if (s.record_id > 0)
                return (s_records & s.record_id2) != 0;
        }
        return false;
    }

    /// <summary>
    /// A head starts a group: no step leads to it, or the step leading to it records a group.
    /// </summary>
    static bool IsHead(ConfigGuideData step)
    {
        bool head = true;
        ConfigGuideDataMgr.Loop((ConfigGuideData s) =>
        {
            if (s.next_id == step.id && s.record_id == 0)
                head = false;
            return !head;
        });
        return head;
    }

    static ConfigGuideData NextHead()
    {
        ConfigGuideData found = null;
        int lv = Singleton<User>.Instance.lv;
        ConfigGuideDataMgr.Loop((ConfigGuideData s) =>
        {
            if ((found == null || s.id < found.id) && lv >= (s.cond_value.Length > 0 ? s.cond_value[0] : 0) && IsHead(s) && !IsRecorded(s))
                found = s;
            return false;
        });
        return found;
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

    static void SkipSatisfied()
    {
        while (s_current != null && IsSkipped(s_current))
            Pass(s_current);
    }

    /// <summary>
    /// Leaves a step: records its group when it says so and moves to the next one.
    /// </summary>
    static void Pass(ConfigGuideData step)
    {
        if (step.record_id > 0)
        {
            s_records |= step.record_id2;
            PlayerPrefs.SetInt(RecordKey, s_records);
        }
        s_current = ConfigGuideDataMgr.Get(step.next_id);
    }

    /// <summary>
    /// Called by a window when it is ready; shows the current step if it belongs to that window.
    /// </summary>
    public static void DoGuiGuide(string bundle)
    {
        if (HasGuide && Current.trigger_wnd == bundle && Instance != null)
            Instance.Show(Current, false);
    }

    /// <summary>
    /// A run with a flying guide starts paused; the first click lets it go.
    /// </summary>
    public void DoFlyingGuideReady()
    {
        if (HasFlyingGuide)
            Show(Current, true);
    }

    public void DoFlyingGuide()
    {
        if (HasFlyingGuide)
            Show(Current, false);
    }

    public void OpenModifyNamePanel()
    {
        SingletonWindow<SetNameWindow>.Instance.Open();
    }

    void Show(ConfigGuideData step, bool ready)
    {
        _ready = ready;
        Open();
        string text = step.dialog;
        if (!string.IsNullOrEmpty(text) && text.StartsWith("{"))
        {
            JsonData dialog = JsonMapper.ToObject(text);
            text = dialog.Keys.Contains("text") ? (string)dialog["text"] : string.Empty;
        }
        _dialog.text = ready ? "准备好了吗？点击开始飞行！" : (text ?? string.Empty).Replace('@', '\n');
        _mask.SetActive(!ready && !string.IsNullOrEmpty(step.mask));
        _cursor.SetActive(!ready && !string.IsNullOrEmpty(step.cursor));
        Utils.SetUITexture(_portrait, step.conversation);
    }

    protected override void OnStart()
    {
        base.OnStart();
        _dialog = Find<UILabel>("Dialog/Text");
        _portrait = Find<UITexture>("Dialog/Portrait");
        _mask = Find("Mask");
        _cursor = Find("Cursor");
        Register("Trigger").onClick += OnClickTrigger;
    }

    void OnClickTrigger(GameObject go)
    {
        ConfigGuideData step = Current;
        Close();
        if (step == null)
            return;
        bool flying = step.condition == 1;
        if (flying && Module<KupaoModeMgr>.Instance != null)
            Module<KupaoModeMgr>.Instance.KupaoMode.Play();
        if (_ready)
            return;

        RunTrigger(step);
        // A guide method may move the guide on by itself (CityWindow.guideOpenTreasureWnd).
        if (s_current == step)
            Pass(step);
        SkipSatisfied();
        if (flying && !HasFlyingGuide && OnGuideFlyComplete != null)
            OnGuideFlyComplete();
        ShowIfOpen();
    }

    /// <summary>
    /// Shows the next step at once when its window is already open.
    /// </summary>
    static void ShowIfOpen()
    {
        ConfigGuideData step = Current;
        if (step == null || step.condition != 0)
            return;
        Window window = WindowOf(step.trigger_wnd);
        if (window != null && window.IsOpened)
            DoGuiGuide(step.trigger_wnd);
    }

    static Window WindowOf(string name)
    {
        Type type = Type.GetType(name);
        PropertyInfo instance = type == null ? null : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        return instance == null ? null : instance.GetValue(null, null) as Window;
    }

    /// <summary>
    /// Runs the step's guide method: a method of its window, or "Window.method".
    /// </summary>
    static void RunTrigger(ConfigGuideData step)
    {
        if (string.IsNullOrEmpty(step.trigger_func))
            return;
        string wnd = step.trigger_wnd;
        string func = step.trigger_func;
        int dot = func.IndexOf('.');
        if (dot > 0)
        {
            wnd = func.Substring(0, dot);
            func = func.Substring(dot + 1);
        }
        Window window = WindowOf(wnd);
        MethodInfo method = window == null ? null : window.GetType().GetMethod(func, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method != null)
            method.Invoke(window, null);
        else
            Logger.Error("Guide {0}: no {1}.{2}", step.id, wnd, func);
    }
}
