/*
 * Holds central constants: version numbers, track widths, cost type keys and scene names, plus
 * helpers that format the version.
 */
using UnityEngine;

public class GameDefine
{
    public const int Major = 1;
    public const int Minor = 0;
    public const int Revision = 1;
    public const int BuildNumber = 10615;
    public const int PlatformId = 6;        // 1 = 机锋, 2 = 91, 3 = 360市场, 4 = 当乐, 5 = 豌豆荚, 6 = WP8正式版
    public const int PlatformLoginId = 10;  // 10 = 国内   20 = 台湾, 30 = 韩国, 40 = 亚太, 50 = 欧美

    public const string DATAEYE_APPID = "YOUR_DATAEYE_APPID";

    public const float TrackWidth = 4f;     //每一轨道之间的宽度, 如果要实现5轨, 那么就需要调窄
    public const float TrackWidthFive = 3f; //5轨情况下的缩小宽度

    //花费类型
    public const string CostTypeGold = "gold";
    /// <summary>
    /// ConfigPlayerData.GetUnlockCostType returns these values after it finds the same-named keys
    /// in unlock_cost.
    /// </summary>
    public const string CostTypeDiamond = "diamond";
    public const string CostTypeFragment = "fragment";

    public const string SceneStart = "start";
    public const string SceneMain = "main";
    public const string SceneMap = "map";
    public const string SceneChallenge = "challenge";
    public const string SceneTask = "task";
    public const string SceneRelogin = "relogin";
    public const string SceneTreasureEgypt = "treasure_egypt";
    public const string SceneTreasureItaly = "treasure_italy";
    public const string SceneTreasureClouds = "treasure_clouds";

    public static string GetVersion()
    {
        // Joins all four numbers with dots, which gives 1.0.1.10615 with the values above.
        // GetVersionMSR leaves out the build number.
        return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Revision, GameDefine.BuildNumber);
    }

    public static string GetVersionMSR()
    {
        return string.Format("{0}.{1}.{2}", Major, Minor, Revision);
    }
}
