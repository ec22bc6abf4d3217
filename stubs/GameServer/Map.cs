// Stand-in for the game's server: the level map's requests (buying a level, the hidden level's
// board, the level dialogue's progress, entering a run) and the level records behind them, from the
// account's state. Levels are the Dungeon table's rows; a level without a record is locked.
using System;
using System.Collections.Generic;
using Cmd;
using LitJson;
using protobuf;

public partial class GameServer
{
    /// <summary>Error codes of the ErrorCode table.</summary>
    public const int GoldShort = 2001, DiamondShort = 2002, VigorShort = 2003, ItemShort = 2004, DungeonLocked = 3001;

    /// <summary>
    /// Opens a locked level at the price of its cost column ({"base_id":item,"num":n}): the level after
    /// the furthest one opened (next_id of dungeon_biggest_id, which then moves on) or a hidden level
    /// (type 2). Answers with the record (0 stars) and the new balance; refused when the level is open,
    /// out of order or too dear.
    /// </summary>
    void On(Session s, DungeonPurchaseCmd c)
    {
        Account acc = s.Account;
        Tables tables = new Tables(BundleDir);
        Dictionary<string, JsonData> row = tables.Row("Dungeon", c.data.id);
        bool next = Tables.Int(tables.Row("Dungeon", acc.User.dungeon_biggest_id), "next_id") == c.data.id;
        if (row == null || acc.FindDungeon(c.data.id) != null || !next && Tables.Int(row, "type") != 2)
        {
            s.Send(Error(DungeonLocked));
            return;
        }
        JsonData cost = JsonMapper.ToObject(Tables.Str(row, "cost"));
        int itemId = AsInt(cost["base_id"], 0);
        int code = Spend(acc, itemId, AsInt(cost["num"], 0));
        if (code != 0)
        {
            s.Send(Error(code));
            return;
        }
        pbDungeon opened = OpenDungeon(acc, c.data.id);
        if (next)
            acc.User.dungeon_biggest_id = c.data.id;
        List<Command> answer = Paid(acc, itemId);
        ((UpdateUserRespUserCmd)answer[0]).data.dungeon_biggest_id = acc.User.dungeon_biggest_id;
        DungeonPurchaseRespCmd resp = new DungeonPurchaseRespCmd();
        resp.data.update_list.Add(opened);
        answer.Add(resp);
        answer.Add(DungeonUpdate(opened));
        s.Send(answer.ToArray());
    }

    /// <summary>The hidden level's board: every account with a record of the level, best score first.</summary>
    void On(Session s, RequestHiddenDungeonBoardCmd c)
    {
        List<pbDungeonBoardItem> board = new List<pbDungeonBoardItem>();
        foreach (Account a in Accounts.Values)
        {
            pbDungeon d = a.FindDungeon(c.data.id);
            if (d == null)
                continue;
            pbDungeonBoardItem item = new pbDungeonBoardItem();
            item.user_id = a.User.id;
            item.player_base_id = a.User.dungeon_player_base_id;
            item.nickname = a.User.nickname;
            item.value = d.score;
            board.Add(item);
        }
        board.Sort((x, y) => y.value.CompareTo(x.value));
        RequestHiddenDungeonBoardRespCmd resp = new RequestHiddenDungeonBoardRespCmd();
        resp.data.board.AddRange(board);
        s.Send(resp);
    }

    /// <summary>The dialogue the client's chain goes on from at its next start; no answer.</summary>
    void On(Session s, DungeonDialogueStepCmd c)
    {
        s.Account.User.dungeon_dialogue_id = c.data.id;
    }

    /// <summary>
    /// A run starts (type 3 a level run: the level and character become the last played): one vigor
    /// is taken, none while vigor is infinite, and the recovery clock starts when vigor leaves full;
    /// refused with no vigor. Answers the user's new vigor, then the start.
    /// </summary>
    void On(Session s, EnterKuPaoUserCmd c)
    {
        Account acc = s.Account;
        int now = Now;
        acc.RecoverVigor(now);
        if (acc.User.vigor_inf_timestamp <= now)
        {
            if (acc.User.vigor < 1)
            {
                s.Send(Error(VigorShort));
                return;
            }
            if (acc.User.vigor >= Account.VigorMax)
                acc.User.vigor_recover_timestamp = now + Account.VigorRecoverSeconds;
            acc.User.vigor = acc.User.vigor - 1;
        }
        if (c.data.type == 3)
        {
            acc.User.dungeon_last_id = c.data.id;
            acc.User.dungeon_player_base_id = c.data.player_base_id;
        }
        UpdateUserRespUserCmd user = new UpdateUserRespUserCmd();
        user.data.vigor = acc.User.vigor;
        user.data.vigor_recover_timestamp = acc.User.vigor_recover_timestamp;
        user.data.dungeon_last_id = acc.User.dungeon_last_id;
        user.data.dungeon_player_base_id = acc.User.dungeon_player_base_id;
        EnterKuPaoRespUserCmd resp = new EnterKuPaoRespUserCmd();
        resp.data.type = c.data.type;
        resp.data.timestamp = now;
        BeginRun(acc, c.data);
        s.Send(user, resp);
    }

    // ======================================================
    // level records (for the run result too)
    // ======================================================

    /// <summary>
    /// A level's result: its best stars and score are kept and the star total recounted; a level
    /// passed with a star opens the one after it (next_id), which becomes dungeon_biggest_id when
    /// it is further. Returns the records that changed, for DungeonStateUpdateRespCmd.
    /// </summary>
    public List<pbDungeon> RecordDungeon(Account acc, int id, int stars, int score)
    {
        List<pbDungeon> changed = new List<pbDungeon>();
        pbDungeon d = acc.FindDungeon(id) ?? OpenDungeon(acc, id);
        d.stars = Math.Max(d.stars, stars);
        d.score = Math.Max(d.score, score);
        changed.Add(d);
        int nextId = Tables.Int(new Tables(BundleDir).Row("Dungeon", id), "next_id");
        if (stars > 0 && nextId != 0 && acc.FindDungeon(nextId) == null)
        {
            changed.Add(OpenDungeon(acc, nextId));
            if (nextId > acc.User.dungeon_biggest_id)
                acc.User.dungeon_biggest_id = nextId;
        }
        int total = 0;
        foreach (pbDungeon r in acc.Dungeons)
            total += r.stars;
        acc.User.dungeon_total_stars = total;
        return changed;
    }

    /// <summary>Special levels (DungeonSpecial table) are open while the time lies in their dates.</summary>
    void OpenSpecialDungeons(Account acc, int now)
    {
        DateTime time = DateTimeOffset.FromUnixTimeSeconds(now).LocalDateTime;
        List<Dictionary<string, JsonData>> rows = new Tables(BundleDir).Rows("DungeonSpecial");
        if (rows == null)
            return;
        foreach (Dictionary<string, JsonData> row in rows)
        {
            int id = Tables.Int(row, "id");
            if (acc.FindDungeon(id) == null && DateOf(Tables.Str(row, "start_time")) <= time && time <= DateOf(Tables.Str(row, "end_time")))
                OpenDungeon(acc, id);
        }
    }

    /// <summary>A date written as [year, month, day, hour, minute, second].</summary>
    static DateTime DateOf(string cell)
    {
        JsonData d = JsonMapper.ToObject(cell);
        return new DateTime((int)d[0], (int)d[1], (int)d[2], (int)d[3], (int)d[4], (int)d[5]);
    }

    static pbDungeon OpenDungeon(Account acc, int id)
    {
        pbDungeon d = new pbDungeon();
        d.id = id;
        d.stars = 0;
        d.score = 0;
        acc.Dungeons.Add(d);
        return d;
    }

    public static DungeonStateUpdateRespCmd DungeonUpdate(params pbDungeon[] records)
    {
        DungeonStateUpdateRespCmd cmd = new DungeonStateUpdateRespCmd();
        cmd.data.update_list.AddRange(records);
        return cmd;
    }

    // ======================================================
    // paying
    // ======================================================

    /// <summary>
    /// Takes n of an item: diamond and gold live on the user, the rest in the items. Returns the
    /// refusal's error code when there is not enough, else 0.
    /// </summary>
    public static int Spend(Account acc, int itemId, int n)
    {
        if (itemId == Account.DiamondItemId)
        {
            if (acc.User.diamond < n)
                return DiamondShort;
            acc.User.diamond = acc.User.diamond - n;
        }
        else if (itemId == Account.GoldItemId)
        {
            if (acc.User.gold < n)
                return GoldShort;
            acc.User.gold = acc.User.gold - n;
        }
        else
        {
            pbItem item = acc.FindItem(itemId);
            if (item == null || item.num < n)
                return ItemShort;
            acc.AddItem(itemId, -n);
        }
        return 0;
    }

    /// <summary>
    /// What the client is told after a payment in an item: the user's gold and diamond first, then
    /// the item's count when it is neither.
    /// </summary>
    public static List<Command> Paid(Account acc, int itemId)
    {
        UpdateUserRespUserCmd user = new UpdateUserRespUserCmd();
        user.data.gold = acc.User.gold;
        user.data.diamond = acc.User.diamond;
        List<Command> answer = new List<Command> { user };
        pbItem item = acc.FindItem(itemId);
        if (itemId != Account.DiamondItemId && itemId != Account.GoldItemId && item != null)
        {
            UpdateItemRespUserCmd update = new UpdateItemRespUserCmd();
            update.data.update_list.Add(item);
            answer.Add(update);
        }
        return answer;
    }
}
