// The city hub after login: CityWindow with the top bars, badges and race stats; Escape exits;
// settings (sound switches kept across a restart, help, about); the nickname (random name,
// refusals with their tips, a good name on the top bar); the marquee; the announcements popup (once
// after login, again on BTN-Duihuan).
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using protobuf;
using Xunit;

/// <summary>
/// Each test drives a running game through GameSession and reads its screen as text lines of the
/// form "path: description"; GameSession.Line returns the description part for one path. The
/// constants below are path prefixes that end in a slash, so a widget name can be appended
/// directly. A prefix alone also works with Contains or DoesNotContain to tell whether any part of
/// that window is on screen.
/// </summary>
public class CityTests
{
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    const string Top = "MainFrameTopWindow/AnchorT/Top/";
    const string TopRight = "MainFrameTopRightWindow/AnchorTR/TopRight/";
    const string City = "CityWindow/";
    const string Announce = "AnnouncementsWindow/AnchorC/Center/";
    const string SetName = "SetNameWindow/AnchorCenter/";
    const string Set = "SetWindow/AnchorCenter/";

    /// <summary>Logs in as the start shows it and waits for the hub.</summary>
    static string EnterCity(GameSession game)
    {
        // Waits for the button so that the click lands only after the login panel is shown.
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        // The three fragments come from three different windows (CityWindow, the top bar and the
        // top-right bar), so the returned screen has the hub with both bars. It does not wait for
        // the announcements, which is why tests on a new account, whose guide holds the
        // announcements back, use this instead of EnterHub.
        return game.WaitFor(City + "AnchorTL/TopLeft/BTN-Setting", Top + "LB-Coin", TopRight + "LB-Level");
    }

    /// <summary>Enters the hub and closes the announcements that pop up there.</summary>
    static string EnterHub(GameSession game)
    {
        // Only accounts whose announcements pop up on entry can use this; for them the popup must
        // be closed before the hub takes other clicks.
        EnterCity(game);
        game.WaitFor(Announce + "BTN-Close");
        return CloseAnnouncements(game);
    }

    static string CloseAnnouncements(GameSession game)
    {
        // Closing the popup and then waiting for the hub's BTN-Duihuan, followed by checking that
        // no Announce path remains, proves the whole window is gone and not merely covered. The
        // returned screen is the hub that callers go on to assert against.
        game.Click(Announce + "BTN-Close");
        string screen = game.WaitFor(City + "AnchorR/Right/BTN-Duihuan");
        Assert.DoesNotContain(Announce, screen);
        return screen;
    }


    [Fact]
    public void ANewAccountEntersTheHubWithItsBarsAndBadges()
    {
        using (GameSession game = new GameSession())
        {
            EnterCity(game);
            // Reading the screen before the slide ends could miss widgets that are not placed yet.
            Thread.Sleep(1500);   // the panels slide in
            string screen = game.Screen();
            // These are a new account's starting values: 1000 coins, 50 diamonds and 5 vigor.
            // Because vigor is full, no recovery countdown is shown.
            Assert.Equal("label \"1000\"", GameSession.Line(screen, Top + "LB-Coin"));
            Assert.Equal("label \"50\"", GameSession.Line(screen, Top + "LB-Diamond"));
            Assert.Equal("label \"5\"", GameSession.Line(screen, Top + "LB-Power"));
            Assert.DoesNotContain(Top + "PowerRecover", screen);   // full vigor: nothing to recover
            Assert.DoesNotContain(Top + "Max", screen);            // no infinite vigor
            // The nickname label stays empty until a name is set; the nickname test below sets one
            // and expects it here.
            Assert.Equal("label \"\"", GameSession.Line(screen, TopRight + "LB-Nickname"));
            Assert.Equal("label \"1\"", GameSession.Line(screen, TopRight + "LB-Level"));
            // The experience label and the bar agree: 0 of 100 fills the slider to 0.00.
            Assert.Equal("label \"0/100\"", GameSession.Line(screen, TopRight + "LB-Experience"));
            Assert.Equal("slider 0.00", GameSession.Line(screen, TopRight + "BAR-Player"));
            // Mail and a finished achievement wait; no quest done, no monthly card.
            Assert.Contains(City + "AnchorR/Right/BTN-Email/Tanhao", screen);
            Assert.Contains(City + "AnchorR/Right/BTN-Achievement/Tanhao", screen);
            Assert.DoesNotContain(City + "AnchorBL/BottomLeft/BTN-DailyQuest/Tanhao", screen);
            Assert.DoesNotContain(City + "AnchorBL/BottomLeft/BTN-Gift/Tanhao", screen);
            // The treasure button carries a count label rather than an exclamation badge.
            Assert.Equal("label \"1\"", GameSession.Line(screen, City + "AnchorBL/BottomLeft/BTN-Treasure/Count/Label"));
            // In no race: only the invitation shows.
            Assert.Contains(City + "AnchorTL/TopLeft/Match/Label: label", screen);
            Assert.DoesNotContain(City + "AnchorTL/TopLeft/Match/GoldMatch", screen);
            // Level 1: the challenge and team slots 2 and 3 are locked.
            Assert.Equal("sprite BTN-anniu003-normal, button disabled", GameSession.Line(screen, City + "AnchorBR/BottomRight/BTN-Challenge"));
            Assert.Equal("sprite BTN-Worldmission-pressed", GameSession.Line(screen, City + "AnchorBR/BottomRight/BTN-Challenge/Background"));
            // Only slot 2 is checked for its Locked child.
            Assert.Contains(City + "AnchorC/Center/BTN-Pos2/Locked", screen);
            // The side box is in, with its arrow, which slides it out and back.
            Assert.Equal("sprite BTN-jiantou001-normal, button", GameSession.Line(screen, City + "AnchorR/Right/Arrow"));
            // The pause lets the first slide finish before the second click sends the box back.
            game.Click(City + "AnchorR/Right/Arrow");
            Thread.Sleep(1000);
            game.Click(City + "AnchorR/Right/Arrow");
            // The guide leads a new account; the announcements wait until it is over.
            Assert.DoesNotContain(Announce, game.Screen());
        }
    }

    [Fact]
    public void TheHubShowsTheAccountsStateVigorCountdownBadgesAndRaceRank()
    {
        // Veteran takes a callback that changes the server's account before the first login, so
        // the hub shows these values from its first screen.
        using (GameSession game = GameSession.Veteran(acc =>
        {
            // Now is read once, so the vigor timestamp and the race entry share one base time.
            int now = GameServer.Now;
            acc.User.vigor = 3;
            // 330 seconds ahead is 05:30. By the time the screen is read a few seconds have
            // passed, so the label can show 05:xx or, later, 04:xx; the patterns below allow both.
            acc.User.vigor_recover_timestamp = now + 330;
            // Level 5 is enough to enable the challenge button that is disabled at level 1.
            acc.User.lv = 5;
            // These settings differ from a new account's, where the DailyQuest and Gift badges
            // were absent; the loop below expects all four badges here.
            acc.User.super_vip_times = 3;
            acc.User.super_vip_flag = 0;
            acc.DailyQuest.state = 2;
            // A single entry with a very high score in Races[0] puts the player first in the race
            // shown as GoldMatch. The other two races have no entry and show their not-entered
            // label.
            pbQualifyingUser me = new pbQualifyingUser();
            me.user_id = acc.User.id;
            me.nickname = acc.User.nickname;
            me.score = 99999;
            me.timestamp = now;
            acc.Races[0].user_list.Add(me);
        }))
        {
            string screen = EnterHub(game);
            foreach (string button in new[] { "AnchorR/Right/BTN-Email", "AnchorR/Right/BTN-Achievement", "AnchorBL/BottomLeft/BTN-DailyQuest", "AnchorBL/BottomLeft/BTN-Gift" })
                Assert.Equal("sprite ICO-tanhao001-normal", GameSession.Line(screen, City + button + "/Tanhao"));
            Assert.Equal("sprite BTN-anniu003-normal, button", GameSession.Line(screen, City + "AnchorBR/BottomRight/BTN-Challenge"));
            // First in the gold race, not entered in the two others.
            Assert.Equal("label \"1\"", GameSession.Line(screen, City + "AnchorTL/TopLeft/Match/GoldMatch"));
            Assert.Equal("label \"未参赛\"", GameSession.Line(screen, City + "AnchorTL/TopLeft/Match/DiamondMatch"));
            Assert.Equal("label \"未参赛\"", GameSession.Line(screen, City + "AnchorTL/TopLeft/Match/ToyMatch"));
            // The vigor recovery counts down as mm:ss.
            string first = GameSession.Line(screen, Top + "PowerRecover/Label");
            // The countdown is formatted as mm:ss.
            Assert.Matches("^label \"0[45]:[0-5][0-9]\"$", first);
            Thread.Sleep(2500);
            string later = GameSession.Line(game.Screen(), Top + "PowerRecover/Label");
            Assert.Matches("^label \"0[45]:[0-5][0-9]\"$", later);
            // Both labels have the same fixed shape, so ordinal string order matches time order.
            // For example, "05:28" sorts before "05:30", and crossing from "05:00" to "04:59"
            // still compares smaller.
            Assert.True(string.CompareOrdinal(later, first) < 0, first + " then " + later);
        }
    }

    [Fact]
    public void EscapeAsksThePlatformToExitUnlessAChildWindowIsOpen()
    {
        using (GameSession game = GameSession.Veteran())
        {
            EnterCity(game);
            game.WaitFor(Announce + "BTN-Close");
            // Do echoes the command it ran. Here the Escape comes while the announcements are
            // open.
            Assert.Equal("key Escape", game.Do("key Escape"));   // the announcements are open
            Thread.Sleep(1000);
            CloseAnnouncements(game);
            // The settings are opened as a second child window for the next Escape.
            game.Click(City + "AnchorTL/TopLeft/BTN-Setting");
            game.WaitFor(Set + "Setting/BTN_About");
            Assert.Equal("key Escape", game.Do("key Escape"));   // so are the settings
            Thread.Sleep(1000);
            // Exited(0) asks without waiting; after both Escapes the game must still be running.
            Assert.False(game.Exited(0));
            // With every child window closed, the next Escape reaches the hub and the game must
            // exit within the longer wait. The log is attached to the failure message.
            game.Click(Set + "Setting/BG/BTN_Close");
            Thread.Sleep(500);
            Assert.Equal("key Escape", game.Do("key Escape"));
            Assert.True(game.Exited(10000), "the game did not exit\n" + game.Log);
        }
    }

    [Fact]
    public void SettingsSwitchSoundKeepItAcrossARestartAndShowHelpAndAbout()
    {
        using (GameSession game = GameSession.Veteran())
        {
            EnterHub(game);
            game.Click(City + "AnchorTL/TopLeft/BTN-Setting");
            // Both switches start on, which is why only the BTN_Open parts are on screen.
            string screen = game.WaitFor(Set + "Setting/Music/BTN_Open/BG", Set + "Setting/MusicEffect/BTN_Open/BG");
            Assert.DoesNotContain(Set + "Setting/Music/BTN_Close", screen);

            // Clicking each open switch turns it off and swaps it to its BTN_Close part.
            game.Click(Set + "Setting/Music/BTN_Open/BG");
            game.Click(Set + "Setting/MusicEffect/BTN_Open/BG");
            screen = game.WaitFor(Set + "Setting/Music/BTN_Close/BG", Set + "Setting/MusicEffect/BTN_Close/BG");
            Assert.DoesNotContain(Set + "Setting/Music/BTN_Open", screen);
            // The switches are written to playerprefs.json in the session's Persistent folder as
            // MusicEnable and AudioEnable set to 0. That file is what carries them across the
            // restart below.
            string prefs = File.ReadAllText(Path.Combine(game.Persistent, "playerprefs.json"));
            Assert.Contains("\"MusicEnable\":0", prefs);
            Assert.Contains("\"AudioEnable\":0", prefs);

            game.Click(Set + "Setting/BTN_About");
            // The About label is built from the server account's id, so the id is read from the
            // account rather than fixed in the test.
            int uid = game.Account.User.id;
            screen = game.WaitFor(Set + "About/LB_Uid");
            Assert.Equal("label \"用户ID:" + uid + "    版本号:1.0.1.10615(r1)\"", GameSession.Line(screen, Set + "About/LB_Uid"));
            Assert.Contains("飞行小镇", GameSession.Line(screen, Set + "About/Label"));
            // About replaces the settings panel instead of opening over it, and Help does the same
            // with About.
            Assert.DoesNotContain(Set + "Setting/", screen);
            game.Click(Set + "About/BG/BTN_Close");
            game.Click(Set + "Setting/BTN_Help");
            screen = game.WaitFor(Set + "Help/Label");
            Assert.DoesNotContain(Set + "About/", screen);
            game.Click(Set + "Help/BG/BTN_Close");
            game.Click(Set + "Setting/BG/BTN_Close");
            screen = game.WaitFor(City + "AnchorTL/TopLeft/BTN-Setting");
            Assert.DoesNotContain("SetWindow/", screen);

            // A second start of the app logs in by itself and keeps both switches off.
            game.Restart();
            // No login click here: the saved login takes the restarted app straight to the hub,
            // where the announcements pop up again.
            game.WaitFor(City + "AnchorTL/TopLeft/BTN-Setting", Announce + "BTN-Close");
            CloseAnnouncements(game);
            game.Click(City + "AnchorTL/TopLeft/BTN-Setting");
            screen = game.WaitFor(Set + "Setting/Music/BTN_Close/BG", Set + "Setting/MusicEffect/BTN_Close/BG");
            Assert.DoesNotContain(Set + "Setting/Music/BTN_Open", screen);
            // Turning music back on leaves the effect switch off, which shows that the two
            // switches are kept separately.
            game.Click(Set + "Setting/Music/BTN_Close/BG");
            game.WaitFor(Set + "Setting/Music/BTN_Open/BG", Set + "Setting/MusicEffect/BTN_Close/BG");
        }
    }

    [Fact]
    public void ANicknameIsAskedForRefusedWithItsTipAndSetOnTheTopBar()
    {
        using (GameSession game = GameSession.Veteran())
        {
            EnterHub(game);
            // The account has no nickname yet, so the match button opens SetNameWindow first.
            game.Click(City + "AnchorTL/TopLeft/Match/BTN-Match");
            string screen = game.WaitFor(SetName + "BtnOk");
            // The input comes filled with a random name of 4 to 6 word characters; in .NET, \w
            // also matches CJK letters.
            Assert.Matches("^sprite [^,]+, input \"\\w{4,6}\"$", GameSession.Line(screen, SetName + "Input"));

            // Empty: nothing is sent and the window stays.
            game.Type(SetName + "Input", "");
            // With an empty name nothing is sent, so no MessageBox appears and the window stays
            // open.
            game.Click(SetName + "BtnOk");
            Thread.Sleep(500);
            screen = game.Screen();
            Assert.Contains(SetName + "BtnOk", screen);
            Assert.DoesNotContain("MessageBox/", screen);

            // This name is refused with the not-allowed tip; btn_sure2 dismisses the box and
            // leaves the window open for the next try.
            game.Type(SetName + "Input", "管理员小王");
            game.Click(SetName + "BtnOk");
            screen = game.WaitFor("MessageBox/lab_text");
            Assert.Equal("label \"请输入合法的昵称！\"", GameSession.Line(screen, "MessageBox/lab_text"));
            game.Click("MessageBox/btn_sure2");

            // Nine characters get the length tip instead.
            game.Type(SetName + "Input", "一二三四五六七八九");
            game.Click(SetName + "BtnOk");
            screen = game.WaitFor("MessageBox/lab_text");
            Assert.Equal("label \"请输入合适长度的昵称！\"", GameSession.Line(screen, "MessageBox/lab_text"));
            game.Click("MessageBox/btn_sure2");
            // Neither refused name reached the server, so the account's nickname is still empty.
            Assert.Equal("", game.Account.User.nickname);

            // Six characters fit the 16 bytes; the server's answer names the player on the top bar.
            game.Type(SetName + "Input", "快乐的飞行员");
            game.Click(SetName + "BtnOk");
            // The wait is on the top bar itself, so it passes only once the server's answer has
            // been applied.
            screen = game.WaitFor(TopRight + "LB-Nickname: label \"快乐的飞行员\"");
            Assert.DoesNotContain("SetNameWindow/", screen);
            // The fields are read under the server's Lock, so both come from one state of the
            // account.
            lock (game.Server.Lock)
            {
                Assert.Equal("快乐的飞行员", game.Account.User.nickname);
                Assert.Equal(1, game.Account.User.nickname_flag);
            }
        }
    }

    [Fact]
    public void NoticesFromTheServerScrollInTheMarquee()
    {
        using (GameSession game = new GameSession())
        {
            EnterCity(game);
            // A new account's marquee shows the welcome notice first.
            game.WaitFor("MarqueelWindow/AnchorTop/BG_Marqueel", "MarqueelWindow/AnchorTop/Panel/LB_Content: label \"欢迎来到游戏！");
            // PushNotice must report success. The notice then has to wait for the marquee to reach
            // it, which is why the leading 90 gives a longer wait.
            Assert.True(game.Server.PushNotice(game.Udid, 100, 1, "服务器将于今晚十点维护"));
            game.WaitFor(90, "MarqueelWindow/AnchorTop/Panel/LB_Content: label \"服务器将于今晚十点维护\"");
        }
    }

    [Fact]
    public void AnnouncementsPopUpOnceAfterTheSignInAndAgainOnDuihuan()
    {
        // GuideDone puts the account past the guide, so the announcements are not held back by it
        // the way they are for a new account.
        using (GameSession game = new GameSession(account: GameSession.GuideDone))
        {
            // Not signed in today: the sign-in comes first, the announcements when it closes.
            EnterCity(game);
            game.WaitFor("LoginSignWindow/AnchorCenter/BG/BTN_Close");
            Assert.DoesNotContain(Announce, game.Screen());
            game.Click("LoginSignWindow/AnchorCenter/BG/BTN_Close");
            // Waiting for the second image of the second item makes sure the list is filled before
            // the label checks run.
            string screen = game.WaitFor(Announce + "SCV_Items/ui_Announce_item#2/SCV/Grid/ui_announce_image_item#2/ui_texture: texture Announce_gold02");
            // The \\n in each string is a literal backslash-n, as labels are printed escaped; each
            // label goes on after it.
            Assert.Contains("label \"新角色露娜来到小镇！\\n", screen);
            Assert.Contains("label \"周末双倍金币\\n", screen);
            Assert.Contains("texture Announce_luna", screen);
            Assert.DoesNotContain(Announce + "lb_toast", screen);
            CloseAnnouncements(game);

            // Sent again unasked, they do not pop up a second time.
            Assert.True(game.Server.PushAnnouncements(game.Udid));
            Thread.Sleep(1000);
            Assert.DoesNotContain(Announce, game.Screen());

            game.Click(City + "AnchorR/Right/BTN-Duihuan");
            screen = game.WaitFor(Announce + "BTN-Close", "texture Announce_gold01");
            // The pattern matches both "ui_Announce_item/lb_content" and
            // "ui_Announce_item#2/lb_content", so a count of 2 means both items are listed.
            Assert.Equal(2, Regex.Matches(screen, "ui_Announce_item(#2)?/lb_content").Count);
            screen = CloseAnnouncements(game);
            // After closing, the hub's top bar is back on screen.
            Assert.Contains(Top + "LB-Coin", screen);
        }
    }
}
