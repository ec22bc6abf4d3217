// Stand-in for the game's server and its resource (CDN) server, on this machine: one object that
// serves the resource update over HTTP (Http.cs) and the game protocol over TCP (Connections.cs),
// answering from per-account state kept in memory (Account.cs). Tests can start it in-process;
// Program.cs runs it as a console program. Handlers for each game area are partial-class files
// with methods `void On(Session s, <command type> c)`, found by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using Cmd;
using protobuf;

public partial class GameServer
{
    /// <summary>The address the server listens on and hands out in GatewayRespUserCmd.</summary>
    public string Host = "127.0.0.1";

    /// <summary>TCP port of the game protocol (gateway and game server). 0 picks a free port at Start.</summary>
    public int TcpPort = 17000;

    /// <summary>HTTP port of the resource server. 0 picks a free port at Start.</summary>
    public int HttpPort = 18080;

    /// <summary>The bundle folder served under /sw_res/latest/Android/ (default: the repo's assets/Bundles).</summary>
    public string BundleDir;

    /// <summary>info.json game_server_stat: 0 ok, 1 maintenance.</summary>
    public volatile int Stat;

    /// <summary>info.json game_server_maintain_timestamp (unix seconds).</summary>
    public volatile int MaintainTimestamp;

    /// <summary>Where requests, commands and errors are logged (stderr by default; null for none).</summary>
    public TextWriter Log = Console.Error;

    /// <summary>
    /// Held while a command is handled and by every test hook, so handlers and tests never see an
    /// account half changed. Take it to read or change Accounts while the server runs.
    /// </summary>
    public readonly object Lock = new object();

    /// <summary>Every account, by udid (LoginUserCmd.data.udid), for the server's lifetime.</summary>
    public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();

    /// <summary>The marquee notices sent at login (GainLoginNoticeCmd), the same for everyone.</summary>
    public readonly List<pbSystemNotice> Notices = new List<pbSystemNotice>();

    private readonly Random m_random = new Random();
    private int m_nextUserId = 100001;
    private volatile bool m_running;

    public GameServer()
    {
        BundleDir = FindBundleDir();
        InitDispatch();
        SeedNotices();
    }

    public bool Running
    {
        get { return m_running; }
    }

    /// <summary>Opens both listeners; the ports are the bound ones afterwards.</summary>
    public void Start()
    {
        if (m_running)
            return;
        m_running = true;
        if (!Directory.Exists(BundleDir))
            Write("warning: bundle folder {0} does not exist", BundleDir);
        StartTcp();
        StartHttp();
        Write("listening: tcp {0}:{1}, http http://{0}:{2}/, bundles {3}", Host, TcpPort, HttpPort, BundleDir);
    }

    /// <summary>
    /// Sends the close notice to every connected client, then closes both listeners and every
    /// connection, so a client sees the server gone.
    /// </summary>
    public void Stop()
    {
        if (!m_running)
            return;
        foreach (Session s in Sessions)
            s.Send(CloseNotice(Now));
        m_running = false;
        StopHttp();
        StopTcp();
        Write("stopped");
    }

    // ======================================================
    // accounts
    // ======================================================

    public Account FindAccount(string udid)
    {
        Account acc;
        lock (Lock)
            return udid != null && Accounts.TryGetValue(udid, out acc) ? acc : null;
    }

    public Account FindAccountById(int userId)
    {
        lock (Lock)
        {
            foreach (Account acc in Accounts.Values)
                if (acc.User.id == userId)
                    return acc;
            return null;
        }
    }

    /// <summary>The account of this udid, made with the starting values when it is new.</summary>
    public Account GetOrCreateAccount(string udid)
    {
        lock (Lock)
        {
            Account acc;
            if (!Accounts.TryGetValue(udid, out acc))
            {
                acc = Account.Create(udid, m_nextUserId++, new Tables(BundleDir), Now);
                Accounts.Add(udid, acc);
                Write("new account {0} for udid {1}", acc.User.id, udid);
            }
            return acc;
        }
    }

    /// <summary>Server time, unix seconds.</summary>
    public static int Now
    {
        get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    int NewSessionId()
    {
        return m_random.Next(1, int.MaxValue);
    }

    // ======================================================
    // sending to a client (tests use these too)
    // ======================================================

    /// <summary>Sends commands, as one frame, to the connection the account last logged in on.</summary>
    public bool SendTo(string udid, params Command[] cmds)
    {
        lock (Lock)
        {
            Account acc = FindAccount(udid);
            Session s = acc == null ? null : acc.Session;
            if (s == null)
            {
                Write("no connection for udid {0}", udid);
                return false;
            }
            return s.Send(cmds);
        }
    }

    /// <summary>KickRespUserCmd: the client shows a box and quits.</summary>
    public bool Kick(string udid)
    {
        return SendTo(udid, new KickRespUserCmd());
    }

    /// <summary>ServrCloseUserCmd: the server closes at time (unix seconds); the client stops and quits.</summary>
    static ServrCloseUserCmd CloseNotice(int time)
    {
        ServrCloseUserCmd cmd = new ServrCloseUserCmd();
        cmd.data.id = time;
        return cmd;
    }

    /// <summary>ErrorRespUserCmd with this code (see E_ERROR_CODE and the error code table).</summary>
    public bool SendError(string udid, int code)
    {
        return SendTo(udid, Error(code));
    }

    public static ErrorRespUserCmd Error(int code)
    {
        ErrorRespUserCmd cmd = new ErrorRespUserCmd();
        cmd.data.error_code = code;
        return cmd;
    }

    // ======================================================
    // helpers
    // ======================================================

    internal void Write(string format, params object[] args)
    {
        TextWriter log = Log;
        if (log == null)
            return;
        string line = "[GameServer " + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + (args.Length == 0 ? format : string.Format(format, args));
        lock (log)
            log.WriteLine(line);
    }

    /// <summary>The repo's assets/Bundles, looked for above the program's folder, then above the working folder.</summary>
    public static string FindBundleDir()
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "assets", "Bundles");
                if (Directory.Exists(candidate))
                    return candidate;
            }
        }
        return Path.Combine(Directory.GetCurrentDirectory(), "assets", "Bundles");
    }

    void SeedNotices()
    {
        int now = Now;

        // Type 1 rolls once after login.
        pbSystemNotice welcome = new pbSystemNotice();
        welcome.id = 1;
        welcome.type = 1;
        welcome.begin_timestamp = now;
        welcome.end_timestamp = now + 7 * 86400;
        welcome.play_interval = 0;
        welcome.content_play_interval = 10;
        welcome.content_list.Add("欢迎来到游戏！每天登录都可以领取奖励哦~");
        Notices.Add(welcome);

        // Type 2 rolls its lines again every play_interval seconds between begin and end.
        pbSystemNotice tips = new pbSystemNotice();
        tips.id = 2;
        tips.type = 2;
        tips.begin_timestamp = now;
        tips.end_timestamp = now + 30 * 86400;
        tips.play_interval = 300;
        tips.content_play_interval = 15;
        tips.content_list.Add("排位赛火热进行中，报名参赛赢取金币和钻石！");
        tips.content_list.Add("完成每日任务和成就可以获得丰厚奖励。");
        Notices.Add(tips);
    }
}
