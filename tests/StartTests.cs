// The start: first start unpacks data.zip and shows the login panel; a raised resource version
// downloads the changed bundles only; maintenance and an unreachable resource server show boxes.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";

    [Fact]
    public void FirstStartUnpacksAndShowsTheLoginPanel()
    {
        using (GameSession game = new GameSession())
        {
            // The version label ends in the resource version, so r1 is the packaged one.
            game.WaitFor(LoginButton, "label \"v1.0.1.10615(r1)\"");
            Assert.True(File.Exists(Path.Combine(game.Persistent, "MessageBox.a")));
            Assert.True(File.Exists(Path.Combine(game.Persistent, "VersionMD5.a")));
            // After unpacking, the archive's files are in the persistent folder and the archive
            // itself is gone.
            Assert.False(File.Exists(Path.Combine(game.Persistent, "data.zip")));
        }
    }

    /// <summary>
    /// Collects the file names the server answered with 200 under the Android latest path, in log
    /// order. It holds the log's lock while reading.
    /// </summary>
    static string[] Downloads(StringWriter log)
    {
        lock (log)
            return Regex.Matches(log.ToString(), @"GET /sw_res/latest/Android/(\S+) -> 200").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void ARaisedVersionDownloadsExactlyTheChangedBundles()
    {
        // The bundles are copied to a private temp folder so the edits below never touch the
        // repository's assets.
        string bundles = Path.Combine(Path.GetTempPath(), "bundles-" + Path.GetRandomFileName());
        Directory.CreateDirectory(bundles);
        foreach (string f in Directory.GetFiles(Path.Combine(GameSession.RepoRoot, "assets", "Bundles")))
            File.Copy(f, Path.Combine(bundles, Path.GetFileName(f)));
        GameServer server = GameSession.StartServer(bundles);
        StringWriter log = new StringWriter();
        server.Log = log;
        try
        {
            using (GameSession game = new GameSession(server))
            {
                game.WaitFor(LoginButton, "(r1)");
                // The first start takes everything from the packaged data, so nothing is
                // downloaded.
                Assert.Empty(Downloads(log));

                game.Quit();
                // Raising ResourceVersion to 2 and changing the prompt text leaves exactly two
                // bundles different from what the client holds.
                File.WriteAllText(Path.Combine(bundles, "WWWResourceCfg.a"), "{\"type\":\"WWWResourceCfg\",\"name\":\"WWWResourceCfg\",\"fields\":{\"ResourceVersion\":2}}");
                string prompt = File.ReadAllText(Path.Combine(bundles, "PromptBox.a")).Replace("\"确定\"", "\"好的\"");
                File.WriteAllText(Path.Combine(bundles, "PromptBox.a"), prompt);

                game.Restart();
                game.WaitFor("有新的资源需要更新");
                game.Click("MessageBox/btn_sure");
                game.WaitFor(LoginButton, "(r2)");
                // Sorted because only the set matters: the two changed bundles plus VersionMD5.a.
                Assert.Equal(new[] { "PromptBox.a", "VersionMD5.a", "WWWResourceCfg.a" }, Downloads(log).OrderBy(n => n).ToArray());
                Assert.Equal(prompt, File.ReadAllText(Path.Combine(game.Persistent, "PromptBox.a")));

                // Clearing the log lets the next Downloads call see only the third start.
                lock (log) log.GetStringBuilder().Clear();
                game.Restart();
                game.WaitFor(LoginButton, "(r2)");
                // With everything current, only VersionMD5.a is fetched, to compare against.
                Assert.Equal(new[] { "VersionMD5.a" }, Downloads(log));
            }
        }
        finally
        {
            // Runs even when an assert fails, so the server stops and the temp copy is removed.
            server.Stop();
            Directory.Delete(bundles, true);
        }
    }

    [Fact]
    public void MaintenanceShowsItsBox()
    {
        GameServer server = GameSession.StartServer();
        // Stat = 1 is the setting under which the client is expected to show the maintenance box.
        server.Stat = 1;
        try
        {
            using (GameSession game = new GameSession(server))
                game.WaitFor("服务器正在停服维护中", "MessageBox/btn_sure2");
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void AnUnreachableResourceServerShowsTheErrorBox()
    {
        GameServer server = GameSession.StartServer();
        // The server is stopped before the session starts, so the client's first request for
        // update information fails.
        server.Stop();
        using (GameSession game = new GameSession(server))
            game.WaitFor("下载游戏更新信息失败", "MessageBox/btn_sure2");
    }
}
