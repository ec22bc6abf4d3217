// Characters and the team, from the hub against the server stand-in: browsing the character screen
// (info, stars, skills, attributes; arrows, avatars and swipes), unlocking, upgrading, and the team
// (the team edit panel and the slot picker); plus the rule underneath: too little gold offers the
// purchase window.
using System;
using System.Threading;
using protobuf;
using Xunit;

public class CharacterTests
{
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    const string Coin = "MainFrameTopWindow/AnchorT/Top/LB-Coin";
    const string Center = "CityWindow/AnchorC/Center/";
    /// <summary>
    /// These are prefixes of the screen lines that WaitFor and Screen match; as the strings below
    /// show, each line is an object path, optionally followed by ": label" or ": sprite" and the
    /// shown value.
    /// </summary>
    const string Wnd = "CharacterWindow/";
    const string Info = Wnd + "AnchorR/Right/CharacterInfo/";
    const string Up = Wnd + "AnchorR/Right/UpgradeInfo/";
    const string Edit = Wnd + "AnchorR/Right/TeamEdit/";
    const string Page = Wnd + "AnchorB/Bottom/AvatarPage/";
    const string Picker = "SetPlayerWindow/AnchorB/Bottom/";

    /// <summary>
    /// State 2 is the value the purchase tests later expect for a bought character, so this marks
    /// the character as owned. The level is set directly, and level 6 is what gives the top-level
    /// case in the upgrade test.
    /// </summary>
    static void Own(GameServer.Account acc, int id, int lv)
    {
        pbPlayer p = new pbPlayer();
        p.base_id = id;
        p.lv = lv;
        p.state = 2;
        p.timeout_timestamp = 0;
        acc.Players.Add(p);
    }

    /// <summary>Logs in, closes the announcements the hub pops up, and waits for the hub to take clicks.</summary>
    static void EnterHub(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        game.WaitFor("AnnouncementsWindow/AnchorC/Center/BTN-Close");
        game.Click("AnnouncementsWindow/AnchorC/Center/BTN-Close");
        game.WaitFor(Center + "BTN-Pos2");
        Thread.Sleep(1000);
    }

    /// <summary>BTN-Team: the character screen on the first character, once its panels have slid in.</summary>
    static void OpenCharacters(GameSession game)
    {
        game.Click("CityWindow/AnchorBL/BottomLeft/BTN-Team");
        game.WaitFor(Info + "Name: label \"吉宝\"");
        Thread.Sleep(1000);
    }

    [Fact]
    public void TheCharacterScreenShowsTheSelectionAndArrowsAvatarsAndSwipesChangeIt()
    {
        using (GameSession game = GameSession.Veteran())
        {
            EnterHub(game);
            OpenCharacters(game);
            // The first character is owned at level 1, with its skill, the Purchased mark and the
            // slot-1 badge on its avatar. The two checks that follow pin the stars at exactly one
            // lit star out of six.
            string screen = game.WaitFor(Info + "EngName: label \"Jimbo\"", Info + "SkillIcon: sprite ICO-skill_jimbo_01",
                Info + "SkillDesc: label \"把附近的障碍物全部变成金币\"", Info + "Stars/1: sprite LAB-roleRating001-normal",
                Info + "Stars/6: sprite LAB-roleRating001-dissabled", Wnd + "AnchorC/Center/Purchased", Page + "Avatar_1/TeamPos: sprite LAB-feixia001-normal");
            Assert.DoesNotContain(Info + "Stars/2: sprite LAB-roleRating001-normal", screen);
            Assert.DoesNotContain(Info + "Stars/7", screen);
            // The attributes: level 1 and the gain of level 2, the passive skills locked.
            game.Click(Info + "BTN-Attribute");
            // Level 1 gives 10% and the next level adds 4%, which is the 14% the upgrade test
            // expects after one step.
            game.WaitFor(Up + "ScoreAdd: label \"10%\"", Up + "ScoreAddInc: label \"+4%\"", Up + "MagnetTimeAdd: label \"10秒\"",
                Up + "Skill/SkillDesc_1: label \"每次出场获得一个能量护盾【2级解锁】\"", Up + "Skill/SkillIcon_1: sprite ICO-skill_passive01_2");
            game.Click(Wnd + "AnchorTL/TopLeft/BTN-Return");
            game.WaitFor(Info + "Name: label \"吉宝\"");
            // An avatar: a locked character with its price.
            game.Click(Page + "Avatar_3");
            // The default account does not own Avatar_3's character, so it shows a buy price of
            // 20000 and no Purchased mark.
            screen = game.WaitFor(Info + "Name: label \"洛奇\"", Info + "BTN-Buy/Price: label \"20000\"");
            Assert.DoesNotContain(Wnd + "AnchorC/Center/Purchased", screen);
            // From Avatar_3, one swipe left reaches 露娜, and the right arrow then reaches 可可 while
            // turning the avatar page to 2.
            Assert.Equal("swiped left", game.Do("swipe left"));
            game.WaitFor(Info + "Name: label \"露娜\"");
            game.Click(Page + "RightArrow");
            game.WaitFor(Info + "Name: label \"可可\"", Page + "Page_2: sprite LAB-fanye002-normal");
            // Past either end a swipe goes round, once.
            Assert.Equal("swiped left", game.Do("swipe left"));
            game.WaitFor(Info + "Name: label \"吉宝\"");
            // The pause gives an unwanted second move time to appear before the name is checked
            // again.
            Thread.Sleep(500);
            Assert.Contains(Info + "Name: label \"吉宝\"", game.Screen());
            // Swiping right from the first character wraps round to the last one, and the left
            // arrow then brings back the first character and page 1.
            Assert.Equal("swiped right", game.Do("swipe right"));
            game.WaitFor(Info + "Name: label \"可可\"");
            game.Click(Page + "LeftArrow");
            game.WaitFor(Info + "Name: label \"吉宝\"", Page + "Page_1: sprite LAB-fanye002-normal");
        }
    }

    [Fact]
    public void ALockedCharacterIsBoughtForItsPriceAndThenShowsAsOwned()
    {
        // Gold is set to 25000 so the 20000 price leaves 5000, the value that both the coin label
        // and the server's account must show afterwards.
        using (GameSession game = GameSession.Veteran(acc => acc.User.gold = 25000))
        {
            EnterHub(game);
            OpenCharacters(game);
            game.Click(Page + "Avatar_3");
            game.WaitFor(Info + "Name: label \"洛奇\"");
            game.Click(Info + "BTN-Buy");
            game.WaitFor(Up + "BTN-Buy/Price: label \"20000\"", Up + "BTN-Buy/Icon: sprite ICO_gold_normal");
            game.Click(Up + "BTN-Buy");
            // After the purchase the same panel offers an upgrade at 2000 gold, the price the
            // upgrade test pays to take its character from level 1 to 2.
            game.WaitFor("PromptBox/Caption: label \"购买成功\"", Coin + ": label \"5000\"", Up + "BTN-Upgrade/Price: label \"2000\"",
                Wnd + "AnchorC/Center/Purchased");
            game.Click("PromptBox/BtnOk");
            game.Click(Wnd + "AnchorTL/TopLeft/BTN-Return");
            // Back on the info panel the upgrade button has replaced the buy button.
            string screen = game.WaitFor(Info + "BTN-Upgrade/Upgrade", Info + "Name: label \"洛奇\"");
            Assert.DoesNotContain(Info + "BTN-Buy", screen);
            // The account is read under the server's lock, because the server side updates it
            // while the session runs.
            lock (game.Server.Lock)
            {
                Assert.Equal(5000, game.Account.User.gold);
                // This is the same state 2 that Own sets, so 10003 is the character behind
                // Avatar_3.
                Assert.Equal(2, game.Account.FindPlayer(10003).state);
            }
        }
    }

    [Fact]
    public void ShortOfFragmentsTheRestOfTheUnlockIsPaidInDiamonds()
    {
        // The account starts with 10 of item 22002 and 500 diamonds. The prompt asks for 30
        // fragments or 200 diamonds; once the player confirms, all 10 fragments are used up and
        // 500 - 200 = 300 diamonds remain, so the diamonds cover the 20 fragments that are
        // missing.
        using (GameSession game = GameSession.Veteran(acc => { acc.User.diamond = 500; acc.AddItem(22002, 10); }))
        {
            EnterHub(game);
            OpenCharacters(game);
            game.Click(Page + "Avatar_5");
            game.WaitFor(Info + "Name: label \"麦克斯\"");
            game.Click(Info + "BTN-Buy");
            game.WaitFor(Up + "BTN-Buy");
            game.Click(Up + "BTN-Buy");
            game.WaitFor("PromptBox/Message: label \"需要30个角色碎片才能解锁，\\n是否花费200钻石直接解锁？\"");
            game.Click("PromptBox/BtnOk");
            game.WaitFor("PromptBox/Caption: label \"购买成功\"");
            lock (game.Server.Lock)
            {
                Assert.Equal(300, game.Account.User.diamond);
                Assert.Equal(0, game.Account.FindItem(22002).num);
                Assert.Equal(2, game.Account.FindPlayer(10005).state);
            }
        }
    }

    [Fact]
    public void WithTooLittleGoldTheTipOffersThePurchaseWindow()
    {
        using (GameSession game = GameSession.Veteran())
        {
            EnterHub(game);
            OpenCharacters(game);
            game.Click(Page + "Avatar_3");
            game.WaitFor(Info + "Name: label \"洛奇\"");
            game.Click(Info + "BTN-Buy");
            game.WaitFor(Up + "BTN-Buy");
            game.Click(Up + "BTN-Buy");
            // The default account holds 1000 gold, as the final check shows, which is far below
            // the 20000 price, so a message box offers the purchase window instead of buying.
            game.WaitFor("MessageBox/lab_title: label \"金币不足\"", "需要20000金币，金币不足，是否前往购买？");
            game.Click("MessageBox/btn_sure");
            game.WaitFor("PurchaseWindow/");
            // Going to the purchase window buys nothing: 10003 is still absent and the gold is
            // untouched.
            lock (game.Server.Lock)
            {
                Assert.Null(game.Account.FindPlayer(10003));
                Assert.Equal(1000, game.Account.User.gold);
            }
        }
    }

    [Fact]
    public void ACharacterGoesUpOneLevelOrToTheBreakForTheLevelTablesPrice()
    {
        // The 3000 gold and 200 diamonds pay for one 2000-gold step and one 90-diamond jump. Own
        // puts 10002 at level 6 for the top-level check at the end.
        using (GameSession game = GameSession.Veteran(acc =>
        {
            acc.User.gold = 3000;
            acc.User.diamond = 200;
            Own(acc, 10002, 6);
        }))
        {
            EnterHub(game);
            OpenCharacters(game);
            game.Click(Info + "BTN-Upgrade");
            // The first character starts at level 1: one step costs 2000 gold, the jump to the
            // break costs 120 diamonds, and star 2 is still unlit.
            game.WaitFor(Up + "BTN-Upgrade/Price: label \"2000\"", Up + "BTN-UpgradeFull/Price: label \"120\"", Up + "Stars/2: sprite LAB-roleRating001-dissabled");
            game.Click(Up + "BTN-Upgrade");
            // After one step the character is level 2 and star 2 is lit. The score bonus becomes
            // 10% + 4% = 14%, the next step costs 5000, the jump drops to 90, and gold falls to
            // 3000 - 2000 = 1000.
            game.WaitFor("PromptBox/Message: label \"吉宝升到了2星！\\n解锁新技能：开场护盾\"", Up + "Stars/2: sprite LAB-roleRating001-normal",
                Up + "ScoreAdd: label \"14%\"", Up + "BTN-Upgrade/Price: label \"5000\"", Up + "BTN-UpgradeFull/Price: label \"90\"", Coin + ": label \"1000\"");
            game.Click("PromptBox/BtnOk");
            game.Click(Up + "BTN-UpgradeFull");
            // The jump takes level 2 to the 5-star break for 90 diamonds, leaving 200 - 90 = 110.
            // The panel then offers only the break button with its money price, and no plain
            // upgrade button.
            string screen = game.WaitFor("PromptBox/Message: label \"吉宝突破到了5星！\\n解锁新技能：屏蔽干扰\"", Up + "Stars/5: sprite LAB-roleRating001-normal",
                Up + "BTN-UpgradeBreak/Price: label \"6元\"", "MainFrameTopWindow/AnchorT/Top/LB-Diamond: label \"110\"");
            Assert.DoesNotContain(Up + "BTN-Upgrade/", screen);
            lock (game.Server.Lock)
            {
                Assert.Equal(5, game.Account.FindPlayer(10001).lv);
                Assert.Equal(1000, game.Account.User.gold);
                Assert.Equal(110, game.Account.User.diamond);
            }
            // At the top level the upgrade shows full.
            game.Click("PromptBox/BtnOk");
            game.Click(Wnd + "AnchorTL/TopLeft/BTN-Return");
            game.Click(Page + "Avatar_2");
            // 10002 is owned at level 6, so all six of its stars use the pressed sprite.
            game.WaitFor(Info + "Name: label \"包警长\"", Info + "BTN-Upgrade/Attributes", Info + "Stars/6: sprite LAB-roleRating001-pressed");
            game.Click(Info + "BTN-Upgrade");
            // At the top level the panel shows ICO-UpgradeBreaked and neither the break button nor
            // the jump button.
            screen = game.WaitFor(Up + "ICO-UpgradeBreaked", Up + "Name: label \"包警长\"");
            Assert.DoesNotContain(Up + "BTN-UpgradeBreak", screen);
            Assert.DoesNotContain(Up + "BTN-UpgradeFull", screen);
        }
    }

    [Fact]
    public void ACharacterJoinsTheTeamFromTheSlotPickerOrTheTeamEditAndTheCitysModelsShowIt()
    {
        using (GameSession game = GameSession.Veteran(acc =>
        {
            // open_team_pos 3 makes three slots usable. Owning 10002 and 10004 gives the picker
            // two characters to place, besides the one already in slot 1.
            acc.User.lv = 4;
            acc.User.open_team_pos = 3;
            Own(acc, 10002, 1);
            Own(acc, 10004, 1);
        }))
        {
            EnterHub(game);
            // Slot 2 from the hub: the picker lists the owned characters.
            game.Click(Center + "BTN-Pos2");
            // The picker for slot 2 lists the slot-1 character with the slot-1 badge. Choosing
            // Avatar_1 fills slot 2, so that hub button goes away while BTN-Pos3 stays.
            game.WaitFor(Picker + "Title/num: sprite LAB-shezhifeixia003-normal", Picker + "AvatarPage/Avatar_0/TeamPos: sprite LAB-feixia001-normal",
                Picker + "AvatarPage/Avatar_1/Background: sprite BG-touxiang006-dissabled", Picker + "AvatarPage/Avatar_3/Background: sprite LAB-gengduofeixia001-normal");
            game.Click(Picker + "AvatarPage/Avatar_1");
            string screen = game.WaitWithout(Center + "BTN-Pos2");
            Assert.Contains(Center + "BTN-Pos3", screen);
            Assert.DoesNotContain("SetPlayerWindow/", screen);
            // The city's model in slot 2 opens the picker for that slot, with the unload button.
            Thread.Sleep(1000);
            // Tapping the model now mounted in slot 2 reopens the picker for that slot, and its
            // Avatar_2 carries the slot-2 badge.
            Assert.Equal("tapped Pos2/PlanePos/MountPos/City_bao", game.Do("tap Pos2/PlanePos/MountPos/City_bao"));
            game.WaitFor(Picker + "Title/num: sprite LAB-shezhifeixia003-normal", Picker + "AvatarPage/Avatar_0/Background: sprite LAB-xiexia001-normal",
                Picker + "AvatarPage/Avatar_2/TeamPos: sprite LAB-feixia002-normal");
            // Tapping the transparent background closes the picker without changing the team.
            game.Click(Picker + "Background/Transparent");
            game.WaitWithout("SetPlayerWindow/");
            Thread.Sleep(1000);
            // Slot 3 from the team edit panel; return sends the team and goes back to the city.
            OpenCharacters(game);
            game.Click(Page + "Avatar_4");
            // Avatar_2 carries the slot-2 badge here too, which confirms the pick made in the hub.
            game.WaitFor(Info + "Name: label \"露娜\"", Page + "Avatar_2/TeamPos: sprite LAB-feixia002-normal");
            game.Click(Info + "BTN-Enqueue");
            game.WaitFor(Edit + "Name: label \"露娜\"");
            // BTN-TeamThree puts 露娜 in slot 3, which the slot-3 badge on Avatar_4 confirms.
            game.Click(Edit + "BTN-TeamThree");
            game.WaitFor(Info + "BTN-Enqueue/TeamPos/1: sprite LAB-feixia006-normal", Page + "Avatar_4/TeamPos: sprite LAB-feixia003-normal");
            game.Click(Wnd + "AnchorTL/TopLeft/BTN-Return");
            // Once the character window is gone, the city no longer shows BTN-Pos3, because slot 3
            // is now filled.
            screen = game.WaitWithout(Wnd);
            Assert.Contains("CityWindow/AnchorBL/BottomLeft/BTN-Team", screen);
            Assert.DoesNotContain(Center + "BTN-Pos3", screen);
            Thread.Sleep(1000);
            Assert.Equal("tapped Pos3/PlanePos/MountPos/City_luna", game.Do("tap Pos3/PlanePos/MountPos/City_luna"));
            // The model in slot 3 opens a picker whose title sprite ends in 004, rather than the
            // 003 seen for slot 2.
            game.WaitFor(Picker + "Title/num: sprite LAB-shezhifeixia004-normal");
            lock (game.Server.Lock)
            {
                pbTeamPosList team = game.Account.User.team;
                // The three entries are the slot-1 character of the veteran account plus the two
                // characters placed in this test.
                Assert.Equal(3, team.pos_list.Count);
                Assert.Equal(10002, team.pos_list.Find(p => p.pos == 2).base_id);
                Assert.Equal(10004, team.pos_list.Find(p => p.pos == 3).base_id);
            }
        }
    }
}
