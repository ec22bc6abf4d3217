// Stand-in for the game's server: the city hub's requests (nickname, announcements, race query) and
// the marquee notices pushed while a client plays, from the account's state.
using System.Collections.Generic;
using Cmd;
using protobuf;

public partial class GameServer
{
    /// <summary>Error codes of the ErrorCode table for a refused nickname.</summary>
    public const int NicknameExist = 6001, NicknameInvalid = 6002;

    /// <summary>The announcements everyone sees (AnnouncementInfoRespCmd); each names its pictures (Texture.&lt;name&gt;.a).</summary>
    public readonly List<pbAnnouncement> Announcements = new List<pbAnnouncement>
    {
        Announcement("新角色露娜来到小镇！@她在冰川上长大，擅长在风雪中穿梭，快去角色界面看看吧。", "Announce_luna"),
        Announcement("周末双倍金币@每周六、周日闯关获得的金币翻倍，别错过哦！", "Announce_gold01", "Announce_gold02"),
    };

    public static pbAnnouncement Announcement(string text, params string[] pictures)
    {
        pbAnnouncement a = new pbAnnouncement();
        a.announcement = text;
        a.picture.AddRange(pictures);
        return a;
    }

    public AnnouncementInfoRespCmd AnnouncementsOf()
    {
        AnnouncementInfoRespCmd cmd = new AnnouncementInfoRespCmd();
        cmd.data.update_list.AddRange(Announcements);
        return cmd;
    }

    /// <summary>
    /// Sets the nickname (nickname_flag 1: named) and answers with the changed fields only; a blank
    /// name or one another account has is refused with its error.
    /// </summary>
    void On(Session s, ChangeNameUserCmd c)
    {
        Account acc = s.Account;
        string name = (c.data.id ?? "").Trim();
        if (acc == null || name.Length == 0)
        {
            s.Send(Error(NicknameInvalid));
            return;
        }
        foreach (Account other in Accounts.Values)
        {
            if (other != acc && other.User.nickname == name)
            {
                s.Send(Error(NicknameExist));
                return;
            }
        }
        acc.User.nickname = name;
        acc.User.nickname_flag = 1;
        UpdateUserRespUserCmd resp = new UpdateUserRespUserCmd();
        resp.data.nickname = name;
        resp.data.nickname_flag = 1;
        s.Send(resp);
    }

    void On(Session s, AnnouncementInfoCmd c)
    {
        s.Send(AnnouncementsOf());
    }

    void On(Session s, QualifyingQueryCmd c)
    {
        if (s.Account != null)
            s.Send(RaceList(s.Account));
    }

    // ======================================================
    // test hooks
    // ======================================================

    /// <summary>A marquee notice (ServerUpdateNoticeCmd) for a client in play: type 1 rolls once, 2 every play_interval.</summary>
    public bool PushNotice(string udid, int id, int type, params string[] lines)
    {
        pbSystemNotice n = new pbSystemNotice();
        n.id = id;
        n.type = type;
        n.begin_timestamp = Now;
        n.end_timestamp = Now + 86400;
        n.play_interval = 300;
        n.content_play_interval = 15;
        n.content_list.AddRange(lines);
        ServerUpdateNoticeCmd cmd = new ServerUpdateNoticeCmd();
        cmd.data.update_list.Add(n);
        return SendTo(udid, cmd);
    }

    /// <summary>The announcements again, unasked, to a client in play.</summary>
    public bool PushAnnouncements(string udid)
    {
        return SendTo(udid, AnnouncementsOf());
    }
}
