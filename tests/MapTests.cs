// The level map from the hub: the opened levels and their star count, a level's window (details,
// characters), buying a locked level, the level dialogue and a run's start, the special and hidden
// levels, unlocking the level's character; and the rules underneath: which level opens after which,
// the star count, the special level's dates.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class MapTests
{
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    const string Map = "MapWindow/AnchorTR/TopRight/";
    const string Left = "LevelWindow/AnchorL/Left/";
    const string Right = "LevelWindow/AnchorR/Right/";
    /// <summary>
    /// Level nodes sit under this path and are tapped by their id.
    /// </summary>
    const string Level1 = "Level_1/Guanqia_dunzi_pt/";

    /// <summary>A device past the guide, on its own server, its account changed by seed before the first login.</summary>
    sealed class MapGame : IDisposable
    {
        public readonly GameServer Server;
        public readonly GameSession Game;

        public MapGame(Action<GameServer, GameServer.Account> seed = null, GameServer server = null)
        {
            // A test can pass its own server, for example one started on changed bundles;
            // otherwise a new one is started.
            Server = server ?? GameSession.StartServer();
            Game = new GameSession(Server, null, a =>
            {
                GameSession.GuideDone(a);
                a.User.dungeon_dialogue_id = 110;   // past the dialogue chain
                // The seed runs after GuideDone and the dialogue id, so a seed can override them,
                // as the dialogue test does by resetting the id to 0.
                if (seed != null) seed(Server, a);
            });
        }

        public GameServer.Account Account
        {
            // The account is looked up again under the Lock on every read, so asserts see the
            // server's current state.
            get { lock (Server.Lock) return Server.FindAccount(Game.Udid); }
        }

        public void Dispose()
        {
            // The game is closed before the server it talks to is stopped. MapGame stops the
            // server even when it was passed in.
            Game.Dispose();
            Server.Stop();
        }
    }

    /// <summary>Logs in and goes from the hub to the map.</summary>
    static string EnterMap(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        game.WaitFor(" CityState", "CityWindow/AnchorBR/BottomRight/BTN-Level");
        // The hub takes clicks once its panels have slid in.
        for (int i = 0; ; i++)
        {
            game.Click("CityWindow/AnchorBR/BottomRight/BTN-Level");
            try
            {
                string screen = game.WaitFor(10, " MapState", Map + "Star/Count");
                Thread.Sleep(1000);   // the top bar slides in, and takes no refresh until it is in
                return screen;
            }
            catch (TimeoutException) when (i < 3)
            {
            }
        }
    }

    static void Tap(GameSession game, string level)
    {
        // Do answers "tapped" plus the path only when the tap reached that node, so a tap on a
        // missing node fails here.
        Assert.Equal("tapped " + Level1 + level, game.Do("tap " + Level1 + level));
    }

    [Fact]
    public void TheMapCountsTheBestStarsOfTheOpenedLevelsAndReturnsToTheCity()
    {
        using (MapGame map = new MapGame((server, a) =>
        {
            // Best stars: 3 on 1001001, which the 1-star replay does not lower, plus 2 on 1001002,
            // giving the count of 5 checked below.
            server.RecordDungeon(a, 1001001, 3, 5000);
            server.RecordDungeon(a, 1001002, 2, 3000);
            server.RecordDungeon(a, 1001001, 1, 800);   // a worse replay keeps the best
        }))
        {
            GameSession game = map.Game;
            Assert.Equal("label \"5\"", GameSession.Line(EnterMap(game), Map + "Star/Count"));
            Tap(game, "1001001");
            string screen = game.WaitFor(Left + "Title/LB-Name: label \"1-1\"");
            // Three stars light star0 to star2, so star2 is yellow on 1-1.
            Assert.Equal("sprite ICO-Yellow-Star", GameSession.Line(screen, Left + "Stars/star2"));
            game.Click("LevelWindow/AnchorTL/TopLeft/BTN-Return");
            game.WaitFor(Map + "Star/Count");
            Tap(game, "1001002");
            screen = game.WaitFor(Left + "Title/LB-Name: label \"1-2\"");
            // Two stars on 1-2 light star0 and star1 and leave star2 grey.
            Assert.Equal("sprite ICO-Yellow-Star", GameSession.Line(screen, Left + "Stars/star1"));
            Assert.Equal("sprite ICO-Grey-Star1", GameSession.Line(screen, Left + "Stars/star2"));
            game.Click("LevelWindow/AnchorTL/TopLeft/BTN-Return");
            game.WaitFor(Map + "Star/Count");
            game.Click("MapWindow/AnchorTL/TopLeft/BTN_Return");
            game.WaitFor(" CityState");
        }
    }

    [Fact]
    public void DraggingMovesTheMapToItsUnopenedEndAndBack()
    {
        using (MapGame map = new MapGame((server, a) => { }))
        {
            GameSession game = map.Game;
            EnterMap(game);
            Assert.DoesNotContain("MapWindow/UnOpenTip", game.Screen());
            // Swiping is capped at 40 tries in each direction, so a map that never reaches its end
            // fails instead of looping forever.
            for (int i = 0; i < 40 && !game.Screen().Contains("MapWindow/UnOpenTip"); i++)
                Assert.Equal("swiped down", game.Do("swipe down"));
            game.WaitFor("MapWindow/UnOpenTip: label \"更多关卡即将开放\"");
            for (int i = 0; i < 40 && game.Screen().Contains("MapWindow/UnOpenTip"); i++)
                Assert.Equal("swiped up", game.Do("swipe up"));
            Assert.DoesNotContain("MapWindow/UnOpenTip", game.Screen());
        }
    }

    [Fact]
    public void ALevelsWindowShowsItsTargetsRewardsAndCharacterAndLeftRightStepThroughTheCharacters()
    {
        using (MapGame map = new MapGame())
        {
            GameSession game = map.Game;
            EnterMap(game);
            Tap(game, "1001001");
            string screen = game.WaitFor(Left + "Title/LB-Name: label \"1-1\"");
            Assert.Equal("label \"向着远方全力飞行！\"", GameSession.Line(screen, Left + "LB-Description"));
            Assert.Equal("label \"飞行300米\"", GameSession.Line(screen, Left + "StarReward/Reward0/target_des"));
            Assert.Equal("label \"飞行1000米\"", GameSession.Line(screen, Left + "StarReward/Reward2/target_des"));
            Assert.Equal("label \"300\"", GameSession.Line(screen, Left + "StarReward/Reward1/num0"));
            Assert.Equal("label \"推荐吉宝：技能能把障碍物变成金币\"", GameSession.Line(screen, Right + "tuijian/Label"));
            // The highlighted dot marks the character shown; Dot1 is the first one.
            Assert.Equal("sprite LAB-fanye002-normal", GameSession.Line(screen, Right + "Dots/Dot1"));
            Assert.DoesNotContain("TopRight/BTN-List", screen);   // no board for a normal level
            game.Click(Right + "BTN-Right");
            screen = game.WaitFor(Right + "Dots/Dot2: sprite LAB-fanye002-normal");
            Assert.Equal("label \"领取\"", GameSession.Line(screen, Right + "BTN-LevelUp/Label"));
            Assert.DoesNotContain(Right + "tuijian", screen);
            game.Click(Right + "BTN-Left");
            // Two steps left from Dot2 wrap around: 2 to 1, then to 6, so the list has six
            // characters.
            game.Click(Right + "BTN-Left");
            game.WaitFor(Right + "Dots/Dot6: sprite LAB-fanye002-normal");
        }
    }

    [Fact]
    public void ALockedLevelOpensWithTheServersAnswerAndTooFewDiamondsOfferThePurchase()
    {
        using (MapGame map = new MapGame())
        {
            GameSession game = map.Game;
            EnterMap(game);
            Tap(game, "1001002");
            // For an account past the guide, 1-2 costs 14 diamonds: 50 minus 14 leaves the 36 on
            // the top bar.
            game.WaitFor("是否花费14钻石立即解锁该关卡？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("MainFrameTopWindow/AnchorT/Top/LB-Diamond: label \"36\"");
            Assert.NotNull(map.Account.FindDungeon(1001002));
            Thread.Sleep(1500);   // the map takes no taps while the level's unlock plays
            Tap(game, "1001002");
            game.WaitFor(Left + "Title/LB-Name: label \"1-2\"");
            game.Click("LevelWindow/AnchorTL/TopLeft/BTN-Return");
            game.WaitFor(Map + "Star/Count");
            Tap(game, "1001011");
            // 1001011 costs 50, more than the 36 left, so the shortage box follows and neither the
            // dungeon nor the diamonds change.
            game.WaitFor("是否花费50钻石立即解锁该关卡？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("需要50钻石，钻石不足，是否前往购买？");
            Assert.Null(map.Account.FindDungeon(1001011));
            Assert.Equal(36, map.Account.User.diamond);
            // Cancel leaves the map taking taps as before.
            game.Click("MessageBox/btn_cancel");
            Tap(game, "1001002");
            game.WaitFor(Left + "Title/LB-Name: label \"1-2\"");
        }
    }

    [Fact]
    public void TheLevelsDialogueShowsOnTheMapAndItsPreludeWhenStartSendsTheRun()
    {
        // Resetting the dialogue id to 0 plays the level dialogue again on the map.
        using (MapGame map = new MapGame((server, a) => a.User.dungeon_dialogue_id = 0))
        {
            GameSession game = map.Game;
            EnterMap(game);
            game.WaitFor("欢迎来到飞行小镇！我是吉宝。");
            game.Click("LevelDialogue/Background");
            game.WaitFor("我是包警长！");
            game.Click("LevelDialogue/Background");
            game.WaitFor("好！先从第一关开始练习飞行吧！");
            game.Click("LevelDialogue/Background");
            Assert.DoesNotContain("LevelDialogue/AnchorBottom", game.WaitFor(Map + "Star/Count"));
            // After its three lines the server stores 103 as the dialogue id.
            Assert.Equal(103, map.Account.User.dungeon_dialogue_id);
            Tap(game, "1001001");
            game.WaitFor(Left + "Title/LB-Name: label \"1-1\"");
            game.Click(Right + "BTN-Start");
            game.WaitFor(" KupaoModeTaskState", "左右滑动切换航道");
            // The run costs one vigor out of VigorMax and records 1-1 as the last dungeon.
            Assert.Equal(GameServer.Account.VigorMax - 1, map.Account.User.vigor);
            Assert.Equal(1001001, map.Account.User.dungeon_last_id);
        }
    }

    [Fact]
    public void ASpecialLevelOpenByDateHasItsButtonAndAHiddenLevelShowsTheServersBoard()
    {
        using (MapGame map = new MapGame((server, a) =>
        {
            // The rival's record on the hidden level, 2 stars and 8000 points, is what the board
            // shows.
            GameServer.Account rival = server.GetOrCreateAccount("rival");
            rival.User.nickname = "对手";
            rival.User.dungeon_player_base_id = 10003;
            server.RecordDungeon(rival, 1001011, 2, 8000);
        }))
        {
            GameSession game = map.Game;
            EnterMap(game);
            game.Click(Map + "BTN-SpecialLevel");
            Tap(game, "1001021");
            string screen = game.WaitFor(Left + "Title/LB-Name: label \"限时挑战\"");
            // The special level shows a grey diamond where normal levels show stars.
            Assert.Equal("sprite ICO-Grey-Diamond", GameSession.Line(screen, Left + "Stars/star0"));
            game.Click("LevelWindow/AnchorTL/TopLeft/BTN-Return");
            game.WaitFor(Map + "Star/Count");
            Tap(game, "1001011");
            game.WaitFor("是否花费50钻石立即解锁该关卡？");
            game.Click("MessageBox/btn_sure");
            Thread.Sleep(2000);   // the map takes no taps while the level's unlock plays
            // Unlocking the hidden level spends all 50 starting diamonds: 50 minus 50 is 0.
            Assert.Equal(0, map.Account.User.diamond);
            Tap(game, "1001011");
            game.WaitFor(Left + "Title/LB-Name: label \"1-隐藏\"");
            game.Click("LevelWindow/AnchorTR/TopRight/BTN-List");
            screen = game.WaitFor("Items/RankItem/Name: label \"对手\"");
            Assert.Equal("label \"8000\"", GameSession.Line(screen, "Items/RankItem/Score"));
            Assert.Equal("sprite BG-touxiang007-dissabled", GameSession.Line(screen, "Items/RankItem/Head"));
            // The board has a second row, ranked 2.
            Assert.Equal("label \"2\"", GameSession.Line(screen, "Items/RankItem0/Rank"));
        }
    }

    [Fact]
    public void StartWithTheLevelsCharacterNotOwnedUnlocksItFirstThenSendsTheRun()
    {
        // Passing 1-1 with one star opens 1-2 without buying it.
        using (MapGame map = new MapGame((server, a) => server.RecordDungeon(a, 1001001, 1, 900)))
        {
            GameSession game = map.Game;
            EnterMap(game);
            Tap(game, "1001002");
            game.WaitFor(Right + "BTN-LevelUp/Label: label \"领取\"");
            game.Click(Right + "BTN-Start");
            // The level's character is not owned, so Start first offers to unlock it, here for 0
            // diamonds.
            game.WaitFor("该角色尚未解锁，是否花费0钻石解锁并出战？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("领取成功", "恭喜你领取了新角色！");
            // The new character is in state 2 and becomes the run's character.
            Assert.Equal(2, map.Account.FindPlayer(10002).state);
            game.Click("PromptBox/BtnOk");
            game.WaitFor(" KupaoModeTaskState");
            Assert.Equal(10002, map.Account.User.dungeon_player_base_id);
        }
    }

    [Fact]
    public void ACharacterIsBoughtWithGoldOrFragmentsAtItsOwnPrice()
    {
        using (MapGame map = new MapGame((server, a) =>
        {
            // The gold covers one 20000 purchase, and 30 of item 22002 cover the fragment
            // purchase.
            a.User.gold = 25000;
            a.AddItem(22002, 30);
        }))
        {
            GameSession game = map.Game;
            EnterMap(game);
            Tap(game, "1001001");
            game.WaitFor(Left + "Title/LB-Name: label \"1-1\"");
            game.Click(Right + "BTN-Right");
            game.Click(Right + "BTN-Right");
            game.WaitFor(Right + "Dots/Dot3: sprite LAB-fanye002-normal", "BTN-LevelUp/Label: label \"购买\"");
            game.Click(Right + "BTN-LevelUp");
            game.WaitFor("是否花费20000金币解锁该角色？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("购买成功", Right + "BTN-LevelUp/Label: label \"一键满级\"");
            game.Click("PromptBox/BtnOk");
            // 25000 minus 20000 leaves 5000 gold.
            Assert.Equal(5000, map.Account.User.gold);
            game.Click(Right + "BTN-Right");
            game.Click(Right + "BTN-Right");
            game.WaitFor(Right + "Dots/Dot5: sprite LAB-fanye002-normal", "BTN-LevelUp/Label: label \"购买\"");
            game.Click(Right + "BTN-LevelUp");
            game.WaitFor("是否花费30碎片解锁该角色？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("购买成功", Right + "BTN-LevelUp/Label: label \"一键满级\"");
            // All 30 fragments are spent, and character 10005 is now owned.
            Assert.Equal(0, map.Account.FindItem(22002).num);
            Assert.NotNull(map.Account.FindPlayer(10005));
        }
    }

    [Fact]
    public void StartWithoutVigorOffersVigorInsteadOfTheRun()
    {
        using (MapGame map = new MapGame((server, a) =>
        {
            a.User.vigor = 0;
            // No vigor, with recovery still 300 seconds away.
            a.User.vigor_recover_timestamp = GameServer.Now + 300;
        }))
        {
            GameSession game = map.Game;
            EnterMap(game);
            Tap(game, "1001001");
            game.WaitFor(Left + "Title/LB-Name: label \"1-1\"");
            game.Click(Right + "BTN-Start");
            // The screen header still names MapState, so no run was started.
            Assert.StartsWith("== screen map MapState", game.WaitFor("体力不足，是否前往购买体力？"));
            Assert.Equal(0, map.Account.User.vigor);
        }
    }

    [Fact]
    public void APassedLevelOpensTheNextAFailedOneDoesNotAndOnlyTheNextIsForSale()
    {
        using (MapGame map = new MapGame((server, a) =>
        {
            server.RecordDungeon(a, 1001001, 1, 900);
            // 1001002 is recorded with 0 stars, which counts as a failure.
            server.RecordDungeon(a, 1001002, 0, 100);
        }))
        {
            GameSession game = map.Game;
            EnterMap(game);
            // 1001004 lies beyond the failed level and is refused outright.
            Tap(game, "1001004");
            game.WaitFor("该关卡尚未解锁，请先通过前面的关卡！");
            game.Click("MessageBox/btn_sure2");
            Tap(game, "1001003");
            // 1001003 comes right after the biggest recorded level and is offered for sale. After
            // Cancel, the biggest id stays 1001002.
            game.WaitFor("是否花费16钻石立即解锁该关卡？");
            game.Click("MessageBox/btn_cancel");
            Assert.Null(map.Account.FindDungeon(1001003));
            Assert.Equal(1001002, map.Account.User.dungeon_biggest_id);
        }
    }

    [Fact]
    public void ASpecialLevelPastItsDatesHasNoButtonAndStaysLocked()
    {
        // The bundles are copied to a temporary folder so they can be changed without touching the
        // repository's copy.
        string bundles = Path.Combine(Path.GetTempPath(), "bundles-" + Path.GetRandomFileName());
        Directory.CreateDirectory(bundles);
        foreach (string f in Directory.GetFiles(Path.Combine(GameSession.RepoRoot, "assets", "Bundles")))
            File.Copy(f, Path.Combine(bundles, Path.GetFileName(f)));
        // Raising ResourceVersion makes the client announce new resources to update.
        File.WriteAllText(Path.Combine(bundles, "WWWResourceCfg.a"), "{\"type\":\"WWWResourceCfg\",\"name\":\"WWWResourceCfg\",\"fields\":{\"ResourceVersion\":2}}");
        string special = Path.Combine(bundles, "ConfigDungeonSpecialData.a");
        // Every "[" followed by four digits and a comma is rewritten to start with 2020, which
        // puts the special level's dates in the past, as the test's name says.
        File.WriteAllText(special, Regex.Replace(File.ReadAllText(special), @"\[\d{4},", "[2020,"));
        try
        {
            using (MapGame map = new MapGame(null, GameSession.StartServer(bundles)))
            {
                GameSession game = map.Game;
                // The update prompt has to be accepted before the login panel appears.
                game.WaitFor("有新的资源需要更新");
                game.Click("MessageBox/btn_sure");
                string screen = EnterMap(game);
                Assert.DoesNotContain(Map + "BTN-SpecialLevel", screen);
                // Without its button the special level stays locked and gets the same refusal as
                // an unopened level.
                Tap(game, "1001021");
                game.WaitFor("该关卡尚未解锁，请先通过前面的关卡！");
            }
        }
        finally
        {
            // The temporary folder is removed even when the test fails.
            Directory.Delete(bundles, true);
        }
    }
}
