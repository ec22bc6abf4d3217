/*
 * Drives the full-screen loading overlay used for both the login flow and scene changes. Awake
 * registers the singleton, sets the child panels' depth and builds the two nested helpers,
 * LoginPanel and SceneLoading. Each helper sets its own static Instance, and both must be created
 * after _instance is set. LoadLevelScene activates the overlay, picks one helper by scene name and
 * runs that helper's StartLevelLoading coroutine on this component. When the level is done, the
 * coroutine resets the shared _async, _loading and enabled state on the outer instance.
 */
using UnityEngine;
using System.Collections;

public class LoadingWindow : MonoBehaviour
{
	/// <summary>
	/// Set only in Awake, so it is null until this component has woken.
	/// </summary>
	public static LoadingWindow Instance
	{
		get{return _instance;}
	}

	/// <summary>
	/// One-shot callback: disableLoading invokes it and then clears it, so each assignment fires at
	/// most once.
	/// </summary>
	public System.Action onDisableAction;
	/// <summary>
	/// Read by CheckLogin after its wait; ShowLogin(true) resets it to false before starting the
	/// check.
	/// </summary>
	public bool LoginSucceed = false;

	/// <summary>
	/// Shared with the nested helpers, which store the pending level load here and null it once the
	/// load finishes.
	/// </summary>
	AsyncOperation _async = null;
	bool _loading = false;
	string _sceneName;
	static LoadingWindow _instance;

	/// <summary>
	/// Waits 120 seconds and, if LoginSucceed is still false, opens a message box. Its first
	/// callback quits the application and its last one starts this check again for another 120
	/// seconds.
	/// </summary>
	IEnumerator CheckLogin(){
		yield return new WaitForSeconds(120);
		if (!LoginSucceed) {
			MessageBox.Open("提 示","无法连接到服务器，请检查您的网络!",MessageBox.Mode.OkCancel,(System.Array args)=>{
				Application.Quit();
			},null,()=>{
				// Run on CoroutineProvider rather than this component, because Unity stops a
				// deactivated GameObject's coroutines and disableLoading deactivates this one.
				CoroutineProvider.Instance.StartCoroutine(CheckLogin());
			});
		}
	}

	public bool IsLoading()
	{
		return _loading;
	}

	public void ShowLogin(bool show)
	{
		if (show) {
			LoginSucceed = false;
			CoroutineProvider.Instance.StartCoroutine(CheckLogin());
		}

		string code = null;
		// The key is prefixed with the version string, so a code saved under one version is not
		// found under another.
		code = PlayerPrefs.GetString(GameDefine.GetVersion()+"soltetor_code");
		// With no stored code the panel is shown or hidden as asked; with a stored code, login is
		// retried automatically whatever the value of show.
		if (string.IsNullOrEmpty(code)) {
			LoginPanel.Instance.ShowSoltetorLoginPanel(show);
		} else {
			LoginPanel.Instance.LoginBySoltetorCode();
		}
	}

	/// <summary>
	/// Clears guide, assets and config, then reactivates the overlay with only the login layer
	/// visible. It hides the login, activation and progress widgets and resets the bar to 0 before
	/// PreloadState.StartUpdate runs.
	/// </summary>
	public void ReLogin()
	{
		GuideWindow.Free();
		Singleton<AssetMgr>.Instance.ClearAll();
		Singleton<ConfigManager>.Instance.Clear();
		enableLoading();
		SceneLoading.Instance.Show(false);
		LoginPanel.Instance.Show(true);
		LoginPanel.Instance.ShowLoginPanel(false);
		LoginPanel.Instance.ShowActivationCodePanel(false);
		LoginPanel.Instance.SetProgressBar(0f);
		LoginPanel.Instance.ShowProgressBar(false);
		PreloadState.StartUpdate();
	}
	
	public void OnLoginSucceed()
	{
		LoginPanel.Instance.ShowSoltetorLoginPanel(false);
	}

    public void OnLoginFail()
    {
        LoginPanel.Instance.ShowSoltetorLoginPanel(true);
    }

	public void LoadLevelScene(string sceneName)
	{
		Singleton<AssetMgr>.Instance.Clear();
		// Resets Time.timeScale to 1 so the next scene does not start with a changed clock.
		Time.timeScale = 1;
		_sceneName = sceneName;
		// Activated before StartCoroutine below, because Unity cannot start a coroutine on an
		// inactive GameObject.
		enableLoading();
		SoundManager.CurrentMusicLayer.Stop();
		// && binds tighter than ||, so "relogin" always takes the login path, and "main" takes it
		// only when lastLevelScene is null. Every other name gets the SceneLoading screen with a
		// random tip whose '@' marks become line breaks.
		if (sceneName.Equals("main") && SceneManager.Instance.lastLevelScene==null
			|| sceneName.Equals("relogin")
		) {
			LoginPanel.Instance.Show(true);
			SceneLoading.Instance.Show(false);

			StartCoroutine(LoginPanel.Instance.StartLevelLoading(_sceneName));
		} else {
			LoginPanel.Instance.Show(false);
			SceneLoading.Instance.Show(true);
			(SceneLoading.Instance.tips as TextPicture_UILabel).srcText = ConfigTipsDataMgr.GetRandomLoadingTip(1).Replace('@','\n');
			
			StartCoroutine(SceneLoading.Instance.StartLevelLoading(_sceneName));
		}
		// Cleared again by whichever StartLevelLoading coroutine runs, once the level has loaded.
		_loading = true;
		enabled = true;
	}

	public void DisableLoading()
	{
		disableLoading();
	}
	
	void Awake()
	{
		_instance = this;
		enabled = false;
		// Every child UIPanel gets depth 800, and the window moves to z -800.
		UIPanel[] uiPanels = gameObject.GetComponentsInChildren<UIPanel> ();
		if (uiPanels != null && uiPanels.Length > 0)
		{
			foreach(UIPanel panel in uiPanels)
			{
				panel.depth = 800;
			}
		}
		transform.localPosition = new Vector3 (0, 0, -800);
		// _instance must already be set here, because SceneLoading's constructor finds its widgets
		// through LoadingWindow._instance.
		new LoadingWindow.LoginPanel(transform.Find("LoginPanel").gameObject);
		new LoadingWindow.SceneLoading();
	}

	void disableLoading()
	{
		// The action is cleared after it runs so a later disable does not repeat it.
		if (onDisableAction != null) {
			onDisableAction();
			onDisableAction = null;
		}
		gameObject.SetActive(false);
	}

	void enableLoading()
	{
		gameObject.SetActive(true);
	}

		
	/// <summary>
	/// Wraps the LoginPanel child: the constructor caches the login, activation-code and soltetor
	/// sub-panels, tip label and progress widgets, then wires the button clicks. Each Show method
	/// toggles a panel only when its active state differs from the requested one.
	/// </summary>
	public class LoginPanel
	{
		public static LoadingWindow.LoginPanel Instance;
		GameObject _go;
		GameObject _loginPanel;
		UIInput _loginInput;
		GameObject _activationCodePanel;
		UIInput _activationLoginInput;
		GameObject _soltetorPanle;

		UILabel _tipLabel;
		
		UISlider _unpackResProgress;
		UILabel _updateResourceProgressLabel;
		
		public LoginPanel(GameObject go)
		{
			Instance = this;
			_go = go;
			var t = _go.transform;
			_loginPanel = t.Find("Login").gameObject;
			_loginInput = t.Find("Login/Account/input").GetComponent<UIInput>();

			_activationCodePanel = t.Find("LoginByActivationCode").gameObject;
			_activationLoginInput = t.Find("LoginByActivationCode/Account/input").GetComponent<UIInput>();

			_soltetorPanle = t.Find ("LoginBySoltetor").gameObject;

			_tipLabel = t.Find ("Label").GetComponent<UILabel> ();
			
			_unpackResProgress = t.Find("Progress").GetComponent<UISlider>();
			_updateResourceProgressLabel = t.Find("Progress/ResourceUpdateProgress").GetComponent<UILabel>();
			
			ShowVersionInfo();
			
			UIEventListener.Get(_go.transform.Find("Login/btn_waiwang").gameObject).onClick += onClickEnterWaiwang;
			UIEventListener.Get(_go.transform.Find("LoginByActivationCode/btn_enter_activation").gameObject).onClick += onClickActivationCode;
			UIEventListener.Get(_go.transform.Find("LoginBySoltetor/btn_soltetor").gameObject).onClick += onClickSoltetor;

			var tempGo1 = _go.transform.Find("Login/btn_altetra").gameObject;
			var tempGo2 = _go.transform.Find("Login/btn_neiwang").gameObject;
			var tempGo3 = _go.transform.Find("Login/btn_pelvolia").gameObject;
			
			UIEventListener.Get(tempGo1).onClick += onClickEnterAltetra;
			UIEventListener.Get(tempGo2).onClick += onClickEnterNeiwang;
			UIEventListener.Get(tempGo3).onClick += onClickEnterPelvolia;
		}
		
		public void Show(bool show)
		{
			if(_go.activeSelf != show)
				_go.SetActive(show);
		}
		
		public void ShowLoginPanel(bool show)
		{
			if(_loginPanel.activeSelf != show)
				_loginPanel.SetActive(show);
		}

		public void ShowActivationCodePanel(bool show)
		{
			if(_activationCodePanel.activeSelf != show)
				_activationCodePanel.SetActive(show);
		}

		public void ShowSoltetorLoginPanel(bool show)
		{
			if(_soltetorPanle.activeSelf != show)
				_soltetorPanle.SetActive(show);
		}
		
		public void ShowProgressBar(bool show)
		{
			if(_unpackResProgress.gameObject.activeSelf != show)
				_unpackResProgress.gameObject.SetActive(show);
		}
		
		public void SetProgressBar(float progress)
		{
			_unpackResProgress.value = progress;
		}
		
		public void SetProgressPercentage(float progress)
		{
			// Shows a whole percent below 1 and clears the label at 1 or above; for example, 0.456
			// becomes "45%" because the cast truncates.
			if(progress < 1)
			{
				_updateResourceProgressLabel.text = string.Format("{0:d}%",(int)(progress*100));
			}
			else
			{
				_updateResourceProgressLabel.text = string.Empty;
			}
		}

		/// <summary>
		/// The code is saved under "activation_code" and becomes the uid; then the gateway is
		/// connected and SetTimeout is called.
		/// </summary>
		public void LoginByActivationCode(string activationCode)
		{
			PlayerPrefs.SetString("activation_code", activationCode);
			Framework.Instance.service.uid = activationCode;
			Framework.Instance.service.ConnectGateway("203.0.113.10", 7000);
			Framework.Instance.SetTimeout();
		}
		
		public void LoginBySoltetorCode()
		{
			// The device identifier becomes the uid and is stored under the versioned key, so a
			// later ShowLogin skips the panel and calls this method directly.
			Framework.Instance.service.uid = SystemInfo.deviceUniqueIdentifier;
			PlayerPrefs.SetString(GameDefine.GetVersion()+"soltetor_code", Framework.Instance.service.uid);
			Framework.Instance.service.ConnectGateway("203.0.113.20", 7000);
			Framework.Instance.SetTimeout();
		}
		
		public void ShowVersionInfo(int resVersion = 0)
		{
			// A value of 0 means no resource version, giving "v" plus the version; otherwise, for
			// example, 12 gives "v<version>(r12)".
			if(resVersion == 0)
				_go.transform.Find("Version").GetComponent<UILabel>().text = "v" + GameDefine.GetVersion();
			else
				_go.transform.Find("Version").GetComponent<UILabel>().text = string.Format("v{0}(r{1})", GameDefine.GetVersion(), resVersion);
		}

		public void ShowTip(string text)
		{
			text = text.Replace('@','\n');
			_tipLabel.text = text;
		}
		
		public IEnumerator StartLevelLoading(string sceneName)
		{
			// As a nested class it writes the outer instance's private fields. After the level
			// loads, it fires the scene-loaded event with the stored name and resets _async,
			// _loading and enabled.
			LoadingWindow._instance._async = Application.LoadLevelAsync(sceneName);
			
			yield return LoadingWindow._instance._async;
			
			SceneManager.Instance.FireSceneLoadedEvent(LoadingWindow._instance._sceneName);
			LoadingWindow._instance._async = null;
			LoadingWindow._instance._loading = false;
			LoadingWindow._instance.enabled = false;
		}

		/// <summary>
		/// The four account handlers differ only in gateway endpoint, and each one ignores an empty
		/// account field.
		/// </summary>
		void onClickEnterAltetra(GameObject go)
		{
			SoundManager.PlayBtnClickSnd();
			if(string.IsNullOrEmpty(_loginInput.value))
				return;
			
			Framework.Instance.service.uid = _loginInput.value;
			Framework.Instance.service.ConnectGateway("192.168.1.177", 7001);
			Framework.Instance.SetTimeout();
		}

		void onClickEnterNeiwang(GameObject go)
		{
			SoundManager.PlayBtnClickSnd();
			if(string.IsNullOrEmpty(_loginInput.value))
				return;
			
			Framework.Instance.service.uid = _loginInput.value;
			Framework.Instance.service.ConnectGateway("192.168.1.140", 7000);
			Framework.Instance.SetTimeout();
		}
		
		void onClickEnterWaiwang(GameObject go)
		{
			SoundManager.PlayBtnClickSnd();
			if(string.IsNullOrEmpty(_loginInput.value))
				return;
			
			Framework.Instance.service.uid = _loginInput.value;
			Framework.Instance.service.ConnectGateway("203.0.113.10", 7000);
			Framework.Instance.SetTimeout();
		}
		
		void onClickEnterPelvolia(GameObject go)
		{
			SoundManager.PlayBtnClickSnd();
			if(string.IsNullOrEmpty(_loginInput.value))
				return;
			
			Framework.Instance.service.uid = _loginInput.value;
			Framework.Instance.service.ConnectGateway("192.168.1.51", 7001);
			Framework.Instance.SetTimeout();
		}

		void onClickActivationCode(GameObject go)
		{
			SoundManager.PlayBtnClickSnd();
			// Reads the text of the input's label rather than its value.
			if(string.IsNullOrEmpty(_activationLoginInput.label.text))
				return;
			LoginByActivationCode(_activationLoginInput.label.text);
		}

		void onClickSoltetor(GameObject go)
		{
			SoundManager.PlayBtnClickSnd();
			LoginBySoltetorCode();
		}
	}
	
	/// <summary>
	/// Must be constructed after LoadingWindow._instance is set, and it starts hidden.
	/// </summary>
	public class SceneLoading
	{
		public static LoadingWindow.SceneLoading Instance;
		public GameObject go;
		public UILabel tips;
		public UILabel progress;
		
		public SceneLoading()
		{
			Instance = this;
			go = LoadingWindow._instance.transform.Find("Center").gameObject;
			tips = LoadingWindow._instance.transform.Find("Center/tips").GetComponent<UILabel>();
			progress = LoadingWindow._instance.transform.Find("Center/Progress").GetComponent<UILabel>();

			go.SetActive(false);
		}
		
		public void Show(bool show)
		{
			if(go.activeSelf != show)
				go.SetActive(show);
		}

		/// <summary>
		/// While real progress is under 0.5, the shown percent climbs one per frame toward it; for
		/// example, 0.3 steps 1 to 30 over 30 frames. It then counts on to 100 but shows three
		/// less, so it ends at 97%, and only after that waits for the load to finish.
		/// </summary>
		public IEnumerator StartLevelLoading(string sceneName)
		{
			int displayProgress = 0;
			int toProgress = 0;
			LoadingWindow._instance._async = Application.LoadLevelAsync(sceneName);
			while (LoadingWindow._instance._async.progress < 0.5f)
			{
				toProgress = (int)(LoadingWindow._instance._async.progress * 100);
				while (displayProgress < toProgress)
				{
					++displayProgress;
					progress.text = string.Format("{0}%", displayProgress);
					yield return new WaitForEndOfFrame();
				}
				yield return null;
			}
			
			toProgress = 100;
			while (displayProgress < toProgress)
			{
				++displayProgress;							// 最后显示的进度慢一点
				// Max keeps the shown value from dropping below 0 while displayProgress is under
				// 3.
				progress.text = string.Format("{0}%", Mathf.Max(displayProgress-3,0));
				yield return new WaitForEndOfFrame();
			}
			
			yield return LoadingWindow._instance._async;
			
			SceneManager.Instance.FireSceneLoadedEvent(LoadingWindow._instance._sceneName);
			LoadingWindow._instance._async = null;
			LoadingWindow._instance._loading = false;
			LoadingWindow._instance.enabled = false;
		}
	}

}
