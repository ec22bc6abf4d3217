// Stand-in for the game's server: the hub's rewards (achievements, the daily quest, mail, the 7-day
// sign-in), each claimed from the account's state and answered with the item, user and list updates
// that follow; what the account does advances the daily quest and the achievements (Progress);
// AccountChanges gives rewards and takes prices (the shop uses it too).
using System.Collections.Generic;
using Cmd;
using LitJson;
using protobuf;

public partial class GameServer
{
    /// <summary>Codes of the ErrorCode table the reward and shop answers refuse with.</summary>
    public static class RewardErrors
    {
        public const int GoldShort = 2001, DiamondShort = 2002, ItemMissing = 2005;
        public const int MailMissing = 5001, RewardTaken = 5002, RewardNotDone = 5003;
        public const int OrderFail = 7001;
    }

    /// <summary>Item id of vigor (Item table, type 5).</summary>
    public const int VigorItemId = 3;

    /// <summary>Quests a day (the client shows seq_n of 3).</summary>
    public const int DailyQuestsPerDay = 3;

    /// <summary>The client counts days from midnight at UTC+8 (LoginSignWindow.DiffDay).</summary>
    public static int DayOf(int unixSeconds)
    {
        return (unixSeconds + 28800) / 86400;
    }

    Tables m_rewardTables;

    /// <summary>The config tables, read once from BundleDir.</summary>
    Tables RewardTables
    {
        get { return m_rewardTables ?? (m_rewardTables = new Tables(BundleDir)); }
    }

    /// <summary>
    /// What rewards and prices changed on an account: currencies and vigor live in the user,
    /// characters in the player list, the rest in the items. Updates() are the answers that tell
    /// the client, the user with the changed fields only.
    /// </summary>
    public sealed class AccountChanges
    {
        readonly Account m_acc;
        readonly Tables m_tables;
        readonly pbUser m_user = new pbUser();
        bool m_userChanged;
        readonly List<pbItem> m_items = new List<pbItem>();
        readonly List<pbPlayer> m_players = new List<pbPlayer>();

        public AccountChanges(Account acc, Tables tables)
        {
            m_acc = acc;
            m_tables = tables;
        }

        public void Give(int baseId, int num)
        {
            pbUser u = m_acc.User;
            if (baseId == Account.DiamondItemId)
            {
                u.diamond = u.diamond + num;
                m_user.diamond = u.diamond;
            }
            else if (baseId == Account.GoldItemId)
            {
                u.gold = u.gold + num;
                m_user.gold = u.gold;
            }
            else if (baseId == VigorItemId)
            {
                u.vigor = u.vigor + num;
                if (u.vigor >= Account.VigorMax)
                    u.vigor_recover_timestamp = 0;
                m_user.vigor = u.vigor;
                m_user.vigor_recover_timestamp = u.vigor_recover_timestamp;
            }
            else if (m_tables.Has("Player", baseId))
            {
                pbPlayer p = m_acc.FindPlayer(baseId);
                if (p != null && p.state == 2)
                    return;
                if (p == null)
                {
                    p = new pbPlayer();
                    p.base_id = baseId;
                    p.lv = 1;
                    m_acc.Players.Add(p);
                }
                p.state = 2;
                p.timeout_timestamp = 0;
                if (!m_players.Contains(p))
                    m_players.Add(p);
                return;
            }
            else
            {
                pbItem item = m_acc.AddItem(baseId, num);
                if (!m_items.Contains(item))
                    m_items.Add(item);
                return;
            }
            m_userChanged = true;
        }

        public void Give(List<pbRewardItem> rewards)
        {
            foreach (pbRewardItem r in rewards)
                Give(r.base_id, r.num);
        }

        /// <summary>Takes a price in diamonds or gold; false, with nothing taken, when short.</summary>
        public bool Pay(int baseId, int num)
        {
            int has = baseId == Account.DiamondItemId ? m_acc.User.diamond : m_acc.User.gold;
            if (has < num)
                return false;
            Give(baseId, -num);
            return true;
        }

        public Command[] Updates()
        {
            List<Command> cmds = new List<Command>();
            if (m_userChanged)
            {
                UpdateUserRespUserCmd user = new UpdateUserRespUserCmd();
                user.data = m_user;
                cmds.Add(user);
            }
            if (m_items.Count > 0)
            {
                UpdateItemRespUserCmd items = new UpdateItemRespUserCmd();
                items.data.update_list.AddRange(m_items);
                cmds.Add(items);
            }
            if (m_players.Count > 0)
            {
                ChangePlayerRespUserCmd players = new ChangePlayerRespUserCmd();
                players.data.update_list.AddRange(m_players);
                cmds.Add(players);
            }
            return cmds.ToArray();
        }

        /// <summary>The user update sent by Updates(), to which an answer adds its own fields.</summary>
        public pbUser UserUpdate
        {
            get { m_userChanged = true; return m_user; }
        }
    }

    /// <summary>Sends the updates, then the answer that makes the client show the result.</summary>
    static void SendAll(Session s, AccountChanges changes, params Command[] after)
    {
        List<Command> cmds = new List<Command>(changes.Updates());
        cmds.AddRange(after);
        s.Send(cmds.ToArray());
    }

    // ======================================================
    // achievements
    // ======================================================

    /// <summary>
    /// A finished achievement (state 2) gives its reward; the slot then takes the next achievement
    /// of its chain (next_id) with the count so far, or stays rewarded (state 3) at the chain's end.
    /// </summary>
    void On(Session s, GainAchievementRewardCmd c)
    {
        Account acc = s.Account;
        pbAchievement a = acc.Achievements.Find(x => x.id == c.data.id);
        if (a == null || a.state != 2)
        {
            s.Send(Error(a != null && a.state == 3 ? RewardErrors.RewardTaken : RewardErrors.RewardNotDone));
            return;
        }
        Dictionary<string, JsonData> row = RewardTables.Row("Achievement", a.base_id);
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        changes.Give(Tables.Int(row, "reward_base_id"), Tables.Int(row, "reward_num"));

        Dictionary<string, JsonData> next = RewardTables.Row("Achievement", Tables.Int(row, "next_id"));
        if (next != null)
        {
            a.base_id = Tables.Int(next, "id");
            a.need_times = Tables.Int(next, "trigger_args", 1);
            a.state = a.times >= a.need_times ? 2 : 1;
        }
        else
        {
            a.state = 3;
        }

        AchievementDataUpdateCmd update = new AchievementDataUpdateCmd();
        update.data.update_list.Add(a);
        GainAchievementRewardCmd reply = new GainAchievementRewardCmd();
        reply.data.id = a.id;
        SendAll(s, changes, update, reply);
    }

    // ======================================================
    // the daily quest
    // ======================================================

    /// <summary>
    /// A done quest (state 2) gives its reward; the next quest of the table follows, up to three a
    /// day, after which the day's quests are rewarded (state 3).
    /// </summary>
    void On(Session s, GainDailyRewardCmd c)
    {
        Account acc = s.Account;
        pbDailyQuest q = acc.DailyQuest;
        if (q.state != 2)
        {
            s.Send(Error(q.state == 3 ? RewardErrors.RewardTaken : RewardErrors.RewardNotDone));
            return;
        }
        Dictionary<string, JsonData> row = RewardTables.Row("DailyQuest", q.base_id);
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        changes.Give(Tables.Int(row, "reward_base_id"), Tables.Int(row, "reward_num"));

        List<Dictionary<string, JsonData>> rows = RewardTables.Rows("DailyQuest");
        if (q.seq_n < DailyQuestsPerDay && rows != null && rows.Count > 0)
        {
            Dictionary<string, JsonData> next = rows[(rows.IndexOf(row) + 1) % rows.Count];
            q.seq_n = q.seq_n + 1;
            q.base_id = Tables.Int(next, "id");
            q.times = 0;
            q.need_times = Tables.Int(next, "trigger_args", 1);
            q.state = 1;
        }
        else
        {
            q.state = 3;
        }
        SendAll(s, changes, DailyQuestOf(acc));
    }

    // ======================================================
    // progress of the daily quest and the achievements
    // ======================================================

    /// <summary>The daily quests start again on a new server day (DayOf, as the sign-in counts); true when they did.</summary>
    bool StartNewDay(Account acc)
    {
        if (DayOf(Now) == acc.DailyQuestDay)
            return false;
        acc.StartDailyQuests(RewardTables, Now);
        return true;
    }

    /// <summary>
    /// Counts what the account did toward today's quest and its achievements, each by its row's
    /// trigger (its target, need_times, is the row's trigger_args): a run's result adds what the run
    /// did, and what the account holds (stars, characters) is counted again. A count that reaches
    /// its target makes the reward ready (state 2). Returns the updates of what changed.
    /// </summary>
    List<Command> Progress(Account acc, pbKuPaoResult run, int levelStars)
    {
        List<Command> updates = new List<Command>();
        bool questChanged = StartNewDay(acc);
        pbDailyQuest q = acc.DailyQuest;
        int times = q.state == 1 ? Counted(RewardTables.Row("DailyQuest", q.base_id), q.times, acc, run, levelStars) : q.times;
        if (times != q.times)
        {
            q.times = times;
            q.state = times >= q.need_times ? 2 : 1;
            questChanged = true;
        }
        if (questChanged)
            updates.Add(DailyQuestOf(acc));

        AchievementDataUpdateCmd achievements = new AchievementDataUpdateCmd();
        foreach (pbAchievement a in acc.Achievements)
        {
            times = Counted(RewardTables.Row("Achievement", a.base_id), a.times, acc, run, levelStars);
            if (a.state == 3 || times == a.times)
                continue;
            a.times = times;
            if (times >= a.need_times)
                a.state = 2;
            achievements.data.update_list.Add(a);
        }
        if (achievements.data.update_list.Count > 0)
            updates.Add(achievements);
        return updates;
    }

    /// <summary>
    /// A count after what the account did, by the trigger of the quest's or achievement's row: run
    /// is the result of a run (null for none), levelStars the stars a level run won.
    /// </summary>
    static int Counted(Dictionary<string, JsonData> row, int times, Account acc, pbKuPaoResult run, int levelStars)
    {
        string trigger = Tables.Str(row, "trigger");
        if (trigger == "dungeon_stars")
            return acc.User.dungeon_total_stars;
        if (trigger == "own_players")
            return acc.Players.FindAll(p => p.state == 2).Count;
        if (run == null)
            return times;
        switch (trigger)
        {
            case "kupao_times": return times + 1;
            case "fly_distance": return times + run.fly_distance;
            case "fly_distance_once": return System.Math.Max(times, run.fly_distance);
            case "collect_gold": return times + run.gold;
            case "jump_times": return times + run.jump_times;
            case "rainbow_times": return times + run.rainbow_times;
            case "use_skill": return times + run.use_player_skill;
            case "dungeon_times": return levelStars > 0 ? times + 1 : times;
            default: return times;
        }
    }

    // ======================================================
    // mail
    // ======================================================

    /// <summary>One mail: its items are given and the mail is gone.</summary>
    void On(Session s, GainEmailRewardCmd c)
    {
        Account acc = s.Account;
        pbMail mail = acc.Mails.Find(m => m.id == c.data.id);
        if (mail == null)
        {
            s.Send(Error(RewardErrors.MailMissing));
            return;
        }
        GainEmailRewardCmd reply = new GainEmailRewardCmd();
        reply.data.id = mail.id;
        ClaimMails(s, new List<pbMail> { mail }, reply);
    }

    /// <summary>Every mail at once.</summary>
    void On(Session s, GainEmailAllRewardCmd c)
    {
        if (s.Account.Mails.Count == 0)
        {
            s.Send(Error(RewardErrors.MailMissing));
            return;
        }
        ClaimMails(s, new List<pbMail>(s.Account.Mails), new GainEmailAllRewardCmd());
    }

    void ClaimMails(Session s, List<pbMail> mails, Command reply)
    {
        Account acc = s.Account;
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        UpdateEmailListCmd list = new UpdateEmailListCmd();
        foreach (pbMail mail in mails)
        {
            changes.Give(mail.item_list);
            acc.Mails.Remove(mail);
            pbMail gone = new pbMail();
            gone.id = mail.id;
            list.data.delete_list.Add(gone);
        }
        SendAll(s, changes, list, reply);
    }

    // ======================================================
    // the 7-day sign-in
    // ======================================================

    /// <summary>
    /// Once a day: the day after the last one signed, or day 1 again after a finished week, a
    /// missed day or when never signed (the same rule as the client's strip).
    /// </summary>
    void On(Session s, GainLoginRewardUserCmd c)
    {
        Account acc = s.Account;
        pbUser u = acc.User;
        int now = Now;
        int days = DayOf(now) - DayOf(u.login_reward_timestamp);
        if (days <= 0)
        {
            s.Send(Error(RewardErrors.RewardTaken));
            return;
        }
        int day = u.login_reward_timestamp == 0 || days > 1 || u.login_reward_day >= 7 ? 1 : u.login_reward_day + 1;
        Dictionary<string, JsonData> row = RewardTables.Row("LoginReward", day, "day");
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        changes.Give(Tables.Int(row, "base_id"), Tables.Int(row, "num"));
        u.login_reward_day = day;
        u.login_reward_timestamp = now;
        changes.UserUpdate.login_reward_day = day;
        changes.UserUpdate.login_reward_timestamp = now;
        SendAll(s, changes);
    }
}
