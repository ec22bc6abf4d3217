// Stand-in for the game's server: the server side of a run, from the account's state and the run
// that EnterKuPaoUserCmd began (Map.cs): the revive (RevivePlayerUserCmd), the result
// (KuPaoResultCmd: gold, experience and level, scores (a challenge's bests), treasure boxes, a
// race's score, a level's stars and rewards) and the start items used in a run left early
// (KuPaoCloseDeductCmd).
using System;
using System.Collections.Generic;
using Cmd;
using LitJson;
using protobuf;

public partial class GameServer
{
    /// <summary>Diamonds a revive costs: in a challenge the n-th costs n times this (HUDWindow's offer), in a level always this.</summary>
    public const int ReviveDiamonds = 20;

    /// <summary>The item a treasure box picked up in a run stands for (TreasureBoxDataMgr); it opens at the result.</summary>
    public const int TreasureBoxItemId = 21006;

    /// <summary>The run an account is in: its start (type 1 challenge, 2 race of sub_type, 3 level) and the diamond revives so far.</summary>
    sealed class Run
    {
        public int Type, SubType, DiamondRevives;
    }

    readonly Dictionary<Account, Run> m_runs = new Dictionary<Account, Run>();

    /// <summary>A new run: called by EnterKuPaoUserCmd once the start is granted.</summary>
    void BeginRun(Account acc, pbKuPaoStart start)
    {
        m_runs[acc] = new Run { Type = start.type, SubType = start.sub_type };
    }

    Run RunOf(Account acc)
    {
        Run run;
        if (!m_runs.TryGetValue(acc, out run))
            m_runs[acc] = run = new Run { Type = 1 };
        return run;
    }

    static int ReviveCost(int runType, int nth)
    {
        return runType == 3 ? ReviveDiamonds : ReviveDiamonds * nth;
    }

    /// <summary>
    /// The team flies on: a revive item is used when held, else the revive's diamonds are taken;
    /// refused when short. The answer carries the request's id back (2: the whole team).
    /// </summary>
    void On(Session s, RevivePlayerUserCmd c)
    {
        Account acc = s.Account;
        Run run = RunOf(acc);
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        pbItem item = acc.FindItem(Account.ReviveItemId);
        if (item != null && item.num > 0)
        {
            changes.Give(Account.ReviveItemId, -1);
        }
        else
        {
            if (!changes.Pay(Account.DiamondItemId, ReviveCost(run.Type, run.DiamondRevives + 1)))
            {
                s.Send(Error(RewardErrors.DiamondShort));
                return;
            }
            run.DiamondRevives++;
        }
        RevivePlayerRespUserCmd reply = new RevivePlayerRespUserCmd();
        reply.data.id = c.data.id;
        SendAll(s, changes, reply);
    }

    /// <summary>
    /// The run's result: the start items it used are taken, its gold given, its experience added
    /// (each level completed gives its gold), its score kept as last (a challenge run's also as best
    /// and weekly best), each treasure box opened into a treasure award, other items got given; a race
    /// run enters its score in the race, a level run its stars (counted from what the run reports) with
    /// their rewards, whose experience stands for the run's; the run counts toward the daily quest
    /// and the achievements. The user, item, level, rank and progress changes go first, the answer
    /// last.
    /// </summary>
    void On(Session s, KuPaoResultCmd c)
    {
        Account acc = s.Account;
        pbKuPaoResult r = c.data;
        Run run = RunOf(acc);
        m_runs.Remove(acc);
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        List<Command> answer = new List<Command>();
        ReceiveKuPaoResultCmd ack = new ReceiveKuPaoResultCmd();

        foreach (pbRewardItem used in r.use_item_list)
            changes.Give(used.base_id, -used.num);
        changes.Give(Account.GoldItemId, r.gold);
        foreach (pbRewardItem got in r.get_item_list)
        {
            if (got.base_id != TreasureBoxItemId)
            {
                changes.Give(got.base_id, got.num);
                continue;
            }
            List<Dictionary<string, JsonData>> awards = RewardTables.Rows("TreasureAward").FindAll(a => Tables.Int(a, "item_id") != 0);
            for (int i = 0; i < got.num; ++i)
            {
                Dictionary<string, JsonData> award = awards[m_random.Next(awards.Count)];
                pbRewardItem reward = Reward(Tables.Int(award, "item_id"), Tables.Int(award, "award_count"));
                changes.Give(reward.base_id, reward.num);
                ack.data.treasure_box_reward_list.Add(reward);
            }
        }

        int exp = r.exp;
        int stars = 0;
        if (r.type == 3)
        {
            int id = acc.User.dungeon_last_id;
            Dictionary<string, JsonData> level = RewardTables.Row("Dungeon", id);
            pbDungeon before = acc.FindDungeon(id);
            stars = Stars(level, r);
            exp = 0;
            foreach (pbRewardItem reward in LevelRewards(level, before == null ? -1 : before.stars, stars))
            {
                if (reward.base_id == Account.ExpItemId)
                    exp += reward.num;
                else
                    changes.Give(reward.base_id, reward.num);
            }
            answer.Add(DungeonUpdate(RecordDungeon(acc, id, stars, r.score).ToArray()));
            changes.UserUpdate.dungeon_total_stars = acc.User.dungeon_total_stars;
            changes.UserUpdate.dungeon_biggest_id = acc.User.dungeon_biggest_id;
        }
        AddExp(acc, changes, exp);

        pbUser u = acc.User;
        u.last_score = r.score;
        changes.UserUpdate.last_score = u.last_score;
        if (r.type == 1)
        {
            u.best_score = Math.Max(u.best_score, r.score);
            u.weekly_best_score = Math.Max(u.weekly_best_score, r.score);
            changes.UserUpdate.best_score = u.best_score;
            changes.UserUpdate.weekly_best_score = u.weekly_best_score;
        }

        if (r.type == 2)
        {
            pbQualifying race = acc.Races.Find(q => q.type == run.SubType);
            pbQualifyingUser me = race == null ? null : race.user_list.Find(q => q.user_id == u.id);
            if (me != null && r.score > me.score)
            {
                me.score = r.score;
                me.timestamp = Now;
            }
            answer.Add(RaceRanks(acc));
        }

        answer.AddRange(Progress(acc, r, stars));
        answer.Add(ack);
        SendAll(s, changes, answer.ToArray());
    }

    /// <summary>A run left early (or before an in-run purchase): the start items it used are taken.</summary>
    void On(Session s, KuPaoCloseDeductCmd c)
    {
        AccountChanges changes = new AccountChanges(s.Account, RewardTables);
        foreach (pbRewardItem used in c.data.use_item_list)
            changes.Give(used.base_id, -used.num);
        SendAll(s, changes, new KuPaoCloseDeductRespCmd());
    }

    /// <summary>Levels at which team slots 2 and 3 open (CityWindow.OnTeamPos2/3, CharacterWindow.OnTeamThree).</summary>
    public const int TeamSlot2Level = 4, TeamSlot3Level = 10;

    /// <summary>
    /// Experience added; each level completed (while the UserLv table goes on) gives its row's gold,
    /// and the levels of the team slots open them.
    /// </summary>
    void AddExp(Account acc, AccountChanges changes, int exp)
    {
        pbUser u = acc.User;
        u.exp = u.exp + exp;
        Dictionary<string, JsonData> row;
        while ((row = RewardTables.Row("UserLv", u.lv, "lv")) != null && RewardTables.Has("UserLv", u.lv + 1, "lv")
            && u.exp >= Tables.Int(row, "cur_need_exp"))
        {
            u.exp = u.exp - Tables.Int(row, "cur_need_exp");
            u.lv = u.lv + 1;
            changes.Give(Account.GoldItemId, Tables.Int(row, "gold"));
        }
        int slots = u.lv >= TeamSlot3Level ? 3 : u.lv >= TeamSlot2Level ? 2 : 1;
        if (slots > u.open_team_pos)
        {
            u.open_team_pos = slots;
            changes.UserUpdate.open_team_pos = slots;
        }
        changes.UserUpdate.exp = u.exp;
        changes.UserUpdate.lv = u.lv;
    }

    /// <summary>
    /// A level's stars from the run's report: how many of its star goals (star_1..3 args, in
    /// order) the counted value reaches, as the client counts them (User.GetObjectiveNum).
    /// </summary>
    static int Stars(Dictionary<string, JsonData> level, pbKuPaoResult r)
    {
        int type = Tables.Int(level, "objective_type");
        int stars = 0;
        for (int star = 1; star <= 3; ++star)
        {
            JsonData args = JsonMapper.ToObject(Tables.Str(level, "star_" + star))["args"];
            bool item = type == 7 || type == 8 || type == 9 || type == 14;
            int need = AsInt(args[item ? 1 : 0], 0);
            int num;
            switch (type)
            {
                case 1: case 13: num = r.fly_distance; break;
                case 2: num = r.fly_seconds; break;
                case 3: num = r.fly_seconds_magnet; break;
                case 4: num = r.fly_seconds_accelerator; break;
                case 5: num = r.fly_seconds_golden_star; break;
                case 6: num = r.jump_obstacle_times; break;
                case 7: case 14:
                    pbRewardItem picked = r.pick_up_item_list.Find(p => p.base_id == AsInt(args[0], 0));
                    num = picked == null ? 0 : picked.num;
                    break;
                case 8: num = r.pickup_item_magnet; break;
                case 9: num = r.pickup_item_rainbow; break;
                case 10: num = r.rainbow_times; break;
                case 11: num = r.dodge_boss_times; break;
                case 12: num = r.score; break;
                default: num = 0; break;
            }
            if (num < need)
                break;
            stars = star;
        }
        return stars;
    }

    /// <summary>
    /// A level's rewards for the stars of a run, as the client lists them (User.GetLevelReward):
    /// past the best before, the new stars' "reward" and the old ones' "fixed_reward"; otherwise
    /// the "fixed_reward" of the stars won.
    /// </summary>
    static List<pbRewardItem> LevelRewards(Dictionary<string, JsonData> level, int before, int stars)
    {
        List<pbRewardItem> rewards = new List<pbRewardItem>();
        for (int star = 1; star <= stars; ++star)
        {
            string kind = stars > before && star > before ? "reward" : "fixed_reward";
            JsonData goal = JsonMapper.ToObject(Tables.Str(level, "star_" + star));
            if (goal.Keys.Contains(kind))
                foreach (JsonData r in goal[kind])
                    rewards.Add(Reward(AsInt(r["base_id"], 0), AsInt(r["num"], 0)));
        }
        return rewards;
    }
}
