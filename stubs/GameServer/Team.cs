// Stand-in for the game's server: a character's upgrades and the team, from the account's state and
// the PlayerLv table (row id base_id*1000+lv: the gold or diamond price of the next level, and the
// diamonds of a quick upgrade to the break level).
using System.Collections.Generic;
using Cmd;
using protobuf;

public partial class GameServer
{
    /// <summary>Error codes of the ErrorCode table.</summary>
    public const int PlayerMaxLevel = 3003, TeamPosLocked = 3005;

    /// <summary>The level past which only the break-through (a store purchase, CharacterWindow) goes.</summary>
    public const int BreakLevel = 5;

    /// <summary>
    /// One level up for the current level's price (its gold when it has one, else its diamonds);
    /// refused for a character not owned, at the break level or above, or when short.
    /// </summary>
    void On(Session s, UpgradePlayerUserCmd c)
    {
        Dictionary<string, LitJson.JsonData> row;
        pbPlayer player = Upgradable(s, c.data.id, out row);
        if (player == null)
            return;
        int gold = Tables.Int(row, "gold");
        int itemId = gold > 0 ? Account.GoldItemId : Account.DiamondItemId;
        Upgrade(s, player, itemId, gold > 0 ? gold : Tables.Int(row, "diamond"), player.lv + 1);
    }

    /// <summary>Straight to the break level for the current level's quick_lv_up_diamond; refused as above.</summary>
    void On(Session s, UpgradeAllPlayerUserCmd c)
    {
        Dictionary<string, LitJson.JsonData> row;
        pbPlayer player = Upgradable(s, c.data.id, out row);
        if (player != null)
            Upgrade(s, player, Account.DiamondItemId, Tables.Int(row, "quick_lv_up_diamond"), BreakLevel);
    }

    /// <summary>The owned character below the break level with its level row, or null after sending the refusal.</summary>
    pbPlayer Upgradable(Session s, int baseId, out Dictionary<string, LitJson.JsonData> row)
    {
        pbPlayer player = s.Account.FindPlayer(baseId);
        row = player == null ? null : RewardTables.Row("PlayerLv", baseId * 1000 + player.lv);
        if (player == null || player.state != 2)
            s.Send(Error(PlayerLocked));
        else if (player.lv >= BreakLevel || row == null)
            s.Send(Error(PlayerMaxLevel));
        else
            return player;
        return null;
    }

    void Upgrade(Session s, pbPlayer player, int itemId, int price, int lv)
    {
        int code = Spend(s.Account, itemId, price);
        if (code != 0)
        {
            s.Send(Error(code));
            return;
        }
        player.lv = lv;
        pbPlayer change = new pbPlayer();
        change.base_id = player.base_id;
        change.lv = lv;
        ChangePlayerRespUserCmd resp = new ChangePlayerRespUserCmd();
        resp.data.update_list.Add(change);
        List<Command> answer = Paid(s.Account, itemId);
        answer.Add(resp);
        s.Send(answer.ToArray());
    }

    /// <summary>
    /// The new team: each slot open (1..open_team_pos) and used once, slot 1 filled, each character
    /// owned and placed once. Answered with the user's team, then the edit's answer.
    /// </summary>
    void On(Session s, EditTeamUserCmd c)
    {
        pbTeamPosList team = new pbTeamPosList();
        HashSet<int> slots = new HashSet<int>(), ids = new HashSet<int>();
        foreach (pbTeamPos p in c.data.pos_list)
        {
            if (p.pos < 1 || p.pos > s.Account.User.open_team_pos || !slots.Add(p.pos))
            {
                s.Send(Error(TeamPosLocked));
                return;
            }
            if (s.Account.FindPlayer(p.base_id) == null || !ids.Add(p.base_id))
            {
                s.Send(Error(PlayerLocked));
                return;
            }
            pbTeamPos copy = new pbTeamPos();
            copy.pos = p.pos;
            copy.base_id = p.base_id;
            team.pos_list.Add(copy);
        }
        if (!slots.Contains(1))
        {
            s.Send(Error(TeamPosLocked));
            return;
        }
        s.Account.User.team = team;
        UpdateUserRespUserCmd user = new UpdateUserRespUserCmd();
        user.data.team = team;
        s.Send(user, new EditTeamUserRespCmd());
    }
}
