/*
 * Runs the client's per-frame loop and watches requests for a reply timeout, retrying the
 * connection before asking the player what to do. The constructor publishes itself as the static
 * Instance and creates a TCP service, which static Send and the heartbeat use. Each Update
 * advances the clock, scheduler, network and scenes, then states and windows unless a level is
 * loading, then drains callbacks queued from other threads and sends a heartbeat when due.
 * SetTimeout opens the busy window and restarts the Job coroutine, and ResetTimeout closes the
 * window and stops it. If Job runs to its end, it reconnects twice and then opens a dialog
 * offering another reconnect or a re-login.
 */
using Cmd;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 框架
/// </summary>
public class Framework
{
    /// <summary>
    /// Seconds Job waits before its first reconnect and after each one.
    /// </summary>
    public const float TimeoutDefault = 5.0f;

    /// <summary>
    /// Kinds of dungeon (ConfigDungeonData.type); 1 is a level of the map.
    /// </summary>
    public enum FlyType
    {
        Dungeon = 1,
    }

    /// <summary>
    /// With the 5 second timeout, an unanswered timeout shows the failure dialog after 5 + 2 × 5 =
    /// 15 seconds.
    /// </summary>
    const int RetryCountMax = 2;

    /// <summary>
    /// Assigned by the constructor, so building a second Framework redirects static Send and the
    /// heartbeat to it.
    /// </summary>
    public static Framework Instance;

    GameClient m_owner;
    Service m_service;

    /// <summary>
    /// Kept so that a pending timeout job is stopped before another starts, leaving at most one
    /// running.
    /// </summary>
    IEnumerator m_jobHandle;

    /// <summary>
    /// Filled by AddTsCall from any thread and emptied on the main thread in CheckHandles, with the
    /// queue itself as the lock.
    /// </summary>
    Queue<Utils.VoidHandle> m_handlesTs = new Queue<Utils.VoidHandle>();

    float _lastTickTime;

    public Framework(GameClient owner)
    {
        Instance = this;
        m_owner = owner;

        m_service = new TcpService();
    }

    public Service service
    {
        get
        {
            return m_service;
        }
    }

    public void Initialize()
    {
        StateManager.Instance.Initialize();
    }

    public void Dispose()
    {
        m_service.Close();
        StateManager.Instance.Dispose();
    }

    void CheckHandles()
    {
        // 处理接收到的消息列表
        try
        {
            // The lock is held while the handles run, so AddTsCall from another thread waits for
            // the drain to finish, and a handle queued on this thread is run in the same loop.
            lock (m_handlesTs)
            {
                while (m_handlesTs.Count > 0)
                {
                    Utils.VoidHandle handle = m_handlesTs.Dequeue();

                    if (handle != null)
                    {
                        handle();
                    }
                }
            }
        }
        catch (Exception e)
        {
            // An exception stops the drain, and any handles still queued run on the next frame.
            Logger.Error("CheckHandles exception: {0}", e.Message);
        }
    }

    public void Update()
    {
        Clock.Instance.Update();

        // 逻辑执行
        Scheduler.ExecuteSchedule();

        if (m_service != null)
        {
            m_service.Process();
        }

        // 处理地图切换，加载等
        SceneManager.Instance.Update();

        //状态管理。场景加载的过程中 场景没有给切换前不要跳状态，避免死循环
        if (!Application.isLoadingLevel)
        {
            // 状态处理
            StateManager.Instance.Update();

            // 窗口管理UI
            WindowManager.Instance.Update();
        }

        CheckHandles();

        //Tick
        UpdateTick();
    }

    void UpdateTick()
    {
        //心跳包 2分钟
        if (StateManager.Instance.CurrentStateName.Equals("CityState") || StateManager.Instance.CurrentStateName.Equals("MapState"))
        {
            // _lastTickTime starts at 0, so the first heartbeat waits until 120 seconds after
            // startup, and later ones come every 120 seconds while in either state.
            if (Time.realtimeSinceStartup - _lastTickTime > 120)
            {
                _lastTickTime = Time.realtimeSinceStartup;

                Framework.Send(new Cmd.TickCmd());

                // Each heartbeat arms the timeout, so unless ResetTimeout is called within 5
                // seconds, Job starts reconnecting.
                Instance.SetTimeout();
            }
        }
    }

    public IEnumerator StartCoroutine(IEnumerator routine)
    {
        m_owner.StartCoroutine(routine);
        // Returns the same enumerator so the caller can later pass it to StopCoroutine.
        return routine;
    }

    public void StopCoroutine(IEnumerator routine)
    {
        m_owner.StopCoroutine(routine);
    }

    public void StopAllCoroutine()
    {
        m_owner.StopAllCoroutines();
    }

    public void Invoke(string methodName, float time)
    {
        m_owner.Invoke(methodName, time);
    }

    /// <summary>
	/// 线程安全调用
	/// </summary>
	public void AddTsCall(Utils.VoidHandle handle)
    {
        lock (m_handlesTs)
            m_handlesTs.Enqueue(handle);
    }

    // ------------------ timeout management -----------------------
    public static bool Send(Command cmd)
    {
        return Instance.m_service.Send(cmd);
    }

    public void SetTimeout()
    {
        if (SingletonWindow<BusyWindow>.Instance != null)
        {
            SingletonWindow<BusyWindow>.Instance.Open();
        }

        if (null != m_jobHandle)
        {
            StopCoroutine(m_jobHandle);
        }

        m_jobHandle = StartCoroutine(Job());
    }

    public void ResetTimeout()
    {
        if (SingletonWindow<BusyWindow>.Instance != null)
        {
            SingletonWindow<BusyWindow>.Instance.Close();
        }

        if (null != m_jobHandle)
        {
            StopCoroutine(m_jobHandle);
            m_jobHandle = null;
        }
    }

    public void Reconnect()
    {
        m_service.Reconnect();
        SetTimeout();
    }

    void OnReconnectFailed()
    {
        Logger.Error("Reconnect failed. please check your network");
        if (SingletonWindow<BusyWindow>.Instance != null)
        {
            SingletonWindow<BusyWindow>.Instance.Close();
        }

        var tipsTemp = ConfigTipsDataMgr.Get(27001);
        string header = tipsTemp.caption;
        string message = tipsTemp.content;
        // Confirming calls Reconnect, which arms a fresh timeout and can lead back here.
        Action<Array> confirm = delegate(Array args)
        {
            Reconnect();
        };

        Utils.VoidHandle cb = delegate()
        {
            StateManager.Instance.ChangeState("ReLoginState");
        };

        MessageBox.Open(header, message, MessageBox.Mode.OkCancel, confirm, null, cb);
    }

    IEnumerator Job()
    {
        // Uses real time, so the wait is not scaled by Time.timeScale.
        float endTime = Time.realtimeSinceStartup + TimeoutDefault;
        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }

        for (int i = 0; i < RetryCountMax; ++i)
        {
            Logger.Debug("({0}) Try reconnect to [{1}:{2}]", i + 1, m_service.ip, m_service.port);
            m_service.Reconnect();
            endTime = Time.realtimeSinceStartup + TimeoutDefault;
            while (Time.realtimeSinceStartup < endTime)
            {
                yield return null;
            }
        }

        OnReconnectFailed();
    }

    public bool FirstStartup()
    {
        // The key includes the version, so each new version reports a first startup once, and
        // saving at once keeps that from repeating.
        if (!PlayerPrefs.HasKey("SuperWings.Installed" + GameDefine.GetVersion()))
        {
            PlayerPrefs.SetInt("SuperWings.Installed" + GameDefine.GetVersion(), 1);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }
}
