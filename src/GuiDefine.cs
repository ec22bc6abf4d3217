/*
 * Collects UI constants: a layer enum, depth and layer offsets, anchor object paths, a window
 * tween time and the names of the UI windows.
 */
using UnityEngine;

public class GuiDefine
{
	/// <summary>
	/// Members take consecutive values from 0 for Background up to 11 for LockPanel. Inserting or
	/// reordering members shifts every later value.
	/// </summary>
	public enum LayerType
	{
		Background,			// 背景层
		Menu,				// 菜单
		Menu1,
		Panel,				// 面板
		Panel1,
		Panel2,
		Panel3,
		Full,
		Loading,			// 加载状态层
		Message,			// 消息层
		Message1,			// 消息层
		LockPanel,          // 锁定界面层
	}

	public const int DepthOffset = 100;
	public const int LayerOffset = -100;
	
	
	/// <summary>
	/// Every anchor string has the GUI/ prefix followed by the anchor name.
	/// </summary>
	public const string AnchorBottom = "GUI/AnchorBottom";
	public const string AnchorBottomLeft = "GUI/AnchorBottomLeft";
	public const string AnchorBottomRight = "GUI/AnchorBottomRight";
	public const string AnchorCenter = "GUI/AnchorCenter";
	public const string AnchorLeft = "GUI/AnchorLeft";
	public const string AnchorRight = "GUI/AnchorRight";
	public const string AnchorTop = "GUI/AnchorTop";
	public const string AnchorTopLeft = "GUI/AnchorTopLeft";
	public const string AnchorTopRight = "GUI/AnchorTopRight";
	
	public const float TWEEN_WINDOW_POSITION_TIME = 0.5f; 
	
	/// <summary>
	/// Each window value ends in Window, except WindowMsgBox, whose value is MessageBox.
	/// </summary>
	public const string WindowLogin = "LoginWindow";				// 登陆界面
	public const string WingdowCity = "CityWindow";					// 主界面
	public const string WindowFlyAway = "FlyAwayWindow";			// 起飞界面
	public const string WindowHUD = "HUDWindow";					// 战斗界面
	public const string WindowResult = "ResultWindow";				// 结算界面
    public const string WindowEmail = "EmailWindow";				// 邮件界面
    public const string WindowPurchase = "PurchaseWindow";		    // 商店界面
    public const string WindowAchievement = "AchievementWindow";    // 成就界面
    public const string WindowDailyTask = "DailyTaskWindow";        // 每日任务界面
    public const string WindowTreasure = "TreasureWindow";          // 藏宝图界面
    public const string WindowSet = "SetWindow";                    // 设置界面
    public const string WindowReward = "RewardWindow";              // 奖励界面
    public const string WindowMarqueel = "MarqueelWindow";          // 跑马灯界面
    public const string WindowLoginSign = "LoginSignWindow";        // 登陆签到界面
    public const string WindowRaceJoin = "RaceJoinWindow";			// 加入竞速
    public const string WindowRaceStart = "RaceStartWindow";		// 开始竞速
    public const string WindowRaceHelp = "RaceHelpWindow";			// 竞速帮助界面
    public const string WindowMsgBox = "MessageBox";                // 弹出提示框
    public const string WindowBusy = "BusyWindow";                  // 忙碌界面
}
