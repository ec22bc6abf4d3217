// The hub's reward windows, played from the hub against the server stand-in: achievements, the daily
// quest, mail (one, then all with the rewards merged) and the 7-day sign-in.
using System;
using System.Threading;
using protobuf;
using Xunit;

public class RewardTests
{
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    const string Top = "MainFrameTopWindow/AnchorT/Top/";
    const string City = "CityWindow/";
    const string AchievementRow = "AchievementWindow/AnchorCenter/SCV_Items/ui_mainscene_achievement";
    const string Achievement = AchievementRow + "/";
    const string Daily = "DailyTaskWindow/AnchorCenter/";
    const string DailyItem = Daily + "SCV_Items/DailyTaskItem/";
    const string Mail = "EmailWindow/AnchorCenter/";
    const string MailRow = Mail + "SCV_Items/ItemList/ui_mainscene_email_reward";
    const string Reward = "RewardWindow/AnchorCenter/";
    const string RewardRow = Reward + "SCV_Items/ItemList/ui_mainscene_reward_item";
    const string Sign = "LoginSignWindow/AnchorCenter/BG/";

    /// <summary>Logs in and waits until the hub has slid in (its buttons take clicks only then).</summary>
    static string EnterCity(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        string screen = game.WaitFor(City + "AnchorR/Right/BTN-Email", Top + "LB-Coin");
        Thread.Sleep(1000);
        return screen;
    }

    /// <summary>
    /// Flies challenge runs, each to its end (the first from the hub, the others by the result's
    /// restart), then goes back to the hub.
    /// </summary>
    static string Fly(GameSession game, int runs)
    {
        RunTests.OpenFlyAway(game);
        for (int i = 0; i < runs; ++i)
        {
            if (i > 0)
            {
                game.Click("ResultWindow/ResultPanel/BTN_Restart");
                game.WaitFor(" CityState", "FlyAwayWindow/AnchorBR/BottomRight/BTN-FlyAway");
                Thread.Sleep(1000);
            }
            RunTests.StartRun(game);
            RunTests.EndRun(game);
        }
        game.Click("ResultWindow/ResultPanel/BTN_Back");
        string screen = game.WaitFor(" CityState", City + "AnchorR/Right/BTN-Achievement");
        Thread.Sleep(1000);
        return screen;
    }

    [Fact]
    public void FlightsFinishAnAchievementWhichIsClaimed()
    {
        // Nothing flown yet: the first achievement wants 1000 metres in all.
        using (GameSession game = RunTests.Game(acc =>
        {
            acc.Achievements[0].times = 0;
            acc.Achievements[0].state = 1;
        }))
        {
            Assert.Contains(City + "AnchorR/Right/BTN-Achievement/Tanhao", Fly(game, 2));
            game.Click(City + "AnchorR/Right/BTN-Achievement");
            // The finished one sorts first, above the ones in progress, whose buttons are off.
            string screen = game.WaitFor(Achievement + "title: label \"初次起飞\"", Achievement + "energybg/lb_progress: label \"1000/1000\"",
                Achievement + "GetBtn: button\n", AchievementRow + "#2/title: label \"小有积蓄\"", AchievementRow + "#2/GetBtn: button disabled",
                AchievementRow + "#5/GetBtn: button disabled");
            int flown, gold;
            lock (game.Server.Lock)
            {
                flown = game.Account.Achievements[0].times;
                gold = game.Account.User.gold;
                // The gold collected counts too.
                Assert.True(game.Account.Achievements[1].times > 500, screen);
            }

            game.Click(Achievement + "GetBtn");
            // The chain goes on with the count so far; the reward is on the bar and the badge is off.
            screen = game.WaitFor(Achievement + "title: label \"长途飞行\"", Achievement + "energybg/lb_progress: label \"" + flown + "/10000\"",
                Top + "LB-Coin: label \"" + (gold + 500) + "\"");
            Assert.DoesNotContain("GetBtn: button\n", screen);
            Assert.DoesNotContain(City + "AnchorR/Right/BTN-Achievement/Tanhao", screen);
            lock (game.Server.Lock)
            {
                pbAchievement a = game.Account.Achievements[0];
                Assert.Equal(50102, a.base_id);
                Assert.Equal(1, a.state);
            }
        }
    }

    [Fact]
    public void ANewDayStartsTheDailyTasksWhoseFlightsAreCountedAndTheDoneOneClaimed()
    {
        // Yesterday's three quests were all rewarded.
        using (GameSession game = RunTests.Game(acc =>
        {
            acc.DailyQuest.seq_n = GameServer.DailyQuestsPerDay;
            acc.DailyQuest.state = 3;
            acc.DailyQuestDay = GameServer.DayOf(GameServer.Now) - 1;
        }))
        {
            Assert.Contains(City + "AnchorBL/BottomLeft/BTN-DailyQuest/Tanhao", Fly(game, 3));
            game.Click(City + "AnchorBL/BottomLeft/BTN-DailyQuest");
            string screen = game.WaitFor(Daily + "BG/LB_TaskNum: label \"(1/3)\"", DailyItem + "BG_Content/LB_Content: label \"完成3次飞行\"",
                DailyItem + "Bar_bg/LB_Task: label \"3/3\"", DailyItem + "Spr_Icon/Lb_Num: label \"1000\"", Daily + "BG/BTN_Get: sprite BTN-button002-normal, button\n");
            int gold;
            lock (game.Server.Lock)
                gold = game.Account.User.gold;

            game.Click(Daily + "BG/BTN_Get");
            screen = game.WaitFor(Daily + "BG/LB_TaskNum: label \"(2/3)\"", DailyItem + "BG_Content/LB_Content: label \"单局飞行2000米\"",
                DailyItem + "Bar_bg/LB_Task: label \"0/2000\"", Daily + "BG/BTN_Get: sprite BTN-button002-normal, button disabled", Top + "LB-Coin: label \"" + (gold + 1000) + "\"");
            Assert.DoesNotContain(City + "AnchorBL/BottomLeft/BTN-DailyQuest/Tanhao", screen);
        }
    }

    [Fact]
    public void ClaimingAMailShowsItsRewardsAndUpdatesTheList()
    {
        using (GameSession game = GameSession.Veteran())
        {
            EnterCity(game);
            game.Click(City + "AnchorR/Right/BTN-Email");
            game.WaitFor(MailRow + "/title: label \"欢迎来到游戏\"", MailRow + "#2/title: label \"每日补给\"", MailRow + "#2/time: label \"1天前\"");

            // A tap on a row (the second: 300 gold) claims that mail only.
            game.Click(MailRow + "#2");
            string screen = game.WaitFor(RewardRow + "/icon: sprite item_2", RewardRow + "/num: label \"X300\"", Top + "LB-Coin: label \"1300\"");
            Assert.DoesNotContain("label \"每日补给\"", screen);
            Assert.Contains(MailRow + "/title: label \"欢迎来到游戏\"", screen);
            game.Click(Reward + "BG/BTN_Get");
            screen = game.WaitFor(Mail + "BG/BTN_Close");
            Assert.DoesNotContain("RewardWindow/", screen);
            Assert.Contains(City + "AnchorR/Right/BTN-Email/Tanhao", screen);

            // The other one: the reward window shows its rewards only.
            game.Click(MailRow);
            screen = game.WaitFor(RewardRow + "/num: label \"X500\"", RewardRow + "#2/num: label \"X20\"", Top + "LB-Diamond: label \"70\"");
            Assert.DoesNotContain("X300", screen);
            Assert.DoesNotContain(MailRow, screen);
            Assert.Contains(Mail + "BG/BG_Adorn/Label: label", screen);
            Assert.DoesNotContain(City + "AnchorR/Right/BTN-Email/Tanhao", screen);
            lock (game.Server.Lock)
                Assert.Empty(game.Account.Mails);
        }
    }

    [Fact]
    public void ClaimingAllMailsMergesTheirRewardsByItem()
    {
        using (GameSession game = GameSession.Veteran(acc => acc.AddMail("补偿", "维护补偿", GameServer.Now - 60, GameServer.Account.GoldItemId, 200, GameServer.Account.ReviveItemId, 2)))
        {
            EnterCity(game);
            game.Click(City + "AnchorR/Right/BTN-Email");
            game.WaitFor(MailRow + "#3/title: label \"补偿\"");
            game.Click(Mail + "BG/BTN_Get");
            // 500 + 300 + 200 gold in one row; diamonds and revives in their own.
            string screen = game.WaitFor(RewardRow + "/icon: sprite item_2", RewardRow + "/num: label \"X1000\"", RewardRow + "#2/num: label \"X20\"",
                RewardRow + "#3/icon: sprite item_25009", RewardRow + "#3/num: label \"X2\"", Top + "LB-Coin: label \"2000\"");
            Assert.DoesNotContain(RewardRow + "#4/", screen);
            Assert.DoesNotContain("EmailWindow/", screen);
            Assert.DoesNotContain(City + "AnchorR/Right/BTN-Email/Tanhao", screen);
            lock (game.Server.Lock)
            {
                Assert.Empty(game.Account.Mails);
                Assert.Equal(3, game.Account.FindItem(GameServer.Account.ReviveItemId).num);
            }
        }
    }

    [Fact]
    public void ASecondMailTappedBeforeTheFirstReplyShowsItsMergedRewardsOnce()
    {
        using (GameSession game = GameSession.Veteran(acc => acc.AddMail("补偿", "维护补偿", GameServer.Now - 60, GameServer.Account.GoldItemId, 200, GameServer.Account.GoldItemId, 100)))
        {
            EnterCity(game);
            game.Click(City + "AnchorR/Right/BTN-Email");
            game.WaitFor(MailRow + "#3/title: label \"补偿\"");
            // Both taps land before the server answers, so the window opens twice on the last
            // snapshot, the third mail: its two gold items make one row each time, not two rows.
            lock (game.Server.Lock)
            {
                game.Click(MailRow);
                game.Click(MailRow + "#3");
            }
            game.WaitFor(Top + "LB-Coin: label \"1800\"");
            Thread.Sleep(1000);
            string screen = game.Screen();
            Assert.Contains(RewardRow + "/num: label \"X300\"", screen);
            Assert.DoesNotContain(RewardRow + "#2/", screen);
        }
    }

    [Fact]
    public void TheSignInOpensOnANewDayAndClaimsTheDaysRewardOnce()
    {
        using (GameSession game = GameSession.Veteran(acc =>
        {
            acc.User.login_reward_day = 3;
            acc.User.login_reward_timestamp = GameServer.Now - 86400;
        }))
        {
            game.WaitFor(LoginButton);
            game.Click(LoginButton);
            string screen = game.WaitFor(Sign + "Day_4/ui_mainscene_day/logined", Sign + "Day_3/ui_mainscene_day/bg_d/lb_finish: label \"已领取\"",
                Sign + "Day_4/ui_mainscene_day/lb_day: label \"第四天\"", Sign + "Day_4/ui_mainscene_day/bg_s/lb_num: label \"3000\"");
            Assert.DoesNotContain(Sign + "Day_4/ui_mainscene_day/bg_d", screen);

            // A second tap before the window closes is refused: the day is signed once.
            game.Click(Sign + "BTN_Get");
            game.Click(Sign + "BTN_Get");
            screen = game.WaitFor(Top + "LB-Coin: label \"4000\"", "MessageBox/lab_text: label \"奖励已经领取过了\"");
            // Then the window closes by itself.
            Thread.Sleep(1500);
            screen = game.Screen();
            Assert.DoesNotContain("LoginSignWindow/", screen);
            lock (game.Server.Lock)
                Assert.Equal(4, game.Account.User.login_reward_day);

            // The same day again (the next start logs in by itself): no sign-in.
            game.Restart();
            game.WaitFor(City + "AnchorR/Right/BTN-Email");
            Thread.Sleep(2000);
            Assert.DoesNotContain("LoginSignWindow/", game.Screen());
            lock (game.Server.Lock)
                Assert.Equal(4000, game.Account.User.gold);
        }
    }
}
