/*
 * Runs the startup preload. Entering starts the resource update; when it finishes, a coroutine
 * fills the login panel's progress bar, clears its tip, hides the bar and shows the login view.
 * StartUpdate is public and static, so the same chain can run without entering this state.
 */
using UnityEngine;
using System.Collections;

public class PreloadState : IState
{
    #region IState implement

    public bool IsState(string name)
    {
        return Name() == name;
    }

    public string Name()
    {
        return "PreloadState";
    }

    public void OnEnter()
    {
        Logger.Debug("Enter PreloadState...");
        
        StartUpdate();
    }

    public void OnExit()
    {
        Logger.Debug("Exit PreloadState...");
    }

    public void Update()
    {

    }

    #endregion

    public static void StartUpdate()
    {
        Singleton<ResourceUpdateMgr>.Instance.DoUpdate(OnUpdateFinished);
    }
    
    private static void OnUpdateFinished()
    {
        CoroutineProvider.Instance.StartCoroutine(LoadConfig());
    }
    
    // 加载各种需要预先加载的数据
    private static IEnumerator LoadConfig()
    {
        Logger.Debug("LoadConfig");
        Logger.Debug("Load Config data complete.");

        // Waits one frame before touching the login panel.
        yield return null;

        LoadingWindow.LoginPanel.Instance.SetProgressBar(1f);
        LoadingWindow.LoginPanel.Instance.ShowTip(string.Empty);
        LoadingWindow.LoginPanel.Instance.ShowProgressBar(false);
        LoadingWindow.Instance.ShowLogin(true);
    }
}
