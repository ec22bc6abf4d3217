/*
 * Keeps windows in a dictionary by name and drives them through Active and Update. Registration
 * only records the Window. Its GameObject is built by Load the first time Active opens it, then
 * kept and toggled with SetActive, and Window.Activate is told about each open and each real
 * close. Update forwards the frame to every loaded, active window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口管理: windows by name. A window's object is loaded from its bundle on its first open and put
/// under the GUI root, its panels raised by its layer. Opening an open window refreshes it
/// (OnActive runs again); closing a closed one does nothing.
/// </summary>
public class WindowManager : Singleton<WindowManager>
{
    const string GuiRoot = "GUI";

    Dictionary<string, Window> m_windows = new Dictionary<string, Window>();

    public void Register(Window window)
    {
        if (window == null)
            return;
        m_windows[window.Name] = window;
    }

    public void Unregister(string name)
    {
        m_windows.Remove(name);
    }

    public void Destroy(string name)
    {
        Window window;
        if (m_windows.TryGetValue(name, out window))
            window.Destroy();
    }

    public void Active(string name, bool active)
    {
        Window window;
        if (!m_windows.TryGetValue(name, out window))
        {
            Logger.Error("Window not registered: {0}", name);
            return;
        }

        if (!active)
        {
            // A window that was never loaded or is already hidden is skipped, so Activate(false)
            // runs only on a real close.
            if (window.m_wnd != null && window.m_wnd.activeSelf)
            {
                window.m_wnd.SetActive(false);
                window.Activate(false);
            }
            return;
        }

        // A failed load returns before SetActive, leaving the window unloaded so the next open
        // tries again.
        if (window.m_wnd == null && !Load(window))
            return;
        window.m_wnd.SetActive(true);
        window.Activate(true);
    }

    bool Load(Window window)
    {
        GameObject prefab = null;
        // The prefab is read straight after the call. If the callback has not run by then, prefab
        // is still null and the load counts as failed.
        Singleton<AssetMgr>.Instance.LoadUI(window.Bundle, (GameObject go) => { prefab = go; }, true);
        if (prefab == null)
        {
            Logger.Error("Window bundle not found: {0}", window.Bundle);
            return false;
        }

        GameObject root = GameObject.Find(GuiRoot);
        GameObject wnd = Utils.Instantiate(prefab, root == null ? null : root.transform);
        wnd.name = window.Name;
        int layer = (int)window.Layer;
        foreach (UIPanel panel in wnd.GetComponentsInChildren<UIPanel>(true))
            panel.depth += layer * GuiDefine.DepthOffset;
        Vector3 pos = wnd.transform.localPosition;
        wnd.transform.localPosition = new Vector3(pos.x, pos.y, layer * GuiDefine.LayerOffset);
        window.Start(wnd);
        return true;
    }

    public void Update()
    {
        // Iterates over a copy, so a window's Update may register or unregister windows. An
        // exception from one window is logged, and the others still update.
        foreach (Window window in new List<Window>(m_windows.Values))
        {
            if (window.m_wnd == null || !window.m_wnd.activeSelf)
                continue;
            try
            {
                window.Update();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
