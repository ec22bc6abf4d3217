// Races from the city hub: the sign-up lobby (RaceJoinWindow) and its help, signing up and the
// ranking (RaceStartWindow), starting the race's run, the hub's race stats; too little gold, and
// the ranking rules of RaceDataMgr as the hub shows them.
using System;
using System.Text.RegularExpressions;
using Cmd;
using protobuf;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// The sign-in button path. Each test waits for it, then clicks it to get from the login panel
    /// into the city hub.
    /// </summary>
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    /// <summary>
    /// The screen dump writes each node as its path, then ": kind value". These prefixes end in a
    /// slash, so a child name and an expected label or sprite can be appended directly.
    /// </summary>
    const string Join = "GUI/RaceJoinWindow/AnchorCenter/";
    const string Start = "GUI/RaceStartWindow/AnchorCenter/";
    const string Match = "GUI/CityWindow/AnchorTL/TopLeft/Match/";

    /// <summary>
    /// A device whose account is past the guide, signed in today and (unless named is false) named,
    /// changed first by setup when given.
    /// </summary>
    static GameSession Game(Action<GameServer.Account> setup = null, bool named = true)
    {
        // Setup runs last, after the guide, login stamp and name are set. Because of that it can
        // override gold or add race entries before the client ever logs in, and needs no server
        // lock.
        return new GameSession(account: acc =>
        {
            GameSession.GuideDone(acc);
            acc.User.login_reward_timestamp = GameServer.Now;
            // Name and flag are set together. With named false, the test expects the Match button
            // to open SetNameWindow instead of the race lobby.
            if (named)
            {
                acc.User.nickname = "Racer";
                acc.User.nickname_flag = 1;
            }
            if (setup != null) setup(acc);
        });
    }

    /// <summary>Logs in, closes the announcements the hub pops up, and returns the account.</summary>
    static GameServer.Account EnterCity(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        // Both strings must be on the screen. The hub's city state and its announcement close
        // button appear together, and the close button is clicked before the Match button is
        // awaited.
        game.WaitFor(" CityState", "AnnouncementsWindow/AnchorC/Center/BTN-Close");
        game.Click("AnnouncementsWindow/AnchorC/Center/BTN-Close");
        game.WaitFor(Match + "BTN-Match");
        // Returns the server-side account found by the device's udid. Tests read its fields under
        // the server lock, because the server changes it on its own thread.
        return game.Server.FindAccount(game.Udid);
    }

    /// <summary>
    /// Race types are 1-based, so type 2 goes to Races[1]. The account becomes one more entrant
    /// with the given score and its team positions. signup_count is incremented and the state set
    /// to STATE_APLLIED, as a real sign-up would leave them.
    /// </summary>
    static void Enter(GameServer.Account acc, int type, int score)
    {
        pbQualifyingUser me = new pbQualifyingUser { user_id = acc.User.id, nickname = acc.User.nickname, score = score, timestamp = GameServer.Now };
        me.pos_list.AddRange(acc.User.team.pos_list);
        pbQualifying race = acc.Races[type - 1];
        race.user_list.Add(me);
        race.signup_count = race.signup_count + 1;
        race.state = pbQualifying.STATE_APLLIED;
    }

    [Fact]
    public void TheMatchButtonNamesANewPlayerThenShowsTheThreeRacesAndTheHelp()
    {
        using (GameSession game = Game(named: false))
        {
            EnterCity(game);
            game.Click(Match + "BTN-Match");
            game.WaitFor("SetNameWindow/AnchorCenter/Input");
            game.Type("SetNameWindow/AnchorCenter/Input", "Flyer");
            game.Click("SetNameWindow/AnchorCenter/BtnOk");
            string screen = game.WaitFor(
                Join + "Race1/JoinNum: label \"参赛人数：3\"", Join + "Race1/RewardNum: label \"第一名奖励5000\"",
                Join + "Race1/RewardIcon: sprite item_2", Join + "Race1/BTN_Join/Spr_N/num: label \"1000\"", Join + "Race1/BTN_Join/Spr_N/gold: sprite item_2",
                Join + "Race2/RewardNum: label \"第一名奖励50\"", Join + "Race2/BTN_Join/Spr_N/num: label \"10\"", Join + "Race2/BTN_Join/Spr_N/gold: sprite item_1",
                Join + "Race3/JoinNum: label \"参赛人数：3\"", Join + "Race3/BTN_Join/Spr_N/num: label \"500\"");
            // Spr_D marks a join button whose race is already signed up, as the later test shows
            // for Race2. A new player should have none.
            Assert.DoesNotContain("Spr_D", screen);
            // The countdown must be three two-digit fields separated by colons, so a value such as
            // 05:03:09 passes and 5:3:9 does not.
            Assert.Matches(new Regex("RegisterTimeBG/TimeDes: label \"\\d\\d:\\d\\d:\\d\\d\""), game.WaitFor(5, "剩余时间:"));
            game.Click(Join + "Bnt_Help");
            game.WaitFor("RaceHelpWindow/AnchorCenter/BG/LB_Content: label \"1. 每天可以报名参加金币赛");
            game.Click("RaceHelpWindow/AnchorCenter/BG/BTN_Close");
            // Waiting for Race1 after the close click proves the lobby is back. The help window
            // must then be gone from that same screen.
            Assert.DoesNotContain("RaceHelpWindow", game.WaitFor(Join + "Race1"));
        }
    }

    [Fact]
    public void SigningUpTakesTheCostAndShowsTheRankingWithTheOwnRowAndTheRewards()
    {
        using (GameSession game = Game())
        {
            GameServer.Account acc = EnterCity(game);
            game.Click(Match + "BTN-Match");
            game.WaitFor(Join + "Race1/BTN_Join");
            game.Click(Join + "Race1/BTN_Join");
            // Race1 costs 1000 gold and its first prize is 5000. The test expects the coin label
            // to read 0 afterwards, with the player in row 4 behind the lobby's three entrants.
            string screen = game.WaitFor(
                "RaceStartWindow/AnchorT/Top/LB-Coin: label \"0\"",
                Start + "RankBG/RankItem/icon_text: label \"4\"", Start + "RankBG/RankItem/title: label \"Racer\"",
                Start + "RankRewardBG/RaceRewardItem1/reward/Label: label \"X5000\"", Start + "RankRewardBG/RaceRewardItem3/reward/Label: label \"X1000\"",
                Start + "RankRewardBG/RaceRewardItem1/reward: sprite item_2");
            // Each icon_text is followed on the next line by its title, so [^\n]* keeps a rank and
            // a name in the same item. [\s\S]* spans between items, and \r?\n accepts either line
            // ending. Ranks 1, 3 and 4 must appear in that order.
            Assert.Matches(new Regex("ui_race_rank_item/icon_text: label \"1\"\r?\n[^\n]*title: label \"飞行员101\"[\\s\\S]*" +
                "icon_text: label \"3\"\r?\n[^\n]*title: label \"飞行员103\"[\\s\\S]*icon_text: label \"4\"\r?\n[^\n]*title: label \"Racer\""), screen);
            Assert.DoesNotContain("GUI/RaceJoinWindow", screen);
            lock (game.Server.Lock)
            {
                Assert.Equal(0, acc.User.gold);
                Assert.Equal(pbQualifying.STATE_APLLIED, acc.Races[0].state);
                // The three entrants the lobby reported plus the player gives four.
                Assert.Equal(4, acc.Races[0].signup_count);
            }
        }
    }

    [Fact]
    public void WithTooLittleGoldTheRaceOffersThePurchaseWindowAndSendsNothing()
    {
        // 100 gold is below Race1's 1000 fee, so joining must stop at the confirmation box.
        using (GameSession game = Game(a => a.User.gold = 100))
        {
            GameServer.Account acc = EnterCity(game);
            game.Click(Match + "BTN-Match");
            game.WaitFor(Join + "Race1/BTN_Join");
            game.Click(Join + "Race1/BTN_Join");
            game.WaitFor("需要1000金币，金币不足，是否前往购买？");
            game.Click("MessageBox/btn_sure");
            // The purchase window is another area's: until its bundle is there, the request shows in the log.
            string screen = game.Screen();
            Assert.True(screen.Contains("GUI/PurchaseWindow") || game.Log.Contains("Prefab not found: PurchaseWindow"), screen + game.Log);
            lock (game.Server.Lock)
            {
                // Gold unchanged and the state still STATE_ENABLED show that no sign-up reached
                // the server.
                Assert.Equal(100, acc.User.gold);
                Assert.Equal(pbQualifying.STATE_ENABLED, acc.Races[0].state);
            }
        }
    }

    [Fact]
    public void ASignedUpRaceStartsItsRunThroughTheFlyAwayViewAndBackLeadsToTheHubsRanks()
    {
        // Race 2 is entered during account setup, before login, so the hub's first race list
        // already contains it.
        using (GameSession game = Game(a => Enter(a, 2, 10000)))
        {
            EnterCity(game);
            // Only the entered race shows a rank; the other two show the not-entered label.
            game.WaitFor(Match + "GoldMatch: label \"未参赛\"", Match + "DiamondMatch: label \"2\"", Match + "ToyMatch: label \"未参赛\"");
            game.Click(Match + "BTN-Match");
            game.WaitFor(Join + "Race2/BTN_Join/Spr_D");
            // Clicking a race that is already signed up opens its ranking, here with the player
            // second and a first prize of 50.
            game.Click(Join + "Race2/BTN_Join");
            game.WaitFor(Start + "RankBG/RankItem/icon_text: label \"2\"", Start + "RankRewardBG/RaceRewardItem1/reward/Label: label \"X50\"");
            game.Click("RaceStartWindow/AnchorTopLeft/TopLeft/Btn_Back");
            game.WaitFor(Join + "Race2/BTN_Join/Spr_D");
            // Back from the ranking returns to the lobby, and back from the lobby returns to the
            // hub. Neither race window may remain.
            game.Click("RaceJoinWindow/AnchorTopLeft/TopLeft/Btn_Back");
            string hub = game.WaitFor(Match + "DiamondMatch: label \"2\"");
            Assert.DoesNotContain("GUI/RaceJoinWindow", hub);
            Assert.DoesNotContain("GUI/RaceStartWindow", hub);

            game.Click(Match + "BTN-Match");
            game.WaitFor(Join + "Race2/BTN_Join");
            game.Click(Join + "Race2/BTN_Join");
            game.WaitFor(Start + "RankRewardBG/BTN_Join");
            // The ranking window's own join button is what starts the race's run.
            game.Click(Start + "RankRewardBG/BTN_Join");
            // The fly-away window is the runs area's: until its bundle is there, the request shows in the log.
            string screen = game.Screen();
            // The window change is asynchronous, so the screen is polled up to 50 times at 200 ms,
            // about ten seconds. Polling stops early once either the window or the log line shows
            // up.
            for (int i = 0; i < 50 && !screen.Contains("GUI/FlyAwayWindow") && !game.Log.Contains("Prefab not found: FlyAwayWindow"); ++i)
            {
                System.Threading.Thread.Sleep(200);
                screen = game.Screen();
            }
            Assert.DoesNotContain("GUI/CityWindow", screen);
            // "GUI/Race" covers both RaceJoinWindow and RaceStartWindow.
            Assert.DoesNotContain("GUI/Race", screen);
            Assert.True(screen.Contains("GUI/FlyAwayWindow") || game.Log.Contains("Prefab not found: FlyAwayWindow"), screen + game.Log);
        }
    }

    [Fact]
    public void TheHubRanksThePlayerByScoreAmongTheEntrantsAndAnUpdateAddsToThem()
    {
        using (GameSession game = Game())
        {
            GameServer.Account acc = EnterCity(game);
            // Before any entry, the hub shows no race stats at all.
            Assert.DoesNotContain(Match + "GoldMatch", game.Screen());
            // The session is live by now, so the account is changed under the server's lock.
            lock (game.Server.Lock)
            {
                Enter(acc, 1, 9000);
                Enter(acc, 3, 0);
            }
            // The hub only learns of the new entries when a fresh race list is pushed.
            game.Server.SendTo(game.Udid, GameServer.RaceList(acc));
            // A score of 9000 ranks second in the gold race. A score of 0 ranks fourth in the
            // third race.
            game.WaitFor(Match + "GoldMatch: label \"2\"", Match + "DiamondMatch: label \"未参赛\"", Match + "ToyMatch: label \"4\"");

            // The update carries one more entrant with 20000 for race type 1 only. It pushes the
            // player from 2 to 3 and leaves the third race at 4.
            QualifyingUpdateAnswerCmd update = new QualifyingUpdateAnswerCmd();
            update.data.timestamp = GameServer.Now;
            pbQualifying race = new pbQualifying { type = 1 };
            race.user_list.Add(new pbQualifyingUser { user_id = 1, nickname = "New", score = 20000, timestamp = GameServer.Now });
            update.data.update_list.Add(race);
            game.Server.SendTo(game.Udid, update);
            game.WaitFor(Match + "GoldMatch: label \"3\"", Match + "ToyMatch: label \"4\"");

            // A full race list replaces the entrants, so the added one is gone and the rank
            // returns to 2.
            game.Server.SendTo(game.Udid, GameServer.RaceList(acc));
            game.WaitFor(Match + "GoldMatch: label \"2\"");
        }
    }
}
