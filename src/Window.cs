using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口基类: a window is a plain object registered by name with WindowManager. Its GameObject
/// (m_wnd) is instanced from the bundle named by Bundle the first time it opens; OnStart runs once
/// then, OnActive on every open and close, OnUpdate each frame while it is open.
/// </summary>
public class Window
{
    protected string m_name;
    public GameObject m_wnd;
    GuiDefine.LayerType m_layer;
    bool m_done;
    readonly Dictionary<IEnumerator, IEnumerator> m_coroutines = new Dictionary<IEnumerator, IEnumerator>();

    public Window(GuiDefine.LayerType layer)
    {
        m_layer = layer;
        m_name = GetType().Name;
    }

    public string Name { get { return m_name; } }

    public GuiDefine.LayerType Layer { get { return m_layer; } }

    public virtual string Bundle { get { return m_name; } }

    public GameObject Wnd { get { return m_wnd; } }

    /// <summary>
    /// True once the window's object is loaded; OnStart runs right after.
    /// </summary>
    public bool Done { get { return m_done; } }

    public virtual bool IsOpened { get { return m_wnd != null && m_wnd.activeSelf; } }

    public void Active(bool active)
    {
        Singleton<WindowManager>.Instance.Active(m_name, active);
    }

    internal void Start(GameObject wnd)
    {
        m_wnd = wnd;
        m_done = true;
        OnStart();
    }

    internal void Activate(bool active)
    {
        OnActive(active);
    }

    internal void Update()
    {
        OnUpdate();
    }

    internal void Destroy()
    {
        if (m_wnd != null)
            Object.Destroy(m_wnd);
        OnDestroy();
        m_wnd = null;
        m_done = false;
    }

    protected virtual void OnStart() { }

    protected virtual void OnActive(bool active) { }

    protected virtual void OnUpdate() { }

    protected virtual void OnDestroy() { }

    public GameObject Find(string path)
    {
        return Utils.Find(m_wnd, path);
    }

    public T Find<T>(string path) where T : Component
    {
        return Utils.Find<T>(m_wnd, path);
    }

    protected UIEventListener Register(string path)
    {
        return UIEventListener.Get(Find(path));
    }

    protected UIEventListener Register(GameObject go)
    {
        return UIEventListener.Get(go);
    }

    protected void SetUILabel(string path, string text)
    {
        UILabel label = Find<UILabel>(path);
        if (label != null)
            label.text = text;
    }

    protected void SetUISprite(string path, string spriteName, bool pixelPerfect)
    {
        UISprite sprite = Find<UISprite>(path);
        if (sprite == null)
            return;
        sprite.spriteName = spriteName;
        if (pixelPerfect)
            sprite.MakePixelPerfect();
    }

    protected void SetUISlider(string path, float value)
    {
        UISlider slider = Find<UISlider>(path);
        if (slider != null)
            slider.value = value;
    }

    /// <summary>
    /// Runs the routine on the coroutine host while the window's object lives: it ends with the
    /// object, as a component's coroutines do. The routine itself is the handle for StopCoroutine.
    /// </summary>
    protected IEnumerator StartCoroutine(IEnumerator routine)
    {
        IEnumerator run = WhileLoaded(m_wnd, routine);
        m_coroutines[routine] = run;
        CoroutineProvider.Instance.StartCoroutine(run);
        return routine;
    }

    protected void StopCoroutine(IEnumerator routine)
    {
        IEnumerator run;
        if (m_coroutines.TryGetValue(routine, out run))
            CoroutineProvider.Instance.StopCoroutine(run);
        m_coroutines.Remove(routine);
    }

    IEnumerator WhileLoaded(GameObject wnd, IEnumerator routine)
    {
        while (wnd != null && routine.MoveNext())
            yield return routine.Current;
        m_coroutines.Remove(routine);
    }
}
