/*
 * Registers one handler per server reply type with CommandHelper, using a static constructor that
 * builds a lambda for each command and passes it with the command's Type to an Initializer. Each
 * handler casts the incoming Command to its concrete type, reads the data payload, and passes it
 * into shared client state: singletons such as User, the data managers, Clock and PluginResponse.
 * It then refreshes any matching window and, in most cases, calls Framework.Instance.ResetTimeout.
 * Some handlers depend on state written by another: the purchase reply matches the order id stored
 * by the order-info reply, and the run result reads the start data stored by the run-entry reply.
 * Initialize does nothing itself; calling it forces the static constructor, and so every
 * registration, to run once.
 */
using Cmd;
using protobuf;
using System;
using UnityEngine;

/// <summary>
/// Only the static readonly fields below and one static method make up the class; the handlers live
/// as lambdas inside the static constructor and are reachable only through CommandHelper after
/// registration.
/// </summary>
public class HandleHelper
{
    /// <summary>
    /// Exists only for the side effect of its constructor: creating an instance registers a handler
    /// for a command type. It stores nothing, so the instance itself carries no data.
    /// </summary>
    private class Initializer
    {
        public Initializer(Type type, ParseHandler.Handler handler)
        {
            // Registration happens here, at construction time, so the handlers are registered in
            // the order of the assignments in the static constructor.
            CommandHelper.Register(type, handler);
        }
    }

    /// <summary>
    /// Each field keeps the Initializer built for one command type. Nothing in this class reads
    /// them back; assigning them in the static constructor is what performs the registration.
    /// </summary>
    private static readonly Initializer ParseDailyQuest;
    private static readonly Initializer ParseAchievementInit;
    private static readonly Initializer ParseAchievementDataUpdate;
    private static readonly Initializer ParseGainAchievementReward;
    private static readonly Initializer ParseHistoricalDungeonState;
    private static readonly Initializer ParseDungeonStateUpdate;
    private static readonly Initializer ParseHiddenDungeonBoard;
    private static readonly Initializer ParseDungeonPurchase;
    private static readonly Initializer ParseGainEmailList;
    private static readonly Initializer ParseUpdateEmailList;
    private static readonly Initializer ParseGainEmailReward;
    private static readonly Initializer ParseGainEmailAllReward;
    private static readonly Initializer ParseError;
    private static readonly Initializer ParseQueryDate;
    private static readonly Initializer ParseAnnoumentData;
    private static readonly Initializer ParseTickData;
    private static readonly Initializer ParseGainItem;
    private static readonly Initializer ParseUpdateItem;
    private static readonly Initializer ParseBuyItem;
    private static readonly Initializer ParseLogin;
    private static readonly Initializer ParseSessionCheck;
    private static readonly Initializer ParseKick;
    private static readonly Initializer ParseGateway;
    private static readonly Initializer ParseServerClose;
    private static readonly Initializer ParsePurchase;
    private static readonly Initializer ParsePurchaseSuc;
    private static readonly Initializer ParsePurchaseOrderInfo;
    private static readonly Initializer ParseGainNotice;
    private static readonly Initializer ParseServerUpdateNotice;
    private static readonly Initializer ParseGetPlayer;
    private static readonly Initializer ParseChangePlayer;
    private static readonly Initializer ParseQualifyingQueryAnswer;
    private static readonly Initializer ParseQualifyingUpdateAnswer;
    private static readonly Initializer ParseQualifyingApplyAnswer;
    private static readonly Initializer ParseQualifyingRankChange;
    private static readonly Initializer ParserTreasureMap;
    private static readonly Initializer ParserCastShaizi;
    private static readonly Initializer ParseUser;
    private static readonly Initializer ParseUpdateUser;
    private static readonly Initializer ParseEntryGame;
    private static readonly Initializer ParseRevivePlayer;
    private static readonly Initializer ParseEnterKuPao;
    private static readonly Initializer ParseReceiveKuPaoResult;
    private static readonly Initializer ParseKuPaoCloseDeduct;
    private static readonly Initializer ParseGainCodeGift;
    private static readonly Initializer ParseEditTeamUserResp;
    private static readonly Initializer GetVIPGiftResp;

    /// <summary>
    /// Runs once, before the first access to any static member of HandleHelper. Every block repeats
    /// the same shape: take a command Type, build a lambda that casts the Command to that type with
    /// 'as', and register the pair. Every handler, including the early-exit paths, returns true.
    /// </summary>
    static HandleHelper()
    {
        Type type_ParseDailyQuest = typeof(DailyQuestCmd);
        ParseHandler.Handler handler_ParseDailyQuest = (Command cmd) =>
        {
            DailyQuestCmd cmdInfo = cmd as DailyQuestCmd;
            pbDailyQuest change = cmdInfo.data;
            // The whole daily quest object is replaced, not merged. The window is redrawn only
            // when it exists and is open.
            Singleton<DailyQuestDataMgr>.Instance.DailyQuestData = change;
            if (SingletonWindow<DailyTaskWindow>.Instance != null && SingletonWindow<DailyTaskWindow>.Instance.IsOpened == true)
            {
                SingletonWindow<DailyTaskWindow>.Instance.RefreshDaily();
            }
            // Most handlers in this file reset the framework timeout after taking in their data;
            // where one does not, that is noted at the handler.
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseDailyQuest");
            return true;
        };
        ParseDailyQuest = new Initializer(type_ParseDailyQuest, handler_ParseDailyQuest);

        Type type_ParseAchievementInit = typeof(AchievementInitCmd);
        ParseHandler.Handler handler_ParseAchievementInit = (Command cmd) =>
        {
            AchievementInitCmd cmdInfo = cmd as AchievementInitCmd;
            pbAchievementChange change = cmdInfo.data;
            // The init and update handlers both call SetAchievements with false as the second
            // argument; only the update handler also refreshes the achievement window.
            Singleton<AchievementDataMgr>.Instance.SetAchievements(change, false);
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseAchievementInit");
            return true;
        };
        ParseAchievementInit = new Initializer(type_ParseAchievementInit, handler_ParseAchievementInit);

        Type type_ParseAchievementDataUpdate = typeof(AchievementDataUpdateCmd);
        ParseHandler.Handler handler_ParseAchievementDataUpdate = (Command cmd) =>
        {
            AchievementDataUpdateCmd cmdInfo = cmd as AchievementDataUpdateCmd;
            pbAchievementChange change = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // Here the timeout is reset before the data is stored, the reverse of the init handler
            // above.
            Singleton<AchievementDataMgr>.Instance.SetAchievements(change, false);
            if (SingletonWindow<AchievementWindow>.Instance != null && SingletonWindow<AchievementWindow>.Instance.IsOpened == true)
            {
                SingletonWindow<AchievementWindow>.Instance.RefreshList();
            }
            Logger.Debug("ParseAchievementDataUpdate");
            return true;
        };
        ParseAchievementDataUpdate = new Initializer(type_ParseAchievementDataUpdate, handler_ParseAchievementDataUpdate);

        Type type_ParseGainAchievementReward = typeof(GainAchievementRewardCmd);
        ParseHandler.Handler handler_ParseGainAchievementReward = (Command cmd) =>
        {
            GainAchievementRewardCmd cmdInfo = cmd as GainAchievementRewardCmd;
            pbId32 change = cmdInfo.data;
            Logger.Debug("ParseGainAchievementReward");
            Framework.Instance.ResetTimeout();
            return true;
        };
        ParseGainAchievementReward = new Initializer(type_ParseGainAchievementReward, handler_ParseGainAchievementReward);

        Type type_ParseHistoricalDungeonState = typeof(HistoricalDungeonStateRespCmd);
        ParseHandler.Handler handler_ParseHistoricalDungeonState = (Command cmd) =>
        {
            HistoricalDungeonStateRespCmd cmdInfo = cmd as HistoricalDungeonStateRespCmd;
            pbDungeonChange change = cmdInfo.data;
            // Historical state and incremental updates both go through User.RefreshDungeon with
            // the same pbDungeonChange payload, so these two handlers differ only in their log
            // text.
            Singleton<User>.Instance.RefreshDungeon(change);
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseHistoricalDungeonState");
            return true;
        };
        ParseHistoricalDungeonState = new Initializer(type_ParseHistoricalDungeonState, handler_ParseHistoricalDungeonState);

        Type type_ParseDungeonStateUpdate = typeof(DungeonStateUpdateRespCmd);
        ParseHandler.Handler handler_ParseDungeonStateUpdate = (Command cmd) =>
        {
            DungeonStateUpdateRespCmd cmdInfo = cmd as DungeonStateUpdateRespCmd;
            pbDungeonChange change = cmdInfo.data;
            Singleton<User>.Instance.RefreshDungeon(change);
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseDungeonStateUpdate");
            return true;
        };
        ParseDungeonStateUpdate = new Initializer(type_ParseDungeonStateUpdate, handler_ParseDungeonStateUpdate);

        Type type_ParseHiddenDungeonBoard = typeof(RequestHiddenDungeonBoardRespCmd);
        ParseHandler.Handler handler_ParseHiddenDungeonBoard = (Command cmd) =>
        {
            RequestHiddenDungeonBoardRespCmd cmdInfo = cmd as RequestHiddenDungeonBoardRespCmd;
            pbDungeonBoard change = cmdInfo.data;
            // The board payload goes straight to LevelManager.OpenHiddenLevel; nothing is cached
            // in this class.
            LevelManager.Instance.OpenHiddenLevel(change);
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseHiddenDungeonBoard");
            return true;
        };
        ParseHiddenDungeonBoard = new Initializer(type_ParseHiddenDungeonBoard, handler_ParseHiddenDungeonBoard);

        Type type_ParseDungeonPurchase = typeof(DungeonPurchaseRespCmd);
        ParseHandler.Handler handler_ParseDungeonPurchase = (Command cmd) =>
        {
            DungeonPurchaseRespCmd cmdInfo = cmd as DungeonPurchaseRespCmd;
            pbDungeonChange change = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseDungeonPurchase");
            return true;
        };
        ParseDungeonPurchase = new Initializer(type_ParseDungeonPurchase, handler_ParseDungeonPurchase);

        Type type_ParseGainEmailList = typeof(GainEmailListCmd);
        ParseHandler.Handler handler_ParseGainEmailList = (Command cmd) =>
        {
            GainEmailListCmd cmdInfo = cmd as GainEmailListCmd;
            pbMailChange change = cmdInfo.data;
            // The full list and the update both pass through SetEmailChange. This handler does not
            // reset the timeout; the update handler below does.
            Singleton<EmailDataMgr>.Instance.SetEmailChange(change);
            if (SingletonWindow<EmailWindow>.Instance != null && SingletonWindow<EmailWindow>.Instance.IsOpened == true)
            {
                SingletonWindow<EmailWindow>.Instance.RefreshEmail();
            }
            Logger.Debug("ParseGainEmailList");
            return true;
        };
        ParseGainEmailList = new Initializer(type_ParseGainEmailList, handler_ParseGainEmailList);

        Type type_ParseUpdateEmailList = typeof(UpdateEmailListCmd);
        ParseHandler.Handler handler_ParseUpdateEmailList = (Command cmd) =>
        {
            UpdateEmailListCmd cmdInfo = cmd as UpdateEmailListCmd;
            pbMailChange change = cmdInfo.data;
            Singleton<EmailDataMgr>.Instance.SetEmailChange(change);
            if (SingletonWindow<EmailWindow>.Instance != null && SingletonWindow<EmailWindow>.Instance.IsOpened == true)
            {
                SingletonWindow<EmailWindow>.Instance.RefreshEmail();
            }
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseUpdateEmailList");
            return true;
        };
        ParseUpdateEmailList = new Initializer(type_ParseUpdateEmailList, handler_ParseUpdateEmailList);

        Type type_ParseGainEmailReward = typeof(GainEmailRewardCmd);
        ParseHandler.Handler handler_ParseGainEmailReward = (Command cmd) =>
        {
            GainEmailRewardCmd cmdInfo = cmd as GainEmailRewardCmd;
            // Opens the reward window with 0 and a null list, and only when the window singleton
            // already exists; nothing from the command's payload reaches the window.
            if (SingletonWindow<RewardWindow>.Instance != null)
            {
                SingletonWindow<RewardWindow>.Instance.Open(0, null);
            }
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseGainEmailReward");
            return true;
        };
        ParseGainEmailReward = new Initializer(type_ParseGainEmailReward, handler_ParseGainEmailReward);

        Type type_ParseGainEmailAllReward = typeof(GainEmailAllRewardCmd);
        ParseHandler.Handler handler_ParseGainEmailAllReward = (Command cmd) =>
        {

            // Matches the single-mail reward handler above: the same window call, with only the
            // log text differing.
            GainEmailAllRewardCmd cmdInfo = cmd as GainEmailAllRewardCmd;
            if (SingletonWindow<RewardWindow>.Instance != null)
            {
                SingletonWindow<RewardWindow>.Instance.Open(0, null);
            }
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseGainEmailAllReward");
            return true;
        };
        ParseGainEmailAllReward = new Initializer(type_ParseGainEmailAllReward, handler_ParseGainEmailAllReward);

        Type type_ParseError = typeof(ErrorRespUserCmd);
        ParseHandler.Handler handler_ParseError = (Command cmd) =>
        {
            ErrorRespUserCmd cmdInfo = cmd as ErrorRespUserCmd;
            pbError error = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // The server code is looked up in the error config. For an unknown code only a warning
            // is logged and the handler returns, so no dialog opens and the final debug log is
            // skipped.
            ConfigErrorCodeData data = ConfigErrorCodeDataMgr.Get(error.error_code);
            if (data == null)
            {
                Logger.Warning("no ConfigErrorCodeData when error code is:" + error.error_code);
                return true;
            }
            // Switches on the config entry's own error_code. 0 shows nothing; the two session
            // cases move to ReLoginState when the dialog is confirmed; the unknown-login case
            // calls LoadingWindow.OnLoginFail on confirm; any other code notifies
            // AnnouncementsWindow and shows the configured description.
            switch (data.error_code)
            {
                case 0:
                    break;
                case (int)E_ERROR_CODE.BACK_LOGIN_SESSIONDIFF:
                case (int)E_ERROR_CODE.BACK_LOGIN_SESSIONEMPTY:
                    // The two session cases share fixed text. The state change sits in the Ok
                    // callback, so it waits for the user to confirm instead of happening at once.
                    string titleL0 = "登陆超时";
                    string descL0 = "点击确定重新登陆";
                    // The mode goes through an int and back to MessageBox.Mode; the value passed
                    // is Mode.Ok.
                    int styleL0 = (int)MessageBox.Mode.Ok;
                    MessageBox.Open(titleL0, descL0, (MessageBox.Mode)styleL0, delegate (Array args)
                    {
                        StateManager.Instance.ChangeState("ReLoginState");
                    }, null, null);
                    break;
                case (int)E_ERROR_CODE.BACK_LOGIN_UNKNOWERROR:
                    string titleL1 = "错误";
                    // Unlike the session cases, this dialog shows the description from the config
                    // entry.
                    string descL1 = data.error_desc;
                    int styleL1 = (int)MessageBox.Mode.Ok;
                    MessageBox.Open(titleL1, descL1, (MessageBox.Mode)styleL1, delegate (Array args)
                    {
                        LoadingWindow.Instance.OnLoginFail();
                    }, null, null);
                    break;
                default:
                    // Announcements are notified before the dialog opens. This dialog has no
                    // callback, so confirming it only closes it.
                    AnnouncementsWindow.OnServerError();
                    MessageBox.Open("错误", data.error_desc, MessageBox.Mode.Ok, null, null, null);
                    break;
            }
            // Reached for every code that has a config entry, including 0.
            Logger.Debug("ParseError code {0} - {1}", data.error_code, data.error_desc);
            return true;
        };
        ParseError = new Initializer(type_ParseError, handler_ParseError);

        Type type_ParseQueryDate = typeof(QueryDateRespUserCmd);
        ParseHandler.Handler handler_ParseQueryDate = (Command cmd) =>
        {
            QueryDateRespUserCmd cmdInfo = cmd as QueryDateRespUserCmd;
            pbDateInfo data = cmdInfo.data;
            // The server date info goes to Clock.SetGameTime. This handler does not reset the
            // timeout.
            Singleton<Clock>.Instance.SetGameTime(data);
            Logger.Debug("ParseQueryDate");
            return true;
        };
        ParseQueryDate = new Initializer(type_ParseQueryDate, handler_ParseQueryDate);

        Type type_ParseAnnoumentData = typeof(AnnouncementInfoRespCmd);
        ParseHandler.Handler handler_ParseAnnoumentData = (Command cmd) =>
        {
            AnnouncementInfoRespCmd cmdInfo = cmd as AnnouncementInfoRespCmd;
            pbAnnouncementChange change = cmdInfo.data;
            // Stores the announcement change first, so an open announcements window redraws from
            // the data just set.
            Singleton<AnnounmentDataMgr>.Instance.SetAnnouncements(change);
            if (SingletonWindow<AnnouncementsWindow>.Instance != null && SingletonWindow<AnnouncementsWindow>.Instance.IsOpened == true)
            {
                SingletonWindow<AnnouncementsWindow>.Instance.RefreshAll();
            }
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseAnnoumentData");
            return true;
        };
        ParseAnnoumentData = new Initializer(type_ParseAnnoumentData, handler_ParseAnnoumentData);

        Type type_ParseTickData = typeof(TickRespCmd);
        ParseHandler.Handler handler_ParseTickData = (Command cmd) =>
        {
            // Tick replies carry nothing to process; their only effects are the timeout reset and
            // the log line.
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseTickData");
            return true;
        };
        ParseTickData = new Initializer(type_ParseTickData, handler_ParseTickData);

        Type type_ParseGainItem = typeof(GainItemRespUserCmd);
        ParseHandler.Handler handler_ParseGainItem = (Command cmd) =>
        {
            GainItemRespUserCmd cmdInfo = cmd as GainItemRespUserCmd;
            pbItemChange change = cmdInfo.data;
            // Merges the item change without refreshing any window and without resetting the
            // timeout; the update-item handler below does the same merge and adds the UI
            // refreshes.
            Singleton<User>.Instance.SetItemChange(change);
            Logger.Debug("ParseGainItem");
            return true;
        };
        ParseGainItem = new Initializer(type_ParseGainItem, handler_ParseGainItem);


        Type type_ParseUpdateItem = typeof(UpdateItemRespUserCmd);
        ParseHandler.Handler handler_ParseUpdateItem = (Command cmd) =>
        {
            UpdateItemRespUserCmd cmdInfo = cmd as UpdateItemRespUserCmd;
            pbItemChange change = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            Singleton<User>.Instance.SetItemChange(change);
            Debug.Log("+++++++++++++++++++++++++++");
            // After the merge, FlyAwayWindow items refresh every time, HUD purchase tips show
            // whenever the HUD window exists, open or not, and the city treasure count refreshes
            // only when the city window is open.
            FlyAwayWindow.FlyAwayItem.RefreshAll();
            if (SingletonWindow<HUDWindow>.Instance != null)
            {
                SingletonWindow<HUDWindow>.Instance.ShowPurchaseTips();
            }

            if (SingletonWindow<CityWindow>.Instance != null && SingletonWindow<CityWindow>.Instance.IsOpened)
            {
                SingletonWindow<CityWindow>.Instance.RefreshTreasureCount();
            }
            Logger.Debug("ParseUpdateItem");
            return true;
        };
        ParseUpdateItem = new Initializer(type_ParseUpdateItem, handler_ParseUpdateItem);

        Type type_ParseBuyItem = typeof(BuyItemRespUserCmd);
        ParseHandler.Handler handler_ParseBuyItem = (Command cmd) =>
        {
            BuyItemRespUserCmd cmdInfo = cmd as BuyItemRespUserCmd;
            pbId32 data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // data.id is an item shop id, and the shop config entry's type picks the message.
            // Types 1, 2, 3 and 5 format tips entry 28004 with the shop entry's name, and 3 and 5
            // also refresh the purchase window's top bar. Type 8 has its own path, and any other
            // type leaves msg empty, so no dialog opens.
            int itemshopNameID = data.id;
            string msg = string.Empty;
            ConfigTipsData tipsData = null;
            ConfigItemShopData itemshopData = ConfigItemShopDataMgr.Get(itemshopNameID);
            switch (itemshopData.type)
            {
                case 1:
                    tipsData = ConfigTipsDataMgr.Get(28004);
                    msg = string.Format(tipsData.content, itemshopData.name);
                    break;
                case 2:
                    tipsData = ConfigTipsDataMgr.Get(28004);
                    msg = string.Format(tipsData.content, itemshopData.name);
                    break;
                case 3:
                    tipsData = ConfigTipsDataMgr.Get(28004);
                    msg = string.Format(tipsData.content, itemshopData.name);
                    SingletonWindow<PurchaseWindow>.Instance.RefreshTopWindow();
                    break;
                case 5:
                    tipsData = ConfigTipsDataMgr.Get(28004);
                    msg = string.Format(tipsData.content, itemshopData.name);
                    SingletonWindow<PurchaseWindow>.Instance.RefreshTopWindow();
                    break;
                case 8:
                    // Type 8 uses a fixed message instead of a tips entry, and the return just
                    // below is needed: tipsData is still null in this branch, and the shared
                    // dialog after the switch reads tipsData.caption.
                    msg = "恭喜你成功购买#e00418";
                    if (SingletonWindow<TreasureWindow>.Instance != null)
                    {
                        SingletonWindow<TreasureWindow>.Instance.RefreshTreasureNum();
                    } 
                    MessageBox.Open("提示", msg, MessageBox.Mode.Ok, null, null, null);
                    return true;
            }

            // msg is non-empty only when a case assigned it, and each of those cases also set
            // tipsData, so the caption is there to read.
            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox.Open(tipsData.caption, msg, MessageBox.Mode.Ok, null, null, null);
            }
            Logger.Debug("ParseBuyItem");
            return true;
        };
        ParseBuyItem = new Initializer(type_ParseBuyItem, handler_ParseBuyItem);

        Type type_ParseLogin = typeof(LoginRespUserCmd);
        ParseHandler.Handler handler_ParseLogin = (Command cmd) =>
        {
            LoginRespUserCmd cmdInfo = cmd as LoginRespUserCmd;
            pbLoginAck data = cmdInfo.data;
            // Keeps the session id and its expiry on the User singleton. The expiry is stored as a
            // uint through an explicit cast.
            Singleton<User>.Instance.session_id = data.session;
            Singleton<User>.Instance.session_timestamp_seconds = (uint)data.session_expiration_timestamp;
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseLogin");
            return true;
        };
        ParseLogin = new Initializer(type_ParseLogin, handler_ParseLogin);

        Type type_ParseSessionCheck = typeof(SessionCheckRespUserCmd);
        ParseHandler.Handler handler_ParseSessionCheck = (Command cmd) =>
        {
            SessionCheckRespUserCmd cmdInfo = cmd as SessionCheckRespUserCmd;
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseSessionCheck");
            return true;
        };
        ParseSessionCheck = new Initializer(type_ParseSessionCheck, handler_ParseSessionCheck);

        Type type_ParseKick = typeof(KickRespUserCmd);
        ParseHandler.Handler handler_ParseKick = (Command cmd) =>
        {
            KickRespUserCmd cmdInfo = cmd as KickRespUserCmd;
            // This handler does not reset the timeout. Confirming the dialog calls
            // Application.Quit, which ends a built player but has no effect in the Unity editor.
            Logger.Debug("ParseKick");

            string titleL1 = "下线通知";
            string descL1 = "您的帐号从别处登录，您已经被踢下线！";
            int styleL1 = (int)MessageBox.Mode.Ok;
            MessageBox.Open(titleL1, descL1, (MessageBox.Mode)styleL1, delegate (Array args)
            {
                Application.Quit();
            }, null, null);

            return true;
        };
        ParseKick = new Initializer(type_ParseKick, handler_ParseKick);

        Type type_ParseGateway = typeof(GatewayRespUserCmd);
        ParseHandler.Handler handler_ParseGateway = (Command cmd) =>
        {
            GatewayRespUserCmd cmdInfo = cmd as GatewayRespUserCmd;
            pbServer data = cmdInfo.data;
            // Connects to the game server address sent in the gateway reply, then calls SetTimeout
            // instead of ResetTimeout; this is the only handler here that does so.
            Framework.Instance.service.ConnectServer(data.ip, data.port);
            Framework.Instance.SetTimeout();
            Logger.Debug("ParseGateway login game server [{0}:{1}]", data.ip, data.port);
            return true;
        };
        ParseGateway = new Initializer(type_ParseGateway, handler_ParseGateway);

        Type type_ParseServerClose = typeof(ServrCloseUserCmd);
        ParseHandler.Handler handler_ParseServerClose = (Command cmd) =>
        {
            ServrCloseUserCmd cmdInfo = cmd as ServrCloseUserCmd;
            int serverCloseTime = cmdInfo.data.id;
            // The close time comes as an int in the id field. Only its Hour goes into the message,
            // followed by a literal ':00', so minutes are dropped: a close time of 14:30 is shown
            // as 14:00.
            DateTime closeDate = Utils.ConvertIntToDateTime(serverCloseTime);
            // Setting timeScale to 0 stops scaled game time. Nothing in this handler sets it back,
            // and the Ok callback quits the application.
            Time.timeScale = 0;
            string titleL1 = "提 示";
            string descL1 = string.Format("服务器正在停服维护中，请稍后登录 ~{0}:00", closeDate.Hour);
            int styleL1 = (int)MessageBox.Mode.Ok;
            MessageBox.Open(titleL1, descL1, (MessageBox.Mode)styleL1, delegate (Array args)
            {
                Application.Quit();
            }, null, null);
            return true;
        };
        ParseServerClose = new Initializer(type_ParseServerClose, handler_ParseServerClose);

        // ！购买！ //
        Type type_ParsePurchase = typeof(PurchaseRespCmd);
        ParseHandler.Handler handler_ParsePurchase = (Command cmd) =>
        {
            PurchaseRespCmd cmdInfo = cmd as PurchaseRespCmd;
            pbIdString data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            Logger.Debug("orderID == {0}, purchaseId = {1}", PluginResponse.Instance.orderID, data.id);
            // The pending order id is cleared only when the reply's id equals it; a reply for
            // another order leaves the stored id in place. The stored id is written by the
            // order-info handler below, so a match depends on that reply having been handled
            // first.
            if (PluginResponse.Instance.orderID == data.id)
            {
                PluginResponse.Instance.orderID = string.Empty;
            }
            return true;
        };
        ParsePurchase = new Initializer(type_ParsePurchase, handler_ParsePurchase);

        Type type_ParsePurchaseSuc = typeof(PurchaseSucRespCmd);
        ParseHandler.Handler handler_ParsePurchaseSuc = (Command cmd) =>
        {
            PurchaseSucRespCmd cmdInfo = cmd as PurchaseSucRespCmd;
            pbPurchaseSuccess data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            int purchaseId = data.id;
            int isFirstPurchase = data.first_purchase_flag;
            int itemGainID = 0;
            int itemNum = 0;
            int firstItemID = 0;
            int firstItemNum = 0;

            string itemName = string.Empty;
            string firstItemName = string.Empty;

            string msg = string.Empty;
            // tipsData starts as an empty instance rather than null, and every case that sets msg
            // also replaces it with a config entry.
            ConfigTipsData tipsData = new ConfigTipsData();

            ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.Get(purchaseId);
            // The purchase config entry's type picks the message. Types 1, 3 and 4 format tips
            // entry 28004 with the entry name and refresh the purchase window only when it is
            // open. Type 6 names the gained item and adds the first-purchase reward when the flag
            // is 1. Type 8 names the gained item and refreshes the treasure window. Other types
            // leave msg empty, so no dialog opens.
            switch (purchaseData.type)
            {
                case 1:
                    tipsData = ConfigTipsDataMgr.Get(28004);
                    msg = string.Format(tipsData.content, purchaseData.name);
                    if (SingletonWindow<PurchaseWindow>.Instance != null && SingletonWindow<PurchaseWindow>.Instance.IsOpened == true)
                    {
                        SingletonWindow<PurchaseWindow>.Instance.RefreshTili();
                    }
                    break;
                case 3:
                    tipsData = ConfigTipsDataMgr.Get(28004);
                    msg = string.Format(tipsData.content, purchaseData.name);
                    if (SingletonWindow<PurchaseWindow>.Instance != null && SingletonWindow<PurchaseWindow>.Instance.IsOpened == true)
                    {
                        SingletonWindow<PurchaseWindow>.Instance.RefreshTili();
                    }
                    break;
                case 4:
                    tipsData = ConfigTipsDataMgr.Get(28004);
                    msg = string.Format(tipsData.content, purchaseData.name);
                    if (SingletonWindow<PurchaseWindow>.Instance != null && SingletonWindow<PurchaseWindow>.Instance.IsOpened == true)
                    {
                        SingletonWindow<PurchaseWindow>.Instance.RefreshTili();
                    }
                    break;
                case 6:
                    itemGainID = purchaseData.GetItemId();
                    // ReplaceItemId fills itemName through ref when it returns true; otherwise the
                    // name comes from the item config. The first-purchase item and type 8 use the
                    // same two-step lookup.
                    if (!TextPicture_UILabel.ReplaceItemId(itemGainID, ref itemName))
                    {
                        itemName = ConfigItemDataMgr.Get(itemGainID).name;
                    }
                    itemNum = purchaseData.GetItemNum();
                    // When first_purchase_flag is exactly 1, entry 28002 gets four arguments:
                    // gained count, gained name, bonus count, bonus name. Any other flag value
                    // uses entry 28001 with the first two only. For example, a flag of 1 with 60
                    // of item A and a bonus of 30 of item B fills the template with (60, A, 30,
                    // B).
                    if (isFirstPurchase == 1)
                    {
                        firstItemID = purchaseData.GetFirstItemId();
                        if (!TextPicture_UILabel.ReplaceItemId(firstItemID, ref firstItemName))
                        {
                            firstItemName = ConfigItemDataMgr.Get(firstItemID).name;
                        }
                        firstItemNum = purchaseData.GetFirstItemNum();
                        tipsData = ConfigTipsDataMgr.Get(28002);
                        msg = string.Format(tipsData.content, itemNum, itemName, firstItemNum, firstItemName);
                        // Only the first-purchase path refreshes the diamond display; both paths
                        // refresh the top bar just after the if/else.
                        SingletonWindow<PurchaseWindow>.Instance.RefreshDiamond();
                    }
                    else
                    {
                        tipsData = ConfigTipsDataMgr.Get(28001);
                        msg = string.Format(tipsData.content, itemNum, itemName);
                    }
                    SingletonWindow<PurchaseWindow>.Instance.RefreshTopWindow();
                    break;
                case 8:
                    itemGainID = purchaseData.GetItemId();
                    if (!TextPicture_UILabel.ReplaceItemId(itemGainID, ref itemName))
                    {
                        itemName = ConfigItemDataMgr.Get(itemGainID).name;
                    }
                    itemNum = purchaseData.GetItemNum();

                    // Type 8 formats entry 28001 with the count and the name, and has no
                    // first-purchase branch.
                    tipsData = ConfigTipsDataMgr.Get(28001);
                    msg = string.Format(tipsData.content, itemNum, itemName);
                    if (SingletonWindow<TreasureWindow>.Instance != null)
                    {
                        SingletonWindow<TreasureWindow>.Instance.RefreshTreasureNum();
                    }
                    break;
            }
            // This single dialog serves every case that produced a message, with the caption taken
            // from the tips entry chosen in that case.
            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox.Open(tipsData.caption, msg, MessageBox.Mode.Ok, null, null, null);
            }
            Logger.Debug("purchaseId = {0}, first_purchase_flag = {1}", data.id, isFirstPurchase);
            return true;
        };
        ParsePurchaseSuc = new Initializer(type_ParsePurchaseSuc, handler_ParsePurchaseSuc);

        // 购买回调验证 获取订单号 //
        Type type_ParsePurchaseOrderInfo = typeof(PurchaseOrderRespCmd);
        ParseHandler.Handler handler_ParsePurchaseOrderInfo = (Command cmd) =>
        {
            PurchaseOrderRespCmd cmdInfo = cmd as PurchaseOrderRespCmd;
            Framework.Instance.ResetTimeout();
            pbIdString data = cmdInfo.data;
            // The server-issued order id is stored before the platform purchase starts, so the
            // later PurchaseRespCmd can match against it.
            PluginResponse.Instance.orderID = data.id;
            Logger.Debug("orderID IS :{0}", PluginResponse.Instance.orderID);

            // The purchase starts with PluginResponse's m_cpd value as it stands when this reply
            // arrives.
            PluginRequest.Instance.Purchase(PluginResponse.Instance.m_cpd);

            return true;
        };
        ParsePurchaseOrderInfo = new Initializer(type_ParsePurchaseOrderInfo, handler_ParsePurchaseOrderInfo);



        Type type_ParseGainNotice = typeof(GainLoginNoticeCmd);
        ParseHandler.Handler handler_ParseGainNotice = (Command cmd) =>
        {
            GainLoginNoticeCmd cmdInfo = cmd as GainLoginNoticeCmd;
            pbSystemNoticeChange change = cmdInfo.data;
            // Login notices and server update notices feed the same SetSystemNoticeChange with the
            // same payload type; neither handler resets the timeout.
            Singleton<MarqueelMgr>.Instance.SetSystemNoticeChange(change);
            Logger.Debug("ParseGainNotice");
            return true;
        };
        ParseGainNotice = new Initializer(type_ParseGainNotice, handler_ParseGainNotice);

        Type type_ParseServerUpdateNotice = typeof(ServerUpdateNoticeCmd);
        ParseHandler.Handler handler_ParseServerUpdateNotice = (Command cmd) =>
        {
            ServerUpdateNoticeCmd cmdInfo = cmd as ServerUpdateNoticeCmd;
            pbSystemNoticeChange change = cmdInfo.data;
            Singleton<MarqueelMgr>.Instance.SetSystemNoticeChange(change);
            Logger.Debug("ParseServerUpdateNotice");
            return true;
        };
        ParseServerUpdateNotice = new Initializer(type_ParseServerUpdateNotice, handler_ParseServerUpdateNotice);

        Type type_ParseGetPlayer = typeof(GetPlayerRespUserCmd);
        ParseHandler.Handler handler_ParseGetPlayer = (Command cmd) =>
        {
            GetPlayerRespUserCmd cmdInfo = cmd as GetPlayerRespUserCmd;
            pbPlayerChange change = cmdInfo.data;
            // GetPlayer passes true as the second SetPlayers argument and ChangePlayer passes
            // false; both pass 1 as the third. Only the change handler resets the timeout.
            Singleton<User>.Instance.SetPlayers(change, true, 1);
            Logger.Debug("ParseGetPlayer");
            return true;
        };
        ParseGetPlayer = new Initializer(type_ParseGetPlayer, handler_ParseGetPlayer);

        Type type_ParseChangePlayer = typeof(ChangePlayerRespUserCmd);
        ParseHandler.Handler handler_ParseChangePlayer = (Command cmd) =>
        {
            ChangePlayerRespUserCmd cmdInfo = cmd as ChangePlayerRespUserCmd;
            pbPlayerChange change = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            Singleton<User>.Instance.SetPlayers(change, false, 1);
            Logger.Debug("ParseChangePlayer");
            return true;
        };
        ParseChangePlayer = new Initializer(type_ParseChangePlayer, handler_ParseChangePlayer);

        Type type_ParseQualifyingQueryAnswer = typeof(QualifyingQueryAnswerCmd);
        ParseHandler.Handler handler_ParseQualifyingQueryAnswer = (Command cmd) =>
        {
            QualifyingQueryAnswerCmd cmdInfo = cmd as QualifyingQueryAnswerCmd;
            pbQualifyingChange change = cmdInfo.data;
            // Query replies call SetRaceJoins with true and update replies call it with false;
            // otherwise the two handlers match.
            Singleton<RaceDataMgr>.Instance.SetRaceJoins(change,true);
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseQualifyingQueryAnswer");
            return true;
        };
        ParseQualifyingQueryAnswer = new Initializer(type_ParseQualifyingQueryAnswer, handler_ParseQualifyingQueryAnswer);

        Type type_ParseQualifyingUpdateAnswer = typeof(QualifyingUpdateAnswerCmd);
        ParseHandler.Handler handler_ParseQualifyingUpdateAnswer = (Command cmd) =>
        {
            QualifyingUpdateAnswerCmd cmdInfo = cmd as QualifyingUpdateAnswerCmd;
            pbQualifyingChange change = cmdInfo.data;
            Singleton<RaceDataMgr>.Instance.SetRaceJoins(change,false);
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseQualifyingUpdateAnswer");
            return true;
        };
        ParseQualifyingUpdateAnswer = new Initializer(type_ParseQualifyingUpdateAnswer, handler_ParseQualifyingUpdateAnswer);

        Type type_ParseQualifyingApplyAnswer = typeof(QualifyingApplyAnswerCmd);
        ParseHandler.Handler handler_ParseQualifyingApplyAnswer = (Command cmd) =>
        {
            Logger.Debug("QualifyingApplyAnswer");
            QualifyingApplyAnswerCmd cmdInfo = cmd as QualifyingApplyAnswerCmd;
            // The apply reply carries nothing this handler reads. Its only UI effect is closing
            // the join window when that singleton exists.
            if (SingletonWindow<RaceJoinWindow>.Instance != null)
            {
                SingletonWindow<RaceJoinWindow>.Instance.CloseRaceJoinWindow();
            }
            Framework.Instance.ResetTimeout();
            return true;
        };
        ParseQualifyingApplyAnswer = new Initializer(type_ParseQualifyingApplyAnswer, handler_ParseQualifyingApplyAnswer);

        Type type_ParseQualifyingRankChange = typeof(QualifyingRankChangeCmd);
        ParseHandler.Handler handler_ParseQualifyingRankChange = (Command cmd) =>
        {
            QualifyingRankChangeCmd cmdInfo = cmd as QualifyingRankChangeCmd;
            Logger.Debug("ParseQualifyingRankChange");
            // The rank change payload goes straight to User.RefreshQualifyingRankChange; no window
            // is refreshed here.
            Singleton<User>.Instance.RefreshQualifyingRankChange(cmdInfo.data);
            Framework.Instance.ResetTimeout();
            return true;
        };
        ParseQualifyingRankChange = new Initializer(type_ParseQualifyingRankChange, handler_ParseQualifyingRankChange);


        Type type_ParserTreasureMap = typeof(EnterTreasureMapAck);
        ParseHandler.Handler handler_ParserTreasureMap = (Command cmd) =>
        {
            EnterTreasureMapAck cmdInfo = cmd as EnterTreasureMapAck;
            pbTreasureMap data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // The state change to TreasureState is requested before the map payload reaches
            // EnterTreasureLevel.
            StateManager.Instance.ChangeState("TreasureState");
            Module<TreasureManager>.Instance.EnterTreasureLevel(data);
            return true;
        };
        ParserTreasureMap = new Initializer(type_ParserTreasureMap, handler_ParserTreasureMap);

        Type type_ParserCastShaizi = typeof(CastShaiziAck);
        ParseHandler.Handler handler_ParserCastShaizi = (Command cmd) =>
        {
            CastShaiziAck cmdInfo = cmd as CastShaiziAck;
            Framework.Instance.ResetTimeout();
            Debug.Log("cmdInfo.data.dice_val:" + cmdInfo.data.dice_val + ", cmdInfo.data.rest_dice: " + cmdInfo.data.rest_dice);
            // The dice value and the remaining dice count go to a static TreasureManager method,
            // not to the Module instance used when entering the map.
            TreasureManager.OnCastShaizi(cmdInfo.data.dice_val, cmdInfo.data.rest_dice);
            return true;
        };
        ParserCastShaizi = new Initializer(type_ParserCastShaizi, handler_ParserCastShaizi);

        Type type_ParseUser = typeof(UserRespUserCmd);
        ParseHandler.Handler handler_ParseUser = (Command cmd) =>
        {
            UserRespUserCmd cmdInfo = cmd as UserRespUserCmd;
            pbUser data = cmdInfo.data;
            // The full user record is replaced before the plugin queries, GameClient.Init and the
            // analytics login run. LoginSucceed is set last, after every other step in this
            // handler. This handler does not reset the timeout.
            Singleton<User>.Instance.user = data;
            PluginRequest.Instance.IsSoundPlay();
            PluginRequest.Instance.GetEnableInterface();
            GameClient.Instance.Init();
            Logger.Debug("ParseUser udid = {0}, accname = {1}, nickname = {2}", data.udid, data.acc_name, data.nickname);
            // Copies the stored 'ourplam_code' preference to a key prefixed with the game version;
            // the unprefixed key keeps its value.
            PlayerPrefs.SetString(GameDefine.GetVersion() + "ourplam_code", PlayerPrefs.GetString("ourplam_code"));
            // Reports the login with the user id as a decimal string.
            DCAccount.login(Singleton<User>.Instance.id.ToString());
            PluginRequest.Instance.SaveVigorContDownTime();
            LoadingWindow.Instance.LoginSucceed = true;

            return true;
        };
        ParseUser = new Initializer(type_ParseUser, handler_ParseUser);

        Type type_ParseUpdateUser = typeof(UpdateUserRespUserCmd);
        ParseHandler.Handler handler_ParseUpdateUser = (Command cmd) =>
        {
            UpdateUserRespUserCmd cmdInfo = cmd as UpdateUserRespUserCmd;
            pbUser data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // RefreshUser merges the new data. After that, the top bars, the city window and the
            // FlyAwayWindow items refresh every time, the login-sign window refreshes whenever it
            // exists, and the gift and purchase windows refresh only when open.
            Singleton<User>.Instance.RefreshUser(data);
            MainFrameTopWindow.DoRefresh();
            MainFrameTopRightWindow.DoRefresh();
            CityWindow.Refresh();
            Debug.Log("++++++++++++++++++++++++++++++++++++");
            FlyAwayWindow.FlyAwayItem.RefreshAll();
            if (SingletonWindow<LoginSignWindow>.Instance != null )
            {
                SingletonWindow<LoginSignWindow>.Instance.RefreshLoginDay();
            }

            if (SingletonWindow<GiftWindow>.Instance != null && SingletonWindow<GiftWindow>.Instance.IsOpened)
            {
                SingletonWindow<GiftWindow>.Instance.RefreshButtonState();
            }

            if (SingletonWindow<PurchaseWindow>.Instance != null && SingletonWindow<PurchaseWindow>.Instance.IsOpened==true)
            {
                SingletonWindow<PurchaseWindow>.Instance.RefreshTopWindow();
            }
            
            Logger.Debug("ParseUpdateUser");
            return true;
        };
        ParseUpdateUser = new Initializer(type_ParseUpdateUser, handler_ParseUpdateUser);

        Type type_ParseEntryGame = typeof(EntryGameRespUserCmd);
        ParseHandler.Handler handler_ParseEntryGame = (Command cmd) =>
        {
            EntryGameRespUserCmd cmdInfo = cmd as EntryGameRespUserCmd;
            Logger.Debug("ParseEntryGame");
            return true;
        };
        ParseEntryGame = new Initializer(type_ParseEntryGame, handler_ParseEntryGame);

        Type type_ParseRevivePlayer = typeof(RevivePlayerRespUserCmd);
        ParseHandler.Handler handler_ParseRevivePlayer = (Command cmd) =>
        {
            RevivePlayerRespUserCmd cmdInfo = cmd as RevivePlayerRespUserCmd;
            pbId32 data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // The reply id becomes the continue argument: 1 stays 1, and any other value,
            // including 0, becomes -1.
            Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>().ReviveContinuePlay(data.id == 1 ? 1 : -1);

            Logger.Debug("ParseRevivePlayer");
            return true;
        };
        ParseRevivePlayer = new Initializer(type_ParseRevivePlayer, handler_ParseRevivePlayer);

        Type type_ParseEnterKuPao = typeof(EnterKuPaoRespUserCmd);
        ParseHandler.Handler handler_ParseEnterKuPao = (Command cmd) =>
        {
            EnterKuPaoRespUserCmd cmdInfo = cmd as EnterKuPaoRespUserCmd;
            pbKuPaoStartACK data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // Stores the start acknowledgement on User. The result handler below reads
            // kupaoStart.type to choose its window, so that reply relies on this one having set
            // it.
            Singleton<User>.Instance.kupaoStart = data;

            // Type 3 prepares the switch through LevelWindow; every other type goes through
            // FlyAwayWindow's challenge switch.
            if (data.type == 3)
            {
                LevelWindow.PrepareSwitchToTask();
            }
            else
            {
                FlyAwayWindow.PrepareSwitchToChallenge();
            }

           
            Logger.Debug("ParseEnterKuPao");
            return true;
        };
        ParseEnterKuPao = new Initializer(type_ParseEnterKuPao, handler_ParseEnterKuPao);

        Type type_ParseReceiveKuPaoResult = typeof(ReceiveKuPaoResultCmd);
        ParseHandler.Handler handler_ParseReceiveKuPaoResult = (Command cmd) =>
        {
            ReceiveKuPaoResultCmd cmdInfo = cmd as ReceiveKuPaoResultCmd;
            pbKuPaoResultACK data = cmdInfo.data;
            // The result data is stored before either panel opens. The panel is chosen by the same
            // type test used at entry, and the used-item records are cleared only after the panel
            // has been opened.
            Singleton<TreasureBoxDataMgr>.Instance.SetKuPaoResultACK(data);
            Framework.Instance.ResetTimeout();
            if (Singleton<User>.Instance.kupaoStart.type == 3)
            {
                SingletonWindow<LevelResultWindow>.Instance.OpenResultPanel();
            }
            else
            {
                SingletonWindow<ResultWindow>.Instance.OpenResultPanel();
            }
            Singleton<User>.Instance.ClearUsedItemsPerfs();

            Logger.Debug("ParseKuPaoResult");
            return true;
        };
        ParseReceiveKuPaoResult = new Initializer(type_ParseReceiveKuPaoResult, handler_ParseReceiveKuPaoResult);

        Type type_ParseKuPaoCloseDeduct = typeof(KuPaoCloseDeductRespCmd);
        ParseHandler.Handler handler_ParseKuPaoCloseDeduct = (Command cmd) =>
        {
            KuPaoCloseDeductRespCmd cmdInfo = cmd as KuPaoCloseDeductRespCmd;
            pbId32 data = cmdInfo.data;
            Framework.Instance.ResetTimeout();
            // Closing a run early clears the same used-item records as receiving a result.
            Singleton<User>.Instance.ClearUsedItemsPerfs();
            Logger.Debug("ParseKuPaoCloseDeduct");
            return true;
        };
        ParseKuPaoCloseDeduct = new Initializer(type_ParseKuPaoCloseDeduct, handler_ParseKuPaoCloseDeduct);

        Type type_ParseGainCodeGift = typeof(GainCodeGiftCmd);
        ParseHandler.Handler handler_ParseGainCodeGift = (Command cmd) =>
        {
            GainCodeGiftCmd cmdInfo = cmd as GainCodeGiftCmd;
            pbRewardItemList change = cmdInfo.data;
            if (SingletonWindow<RewardWindow>.Instance != null)
            {
                // Passes 1 together with the reward list, where the mail reward handlers pass 0
                // and null.
                SingletonWindow<RewardWindow>.Instance.Open(1, change);
            }
            Framework.Instance.ResetTimeout();
            Logger.Debug("ParseGainCodeGift");
            return true;
        };
        ParseGainCodeGift = new Initializer(type_ParseGainCodeGift, handler_ParseGainCodeGift);

        Type type_ParseEditTeamUserResp = typeof(EditTeamUserRespCmd);
        ParseHandler.Handler handler_ParseEditTeamUserResp = (Command cmd) =>
        {
            Framework.Instance.ResetTimeout();
            Logger.Debug("EditTeamUserRespCmd");
            // With the player setup window open, the avatar page is refreshed before the window
            // closes, and then the city team is rebuilt with city.Resume as its argument.
            // Otherwise, with the character window open, closing it plays the transition sound and
            // switches to the city in the close callback. If neither window is open, only the
            // timeout reset and the log happen.
            if (SingletonWindow<SetPlayerWindow>.Instance != null && SingletonWindow<SetPlayerWindow>.Instance.IsOpened)
            {
                SingletonWindow<SetPlayerWindow>.Instance.refreshAvatarPage();
                SingletonWindow<SetPlayerWindow>.Instance.Close();
                Module<CityManager>.Instance.city.SetupTeam(Module<CityManager>.Instance.city.Resume);
            }
            else if (SingletonWindow<CharacterWindow>.Instance != null && SingletonWindow<CharacterWindow>.Instance.IsOpened)
            {
                SingletonWindow<CharacterWindow>.Instance.Close(() =>
                {
                    SoundManager.PlayAudio("guodu");
                    Module<CityManager>.Instance.SwitchToCity();
                });
            }
            return true;
        };
        ParseEditTeamUserResp = new Initializer(type_ParseEditTeamUserResp, handler_ParseEditTeamUserResp);

        Type type_GetVIPGiftResp = typeof(GetVIPGiftRespCmd);
        ParseHandler.Handler handler_GetVIPGiftResp = (Command cmd) =>
        {
            Framework.Instance.ResetTimeout();
            Logger.Debug("GetVIPGiftResp");
            // Refreshes the gift buttons, shows a fixed confirmation and updates the city gift
            // mark, in that order.
            SingletonWindow<GiftWindow>.Instance.RefreshButtonState();
            MessageBox.Open("提示", "领取超值礼包成功", MessageBox.Mode.Ok, null, null, null);
            CityWindow.RefreshGiftMark();
            return true;
        };
        GetVIPGiftResp = new Initializer(type_GetVIPGiftResp, handler_GetVIPGiftResp);
    }

    /// <summary>
    /// The body only logs. Calling it is the first access to a static member, which runs the static
    /// constructor and with it every registration. Later calls register nothing again, because a
    /// static constructor runs only once.
    /// </summary>
    public static void Initialize()
    {
        Logger.Debug("HandleHelper initialize ...");
    }
}
