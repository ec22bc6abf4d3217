/*
 * Enters the map view. Entering subscribes and requests the "map" scene; once it reports loaded,
 * the handler unsubscribes and initialises LevelManager, whose completion callback hides the
 * loading screen and starts background music. Exit only drops the subscription.
 */
using System;
using UnityEngine;

public class MapState : IState
{
    #region IState implement

    public bool IsState(string name)
    {
        return Name() == name;
    }

    public string Name()
    {
        return "MapState";
    }

    public void OnEnter()
    {
        Logger.Debug("Enter MapState...");

        SceneManager.Instance.onSceneLoadedEvent += OnSceneLoaded;
        SceneManager.Instance.LoadLevelScene("map", true);
    }

    private void OnSceneLoaded(string sceneName)
    {
        // Loads of other scenes are ignored and leave the subscription in place.
        if (sceneName.Equals("map"))
        {
            SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;

            LevelManager.Instance.Init(delegate()
            {
                LoadingWindow.Instance.DisableLoading();
                SoundManager.PlayMusic("bg_2");
            });
        }
    }

    public void OnExit()
    {
        Logger.Debug("Exit MapState...");
        SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;
    }

    public void Update()
    {

    }

    #endregion
}
