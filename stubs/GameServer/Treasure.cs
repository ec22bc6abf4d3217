// Stand-in for the game's server: the treasure hunt. Entering a map (TreasureMap table) takes its
// cost items and answers the map's awards, one a tile; each die cast moves the account along the
// tiles, gives the award of the tile reached (TreasureAward table) and answers the roll and the dice
// left. The treasure item itself is bought with BuyItemUserCmd (Shop.cs, ItemShop row 30801).
using System;
using System.Collections.Generic;
using Cmd;
using LitJson;
using protobuf;

public partial class GameServer
{
    /// <summary>Dice a hunt starts with (the client shows the same, TreasureSceneWindow).</summary>
    public const int TreasureDice = 5;
    /// <summary>The TreasureAward row that is one more die rather than an item.</summary>
    public const int TreasureDieAward = 5;
    /// <summary>Error code of the ErrorCode table for too few cost items or dice.</summary>
    public const int ItemNotEnough = 2004;

    /// <summary>The hunt an account is on: the map's awards by tile, the tile it stands on, the dice left.</summary>
    public sealed class TreasureHunt
    {
        public readonly List<int> Awards = new List<int>();
        public int Tile;
        public int RestDice;
    }

    /// <summary>The hunt of each account, the last map it entered.</summary>
    public readonly Dictionary<Account, TreasureHunt> TreasureHunts = new Dictionary<Account, TreasureHunt>();

    readonly Random m_treasureRandom = new Random();

    /// <summary>The die, when set (by a test); else 1 to 6 from the hunt's own random source.</summary>
    public Func<int> RollDie;

    /// <summary>Takes the map's cost (cost_num of cost_item_id) and starts a hunt on its first tile.</summary>
    void On(Session s, EnterTreasureMapCmd c)
    {
        Account acc = s.Account;
        Dictionary<string, JsonData> row = RewardTables.Row("TreasureMap", c.data.id);
        if (row == null)
        {
            s.Send(Error(RewardErrors.ItemMissing));
            return;
        }
        int costItem = Tables.Int(row, "cost_item_id");
        int cost = Tables.Int(row, "cost_num");
        pbItem have = acc.FindItem(costItem);
        if (have == null || have.num < cost)
        {
            s.Send(Error(ItemNotEnough));
            return;
        }
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        changes.Give(costItem, -cost);
        TreasureHunt hunt = new TreasureHunt { RestDice = TreasureDice };
        foreach (JsonData award in row["awards"])
            hunt.Awards.Add(AsInt(award, 0));
        TreasureHunts[acc] = hunt;

        EnterTreasureMapAck reply = new EnterTreasureMapAck();
        reply.data.award_list.AddRange(hunt.Awards);
        SendAll(s, changes, reply);
    }

    /// <summary>
    /// One die: the account moves on by the roll round the board and gets the award of the tile
    /// reached (an item, diamonds or gold; the die award is one more die).
    /// </summary>
    void On(Session s, CastShaiziCmd c)
    {
        Account acc = s.Account;
        TreasureHunt hunt;
        if (!TreasureHunts.TryGetValue(acc, out hunt) || hunt.RestDice <= 0)
        {
            s.Send(Error(ItemNotEnough));
            return;
        }
        int roll = RollDie != null ? RollDie() : m_treasureRandom.Next(1, 7);
        hunt.Tile = (hunt.Tile + roll) % hunt.Awards.Count;
        hunt.RestDice--;
        AccountChanges changes = new AccountChanges(acc, RewardTables);
        Dictionary<string, JsonData> award = RewardTables.Row("TreasureAward", hunt.Awards[hunt.Tile]);
        if (hunt.Awards[hunt.Tile] == TreasureDieAward)
            hunt.RestDice += Tables.Int(award, "award_count");
        else
            changes.Give(Tables.Int(award, "item_id"), Tables.Int(award, "award_count"));

        CastShaiziAck reply = new CastShaiziAck();
        reply.data.dice_val = roll;
        reply.data.rest_dice = hunt.RestDice;
        SendAll(s, changes, reply);
    }
}
