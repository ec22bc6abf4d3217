// The tutorial guide: a new account is led through the first group's steps, each shown on its
// window and moved on by clicking its trigger; a group whose skip condition holds is passed over.
using Xunit;

public class GuideTests
{
    const string Trigger = "GuideWindow/Trigger";

    [Fact]
    public void ANewAccountIsLedFromTheCityToItsFirstRun()
    {
        using (GameSession game = new GameSession())
        {
            game.WaitFor("LoginPanel/LoginBySoltetor/btn_soltetor");
            game.Click("LoginPanel/LoginBySoltetor/btn_soltetor");
            game.WaitFor(" CityState", "欢迎来到飞行小镇！", Trigger);

            // Step 1001 runs CityWindow.openModifyNamePanel; 1002 follows on the city.
            game.Click(Trigger);
            game.WaitFor("SetNameWindow/AnchorCenter/BtnOk", "点击这里，准备出发挑战！");
            game.Click("SetNameWindow/AnchorCenter/BtnOk");

            // 1002 runs guideClickFlyAway: the fly-away view, where 1003 shows.
            game.Click(Trigger);
            game.WaitFor("FlyAwayWindow", "先买一个开局加速试试吧。");

            // 1003 offers the item in a prompt box, 1004 buys it there, 1005 flies.
            game.Click(Trigger);
            game.WaitFor("PromptBox/Message", "点击确定购买。");
            game.Click(Trigger);
            game.WaitFor("一切准备就绪，出发！");
            GameServer.Account account = game.Server.FindAccount(game.Udid);
            Assert.Contains(account.Items, i => i.base_id == 20001 && i.num == 3);

            // 1005 flies; the run starts paused on the training ground until the player is ready.
            game.Click(Trigger);
            game.WaitFor(" KupaoModeChallengeState", "准备好了吗？点击开始飞行！");
            game.Click(Trigger);

            // The flying steps stop the run where their GuideStep stands on the track.
            foreach (string step in new[] { "按住左边的按钮向左飞", "按住右边的按钮向右飞！", "点击跳跃按钮，越过低矮的障碍物！", "技能准备好了！点击释放技能。" })
            {
                game.WaitFor(step, Trigger);
                game.Click(Trigger);
            }
            // The flying guide is over: the skill button shows its tip.
            game.WaitFor("HUDWindow/Panel_BottomLeft/btn_skill/tip");
        }
    }

    [Fact]
    public void AGroupWhoseSkipConditionHoldsIsPassedOver()
    {
        // Level 4 opens team slot 2 and the team-slot group (1301-1302), which leads to the slot's
        // picker; the group is skipped once slot 2 is filled. The first level's run passes level 3.
        using (GameSession open = GameSession.Veteran(a => { a.User.guide_id = 1 | 2 | 4 | 16; a.User.lv = 3; a.User.exp = 283; }))
        {
            RunTests.StartLevel(open, "1001001", "1-1");
            open.WaitFor(90, "LevelResultWindow/LevelPanel/AnchorCenter/BG_Score2/LB_Score: label \"4\"");
            open.Click("LevelResultWindow/LevelPanel");
            open.WaitFor("LevelResultWindow/ResultPanel/BTN_Back");
            open.Click("LevelResultWindow/ResultPanel/BTN_Back");
            open.WaitFor(" MapState", "MapWindow/AnchorTL/TopLeft/BTN_Return");
            open.Click("MapWindow/AnchorTL/TopLeft/BTN_Return");
            open.WaitFor(" CityState", "第二个队伍位置开放了");
            Assert.Equal(2, open.Account.User.open_team_pos);
            open.Click(Trigger);
            open.WaitFor("SetPlayerWindow/", "选择一名角色加入队伍。");
            open.Click(Trigger);
            open.WaitWithout(Trigger);
        }
        using (GameSession filled = new GameSession(account: a =>
        {
            a.User.guide_id = 1 | 2 | 4 | 16;
            a.User.lv = 4;
            a.User.open_team_pos = 2;
            a.User.team.pos_list.Add(new protobuf.pbTeamPos { pos = 2, base_id = 10001 });
        }))
        {
            filled.WaitFor("LoginPanel/LoginBySoltetor/btn_soltetor");
            filled.Click("LoginPanel/LoginBySoltetor/btn_soltetor");
            // Without a guide step the city goes on to the day's sign-in.
            string screen = filled.WaitFor(" CityState", "LoginSignWindow/AnchorCenter/BG/BTN_Get");
            Assert.DoesNotContain(Trigger, screen);
        }
    }
}
