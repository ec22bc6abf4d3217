// Logging in through the gateway and the server, the saved login, connection upkeep and server
// error codes; plus the protocol rule underneath: Service's framing.
using System.Collections.Generic;
using System.IO;
using Cmd;
using protobuf;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// This is the same one-tap login button as in the hub tests.
    /// </summary>
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";

    static void LogIn(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        // The leading space matches the state name as a separate word in the screen header, as in
        // the "== screen map MapState" header checked in the map tests.
        game.WaitFor(" CityState");
    }

    [Fact]
    public void LoggingInReachesTheCityWithTheServersUser()
    {
        using (GameSession game = new GameSession())
        {
            LogIn(game);
            // The server keeps the account under the device's Udid; after login it has a live
            // session with a non-zero id.
            GameServer.Account account = game.Server.FindAccount(game.Udid);
            Assert.NotNull(account);
            Assert.NotNull(account.Session);
            Assert.NotEqual(0, account.SessionId);
        }
    }

    [Fact]
    public void TheNextStartLogsInByItself()
    {
        using (GameSession game = new GameSession())
        {
            LogIn(game);
            // After the restart the saved login reuses the same account, so the server still holds
            // a single one.
            game.Restart();
            game.WaitFor(" CityState");
            Assert.Single(game.Server.Accounts);
        }
    }

    [Fact]
    public void ASecondLoginOfTheAccountKicksTheFirstAndAStoppedServerSendsItsCloseNotice()
    {
        using (GameSession first = new GameSession())
        {
            LogIn(first);
            // The same device folder started again: its saved login takes the account.
            using (GameSession second = new GameSession(first.Server, first.Persistent))
            {
                second.WaitFor(" CityState");
                first.WaitFor("MessageBox/lab_title: label \"下线通知\"", "您的帐号从别处登录，您已经被踢下线！");
                first.Click("MessageBox/btn_sure2");
                // Confirming the kick notice makes the first game quit.
                Assert.True(first.Exited(10000), "the first game did not quit\n" + first.Log);
                // Stopping the server sends its close notice to the session that is still
                // connected.
                second.Server.Stop();
                second.WaitFor("服务器正在停服维护中，请稍后登录", "MessageBox/btn_sure2");
            }
        }
    }

    [Fact]
    public void ADroppedServerLeadsThroughRetriesToTheReconnectPromptAndBackToTheLoginPanel()
    {
        using (GameSession game = new GameSession())
        {
            game.WaitFor(LoginButton);
            // The server is stopped before the click, so every connection attempt of the login
            // fails. BusyWindow shows while the retries run, and the longer wait covers all of
            // them until the prompt appears.
            game.Server.Stop();
            game.Click(LoginButton);
            game.WaitFor("BusyWindow");
            game.WaitFor(60, "网络连接超时，点击确定重新连接。", "MessageBox/btn_cancel");
            // The server is started again before Cancel; Cancel goes back to ReLoginState and the
            // login panel rather than retrying.
            game.Server.Start();
            game.Click("MessageBox/btn_cancel");
            game.WaitFor(" ReLoginState", LoginButton);
        }
    }

    [Fact]
    public void AServerErrorCodeShowsItsBoxAndASessionErrorLogsInAgain()
    {
        using (GameSession game = new GameSession())
        {
            LogIn(game);
            // SendError pushes only a code, and the box text must follow from that code alone.
            game.Server.SendError(game.Udid, 2002);
            game.WaitFor("钻石不足", "MessageBox/btn_sure2");
            game.Click("MessageBox/btn_sure2");
            // A session mismatch is not just a box: after the timeout message the client goes back
            // to ReLoginState.
            game.Server.SendError(game.Udid, (int)E_ERROR_CODE.BACK_LOGIN_SESSIONDIFF);
            game.WaitFor("登陆超时");
            game.Click("MessageBox/btn_sure2");
            game.WaitFor(" ReLoginState");
        }
    }

    /// <summary>Service with its receive parser open to the test.</summary>
    class FrameParser : Service
    {
        public int Parse(byte[] data, int size) { return OnRecvParse(data, size); }
    }

    /// <summary>A server frame: [u16 len][u16 ts] then [u16 cmdLen][command] for each command, big-endian.</summary>
    static byte[] Frame(params Command[] cmds)
    {
        BufferWriter body = new BufferWriter();
        // Utils.Reverse turns each u16 into the big-endian order given in the summary. The ts
        // field is a fixed value here.
        body.Write(Utils.Reverse((ushort)7));
        foreach (Command c in cmds)
        {
            BufferWriter cw = new BufferWriter();
            CommandHelper.Serialize(cw, c);
            // Each command is preceded by the length of its own serialized bytes.
            body.Write(Utils.Reverse((ushort)cw.BaseStream.Length));
            body.Write(((MemoryStream)cw.BaseStream).ToArray());
        }
        byte[] b = ((MemoryStream)body.BaseStream).ToArray();
        // The outer length counts only what follows it (ts plus the commands), not its own two
        // bytes. A 20-byte body, for example, gives a 22-byte frame.
        List<byte> frame = new List<byte>(System.BitConverter.GetBytes(Utils.Reverse((ushort)b.Length)));
        frame.AddRange(b);
        return frame.ToArray();
    }

    /// <summary>
    /// The port serves as a marker, so the order in which commands were handled can be read back
    /// from the list.
    /// </summary>
    static GatewayRespUserCmd Gateway(int port)
    {
        GatewayRespUserCmd cmd = new GatewayRespUserCmd();
        cmd.data.ip = "127.0.0.1";
        cmd.data.port = port;
        return cmd;
    }

    [Fact]
    public void ServiceFramingTakesJoinedAndSplitFramesAndKeepsAPartialTail()
    {
        List<int> ports = new List<int>();
        // The handler records each command's port; Parse only takes bytes, and Process runs the
        // handlers for what Parse took.
        CommandHelper.Register(typeof(GatewayRespUserCmd), c => { ports.Add(((GatewayRespUserCmd)c).data.port); return true; });
        FrameParser parser = new FrameParser();

        // Two commands in one frame, then a second frame in the same read.
        List<byte> joined = new List<byte>(Frame(Gateway(1), Gateway(2)));
        joined.AddRange(Frame(Gateway(3)));
        // Parse returns the number of bytes it consumed, here all of both frames.
        Assert.Equal(joined.Count, parser.Parse(joined.ToArray(), joined.Count));
        parser.Process();
        Assert.Equal(new[] { 1, 2, 3 }, ports);

        // A frame split across two reads: nothing is taken until it is whole, header included.
        byte[] frame = Frame(Gateway(4));
        // The cuts fall inside the outer length (1), inside ts (3) and one byte short of the end.
        // Each time Parse consumes nothing and no command is handled.
        foreach (int cut in new[] { 1, 3, frame.Length - 1 })
        {
            Assert.Equal(0, parser.Parse(frame, cut));
            parser.Process();
            Assert.Equal(3, ports.Count);
        }
        Assert.Equal(frame.Length, parser.Parse(frame, frame.Length));
        parser.Process();
        Assert.Equal(new[] { 1, 2, 3, 4 }, ports);

        // A whole frame followed by the start of the next: the whole one is consumed, the tail kept.
        List<byte> withTail = new List<byte>(Frame(Gateway(5)));
        int whole = withTail.Count;
        // The tail is the first 5 bytes of the next frame: its length, its ts and one byte of the
        // command length.
        withTail.AddRange(new System.ArraySegment<byte>(Frame(Gateway(6)), 0, 5));
        // Only the whole frame is counted as consumed; the tail is left for the caller to send
        // again with more data.
        Assert.Equal(whole, parser.Parse(withTail.ToArray(), withTail.Count));
        parser.Process();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ports);
    }
}
