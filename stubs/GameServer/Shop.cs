// Stand-in for the game's server: the shop. Items of the ItemShop table bought with diamonds or
// gold, orders for packs paid with money (the payment is the store's, on the device: the server
// grants nothing for an order), the monthly card's daily diamonds, and the shop-window count.
using System.Collections.Generic;
using Cmd;
using LitJson;
using protobuf;

public partial class GameServer
{
    /// <summary>Diamonds the monthly card gives each day it is claimed (its pack, Purchase 40060401, says so).</summary>
    public const int VipDailyDiamonds = 50;

    int m_lastOrder;

    /// <summary>
    /// ItemShop row id: its price (price_type 1 diamonds, 2 gold) is taken and its item(s) given
    /// (the "item" list of its item column, else its base_id and num); refused when short.
    /// </summary>
    void On(Session s, BuyItemUserCmd c)
    {
        Dictionary<string, JsonData> row = RewardTables.Row("ItemShop", c.data.id);
        int priceType = Tables.Int(row, "price_type");
        if (row == null || (priceType != 1 && priceType != 2))
        {
            s.Send(Error(RewardErrors.ItemMissing));
            return;
        }
        AccountChanges changes = new AccountChanges(s.Account, RewardTables);
        int currency = priceType == 1 ? Account.DiamondItemId : Account.GoldItemId;
        if (!changes.Pay(currency, Tables.Int(row, "price")))
        {
            s.Send(Error(priceType == 1 ? RewardErrors.DiamondShort : RewardErrors.GoldShort));
            return;
        }
        JsonData item = JsonMapper.ToObject(Tables.Str(row, "item"));
        if (item.Keys.Contains("item"))
        {
            foreach (JsonData each in item["item"])
                changes.Give(AsInt(each["base_id"], 0), AsInt(each["num"], 0));
        }
        else
        {
            changes.Give(AsInt(item["base_id"], 0), AsInt(item["num"], 0));
        }
        BuyItemRespUserCmd reply = new BuyItemRespUserCmd();
        reply.data.id = c.data.id;
        SendAll(s, changes, reply);
    }

    /// <summary>A Purchase row: a new order id for the store to pay; nothing is given here.</summary>
    void On(Session s, PurchaseOrderRequestCmd c)
    {
        if (!RewardTables.Has("Purchase", c.data.id))
        {
            s.Send(Error(RewardErrors.OrderFail));
            return;
        }
        PurchaseOrderRespCmd reply = new PurchaseOrderRespCmd();
        reply.data.id = s.Account.User.id + "-" + (++m_lastOrder);
        Write("#{0} order {1} for purchase {2}", s.Id, reply.data.id, c.data.id);
        s.Send(reply);
    }

    /// <summary>The client counts shop and gift window opens (id = which); no answer.</summary>
    void On(Session s, OpenPurchaseWindowCountCmd c)
    {
    }

    /// <summary>With monthly-card days left and today's not yet claimed: the day's diamonds.</summary>
    void On(Session s, GetVIPGiftCmd c)
    {
        pbUser u = s.Account.User;
        if (u.super_vip_times <= 0 || u.super_vip_flag != 0)
        {
            s.Send(Error(RewardErrors.RewardTaken));
            return;
        }
        AccountChanges changes = new AccountChanges(s.Account, RewardTables);
        changes.Give(Account.DiamondItemId, VipDailyDiamonds);
        u.super_vip_flag = 1;
        changes.UserUpdate.super_vip_flag = 1;
        SendAll(s, changes, new GetVIPGiftRespCmd());
    }
}
