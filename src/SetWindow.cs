/*
 * Runs the settings panel: music and sound-effect toggles, help and about sub-panels, and graphics
 * quality switches. Open pauses the city and the close button resumes it. OnStart finds the
 * widgets, fills the user id and version label, wires the buttons and calls InitData, which sets
 * the toggles from SoundManager and shows only the settings panel. Each toggle is a pair of
 * buttons with just one visible; clicking the visible one flips the SoundManager flag and swaps
 * which button shows.
 */
using UnityEngine;

public class SetWindow : SingletonWindow<SetWindow>
{
    private GameObject m_musicOpen;
    private GameObject m_musicClose;
    private GameObject m_musicEffOpen;
    private GameObject m_musicEffClose;
    private UISprite m_screenEnergy;
    private UISprite m_bgLow;
    private UISprite m_bgMid;
    private UISprite m_bgHight;
    private UILabel m_lbUid;
    private UIInput m_inputGiftCode;
    private GameObject SettingPanel;
    private GameObject HelpPanel;
    private GameObject AboutPanel;

    public SetWindow()
        : base(GuiDefine.LayerType.Panel2)
    { }

    public override string Bundle
    {
        get { return "SetWindow"; }
    }

    public override void Open()
    {
        base.Open();
        Module<CityManager>.Instance.city.Pause();
    }

    protected override void OnStart()
    {
        base.OnStart();

        m_musicOpen = Find("AnchorCenter/Setting/Music/BTN_Open/BG");
        m_musicClose = Find("AnchorCenter/Setting/Music/BTN_Close/BG");
        m_musicEffOpen = Find("AnchorCenter/Setting/MusicEffect/BTN_Open/BG");
        m_musicEffClose = Find("AnchorCenter/Setting/MusicEffect/BTN_Close/BG");

        m_screenEnergy = Find<UISprite>("AnchorCenter/Setting/ScreenEffect/BG_Energy");
        m_bgLow = Find<UISprite>("AnchorCenter/ScreenEffect/BG_Low");
        m_bgMid = Find<UISprite>("AnchorCenter/ScreenEffect/BG_Mid");
        m_bgHight = Find<UISprite>("AnchorCenter/ScreenEffect/BG_Hight");

        m_lbUid = Find<UILabel>("AnchorCenter/About/LB_Uid");
        string versionNum = GameDefine.GetVersion();
        int resVersion = Singleton<AssetMgr>.Instance.ResourceVersion;
        // The label shows the user id, the game version and the resource version; for example, a
        // resource version of 12 appears as (r12).
        m_lbUid.text = "用户ID:" + Singleton<User>.Instance.id + "    版本号:" + versionNum + "(r" + resVersion+ ")";

        SettingPanel = Find("AnchorCenter/Setting");
        HelpPanel = Find("AnchorCenter/Help");
        AboutPanel = Find("AnchorCenter/About");

        Register(m_musicOpen).onClick = OnClickMusicOpen;
        Register(m_musicClose).onClick = OnClickMusicClose;
        Register(m_musicEffOpen).onClick = OnClickMusicEffOpen;
        Register(m_musicEffClose).onClick = OnClickMusicEffClose;

        Register("AnchorCenter/Setting/BG/BTN_Close").onClick = OnClickClose;
        Register("AnchorCenter/Setting/BTN_Help").onClick = OnClickHelp;
        Register("AnchorCenter/Setting/BTN_About").onClick = OnClickAbout;
        Register("AnchorCenter/Help/BG/BTN_Close").onClick = OnCloseHelp;
        Register("AnchorCenter/About/BG/BTN_Close").onClick = OnCloseAbout;

        // InitData is called from OnStart rather than from Open, so the toggles and panel
        // visibility are set there.
        InitData();
    }

    private void OnClickEnter(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
    }

    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // Closes through the singleton instance, then resumes the city that Open paused.
        SingletonWindow<SetWindow>.Instance.Close();
        Module<CityManager>.Instance.city.Resume();
    }

    private void InitData()
    {
        OpenMusic(SoundManager.MusicEnable);
        OpenMusicEff(SoundManager.AudioEnable);
        SettingPanel.SetActive(true);
        HelpPanel.SetActive(false);
        AboutPanel.SetActive(false);

        UILabel label = Find<UILabel>("AnchorCenter/About/Label");
        var config = ConfigAboutDataMgr.GetAboutData();
        // The about text stores line breaks as '@', and each one becomes a newline before display.
        string content = config.content.Replace('@', '\n');
        label.text = content;
        label.spacingX = config.Xspacing;
        label.spacingY = config.Yspacing;
    }

    private void OpenMusic(bool isActive)
    {
        // BTN_Open shows while the flag is on and BTN_Close while it is off; the flag itself lives
        // in SoundManager.MusicEnable.
        Find("AnchorCenter/Setting/Music/BTN_Open").gameObject.SetActive(isActive);
        Find("AnchorCenter/Setting/Music/BTN_Close").gameObject.SetActive(!isActive);
        SoundManager.MusicEnable = isActive;
    }

    private void OpenMusicEff(bool isActive)
    {
        Find("AnchorCenter/Setting/MusicEffect/BTN_Open").gameObject.SetActive(isActive);
        Find("AnchorCenter/Setting/MusicEffect/BTN_Close").gameObject.SetActive(!isActive);
        SoundManager.AudioEnable = isActive;
    }

    //===开启音乐
    public void OnClickMusicOpen(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // The open button is visible when music is on, so clicking it turns music off and shows
        // the close button instead.
        OpenMusic(false);
    }
    //===关闭音乐
    public void OnClickMusicClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // The close button is visible when music is off, so clicking it turns music back on.
        OpenMusic(true);
    }
    //===开启音效
    public void OnClickMusicEffOpen(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // Same pattern for sound effects, through SoundManager.AudioEnable.
        OpenMusicEff(false);
    }
    //===关闭音效
    public void OnClickMusicEffClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        OpenMusicEff(true);
    }
    //===礼包兑换
    public void OnClickExchange(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
    }
    //===帮助窗口
    public void OnClickHelp(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // Help and about replace the settings panel, and their close buttons bring it back.
        SettingPanel.SetActive(false);
        HelpPanel.SetActive(true);
    }
    //===关于窗口
    public void OnClickAbout(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        SettingPanel.SetActive(false);
        AboutPanel.SetActive(true);
    }
    //===关闭帮助
    public void OnCloseHelp(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        SettingPanel.SetActive(true);
        HelpPanel.SetActive(false);
    }
    //===关闭关于
    public void OnCloseAbout(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        SettingPanel.SetActive(true);
        AboutPanel.SetActive(false);        
    }


    //=======低质量画面=======
    public void OnClickLowScreenEffect(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        // The energy bar fill marks the level: 0.1, 0.53 and 1 for low, medium and high.
        m_screenEnergy.fillAmount = 0.1f;
        SetSwitch(1);
    }
    //=======中质量画面=======
    public void OnClickMediumScreenEffect(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        m_screenEnergy.fillAmount = 0.53f;
        SetSwitch(2);
    }
    //=======高质量画面=======
    public void OnClickHighScreenEffect(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        m_screenEnergy.fillAmount = 1f;
        SetSwitch(3);
    }

    private void SetSwitch(int index)
    {
        // All three markers are hidden first so only the chosen one ends up visible; an index
        // other than 1 to 3 leaves all three hidden and changes nothing else.
        m_bgLow.gameObject.SetActive(false);
        m_bgMid.gameObject.SetActive(false);
        m_bgHight.gameObject.SetActive(false);
        switch (index)
        {
            case 1:
                // The saved PlayerPrefs value is the button index, not the Unity quality level.
                // Index 1 sets level 0 and stores 1, index 2 sets level 2 and stores 2, and index
                // 3 sets level 3 and stores 3. The true argument also applies expensive changes.
                QualitySettings.SetQualityLevel(0, true);
                m_bgLow.gameObject.SetActive(true);
                PlayerPrefs.SetInt("ScreenEffect", 1);
                break;
            case 2:
                QualitySettings.SetQualityLevel(2, true);
                m_bgMid.gameObject.SetActive(true);
                PlayerPrefs.SetInt("ScreenEffect", 2);
                break;
            case 3:
                QualitySettings.SetQualityLevel(3, true);
                m_bgHight.gameObject.SetActive(true);
                PlayerPrefs.SetInt("ScreenEffect", 3);
                break;
        }
    }
    
}
