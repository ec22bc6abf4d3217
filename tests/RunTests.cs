// The runs, from the hub and the map: the fly-away view and its item shop, the challenge run with
// its HUD, team relay and revive, the result, the level run with its goals, stars and boss; then
// the rules they rest on (revive cost, objective stars, buff stacking). A run's first terrain is
// the portal region, so the storm's boss comes early: it fires at the lanes around the runner, then
// at the runner's own lane (its 5th and 8th shots at the easy difficulty), which decides when a runner
// that keeps its lane dies.
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Cmd;
using protobuf;
using Xunit;

public class RunTests
{
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    const string Top = "MainFrameTopWindow/AnchorT/Top/";
    const string Challenge = "CityWindow/AnchorBR/BottomRight/BTN-Challenge";
    const string Fly = "FlyAwayWindow/AnchorC/Center/Center/ItemList/Grid/";
    const string Hud = "HUDWindow/";
    const string Revive = Hud + "Panel_Center/ReviveDialog/";
    const string Result = "ResultWindow/ResultPanel/";
    const string Box = "MessageBox/";

    /// <summary>
    /// An account past the guide, signed in today, at level 4 (the challenge opens there), without
    /// start items; change changes it further.
    /// </summary>
    internal static GameSession Game(Action<GameServer.Account> change = null)
    {
        return GameSession.Veteran(acc =>
        {
            acc.User.nickname = "飞行员";
            acc.User.nickname_flag = 1;
            acc.User.lv = 4;
            acc.Items.RemoveAll(i => i.base_id / 1000 == 20);
            if (change != null)
                change(acc);
        });
    }

    /// <summary>The number a label shows.</summary>
    static int Number(string screen, string path)
    {
        return int.Parse(Regex.Match(GameSession.Line(screen, path), "-?[0-9]+").Value);
    }

    /// <summary>Logs in, closes the announcements and opens the fly-away view from the hub.</summary>
    internal static string OpenFlyAway(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        game.WaitFor("AnnouncementsWindow/AnchorC/Center/BTN-Close");
        game.Click("AnnouncementsWindow/AnchorC/Center/BTN-Close");
        game.WaitFor(Challenge + ": sprite BTN-anniu003-normal, button");
        // The hub takes clicks once its panels are in, the fly-away view once its own are.
        for (int i = 0; ; i++)
        {
            game.Click(Challenge);
            try
            {
                string screen = game.WaitFor(10, "FlyAwayWindow/AnchorBR/BottomRight/BTN-FlyAway", Fly + "Item_30101/LB-Name");
                Thread.Sleep(1000);
                return screen;
            }
            catch (TimeoutException) when (i < 3)
            {
            }
        }
    }

    /// <summary>Starts the run from the fly-away view and waits for its HUD.</summary>
    internal static string StartRun(GameSession game)
    {
        game.Click("FlyAwayWindow/AnchorBR/BottomRight/BTN-FlyAway");
        return game.WaitFor(" KupaoModeChallengeState", Hud + "Panel_TopRight/lab_score");
    }

    [Fact]
    public void TheFlyAwayViewSellsTheRunItemsAndOffersVigorOrStartsTheRun()
    {
        using (GameSession game = Game(acc =>
        {
            acc.User.gold = 700;
            acc.User.vigor = 0;
            acc.User.vigor_recover_timestamp = GameServer.Now + 600;
            acc.AddItem(20001, 2);
        }))
        {
            string screen = OpenFlyAway(game);
            Assert.Equal("label \"开局加速\"", GameSession.Line(screen, Fly + "Item_30101/LB-Name"));
            Assert.Equal("label \"500\"", GameSession.Line(screen, Fly + "Item_30101/LB-Cost"));
            Assert.Equal("sprite ICO_gold_normal", GameSession.Line(screen, Fly + "Item_30101/ICO-Cost"));
            Assert.Equal("label \"2\"", GameSession.Line(screen, Fly + "Item_30101/ICO-Valid/LB-Count"));
            Assert.Equal("label \"10\"", GameSession.Line(screen, Fly + "Item_30102/LB-Cost"));
            Assert.Equal("sprite ICO_diamond_normal", GameSession.Line(screen, Fly + "Item_30102/ICO-Cost"));
            Assert.Equal("label \"12元\"", GameSession.Line(screen, Fly + "Item_30105/LB-Cost"));

            // Bought with gold: the price is taken and the count goes up.
            game.Click(Fly + "Item_30101");
            game.WaitFor("是否花费500金币购买[开局加速]?");
            game.Click("PromptBox/BtnOk");
            game.WaitFor(Fly + "Item_30101/ICO-Valid/LB-Count: label \"3\"", Top + "LB-Coin: label \"200\"");
            game.Click(Box + "btn_sure2");
            // Short of gold: the gold shop is offered instead.
            game.Click(Fly + "Item_30101");
            game.WaitFor(Box + "lab_text: label \"需要500金币，金币不足，是否前往购买？\"");
            game.Click(Box + "btn_cancel");
            lock (game.Server.Lock)
            {
                Assert.Equal(200, game.Account.User.gold);
                Assert.Equal(3, game.Account.FindItem(20001).num);
            }

            // No vigor: stamina is offered, and nothing is sent.
            game.Click("FlyAwayWindow/AnchorBR/BottomRight/BTN-FlyAway");
            game.WaitFor(Box + "lab_text: label \"体力不足，是否前往购买体力？\"");
            game.Click(Box + "btn_sure");
            game.WaitFor("PurchaseWindow/AnchorCenter/SCV_Items/ui_mainscene_purchase_item/bg/title: label \"一小瓶体力\"");
            game.Click("PurchaseWindow/AnchorTopLeft/TopLeft/Btn_Back");

            // With vigor (a point recovered), fly takes one and the run starts.
            UpdateUserRespUserCmd vigor = new UpdateUserRespUserCmd();
            lock (game.Server.Lock)
                vigor.data.vigor = game.Account.User.vigor = 1;
            Assert.True(game.Server.SendTo(game.Udid, vigor));
            game.WaitFor(Top + "LB-Power: label \"1\"");
            StartRun(game);
            lock (game.Server.Lock)
                Assert.Equal(0, game.Account.User.vigor);
        }
    }

    /// <summary>A second team member, in team slot 2.</summary>
    static void TeamOfTwo(GameServer.Account acc)
    {
        pbPlayer bao = new pbPlayer();
        bao.base_id = 10002;
        bao.lv = 1;
        bao.state = 2;
        bao.timeout_timestamp = 0;
        acc.Players.Add(bao);
        pbTeamPos pos = new pbTeamPos();
        pos.pos = 2;
        pos.base_id = 10002;
        acc.User.team.pos_list.Add(pos);
        acc.User.open_team_pos = 2;
    }

    [Fact]
    public void AChallengeRunCountsOnItsHudHandsOverToTheNextMemberIsRevivedAndQuits()
    {
        using (GameSession game = Game(TeamOfTwo))
        {
            OpenFlyAway(game);
            StartRun(game);
            string screen = game.WaitFor(Hud + "Panel_TopLeft/Avatar1/spr_avatar: sprite ICO-avatar001-normal", Hud + "Panel_TopLeft/Avatar1/Background: sprite BG-player002-normal",
                Hud + "Panel_TopLeft/Avatar2/spr_avatar: sprite ICO-avatar002-normal", Hud + "Panel_TopLeft/Avatar2/Background: sprite BG-player001-normal");

            // The first shot at the runner's lane: the next member takes over.
            screen = game.WaitFor(60, Hud + "Panel_TopLeft/Avatar1/spr_avatar: sprite ICO-avatar002-normal", Hud + "Panel_TopLeft/Avatar2/Background: sprite BG-player002-disabled");
            Assert.Equal("sprite ICO-avatar001-normal", GameSession.Line(screen, Hud + "Panel_TopLeft/Avatar2/spr_avatar"));
            Assert.DoesNotContain(Revive, screen);
            // The second: nobody is left, so the revive dialog offers the revive item.
            screen = game.WaitFor(60, Revive + "btn_revive_team/revive_banshou/Num: label \"x1\"");
            Assert.Equal("label \"1\"", GameSession.Line(screen, Revive + "btn_revive_team/lab_cost"));
            game.Click(Revive + "btn_revive_team");
            screen = game.WaitFor(Hud + "Panel_TopLeft/Avatar1/spr_avatar: sprite ICO-avatar001-normal", Hud + "Panel_TopLeft/Avatar2/Background: sprite BG-player001-normal");
            Assert.DoesNotContain(Revive, screen);
            lock (game.Server.Lock)
                Assert.Equal(0, game.Account.FindItem(GameServer.Account.ReviveItemId).num);

            // Out of the storm the buttons come back; the score and the speed count on.
            screen = game.WaitFor(90, Hud + "Panel_BottomLeft/btn_skill: button", Hud + "Panel_TopRight/ItemButtons/btn_magnet/lab_count: label \"0\"");
            int score = Number(screen, Hud + "Panel_TopRight/lab_score");
            Assert.Matches("label \"[1-9][0-9]*km/h\"", GameSession.Line(screen, Hud + "Panel_Bottom/lab_speed"));

            // The skill plays in slow motion with the HUD away, then its buff shows.
            game.Click(Hud + "Panel_BottomLeft/btn_skill");
            game.WaitWithout(Hud + "Panel_TopRight/btn_pause");
            game.WaitFor(Hud + "Panel_TopRight/btn_pause", "texture buff_goldstar");

            // No magnet: the in-run shop sells one for diamonds; two used add up to one longer magnet.
            game.Click(Hud + "Panel_TopRight/ItemButtons/btn_magnet");
            screen = game.WaitFor(Hud + "Panel_Center/PurchaseDialog/lab_name: label \"磁铁\"");
            Assert.Equal("label \"5\"", GameSession.Line(screen, Hud + "Panel_Center/PurchaseDialog/btn_purchase/lab_cost"));
            game.Click(Hud + "Panel_Center/PurchaseDialog/btn_purchase");
            game.WaitFor(Hud + "Panel_TopRight/ItemButtons/btn_magnet/lab_count: label \"1\"");
            game.Click(Hud + "Panel_Center/PurchaseDialog/btn_purchase");
            game.WaitFor(Hud + "Panel_TopRight/ItemButtons/btn_magnet/lab_count: label \"2\"");
            game.Click(Hud + "Panel_Center/PurchaseDialog/btn_close");
            game.Click(Hud + "Panel_TopRight/ItemButtons/btn_magnet");
            game.WaitFor(Hud + "Panel_TopRight/ItemButtons/btn_magnet/lab_count: label \"1\"", "texture buff_magnet");
            game.Click(Hud + "Panel_TopRight/ItemButtons/btn_magnet");
            screen = game.WaitFor(Hud + "Panel_TopRight/ItemButtons/btn_magnet/lab_count: label \"0\"");
            Assert.Single(Regex.Matches(screen, "texture buff_magnet"));
            Assert.True(int.Parse(Regex.Match(screen, "buff_magnet\n.*lab_time: label \"([0-9]+)\"").Groups[1].Value) > 10, screen);
            Assert.True(Number(screen, Hud + "Panel_TopRight/lab_score") > score);

            // Pause, and the count down back into the run.
            game.Click(Hud + "Panel_TopRight/btn_pause");
            game.WaitFor(Hud + "Panel_Center/PauseDialog/btn_resume");
            game.Click(Hud + "Panel_Center/PauseDialog/btn_resume");
            game.WaitFor(Hud + "Panel_Center/ReadyDialog/lab_num");
            game.WaitWithout(Hud + "Panel_Center/ReadyDialog");

            // Quit: back to the hub, where the magnets used are taken on the server too.
            game.Click(Hud + "Panel_TopRight/btn_pause");
            game.Click(Hud + "Panel_Center/PauseDialog/btn_quit");
            game.WaitFor(Box + "lab_text: label \"退出飞行将不返还本局使用的体力和道具！\"");
            game.Click(Box + "btn_sure");
            game.WaitFor(" CityState", Challenge);
            Thread.Sleep(2000);
            lock (game.Server.Lock)
            {
                Assert.Equal(0, game.Account.FindItem(21007).num);
                Assert.Equal(40, game.Account.User.diamond);
            }
        }
    }

    /// <summary>Waits for the revive dialog, turns it down and waits for the result's buttons.</summary>
    internal static string EndRun(GameSession game)
    {
        game.WaitFor(60, Revive + "btn_close");
        game.Click(Revive + "btn_close");
        return game.WaitFor(Result + "BTN_Back", Result + "BTN_Restart", Result + "BTN_Update");
    }

    [Fact]
    public void TheResultShowsTheServersAnswerAndItsButtonsFlyAgainOrGoToTheCharacters()
    {
        using (GameSession game = Game(acc =>
        {
            acc.Items.RemoveAll(i => i.base_id == GameServer.Account.ReviveItemId);
            acc.User.exp = 380;   // 14 short of level 5
        }))
        {
            OpenFlyAway(game);
            StartRun(game);
            game.WaitFor(60, Revive + "btn_close");
            game.Click(Revive + "btn_close");
            // The experience passes level 4: the level panel holds the count with the level's gold.
            string screen = game.WaitFor("ResultWindow/LevelPanel/AnchorCenter/BG_Score2/LB_Score: label \"5\"");
            Assert.Equal("label \"2000\"", GameSession.Line(screen, "ResultWindow/LevelPanel/AnchorCenter/BG_Score2/RewardIcon/RewardGold"));
            game.Click("ResultWindow/LevelPanel");
            // Past level 4 the gifts show once, instead of the buttons; closed, the buttons show.
            game.WaitFor("GiftWindow/AnchorTopLeft/TopLeft/Btn_Back");
            game.Click("GiftWindow/AnchorTopLeft/TopLeft/Btn_Back");
            screen = game.WaitFor(Result + "BTN_Back", Result + "BTN_Restart", Result + "BTN_Update");
            int gold = Number(screen, Result + "AnchorCenter/BG_Score2/WG_CellInfo/LB_GoldNum");
            if (screen.Contains("LB_AddGoldNum"))
                gold += Number(screen, Result + "AnchorCenter/BG_Score2/WG_CellInfo/LB_AddGoldNum");
            Assert.Equal("label \"L.5\"", GameSession.Line(screen, Result + "AnchorCenter/BG_Score2/WG_CellInfo/BG_Level/LB_LevelNum"));
            Match exp = Regex.Match(GameSession.Line(screen, Result + "AnchorCenter/BG_Score2/WG_CellInfo/BG_Level/LB_Exp"), "([0-9]+)/516");
            Assert.True(exp.Success, screen);
            int score = Number(screen, Result + "AnchorCenter/BG_Score2/LB_Score");
            Assert.True(score > 0, screen);
            Assert.Equal(score, Number(screen, Result + "AnchorTopLeft/BG_History/LB_Content"));
            Assert.Contains(Result + "AnchorCenter/xinjilu", screen);
            lock (game.Server.Lock)
            {
                GameServer.Account acc = game.Account;
                Assert.Equal(5, acc.User.lv);
                Assert.Equal(int.Parse(exp.Groups[1].Value), acc.User.exp);
                Assert.Equal(1000 + gold + 2000, acc.User.gold);
                Assert.Equal(score, acc.User.best_score);
                Assert.Equal(score, acc.User.weekly_best_score);
            }

            // Restart: the hub's fly-away view again, for another run.
            game.Click(Result + "BTN_Restart");
            game.WaitFor(" CityState", "FlyAwayWindow/AnchorBR/BottomRight/BTN-FlyAway");
            Thread.Sleep(1000);
            StartRun(game);
            EndRun(game);
            // Upgrade: the hub's characters.
            game.Click(Result + "BTN_Update");
            game.WaitFor(" CityState", "CharacterWindow/");
        }
    }

    /// <summary>The levels before the boss level 1-10 passed, so it is open; Coco, the character it recommends, owned.</summary>
    static void BossLevelOpen(GameServer server, GameServer.Account acc)
    {
        for (int id = 1001001; id < 1001010; ++id)
            server.RecordDungeon(acc, id, 3, 1000);
        acc.User.dungeon_last_id = 1001010;
        acc.User.dungeon_dialogue_id = 110;   // past the dialogue chain
        pbPlayer coco = new pbPlayer();
        coco.base_id = 10006;
        coco.lv = 1;
        coco.state = 2;
        coco.timeout_timestamp = 0;
        acc.Players.Add(coco);
    }

    /// <summary>From the hub to the map, then a level's window (by its marker and name) and its start.</summary>
    internal static string StartLevel(GameSession game, string id = "1001010", string name = "1-10")
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        game.WaitFor("AnnouncementsWindow/AnchorC/Center/BTN-Close");
        game.Click("AnnouncementsWindow/AnchorC/Center/BTN-Close");
        for (int i = 0; ; i++)
        {
            game.Click("CityWindow/AnchorBR/BottomRight/BTN-Level");
            try
            {
                game.WaitFor(10, " MapState", "MapWindow/AnchorTR/TopRight/Star/Count");
                Thread.Sleep(1000);
                break;
            }
            catch (TimeoutException) when (i < 3)
            {
            }
        }
        Assert.Equal("tapped Level_1/Guanqia_dunzi_pt/" + id, game.Do("tap Level_1/Guanqia_dunzi_pt/" + id));
        game.WaitFor("LevelWindow/AnchorL/Left/Title/LB-Name: label \"" + name + "\"");
        game.Click("LevelWindow/AnchorR/Right/BTN-Start");
        return game.WaitFor(" KupaoModeTaskState", Hud + "Panel_TopRight/QuestStatus/Quests/Quest1/lab_content");
    }

    const string Quest = Hud + "Panel_TopRight/QuestStatus/";
    const string LevelResult = "LevelResultWindow/ResultPanel/";

    [Fact]
    public void TheBossLevelCountsDodgedShotsToThreeStarsThroughTwoRevivesAndReturnsToTheMap()
    {
        GameServer server = GameSession.StartServer();
        try
        {
            using (GameSession game = GameSession.Veteran(acc => BossLevelOpen(server, acc), server))
            {
                StartLevel(game);
                string screen = game.WaitFor(Quest + "Quests/Quest1/lab_content: label \"躲避Boss攻击3次\"");
                Assert.DoesNotContain(Hud + "Panel_TopRight/lab_score", screen);
                Assert.DoesNotContain(Hud + "Panel_BottomLeft/btn_skill", screen);   // the storm locks the buttons

                // The boss fires beside the runner first: the dodges count to the first star.
                game.WaitFor(60, Quest + "Quests/Quest1/lab_content: label \"躲避Boss攻击6次\"");
                // Then at its lane: the revive dialog, with the revive item, then with diamonds.
                screen = game.WaitFor(60, Revive + "btn_revive_team/revive_banshou/Num: label \"x1\"");
                Assert.Contains(Revive + "lab_content1: label \"再躲避Boss攻击", screen);
                game.Click(Revive + "btn_revive_team");
                game.WaitFor(Quest + "Quests/Quest1/lab_content: label \"躲避Boss攻击10次\"");
                screen = game.WaitFor(60, Revive + "btn_revive_team/spr_money: sprite ICO_diamond_normal");
                Assert.Equal("label \"20\"", GameSession.Line(screen, Revive + "btn_revive_team/lab_cost"));
                game.Click(Revive + "btn_revive_team");

                // The third star wins the level: three stars and their rewards, whose experience
                // passes level 1 (the level panel holds the count).
                screen = game.WaitFor(90, "LevelResultWindow/LevelPanel/AnchorCenter/BG_Score2/LB_Score: label \"2\"");
                Assert.Equal("label \"500\"", GameSession.Line(screen, "LevelResultWindow/LevelPanel/AnchorCenter/BG_Score2/RewardIcon/RewardGold"));
                game.Click("LevelResultWindow/LevelPanel");
                screen = game.WaitFor(LevelResult + "BTN_Back");
                int gold = Number(screen, LevelResult + "AnchorCenter/Gold/LB_GoldNum");
                if (GameSession.Line(screen, LevelResult + "AnchorCenter/Gold/LB_AddGoldNum") != "label \"\"")
                    gold += Number(screen, LevelResult + "AnchorCenter/Gold/LB_AddGoldNum");
                for (int i = 0; i < 3; ++i)
                    Assert.Equal("sprite ICO-Yellow-Star", GameSession.Line(screen, LevelResult + "AnchorCenter/Stars/Star" + i));
                Assert.Equal("sprite ICO_diamond_normal", GameSession.Line(screen, LevelResult + "AnchorCenter/Reward/RewardCount2/Item0"));
                Assert.Equal("label \"5\"", GameSession.Line(screen, LevelResult + "AnchorCenter/Reward/RewardCount2/Item0/num"));
                Assert.Equal("label \"500\"", GameSession.Line(screen, LevelResult + "AnchorCenter/Reward/RewardCount2/Item1/num"));
                lock (server.Lock)
                {
                    GameServer.Account acc = server.FindAccount(game.Udid);
                    Assert.Equal(3, acc.FindDungeon(1001010).stars);
                    Assert.NotNull(acc.FindDungeon(1002001));   // the next level opens
                    Assert.Equal(50 - 20 + 5, acc.User.diamond);
                    Assert.Equal(1000 + gold + 500 + 500, acc.User.gold);
                    Assert.Equal(2, acc.User.lv);
                    Assert.Equal(0, acc.FindItem(GameServer.Account.ReviveItemId).num);
                    Assert.Equal(0, acc.User.best_score);   // a level's score is not the challenge's best
                }
                game.Click(LevelResult + "BTN_Back");
                game.WaitFor(" MapState", "MapWindow/AnchorTR/TopRight/Star/Count");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void AChallengeRevivesForTwentyDiamondsTimesTheRevivesOfferedAndOffersDiamondsWhenShort()
    {
        using (GameSession game = Game(acc => acc.Items.RemoveAll(i => i.base_id == GameServer.Account.ReviveItemId)))
        {
            OpenFlyAway(game);
            StartRun(game);
            string screen = game.WaitFor(60, Revive + "btn_revive_team/revive_diamond/Label: label \"已复活：0/5次\"");
            Assert.Equal("sprite ICO_diamond_normal", GameSession.Line(screen, Revive + "btn_revive_team/spr_money"));
            Assert.Equal("label \"20\"", GameSession.Line(screen, Revive + "btn_revive_team/lab_cost"));
            game.Click(Revive + "btn_revive_team");
            game.WaitWithout(Revive);
            lock (game.Server.Lock)
                Assert.Equal(30, game.Account.User.diamond);

            // The second offer costs twice as much: more than is left, so the diamond shop is offered.
            screen = game.WaitFor(60, Revive + "btn_revive_team/revive_diamond/Label: label \"已复活：1/5次\"");
            Assert.Equal("label \"40\"", GameSession.Line(screen, Revive + "btn_revive_team/lab_cost"));
            game.Click(Revive + "btn_revive_team");
            game.WaitFor(Box + "lab_text: label \"需要40钻石，钻石不足，是否前往购买？\"");
            game.Click(Box + "btn_cancel");
            game.Click(Revive + "btn_close");
            game.WaitFor(Result + "BTN_Back");
            game.Click(Result + "BTN_Back");
            game.WaitFor(" CityState", Challenge);
            lock (game.Server.Lock)
                Assert.Equal(30, game.Account.User.diamond);
        }
    }

    [Fact]
    public void ALevelLostAfterItsFirstStarKeepsThatStarAndItsRewards()
    {
        GameServer server = GameSession.StartServer();
        try
        {
            using (GameSession game = GameSession.Veteran(acc => BossLevelOpen(server, acc), server))
            {
                StartLevel(game);
                // Three dodges make the first star; the goal moves on to the second.
                string screen = game.WaitFor(60, Quest + "Quests/Quest1/lab_content: label \"躲避Boss攻击6次\"");
                Assert.True(Number(screen, Quest + "Status/Tips/lab_tips") >= 3, screen);
                game.WaitFor(60, Revive + "btn_close");
                game.Click(Revive + "btn_close");
                screen = game.WaitFor(LevelResult + "BTN_Back");
                Assert.Equal("sprite LAB-chuangguan001-normal", GameSession.Line(screen, LevelResult + "AnchorCenter/Title"));
                Assert.Equal("sprite ICO-Yellow-Star", GameSession.Line(screen, LevelResult + "AnchorCenter/Stars/Star0"));
                Assert.Equal("sprite ICO-Grey-Star1", GameSession.Line(screen, LevelResult + "AnchorCenter/Stars/Star1"));
                Assert.Equal("sprite ICO-Grey-Star1", GameSession.Line(screen, LevelResult + "AnchorCenter/Stars/Star2"));
                Assert.Equal("sprite ICO_gold_normal", GameSession.Line(screen, LevelResult + "AnchorCenter/Reward/RewardCount1/Item0"));
                Assert.Equal("label \"200\"", GameSession.Line(screen, LevelResult + "AnchorCenter/Reward/RewardCount1/Item0/num"));
                lock (server.Lock)
                {
                    GameServer.Account acc = server.FindAccount(game.Udid);
                    Assert.Equal(1, acc.FindDungeon(1001010).stars);
                    Assert.Equal(35, acc.User.exp);
                }
            }
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>
    /// Shields do not stack into one (Alone): the start item's and the character's entry shield both
    /// hold a charge, so both shots at the runner's lane are taken without a fall.
    /// </summary>
    [Fact]
    public void TwoShieldsHeldApartTakeTheBossesTwoShotsAtTheRunner()
    {
        using (GameSession game = Game(acc =>
        {
            acc.AddItem(20003, 1);
            acc.Players[0].lv = 2;   // the entry shield opens at level 2
        }))
        {
            OpenFlyAway(game);
            StartRun(game);
            string screen = game.WaitFor(90, Hud + "Panel_BottomLeft/btn_skill: button");
            Assert.DoesNotContain(Revive, screen);
            Assert.Equal("sprite BG-player002-normal", GameSession.Line(screen, Hud + "Panel_TopLeft/Avatar1/Background"));
            lock (game.Server.Lock)
                Assert.Equal(1, game.Account.FindItem(20003).num);   // used in the run, taken at its result
        }
    }
}
