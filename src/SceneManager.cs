/*
 * Tracks the current and previous scene names and passes level loads to LoadingWindow one at a
 * time. LoadLevelScene starts a load at once when nothing is loading and the queue is empty;
 * otherwise it queues the name once. Update, which its owner must call every frame, starts the
 * next queued scene as soon as loading is idle. FireSceneLoadedEvent tells listeners, then frees
 * unused assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SceneManager
{
    public string lastLevelScene;

    private string _currentLevelScene;
    private Camera _mainCamera;
    private Camera _uiCamera;

    private struct ToLoadLevel
    {
        public string Name;
        public bool ShowUI;
    }

    private List<ToLoadLevel> _toLoadLevels = new List<ToLoadLevel>();

    private SceneManager()
    {
    }

    public static readonly SceneManager Instance = new SceneManager();

    public delegate void SceneLoadedEventHandler(string sceneName);

    public event SceneLoadedEventHandler onSceneLoadedEvent;

    /// <summary>
    /// 当前主相机 获取3D摄像机
    /// </summary>
    public Camera CameraMain
    {
        // Caches Camera.main; a destroyed camera compares equal to null in Unity, so it is looked
        // up again after a scene change.
        get { if (_mainCamera == null) _mainCamera = Camera.main; return _mainCamera; }
        set { _mainCamera = value; }
    }

    public Camera CameraUI
    {
        get { if (_uiCamera == null) _uiCamera = Utils.Find<Camera>("GUI/Camera"); return _uiCamera; }
    }

    public void FireSceneLoadedEvent(string sceneName)
    {
        if (onSceneLoadedEvent != null)
            onSceneLoadedEvent(sceneName);

        // Runs after the listeners, so assets they let go of in their handlers are freed too.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void Update()
    {
        if (_toLoadLevels.Count > 0)
        {
            if (!Application.isLoadingLevel && !LoadingWindow.Instance.IsLoading())
            {
                ToLoadLevel data = _toLoadLevels[0];

                _toLoadLevels.RemoveAt(0);

                lastLevelScene = _currentLevelScene;
                _currentLevelScene = data.Name;

                LoadingWindow.Instance.LoadLevelScene(data.Name);
            }
        }
    }

    public string CurrentLevelScene
    {
        get { return _currentLevelScene; }
    }

    public void LoadLevelScene(string sceneName, bool showLoadingUI = true)
    {
        // The queue must also be empty, so a direct call cannot start ahead of scenes already
        // waiting.
        if (!Application.isLoadingLevel && _toLoadLevels.Count == 0 && !LoadingWindow.Instance.IsLoading())
        {
            lastLevelScene = _currentLevelScene;
            _currentLevelScene = sceneName;

            LoadingWindow.Instance.LoadLevelScene(sceneName);
        }
        else
        {
            // A name already in the queue is dropped, so the first request and its flag are kept.
            foreach (ToLoadLevel i in _toLoadLevels)
            {
                if (i.Name == sceneName)
                    return;
            }

            ToLoadLevel toLoad = new ToLoadLevel();
            toLoad.Name = sceneName;
            toLoad.ShowUI = showLoadingUI;

            _toLoadLevels.Add(toLoad);
        }
    }
}
