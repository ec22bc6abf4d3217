/*
 * Runs the city phase of the state machine. Entering creates the CityManager module, subscribes to
 * scene-load events and requests the "main" scene. When that scene reports loaded, the handler
 * unsubscribes, sends the entry command on the first visit only, commits used items and sets the
 * manager to Initialize. Update forwards each frame to the manager, and exit destroys it.
 */
using UnityEngine;

public class CityState : IState
{
    /// <summary>
    /// Static, so it outlives leaving and re-entering the city; only the first main-scene load in
    /// the process sends the entry command.
    /// </summary>
    private static bool m_firstTime = true;

    #region IState implement

    public bool IsState(string name)
    {
        return Name() == name;
    }

    public string Name()
    {
        return "CityState";
    }

    public void OnEnter()
    {
        Logger.Debug("Enter CityState...");

        Module<CityManager>.Create();
        
        SceneManager.Instance.onSceneLoadedEvent += OnSceneLoaded;
        SceneManager.Instance.LoadLevelScene("main", true);
    }

    private void OnSceneLoaded(string sceneName)
    {
        if (sceneName.Equals("main"))
        {
            SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;
            
            if (m_firstTime)
            {
                OnFirstTime();

                m_firstTime = false;
            }

            SoundManager.Instance.SetVoiceVolume(1);

            Singleton<User>.Instance.CommitUsedItems();

            // The callback is assigned before the state becomes Initialize, so it is already in
            // place when initialization runs and hides the loading screen.
            Module<CityManager>.Instance.onCityInitialized = LoadingWindow.Instance.DisableLoading;
            Module<CityManager>.Instance.state = CityManager.State.Initialize;
        }
    }

    public void OnExit()
    {
        Logger.Debug("Exit CityState...");
        SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;

        Module<CityManager>.Destroy();
    }

    public void Update()
    {
        Module<CityManager>.Instance.Update();
    }

    #endregion
    
    private void OnFirstTime()
    {
        Cmd.EntryGameUserCmd cmd = new Cmd.EntryGameUserCmd();
        Framework.Send(cmd);
    }
}
