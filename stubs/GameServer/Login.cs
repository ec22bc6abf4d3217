// Stand-in for the game's server: gateway, login, session check, heartbeat and user refresh, and
// the data the client's handlers expect at login (HandleHelper), each computed from the account.
using System;
using Cmd;
using protobuf;

public partial class GameServer
{
    /// <summary>Seconds a login session stays valid.</summary>
    public const int SessionSeconds = 7 * 86400;

    /// <summary>The gateway names the game server: this one (the client's GAME_SERVER sends it here anyway).</summary>
    void On(Session s, GatewayUserCmd c)
    {
        // id is the user id the device saved at its last login (0 at the first).
        if (c.data.id != 0)
            Write("#{0} gateway for user {1} ({2})", s.Id, c.data.id, FindAccountById(c.data.id) == null ? "unknown" : "known");
        GatewayRespUserCmd resp = new GatewayRespUserCmd();
        resp.data.ip = Host;
        resp.data.port = TcpPort;
        s.Send(resp);
    }

    /// <summary>The device report sent first on every game server connection; kept, no answer.</summary>
    void On(Session s, StartUpInfoCmd c)
    {
        s.StartUpInfo = c.data;
        if (s.Account != null)
            s.Account.StartUpInfo = c.data;
    }

    /// <summary>
    /// Finds or makes the account of the udid, opens a new session (an older connection of the
    /// account is kicked), and sends the login answer, then everything the client keeps about the
    /// account, and the user last: its handler enters the city, so the rest must be in place before.
    /// </summary>
    void On(Session s, LoginUserCmd c)
    {
        string udid = !string.IsNullOrEmpty(c.data.udid) ? c.data.udid : c.data.phone_id;
        if (string.IsNullOrEmpty(udid))
        {
            Write("#{0} login without udid", s.Id);
            s.Send(Error((int)E_ERROR_CODE.BACK_LOGIN_UNKNOWERROR));
            return;
        }

        Account acc = GetOrCreateAccount(udid);
        int now = Now;
        acc.SessionId = NewSessionId();
        acc.SessionExpiration = now + SessionSeconds;
        if (acc.Session != null && acc.Session != s)
            Kick(udid);
        Bind(s, acc);
        acc.RecoverVigor(now);
        StartNewDay(acc);
        OpenSpecialDungeons(acc, now);

        LoginRespUserCmd login = new LoginRespUserCmd();
        login.data.session = acc.SessionId;
        login.data.session_expiration_timestamp = acc.SessionExpiration;

        s.Send(login,
            QueryDate(),
            PlayerList(acc),
            ItemList(acc),
            MailList(acc),
            AchievementList(acc),
            DailyQuestOf(acc),
            DungeonList(acc),
            LoginNotices(),
            AnnouncementsOf(),
            RaceList(acc),
            UserOf(acc));
    }

    /// <summary>Resumes the session of a reconnecting client; a wrong or old session is SESSIONDIFF.</summary>
    void On(Session s, SessionCheckUserCmd c)
    {
        Account acc = FindAccountById(c.data.user_id);
        if (acc == null || acc.SessionId == 0 || acc.SessionId != c.data.session || Now > acc.SessionExpiration)
        {
            Write("#{0} session check failed for user {1}", s.Id, c.data.user_id);
            s.Send(Error((int)E_ERROR_CODE.BACK_LOGIN_SESSIONDIFF));
            return;
        }
        Bind(s, acc);
        s.Send(new SessionCheckRespUserCmd());
    }

    void On(Session s, TickCmd c)
    {
        s.Send(new TickRespCmd());
    }

    void On(Session s, UpdateUserCmd c)
    {
        s.Account.RecoverVigor(Now);
        UpdateUserRespUserCmd resp = new UpdateUserRespUserCmd();
        resp.data = s.Account.User;
        s.Send(resp);
    }

    void On(Session s, EntryGameUserCmd c)
    {
        s.Send(new EntryGameRespUserCmd());
    }

    /// <summary>The connection now speaks for the account; an older connection of it no longer does.</summary>
    void Bind(Session s, Account acc)
    {
        if (acc.Session != null && acc.Session != s)
            acc.Session.Account = null;
        acc.Session = s;
        s.Account = acc;
        if (s.StartUpInfo != null)
            acc.StartUpInfo = s.StartUpInfo;
    }

    // ======================================================
    // answers computed from the account (for other areas too)
    // ======================================================

    public static QueryDateRespUserCmd QueryDate()
    {
        QueryDateRespUserCmd cmd = new QueryDateRespUserCmd();
        cmd.data.timestamp = Now;
        return cmd;
    }

    public static UserRespUserCmd UserOf(Account acc)
    {
        UserRespUserCmd cmd = new UserRespUserCmd();
        cmd.data = acc.User;
        return cmd;
    }

    public static GetPlayerRespUserCmd PlayerList(Account acc)
    {
        GetPlayerRespUserCmd cmd = new GetPlayerRespUserCmd();
        cmd.data.update_list.AddRange(acc.Players);
        return cmd;
    }

    public static GainItemRespUserCmd ItemList(Account acc)
    {
        GainItemRespUserCmd cmd = new GainItemRespUserCmd();
        cmd.data.update_list.AddRange(acc.Items.FindAll(i => i.num > 0));
        return cmd;
    }

    public static GainEmailListCmd MailList(Account acc)
    {
        GainEmailListCmd cmd = new GainEmailListCmd();
        cmd.data.update_list.AddRange(acc.Mails);
        return cmd;
    }

    public static AchievementInitCmd AchievementList(Account acc)
    {
        AchievementInitCmd cmd = new AchievementInitCmd();
        cmd.data.update_list.AddRange(acc.Achievements);
        return cmd;
    }

    public static DailyQuestCmd DailyQuestOf(Account acc)
    {
        DailyQuestCmd cmd = new DailyQuestCmd();
        cmd.data = acc.DailyQuest;
        return cmd;
    }

    public static HistoricalDungeonStateRespCmd DungeonList(Account acc)
    {
        HistoricalDungeonStateRespCmd cmd = new HistoricalDungeonStateRespCmd();
        cmd.data.update_list.AddRange(acc.Dungeons);
        return cmd;
    }

    public GainLoginNoticeCmd LoginNotices()
    {
        GainLoginNoticeCmd cmd = new GainLoginNoticeCmd();
        cmd.data.update_list.AddRange(Notices);
        return cmd;
    }

    public static QualifyingQueryAnswerCmd RaceList(Account acc)
    {
        QualifyingQueryAnswerCmd cmd = new QualifyingQueryAnswerCmd();
        cmd.data.timestamp = Now;
        cmd.data.update_list.AddRange(acc.Races);
        return cmd;
    }
}
