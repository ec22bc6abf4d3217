using UnityEngine;

/// <summary>
/// 平台请求: the game's requests to the platform it runs on. Answers come back through
/// PluginResponse. On this device there is no platform sound setting or game centre; exit quits the
/// app, and purchases go to the store plug-in.
/// </summary>
public class PluginRequest : Singleton<PluginRequest>
{
    const string VigorCountDownKey = "VigorCountDown";

    /// <summary>
    /// Asks whether the platform mutes the game; this device has no such setting, so the game's
    /// own switches stand.
    /// </summary>
    public void IsSoundPlay()
    {
    }

    /// <summary>
    /// Asks which platform features the game may show; the game centre is not among them here.
    /// </summary>
    public void GetEnableInterface()
    {
        PluginResponse.Instance.IsShowGameCenter = false;
    }

    public void ShowGameCenter()
    {
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Keeps the seconds until vigor has recovered, for the platform's reminder.
    /// </summary>
    public void SaveVigorContDownTime()
    {
        int left = Singleton<User>.Instance.user.vigor_recover_timestamp - (int)Singleton<Clock>.Instance.seconds;
        PlayerPrefs.SetInt(VigorCountDownKey, Mathf.Max(0, left));
    }

    public void Purchase(ConfigPurchaseData cpd)
    {
        if (Store.StoreKit.Instance != null)
            Store.StoreKit.Instance.Purchase(cpd.id.ToString());
    }
}
