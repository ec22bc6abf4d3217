/*
 * Handles re-login. Entering requests the "relogin" scene and resets the user's session id to 0.
 * Once that scene reports loaded, the handler unsubscribes and hands control to the loading
 * window's re-login flow.
 */
using System;
using UnityEngine;

public class ReLoginState : IState
{
    #region IState implement

    public bool IsState(string name)
    {
        return Name() == name;
    }

    public string Name()
    {
        return "ReLoginState";
    }

    public void OnEnter()
    {
        Logger.Debug("Enter ReLoginState...");

        SceneManager.Instance.onSceneLoadedEvent += OnSceneLoaded;
        SceneManager.Instance.LoadLevelScene("relogin", true);

        // The id is reset as soon as the load is requested, not after the scene has loaded.
        Singleton<User>.Instance.session_id = 0;
    }

    private void OnSceneLoaded(string sceneName)
    {
        if (sceneName.Equals("relogin"))
        {
            SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;
            
            LoadingWindow.Instance.ReLogin();
        }
    }

    public void OnExit()
    {
        Logger.Debug("Exit ReLoginState...");
        SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;
    }

    public void Update()
    {

    }

    #endregion
}
