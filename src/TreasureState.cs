/*
 * Runs the treasure-hunt phase. Entering creates TreasureManager and subscribes to scene loads
 * without requesting one. The handler waits for the scene named in the manager's map data, then
 * unsubscribes and initialises the manager, which hides the loading screen when done.
 */
using System;
using UnityEngine;

public class TreasureState : IState
{
    #region IState implement

    public bool IsState(string name)
    {
        return Name() == name;
    }

    public string Name()
    {
        return "TreasureState";
    }

    public void OnEnter()
    {
        Logger.Debug("Enter TreasureState.");

        Module<TreasureManager>.Create();
        SceneManager.Instance.onSceneLoadedEvent += OnSceneLoaded;
    }

    private void OnSceneLoaded(string sceneName)
    {
        // mapData is read on every load event until the match, so it must be set before any scene
        // finishes loading.
        if (sceneName.Equals(Module<TreasureManager>.Instance.mapData.name))
        {
            SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;
            Module<TreasureManager>.Instance.Init(LoadingWindow.Instance.DisableLoading);
        }
    }

    public void OnExit()
    {
        SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;
        Module<TreasureManager>.Destroy();
    }

    public void Update()
    {
        Module<TreasureManager>.Instance.Update();
    }

    #endregion
}
