/*
 * Runs one run-mode level and acts as a template: subclasses change the mode through Alloc, the
 * scene through sceneName, and the state name through Name. Entering creates KupaoModeMgr, gives
 * it a freshly allocated mode, prepares it and requests the scene. The load handler ignores other
 * scenes, unsubscribes, ties the loading-screen dismissal to the title appearance, starts the mode
 * and closes the result window that matches the manager's mode. Exiting destroys the manager and
 * clears the shared pools that CacheGameData warms.
 */
using System;
using UnityEngine;

public class KupaoModeChallengeState : IState
{
    public virtual bool IsState(string name)
    {
        return Name() == name;
    }
    
    public virtual string Name()
    {
        return "KupaoModeChallengeState";
    }

    /// <summary>
    /// Called on each entry, so every visit runs a new mode object.
    /// </summary>
    protected virtual IKupaoMode Alloc()
    {
        return new KupaoModeChallenge();
    }

    protected virtual string sceneName
    {
        get { return "challenge"; }
    }
    
    public virtual void OnEnter()
    {
        Logger.Debug("Enter {0}", Name());

        // The manager must exist and hold the mode before Prepare is called, and the handler is
        // subscribed before the load is requested.
        Module<KupaoModeMgr>.Create();
        Module<KupaoModeMgr>.Instance.Init(Alloc());

        Module<KupaoModeMgr>.Instance.KupaoMode.Prepare();

        SceneManager.Instance.onSceneLoadedEvent += OnSceneLoaded;
        SceneManager.Instance.LoadLevelScene(sceneName, true);
    }

    protected virtual void OnSceneLoaded(string sceneName)
    {
        // Compares against the property rather than the parameter of the same name, so a
        // subclass's scene name is the one matched.
        if (!sceneName.Equals(this.sceneName))
        {
            return;
        }

        SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;

        // Assigned before Start, so the loading screen is hidden when the titles begin to appear.
        Module<KupaoModeMgr>.Instance.onAppearTitlesStart = LoadingWindow.Instance.DisableLoading;
        Module<KupaoModeMgr>.Instance.KupaoMode.Start();

        // taskMode picks which of the two result windows is closed.
        if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            SingletonWindow<LevelResultWindow>.Instance.Close();
        }
        else
        {
            SingletonWindow<ResultWindow>.Instance.Close();
        }
    }
    
    public virtual void OnExit()
    {
        // Unsubscribing here also covers leaving before the scene finished loading.
        SceneManager.Instance.onSceneLoadedEvent -= OnSceneLoaded;
        Module<KupaoModeMgr>.Destroy();

        Singleton<CachePools>.Instance.Clear();
    }
    
    public virtual void Update()
    {
        Module<KupaoModeMgr>.Instance.Update();
    }

    /// <summary>
    /// Walks the scene, item, skill and buff config tables. For each non-empty effect path it loads
    /// the prefab, takes one instance from the pool and returns it straight away, which warms the
    /// pool for later use. Rows with empty paths are skipped.
    /// </summary>
    public static void CacheGameData()
    {
        ConfigSceneDataMgr.Loop(delegate(ConfigSceneData csd)
        {
            if (!string.IsNullOrEmpty(csd.effect_tips))
            {
                Singleton<AssetMgr>.Instance.LoadEffect(csd.effect_tips, delegate(GameObject prefab) {
                Singleton<CachePools>.Instance.Free(Singleton<CachePools>.Instance.Alloc(prefab, null));
                }, true);
            }

            if (!string.IsNullOrEmpty(csd.effect_weather)) {
                Singleton<AssetMgr>.Instance.LoadEffect(csd.effect_weather, delegate(GameObject prefab) {
                    Singleton<CachePools>.Instance.Free(Singleton<CachePools>.Instance.Alloc(prefab, null));
                }, true);
            }

            return false;
        });

        ConfigItemDataMgr.Loop(delegate(ConfigItemData cid)
        {
            if (!string.IsNullOrEmpty(cid.hit_ui_effect)) {
                Singleton<AssetMgr>.Instance.LoadEffect(cid.hit_ui_effect, delegate(GameObject prefab) {
                Singleton<CachePools>.Instance.Free(Singleton<CachePools>.Instance.Alloc(prefab, null));
                }, true);
            }

            return false;
        });

        ConfigSkillDataMgr.Loop(delegate(ConfigSkillData csd)
        {
            if (!string.IsNullOrEmpty(csd.effect)) {
                Singleton<AssetMgr>.Instance.LoadEffect(csd.effect, delegate(GameObject prefab) {
                Singleton<CachePools>.Instance.Free(Singleton<CachePools>.Instance.Alloc(prefab, null));
                }, true);
            }

            return false;
        });

        ConfigBuffDataMgr.Loop(delegate(ConfigBuffData cbd)
        {
            if (!string.IsNullOrEmpty(cbd.effect)) {
                Singleton<AssetMgr>.Instance.LoadEffect(cbd.effect, delegate(GameObject prefab) {
                Singleton<CachePools>.Instance.Free(Singleton<CachePools>.Instance.Alloc(prefab, null));
                }, true);
            }

            return false;
        });
    }
}
