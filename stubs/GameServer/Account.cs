// Stand-in for the game's server: an account and its state, kept in memory for the server's
// lifetime. Every answer is computed from it. A new account gets small starting values so that
// each screen of the client has something to show (see Create).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;
using protobuf;

public partial class GameServer
{
    public sealed class Account
    {
        /// <summary>Vigor a new account has, and the most that recovers by time.</summary>
        public const int VigorMax = 5;
        /// <summary>Seconds per recovered vigor point (the client counts the same: FlyAwayWindow, LevelWindow).</summary>
        public const int VigorRecoverSeconds = 600;
        /// <summary>
        /// Item ids: the currencies diamond 1 and gold 2 (the client's cost types, LevelWindow, and the
        /// Item table, type 5), exp 4 (User.GetLevelTotalExp), treasure-map pieces (CityWindow) and
        /// the revive item (HUDWindow).
        /// </summary>
        public const int DiamondItemId = 1, GoldItemId = 2, ExpItemId = 4, TreasureItemId = 22001, ReviveItemId = 25009;
        public const int DefaultPlayerId = 10001;
        public const int DefaultDungeonId = 1001001;

        public string Udid;
        /// <summary>The user as sent in UserRespUserCmd; gold, diamond, vigor, team... live here.</summary>
        public pbUser User;
        /// <summary>The session id of the last login; SessionCheckUserCmd must carry it.</summary>
        public int SessionId;
        public int SessionExpiration;
        /// <summary>The connection the account is logged in on, null when none.</summary>
        public Session Session;
        public pbStartUpInfo StartUpInfo;

        public readonly List<pbItem> Items = new List<pbItem>();
        /// <summary>Owned characters; state 1 = trial until timeout_timestamp, 2 = owned.</summary>
        public readonly List<pbPlayer> Players = new List<pbPlayer>();
        public readonly List<pbMail> Mails = new List<pbMail>();
        /// <summary>id = slot (stable), base_id = achievement row; state 1 in progress, 2 reward ready, 3 rewarded.</summary>
        public readonly List<pbAchievement> Achievements = new List<pbAchievement>();
        /// <summary>Today's quest: seq_n of 3, state 1 in progress, 2 reward ready, 3 the day's quests rewarded.</summary>
        public pbDailyQuest DailyQuest = new pbDailyQuest();
        /// <summary>The server's day (DayOf) the daily quests were started on.</summary>
        public int DailyQuestDay;
        /// <summary>Played or unlocked levels; a level without a record is locked on the map.</summary>
        public readonly List<pbDungeon> Dungeons = new List<pbDungeon>();
        /// <summary>The three races (type 1 gold, 2 diamond, 3 toy), in type order.</summary>
        public readonly List<pbQualifying> Races = new List<pbQualifying>();
        public int NextMailId = 1;

        public pbItem FindItem(int baseId)
        {
            return Items.Find(i => i.base_id == baseId);
        }

        /// <summary>Adds (or with a negative n removes) items; returns the entry, whose num may reach 0.</summary>
        public pbItem AddItem(int baseId, int n)
        {
            pbItem item = FindItem(baseId);
            if (item == null)
            {
                item = new pbItem();
                item.base_id = baseId;
                item.num = 0;
                Items.Add(item);
            }
            item.num = Math.Max(0, item.num + n);
            return item;
        }

        public pbPlayer FindPlayer(int baseId)
        {
            return Players.Find(p => p.base_id == baseId);
        }

        public pbDungeon FindDungeon(int id)
        {
            return Dungeons.Find(d => d.id == id);
        }

        /// <summary>
        /// Vigor points that came back by time since vigor_recover_timestamp (the time the next
        /// point comes; 0 when full).
        /// </summary>
        public void RecoverVigor(int now)
        {
            while (User.vigor < VigorMax && User.vigor_recover_timestamp != 0 && now >= User.vigor_recover_timestamp)
            {
                User.vigor = User.vigor + 1;
                User.vigor_recover_timestamp = User.vigor_recover_timestamp + VigorRecoverSeconds;
            }
            if (User.vigor >= VigorMax)
                User.vigor_recover_timestamp = 0;
        }

        public pbMail AddMail(string title, string content, int sendTime, params int[] itemIdAndNum)
        {
            pbMail mail = new pbMail();
            mail.id = NextMailId++;
            mail.title = title;
            mail.content = content;
            mail.send_timestamp = sendTime;
            for (int i = 0; i + 1 < itemIdAndNum.Length; i += 2)
                mail.item_list.Add(Reward(itemIdAndNum[i], itemIdAndNum[i + 1]));
            Mails.Add(mail);
            return mail;
        }

        // ======================================================
        // a new account
        // ======================================================

        public static Account Create(string udid, int userId, Tables tables, int now)
        {
            Account acc = new Account();
            acc.Udid = udid;

            int playerId = FirstId(tables.Rows("Player"), null, DefaultPlayerId);
            int dungeonId = FirstId(tables.Rows("Dungeon"), row => Tables.Int(row, "type") == 1, DefaultDungeonId);

            pbUser u = new pbUser();
            u.id = userId;
            u.udid = udid;
            u.acc_name = udid;
            u.nickname = "";
            u.nickname_flag = 0;            // 0: the client asks for a name first
            u.lv = 1;
            u.exp = 0;
            u.gold = 1000;
            u.diamond = 50;
            u.vigor = VigorMax;
            u.vigor_recover_timestamp = 0;  // full: nothing to recover (the client's countdown hides)
            u.vigor_inf_timestamp = 0;
            u.all_items_free_timestamp = 0;
            u.open_team_pos = 1;            // team slots 2 and 3 show locked until their levels (AddExp)
            u.login_reward_day = 0;
            u.login_reward_timestamp = 0;   // never signed in: the sign-in strip offers day 1
            u.super_vip_flag = 0;
            u.super_vip_times = 0;
            u.best_score = 0;
            u.last_score = 0;
            u.weekly_best_score = 0;
            u.guide_id = 0;                 // no guide step done yet
            u.dungeon_last_id = dungeonId;
            u.dungeon_biggest_id = dungeonId;
            u.dungeon_player_base_id = playerId;
            u.dungeon_total_stars = 0;
            u.dungeon_dialogue_id = 0;      // the client starts dialogues at 100
            u.first_purchase_flag = 0;
            u.daily_gift_flag = 0;
            u.time_limit_gift_timestamp = 0;
            u.team = new pbTeamPosList();
            pbTeamPos pos1 = new pbTeamPos();
            pos1.pos = 1;
            pos1.base_id = playerId;
            u.team.pos_list.Add(pos1);
            acc.User = u;

            pbPlayer player = new pbPlayer();
            player.base_id = playerId;
            player.lv = 1;
            player.state = 2;               // owned (1 would be a trial)
            player.timeout_timestamp = 0;
            acc.Players.Add(player);

            // A few items: treasure-map pieces (3 make one map), a revive, and two of each
            // run-start item (Item type 1) when the item table is there.
            List<Dictionary<string, JsonData>> items = tables.Rows("Item");
            acc.AddStartItem(tables, TreasureItemId, 3);
            acc.AddStartItem(tables, ReviveItemId, 1);
            if (items != null)
                foreach (Dictionary<string, JsonData> row in items)
                    if (Tables.Int(row, "type") == 1)
                        acc.AddStartItem(tables, Tables.Int(row, "id"), 2);

            int diamond = ItemId(tables, DiamondItemId, 0);
            int gold = ItemId(tables, GoldItemId, 1);
            acc.AddMail("欢迎来到游戏", "欢迎加入！这是给新飞行员的见面礼，请收下。", now - 3600, gold, 500, diamond, 20);
            acc.AddMail("每日补给", "今天的补给已经送到，祝你飞得更远！", now - 86400 - 7200, gold, 300);

            // Achievements: the first row of each chain (rows no other row leads to); the first
            // is done and its reward ready, the second half done, the rest not started.
            List<int> heads = new List<int>();
            List<Dictionary<string, JsonData>> achievements = tables.Rows("Achievement");
            if (achievements != null)
            {
                HashSet<int> followers = new HashSet<int>();
                foreach (Dictionary<string, JsonData> row in achievements)
                    followers.Add(Tables.Int(row, "next_id"));
                foreach (Dictionary<string, JsonData> row in achievements)
                    if (!followers.Contains(Tables.Int(row, "id")) && heads.Count < 5)
                        heads.Add(Tables.Int(row, "id"));
            }
            else
            {
                heads.AddRange(new[] { 1, 2, 3, 4 });
            }
            for (int i = 0; i < heads.Count; ++i)
            {
                int need = NeedTimes(tables.Row("Achievement", heads[i]), 10);
                pbAchievement a = new pbAchievement();
                a.id = i + 1;
                a.base_id = heads[i];
                a.need_times = need;
                a.times = i == 0 ? need : i == 1 ? need / 2 : 0;
                a.state = i == 0 ? 2 : 1;
                acc.Achievements.Add(a);
            }

            acc.StartDailyQuests(tables, now);

            // The first level is open (a record with 0 stars); the others stay locked.
            pbDungeon first = new pbDungeon();
            first.id = dungeonId;
            first.stars = 0;
            first.score = 0;
            acc.Dungeons.Add(first);

            // Three races open for sign-up, each with a few other entrants.
            for (int type = 1; type <= 3; ++type)
            {
                pbQualifying race = new pbQualifying();
                race.type = type;
                race.state = pbQualifying.STATE_ENABLED;
                for (int k = 0; k < 3; ++k)
                {
                    pbQualifyingUser rival = new pbQualifyingUser();
                    rival.user_id = 900000 + type * 10 + k;
                    rival.nickname = "飞行员" + (type * 100 + k + 1);
                    rival.score = (3 - k) * 4000 + type * 500;
                    rival.timestamp = now - 3600 * (k + 1);
                    pbTeamPos p = new pbTeamPos();
                    p.pos = 1;
                    p.base_id = playerId;
                    rival.pos_list.Add(p);
                    race.user_list.Add(rival);
                }
                race.signup_count = race.user_list.Count;
                acc.Races.Add(race);
            }

            return acc;
        }

        /// <summary>The day's first quest, the table's first row, on the server's day of now.</summary>
        public void StartDailyQuests(Tables tables, int now)
        {
            int questId = FirstId(tables.Rows("DailyQuest"), null, 1);
            DailyQuestDay = DayOf(now);
            DailyQuest.seq_n = 1;
            DailyQuest.base_id = questId;
            DailyQuest.times = 0;
            DailyQuest.need_times = NeedTimes(tables.Row("DailyQuest", questId), 3);
            DailyQuest.state = 1;
        }

        void AddStartItem(Tables tables, int id, int num)
        {
            if (tables.Rows("Item") == null || tables.Has("Item", id))
                AddItem(id, num);
        }

        /// <summary>The preferred item id when the item table has it (or is not there), else the n-th currency row (type 5).</summary>
        static int ItemId(Tables tables, int preferred, int n)
        {
            List<Dictionary<string, JsonData>> rows = tables.Rows("Item");
            if (rows == null || tables.Has("Item", preferred))
                return preferred;
            List<Dictionary<string, JsonData>> assets = rows.FindAll(r => Tables.Int(r, "type") == 5);
            return assets.Count > n ? Tables.Int(assets[n], "id") : preferred;
        }

        /// <summary>The smallest id of the rows that match, or def without the table or a match.</summary>
        static int FirstId(List<Dictionary<string, JsonData>> rows, Predicate<Dictionary<string, JsonData>> match, int def)
        {
            int best = int.MaxValue;
            if (rows != null)
                foreach (Dictionary<string, JsonData> row in rows)
                    if (match == null || match(row))
                        best = Math.Min(best, Tables.Int(row, "id", int.MaxValue));
            return best == int.MaxValue ? def : best;
        }

        /// <summary>How many times a quest or achievement needs: the last number of its trigger_args.</summary>
        static int NeedTimes(Dictionary<string, JsonData> row, int def)
        {
            string args = Tables.Str(row, "trigger_args");
            if (string.IsNullOrEmpty(args))
                return def;
            MatchCollection numbers = Regex.Matches(args, @"\d+");
            int n;
            return numbers.Count > 0 && int.TryParse(numbers[numbers.Count - 1].Value, out n) && n > 0 ? n : def;
        }
    }

    public static pbRewardItem Reward(int baseId, int num)
    {
        pbRewardItem r = new pbRewardItem();
        r.base_id = baseId;
        r.num = num;
        return r;
    }
}
