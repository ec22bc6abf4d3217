/*
 * Plays game audio through AudioSources that Awake adds to its own object, and exposes everything
 * as static calls so callers need no reference. Music goes through one static MusicLayer, voices
 * through a single source, loops through another, and one-shot sounds through a pool that grows on
 * demand. The static calls reach the component through Instance, which Awake sets. Sound calls
 * made before Awake or after destruction therefore return quietly, while the music layer still
 * records the name it was asked for. Clip names become clips through ResourceMgr at the moment of
 * playing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音管理: music, voices, looped and one-shot sounds, on AudioSources of the boot scene's sound
/// object. The music and sound switches are kept in PlayerPrefs, so they stay across restarts.
/// Clips come from the SFX/Voices/BGM bundles through ResourceMgr.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake and cleared by OnDestroy only while it still points at this component. The
    /// static Play calls test it, so a scene without a SoundManager plays no sounds and raises no
    /// errors.
    /// </summary>
    public static SoundManager Instance;

    /// <summary>
    /// Both switches are stored as the int 1 or 0. A missing key reads as 1, so a fresh install
    /// starts with music and sound on.
    /// </summary>
    const string MusicEnableKey = "MusicEnable";
    const string AudioEnableKey = "AudioEnable";

    /// <summary>
    /// The music channel: the name last asked for, and its source.
    /// </summary>
    public class MusicLayer
    {
        /// <summary>
        /// Assigned by SoundManager.Awake. Until then, Play only records the name.
        /// </summary>
        public AudioSource source;
        public string MusicName;

        /// <summary>
        /// Returns null both when no source exists and when nothing has been loaded into the
        /// source.
        /// </summary>
        public AudioClip clip { get { return source == null ? null : source.clip; } }

        /// <summary>
        /// The name is stored before the source check, so MusicName reflects the last request even
        /// without a source. Mute follows MusicEnable at call time: with music switched off, the
        /// track still loads and plays muted, so setting MusicEnable to true later makes it heard
        /// at once.
        /// </summary>
        public void Play(string name)
        {
            MusicName = name;
            if (source == null)
                return;
            // Replaces any clip already playing. Looping is set on every call because nothing else
            // configures this source for music.
            source.clip = Singleton<ResourceMgr>.Instance.LoadMusicClip(name);
            source.loop = true;
            source.mute = !MusicEnable;
            source.Play();
        }

        public void Stop()
        {
            Stop(0f);
        }

        /// <summary>
        /// Clears MusicName as well as stopping the source, so CurrentMusicLayer.MusicName is null
        /// after any stop. The no-argument Stop passes 0.
        /// </summary>
        public void Stop(float fadeTime)
        {
            MusicName = null;
            if (source != null)
                source.Stop();
        }
    }

    /// <summary>
    /// Static, so it outlives any single SoundManager and is shared through CurrentMusicLayer. Each
    /// new SoundManager's Awake rebinds its source.
    /// </summary>
    static MusicLayer s_music = new MusicLayer();

    /// <summary>
    /// There is one source each for voices and loops. Starting a new voice or loop swaps the clip
    /// on that source and cuts off the previous one.
    /// </summary>
    AudioSource _voice;
    AudioSource _loop;
    /// <summary>
    /// Pool for one-shot sounds. It only grows, and its sources stay on the object until the object
    /// is destroyed.
    /// </summary>
    List<AudioSource> _audios = new List<AudioSource>();

    public static MusicLayer CurrentMusicLayer { get { return s_music; } }

    public static bool MusicEnable
    {
        // Read from PlayerPrefs on every access rather than cached.
        get { return PlayerPrefs.GetInt(MusicEnableKey, 1) == 1; }
        set
        {
            // Writes the pref first, then mutes or unmutes the live music source, so the change is
            // heard immediately.
            PlayerPrefs.SetInt(MusicEnableKey, value ? 1 : 0);
            if (s_music.source != null)
                s_music.source.mute = !value;
        }
    }

    public static bool AudioEnable
    {
        get { return PlayerPrefs.GetInt(AudioEnableKey, 1) == 1; }
        // Only later calls to PlayAudio, PlayVoice and PlayLoopAudio check this. Sounds already
        // playing, a running loop included, go on after it is switched off.
        set { PlayerPrefs.SetInt(AudioEnableKey, value ? 1 : 0); }
    }

    /// <summary>
    /// Adds the music, voice and loop sources. Looping is set here once for the loop source, while
    /// music sets it on each Play.
    /// </summary>
    void Awake()
    {
        Instance = this;
        s_music.source = gameObject.AddComponent<AudioSource>();
        _voice = gameObject.AddComponent<AudioSource>();
        _loop = gameObject.AddComponent<AudioSource>();
        _loop.loop = true;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void SetMusicVolume(float volume)
    {
        if (s_music.source != null)
            s_music.source.volume = volume;
    }

    /// <summary>
    /// _voice is created in Awake, so this needs Awake to have run.
    /// </summary>
    public void SetVoiceVolume(float volume)
    {
        _voice.volume = volume;
    }

    /// <summary>
    /// Example: the first sound adds source 1, and a second sound while the first is playing adds
    /// source 2. A third sound, after both have finished, reuses source 1, the first non-playing
    /// source in list order.
    /// </summary>
    AudioSource FreeAudio()
    {
        foreach (AudioSource a in _audios)
        {
            if (!a.isPlaying)
                return a;
        }
        AudioSource source = gameObject.AddComponent<AudioSource>();
        _audios.Add(source);
        return source;
    }

    /// <summary>
    /// Shared by the voice, loop and pool paths. Whether a sound loops depends on how its source
    /// was set up, not on this call.
    /// </summary>
    static void Play(AudioSource source, AudioClip clip)
    {
        source.clip = clip;
        source.Play();
    }

    public static void PlayMusic(string name)
    {
        s_music.Play(name);
    }

    public static void PlayAudio(string name)
    {
        if (Instance == null || !AudioEnable)
            return;
        Play(Instance.FreeAudio(), Singleton<ResourceMgr>.Instance.LoadSoundClip(name));
    }

    /// <summary>
    /// Plays a sound even when one of the same name is playing.
    /// </summary>
    public static void PlayAudioNormally(string name)
    {
        PlayAudio(name);
    }

    public static void PlayVoice(string name)
    {
        // Voices obey AudioEnable, the sound switch, not MusicEnable.
        if (Instance == null || !AudioEnable)
            return;
        Play(Instance._voice, Singleton<ResourceMgr>.Instance.LoadVoiceClip(name));
    }

    public static void StopVoicePlay()
    {
        // A non-null Instance means Awake has run, so _voice exists.
        if (Instance != null)
            Instance._voice.Stop();
    }

    public static void PlayLoopAudio(string name)
    {
        if (Instance == null || !AudioEnable)
            return;
        // Plays on _loop, which loops until StopLoopAudioPlay is called or another loop replaces
        // it.
        Play(Instance._loop, Singleton<ResourceMgr>.Instance.LoadSoundClip(name));
    }

    public static void StopLoopAudioPlay()
    {
        if (Instance != null)
            Instance._loop.Stop();
    }

    /// <summary>
    /// These shortcuts pass fixed clip names to PlayAudio, so each one obeys AudioEnable and draws
    /// from the pool.
    /// </summary>
    public static void PlayBtnClickSnd() { PlayAudio("btn_click"); }
    public static void PlayTixingSnd() { PlayAudio("tixing"); }
    public static void PlayCharScrollingSnd() { PlayAudio("char_scrolling"); }
    public static void PlayCharUpgradeSnd() { PlayAudio("char_upgrade"); }
    public static void PlayCharEquipSnd() { PlayAudio("char_equip"); }
    public static void PlayShaiziSnd() { PlayAudio("shaizi"); }
    public static void PlayFlyAwaySnd() { PlayAudio("flyaway"); }
    public static void PlayJumpSnd() { PlayAudio("jump"); }
    public static void PlayEatItemSnd() { PlayAudio("eat_item"); }
    public static void PlayColorCoinSnd() { PlayAudio("color_coin"); }
    public static void PlayBigCoinSnd() { PlayAudio("big_coin"); }
    public static void PlayMagnetSnd() { PlayAudio("magnet"); }
    public static void PlaySpeedUpFxSnd() { PlayAudio("speedup"); }
    public static void PlayTreasureBoxSnd() { PlayAudio("treasure_box"); }
    public static void PlayChangeToGoldCoinSnd() { PlayAudio("change_to_gold_coin"); }
    /// <summary>
    /// The index is appended as text, so 3 gives "unlock_effect3". The index is not range-checked.
    /// </summary>
    public static void PlayUnlockEffectSnd(int index) { PlayAudio("unlock_effect" + index); }
    public static void PlayRainbowLoadingSnd() { PlayAudio("rainbow_loading"); }
    public static void PlayDazhuangShootSnd() { PlayAudio("dazhuang_shoot"); }
    public static void PlayDazhuangDisappearSnd() { PlayAudio("dazhuang_disappear"); }
    public static void PlayDazhuangAppearSnd() { PlayAudio("dazhuang_appear"); }
    public static void PlayBeforeBossAppearSnd() { PlayAudio("before_boss_appear"); }
    public static void PlayBossShootedSnd() { PlayAudio("boss_shooted"); }

    /// <summary>
    /// These music shortcuts go through PlayMusic, so MusicEnable mutes them rather than skipping
    /// them, and each one replaces the current track.
    /// </summary>
    public static void PlayCityMusic() { PlayMusic("bg_1"); }
    public static void PlayResultWndMusic() { PlayMusic("result"); }
    public static void PlayWooYunMusic() { PlayMusic("wooyun"); }
    public static void PlayEgpytMusic() { PlayMusic("egypt"); }
    public static void PlayGlacierMusic() { PlayMusic("glacier"); }
    public static void PlayVeniceMusic() { PlayMusic("venice"); }
    public static void PlayGorgeMusic() { PlayMusic("gorge"); }
    public static void PlaySeaMusic() { PlayMusic("sea"); }
    public static void PlayRainbowMusic() { PlayMusic("rainbow"); }
}
