// Test helper: a game as a player runs it. The server stand-in runs in the test process on free
// ports; the player stand-in runs as its own process from its own start, with a fresh data folder
// (a new device), driven by the typed input of DESIGN.md.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public sealed class GameSession : IDisposable
{
    public readonly GameServer Server;
    public readonly string Persistent;
    readonly bool _ownsServer;
    Process _player;
    readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
    readonly StringBuilder _log = new StringBuilder();

    /// <summary>
    /// A game on a new device. With account, the device's account is made on the server before
    /// the first start and account changes it (e.g. GuideDone for an account past the guide).
    /// </summary>
    public GameSession(GameServer server = null, string persistent = null, Action<GameServer.Account> account = null)
    {
        _ownsServer = server == null;
        Server = server ?? StartServer();
        Persistent = persistent ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        if (account != null)
        {
            Directory.CreateDirectory(Persistent);
            string udid = Guid.NewGuid().ToString("N");
            File.WriteAllText(Path.Combine(Persistent, "device_id"), udid);
            account(Server.GetOrCreateAccount(udid));
        }
        StartPlayer();
    }

    /// <summary>An account that has been through every group of the guide.</summary>
    public static void GuideDone(GameServer.Account account)
    {
        account.User.guide_id = 31;
    }

    /// <summary>A game whose account is past the guide and has signed in today, changed further by change.</summary>
    public static GameSession Veteran(Action<GameServer.Account> change = null, GameServer server = null)
    {
        return new GameSession(server, account: acc =>
        {
            GuideDone(acc);
            acc.User.login_reward_day = 1;
            acc.User.login_reward_timestamp = GameServer.Now;
            if (change != null) change(acc);
        });
    }

    /// <summary>The device's account on the server.</summary>
    public GameServer.Account Account
    {
        get
        {
            lock (Server.Lock)
                return Server.FindAccount(Udid);
        }
    }

    /// <summary>What the screen shows for an object (the text after its path), or a failed test.</summary>
    public static string Line(string screen, string path)
    {
        Match m = Regex.Match(screen, "(^|/)" + Regex.Escape(path) + ": (.*)$", RegexOptions.Multiline);
        Assert.True(m.Success, path + " is not on the screen\n" + screen);
        return m.Groups[2].Value;
    }

    /// <summary>Polls the screen until it no longer shows text.</summary>
    public string WaitWithout(string text, double seconds = 30)
    {
        Stopwatch clock = Stopwatch.StartNew();
        string screen;
        while ((screen = Screen()).Contains(text))
        {
            if (clock.Elapsed.TotalSeconds > seconds)
                throw new TimeoutException("the screen still shows " + text + "\n" + screen + "\n" + Log);
            Thread.Sleep(200);
        }
        return screen;
    }

    public static GameServer StartServer(string bundleDir = null)
    {
        GameServer server = new GameServer { TcpPort = 0, HttpPort = 0, Log = null };
        if (bundleDir != null) server.BundleDir = bundleDir;
        server.Start();
        return server;
    }

    public static string RepoRoot
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    static string PlayerDll
    {
        get
        {
            string config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            return Path.Combine(RepoRoot, "stubs", "Player", "bin", config, "net10.0", "Player.dll");
        }
    }

    /// <summary>The device id the player uses, once it has started.</summary>
    public string Udid { get { return File.ReadAllText(Path.Combine(Persistent, "device_id")).Trim(); } }

    void StartPlayer()
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            StandardOutputEncoding = Encoding.UTF8,
        };
        psi.ArgumentList.Add(PlayerDll);
        psi.ArgumentList.Add("--persistent");
        psi.ArgumentList.Add(Persistent);
        psi.Environment["GAME_SERVER"] = "127.0.0.1:" + Server.TcpPort;
        psi.Environment["GAME_HTTP"] = "127.0.0.1:" + Server.HttpPort;
        _player = Process.Start(psi);
        _player.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
        _player.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_log) _log.AppendLine(e.Data); };
        _player.BeginOutputReadLine();
        _player.BeginErrorReadLine();
    }

    /// <summary>Restarts the player on the same device, as a second start of the app.</summary>
    public void Restart()
    {
        Quit();
        while (_lines.TryTake(out _)) { }
        StartPlayer();
    }

    string ReadLine(double seconds)
    {
        string line;
        if (!_lines.TryTake(out line, TimeSpan.FromSeconds(seconds)))
            throw new TimeoutException("no answer from the player\n" + Log);
        return line;
    }

    /// <summary>Sends one typed command and returns the player's answer.</summary>
    public string Do(string command)
    {
        _player.StandardInput.WriteLine(command);
        _player.StandardInput.Flush();
        return ReadLine(30);
    }

    public void Click(string path) { Assert.Equal("clicked " + path, Do("click " + path)); }

    public void Type(string path, string text) { Assert.Equal("typed " + path, Do("type " + path + " " + text)); }

    public string Screen()
    {
        _player.StandardInput.WriteLine("screen");
        _player.StandardInput.Flush();
        StringBuilder sb = new StringBuilder();
        string line;
        while ((line = ReadLine(30)) != "== end") sb.AppendLine(line);
        return sb.ToString();
    }

    /// <summary>Polls the screen until it shows every given text, or fails after the time bound.</summary>
    public string WaitFor(params string[] texts) { return WaitFor(60, texts); }

    public string WaitFor(double seconds, params string[] texts)
    {
        Stopwatch clock = Stopwatch.StartNew();
        string screen = null;
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            screen = Screen();
            if (Array.TrueForAll(texts, t => screen.Contains(t))) return screen;
            Thread.Sleep(200);
        }
        throw new TimeoutException("screen never showed [" + string.Join(", ", texts) + "]\n" + screen + "\n" + Log);
    }

    public string Log { get { lock (_log) return _log.ToString(); } }

    /// <summary>Waits for the player to quit by itself; false while it still runs after the time.</summary>
    public bool Exited(int milliseconds) { return _player.WaitForExit(milliseconds); }

    public void Quit()
    {
        if (_player == null || _player.HasExited) return;
        try
        {
            _player.StandardInput.WriteLine("quit");
            _player.StandardInput.Flush();
        }
        catch (IOException) { }
        if (!_player.WaitForExit(10000)) _player.Kill(true);
        _player.WaitForExit();
    }

    public void Dispose()
    {
        Quit();
        if (_ownsServer) Server.Stop();
        try { Directory.Delete(Persistent, true); } catch (IOException) { }
    }
}
