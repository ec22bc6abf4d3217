// Stand-in for the game's server: the characters' requests, from the account's state and the Player
// table.
using System.Collections.Generic;
using Cmd;
using LitJson;
using protobuf;

public partial class GameServer
{
    /// <summary>Error codes of the ErrorCode table.</summary>
    public const int PlayerLocked = 3002, PlayerOwned = 3004;

    /// <summary>
    /// Unlocks a character at the price its unlock_cost names for the cost type: 1 {"diamond":n},
    /// 2 {"gold":n}, 3 {"fragment":[item, n]} (fragments short are made up in diamonds). Refused when
    /// it is owned, has no such price, or the account has too little. Answers the balance, then the
    /// character (owned, level 1).
    /// </summary>
    void On(Session s, UnlockPlayerUserCmd c)
    {
        Account acc = s.Account;
        pbPlayer player = acc.FindPlayer(c.data.base_id);
        string cell = Tables.Str(new Tables(BundleDir).Row("Player", c.data.base_id), "unlock_cost");
        if (player != null && player.state == 2)
        {
            s.Send(Error(PlayerOwned));
            return;
        }
        string key = c.data.cost_type == 1 ? "diamond" : c.data.cost_type == 2 ? "gold" : c.data.cost_type == 3 ? "fragment" : null;
        JsonData cost = cell == null ? null : JsonMapper.ToObject(cell);
        if (key == null || cost == null || !cost.IsObject || !cost.Keys.Contains(key))
        {
            s.Send(Error(PlayerLocked));
            return;
        }
        JsonData price = cost[key];
        int itemId = key == "diamond" ? Account.DiamondItemId : key == "gold" ? Account.GoldItemId : AsInt(price[0], 0);
        int need = AsInt(key == "fragment" ? price[1] : price, 0);
        // Short of fragments, the rest is paid in diamonds: the missing share of the diamond price,
        // rounded up, as the client's box says (CharacterWindow).
        pbItem owned = key == "fragment" ? acc.FindItem(itemId) : null;
        int have = owned == null ? 0 : owned.num;
        int topUp = key == "fragment" && have < need && cost.Keys.Contains("diamond") ? (int)System.Math.Ceiling((need - have) * (double)AsInt(cost["diamond"], 0) / need) : 0;
        if (topUp > 0 && acc.User.diamond < topUp)
        {
            s.Send(Error(DiamondShort));
            return;
        }
        int code = topUp == 0 ? Spend(acc, itemId, need) : have > 0 ? Spend(acc, itemId, have) : 0;
        if (code == 0 && topUp > 0)
            code = Spend(acc, Account.DiamondItemId, topUp);
        if (code != 0)
        {
            s.Send(Error(code));
            return;
        }
        // A new character comes whole; a trial one (state 1) only changes its state.
        pbPlayer change = new pbPlayer();
        change.base_id = c.data.base_id;
        change.state = 2;
        if (player == null)
        {
            change.lv = 1;
            change.timeout_timestamp = 0;
            acc.Players.Add(change);
        }
        else
            player.state = 2;
        ChangePlayerRespUserCmd resp = new ChangePlayerRespUserCmd();
        resp.data.update_list.Add(change);
        List<Command> answer = Paid(acc, itemId);
        answer.Add(resp);
        answer.AddRange(Progress(acc, null, 0));
        s.Send(answer.ToArray());
    }
}
