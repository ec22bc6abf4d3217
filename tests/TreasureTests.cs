// The treasure hunt from the hub: TreasureWindow with the three maps, the purchase boxes without
// treasure items, a hunt on a map's scene (the die, the move, the award shown and added, the over
// panel), quitting back to the city; and the board rules: the move round the end of the board and
// the awards by kind.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class TreasureTests
{
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    const string Window = "TreasureWindow/AnchorCenter/";
    const string Scene = "TreasureSceneWindow/";
    const string Dice = Scene + "BR/BTN-Treasure";

    /// <summary>A new account past the guide, whose die rolls the given numbers in turn.</summary>
    static GameSession NewGame(Action<GameServer.Account> change = null, params int[] rolls)
    {
        GameSession game = new GameSession(account: acc => { GameSession.GuideDone(acc); if (change != null) change(acc); });
        Queue<int> next = new Queue<int>(rolls);
        game.Server.RollDie = () => next.Dequeue();
        return game;
    }

    static string OpenTreasureWindow(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        game.WaitFor(" CityState", "CityWindow/AnchorBL/BottomLeft/BTN-Treasure");
        // The hub's buttons answer once its panels have slid in.
        for (int i = 0; ; i++)
        {
            game.Click("CityWindow/AnchorBL/BottomLeft/BTN-Treasure");
            try { return game.WaitFor(2, Window + "Treasure1/HuntBtn"); }
            catch (TimeoutException) when (i < 10) { }
        }
    }

    static void EnterMap1(GameSession game)
    {
        OpenTreasureWindow(game);
        game.Click(Window + "Treasure1/HuntBtn");
        game.WaitFor("== screen treasure1 TreasureState", Dice + "/LB-Count: label \"5\"");
    }

    /// <summary>Rolls the die, waits until the award has been shown and put away and the die is free again.</summary>
    static void Roll(GameSession game, string award, int rest)
    {
        game.Click(Dice);
        game.WaitFor(Scene + "C/LB-ItemCount: label \"" + award + "\"", Dice + "/LB-Count: label \"" + rest + "\"");
        game.WaitFor(Scene + "C/LB-ItemCount: label \"\"");
        Thread.Sleep(1000);
    }

    [Fact]
    public void TheTreasureWindowShowsTheThreeMapsTheirAwardsAndTheTreasureItems()
    {
        using (GameSession game = NewGame())
        {
            string screen = OpenTreasureWindow(game);
            Assert.Equal("label \"当前拥有: 3\"", GameSession.Line(screen, Window + "BG/CurrentNumSpr/CurrentNum"));
            // The first four awards of each map (TreasureMap.awards, TreasureAward.icon) and its cost.
            string[][] icons =
            {
                new[] { "ICO_gold_normal", "ICO_gold_normal", "ICO-item_citie-normal", "ICO_diamond_normal" },
                new[] { "ICO_gold_normal", "ICO_gold_normal", "ICO-item_jinxing-normal", "ICO_diamond_normal" },
                new[] { "ICO_gold_normal", "ICO_gold_normal", "ICO_diamond_normal", "ICO_diamond_normal" },
            };
            for (int map = 1; map <= 3; map++)
            {
                for (int i = 1; i <= 4; i++)
                    Assert.Equal("sprite " + icons[map - 1][i - 1], GameSession.Line(screen, Window + "Treasure" + map + "/Item" + i));
                Assert.Equal("label \"" + map * 3 + "\"", GameSession.Line(screen, Window + "Treasure" + map + "/Last/num"));
            }
            game.Click(Window + "BG/BTN_Close");
            Assert.DoesNotContain("TreasureWindow", game.WaitFor("CityWindow/AnchorBL/BottomLeft/BTN-Treasure"));
        }
    }

    [Fact]
    public void WithoutTreasureItemsTheBoxOffersToBuyThemOrDiamondsWhenTooFew()
    {
        using (GameSession game = NewGame(acc => { acc.AddItem(GameServer.Account.TreasureItemId, -3); acc.User.diamond = 100; }))
        {
            OpenTreasureWindow(game);
            game.Click(Window + "Treasure1/HuntBtn");
            game.WaitFor("血玉不足，是否花费60钻石购买3个血玉？", "MessageBox/btn_sure");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("恭喜你成功购买", Window + "BG/CurrentNumSpr/CurrentNum: label \"当前拥有: 3\"");
            GameServer.Account acc = game.Account;
            Assert.Equal(40, acc.User.diamond);
            Assert.Equal(3, acc.FindItem(GameServer.Account.TreasureItemId).num);
            game.Click("MessageBox/btn_sure2");

            // Map 2 costs 6; 40 diamonds do not buy more: the box leads to the diamonds.
            game.Click(Window + "Treasure2/HuntBtn");
            game.WaitFor("需要60钻石，钻石不足，是否前往购买？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("PurchaseWindow/");
            Assert.Equal(40, game.Account.User.diamond);
        }
    }

    [Fact]
    public void AHuntMovesByTheRollShowsAndAddsTheAwardsUntilTheDiceRunOut()
    {
        // Rolls of 6 reach tiles 6, 12, 18, 24 and, round the end of the 28 tiles, 2.
        using (GameSession game = NewGame(null, 6, 6, 6, 6, 6))
        {
            EnterMap1(game);
            Assert.Equal(0, game.Account.FindItem(GameServer.Account.TreasureItemId).num);
            int boosts = game.Account.FindItem(20001).num;
            Roll(game, "金币 X500", 4);
            game.WaitFor(Scene + "TL/LB-Coin: label \"500\"");
            Assert.Equal(1500, game.Account.User.gold);
            Roll(game, "金币 X1000", 3);
            Roll(game, "开局加速 X1", 2);
            Roll(game, "金币 X500", 1);
            Assert.DoesNotContain(Scene + "C/Over", game.Screen());
            Roll(game, "磁铁 X1", 0);
            string screen = game.WaitFor(Scene + "C/Over/BTN-TreasureAgain", Scene + "C/Over/BTN-Return", Scene + "TL/LB-Coin: label \"2000\"");
            Assert.Contains(Scene + "C/Item1: sprite ICO-item_citie-normal", screen);
            GameServer.Account acc = game.Account;
            Assert.Equal(3000, acc.User.gold);
            Assert.Equal(boosts + 1, acc.FindItem(20001).num);
            Assert.Equal(1, acc.FindItem(21007).num);
            Assert.Equal(2, game.Server.TreasureHunts[acc].Tile);

            // Again needs 3 more treasure items: with 50 diamonds the box leads to the diamonds.
            game.Click(Scene + "C/Over/BTN-TreasureAgain");
            game.WaitFor("需要60钻石，钻石不足，是否前往购买？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("PurchaseWindow/AnchorTopLeft/TopLeft/Btn_Back");
            game.Click("PurchaseWindow/AnchorTopLeft/TopLeft/Btn_Back");
            game.Click(Scene + "C/Over/BTN-Return");
            screen = game.WaitFor(" CityState", "MainFrameTopWindow/AnchorT/Top/LB-Coin: label \"3000\"");
            Assert.DoesNotContain(Scene, screen);
        }
    }

    [Fact]
    public void FiveItemsInOneHuntAreEachShownAndPutAway()
    {
        // A roll of 2, then rolls of 3, reach the item tiles 2, 5, 8, 11 and 14.
        using (GameSession game = NewGame(null, 2, 3, 3, 3, 3))
        {
            EnterMap1(game);
            Roll(game, "磁铁 X1", 4);
            Roll(game, "开局加速 X1", 3);
            Roll(game, "金星 X1", 2);
            Roll(game, "能量护盾 X1", 1);
            Roll(game, "磁铁 X1", 0);
            game.WaitFor(Scene + "C/Over/BTN-Return");
            Assert.Equal(2, game.Account.FindItem(21007).num);
        }
    }

    [Fact]
    public void TheAwardsAreAddedByKindAndTheDieAwardKeepsTheDiceCount()
    {
        // Tile 3 holds 5 diamonds, tile 7 one more die.
        using (GameSession game = NewGame(null, 3, 4))
        {
            EnterMap1(game);
            Roll(game, "钻石 X5", 4);
            game.WaitFor(Scene + "TL/LB-Diamond: label \"5\"");
            Assert.Equal(55, game.Account.User.diamond);
            Roll(game, "骰子 X1", 4);
            GameServer.Account acc = game.Account;
            Assert.Equal(4, game.Server.TreasureHunts[acc].RestDice);
            Assert.Null(acc.FindItem(0));
            Assert.Equal(55, acc.User.diamond);
            Assert.Equal(1000, acc.User.gold);
        }
    }

    [Fact]
    public void QuittingAHuntReturnsToTheCity()
    {
        using (GameSession game = NewGame())
        {
            EnterMap1(game);
            game.Click(Scene + "TR/BTN-Quit");
            game.WaitFor("结束本次寻宝吗？");
            game.Click("MessageBox/btn_sure");
            string screen = game.WaitFor(" CityState", "CityWindow/AnchorBL/BottomLeft/BTN-Treasure");
            Assert.DoesNotContain(Scene, screen);
        }
    }
}
