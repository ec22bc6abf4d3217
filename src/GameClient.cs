/*
 * Boots the client. Awake fixes the frame rate and landscape orientation and creates the
 * Framework, which Update ticks every frame. Start waits for network reachability before entering
 * the preload state, and Init, called after login, enters the city or the guide's state. Resuming
 * after a long pause asks the server for a user update, and quitting saves preferences and tears
 * down the states and the framework.
 */
using UnityEngine;

public class GameClient : MonoBehaviour
{
    public static GameClient Instance;
    
    Framework _framework;
    float _lastPauseTime;

    public void Init()
    {
        LoadingWindow.Instance.OnLoginSucceed();
        LevelDialogue.Init();
        GuideWindow.Init();
        StateManager.Instance.ChangeState(!GuideWindow.HasGuide ? "CityState" : GuideWindow.GetGuideIdState);
    }

    void checkNetwrok()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Pressing OK re-runs the check, so the dialog reappears until a network is reachable.
            MessageBox.Open("提 示", "请您确定是否已连接至网络", MessageBox.Mode.Ok, delegate
            {
                checkNetwrok();
            }, null, null);
            return;
        }
        StateManager.Instance.ChangeState("PreloadState");
    }

    void Awake()
    {
        Instance = this;

        Application.targetFrameRate = 40;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        
        HandleHelper.Initialize();
        
        _framework = new Framework(this);
        _framework.Initialize();
        
        DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_DCAGENT_APP_ID", 6.ToString());
    }

    void Start()
    {
        checkNetwrok();
    }

    void Update()
    {
        _framework.Update();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // No pause timing is done before any state is entered or during preload.
        if (StateManager.Instance.CurrentStateName == string.Empty
            || StateManager.Instance.CurrentStateName == "PreloadState")
        {
            return;
        }
        if (pauseStatus)
        {
            _lastPauseTime = Time.realtimeSinceStartup;
        }
        else
        {
            float awayTime = Time.realtimeSinceStartup - _lastPauseTime;
            // Only an absence longer than 600 seconds of real time triggers the update; 601 s
            // between pause and resume does, 600 s does not.
            if (awayTime > 600.0f)
            {
                Framework.Send(new Cmd.UpdateUserCmd());
                Framework.Instance.SetTimeout();
            }
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.Save();
        StateManager.Instance.PopAllState();
        _framework.Dispose();
    }
}
