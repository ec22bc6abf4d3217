// The hub's shop windows, played from the hub against the server stand-in: the gift packs (the
// monthly card's daily diamonds, a pack for money the store leaves unpaid), the purchase window's
// tabs and buys with diamonds.
using System.Threading;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Path of the login button; EnterCity waits for it to appear and then clicks it.
    /// </summary>
    const string LoginButton = "LoginPanel/LoginBySoltetor/btn_soltetor";
    const string Top = "MainFrameTopWindow/AnchorT/Top/";
    const string City = "CityWindow/";
    const string Gift = "GiftWindow/AnchorCenter/";
    const string Shop = "PurchaseWindow/";
    /// <summary>
    /// Addresses the first card of the purchase list; the tests append "#4" or "#6" to reach later
    /// cards, and Card adds "/" to reach the first card's children.
    /// </summary>
    const string CardRow = Shop + "AnchorCenter/SCV_Items/ui_mainscene_purchase_item";
    const string Card = CardRow + "/";
    const string Box = "MessageBox/";

    /// <summary>
    /// Logs in and returns once the hub shows both the gift button and the top bar's coin button,
    /// then pauses a second before the test starts clicking.
    /// </summary>
    static void EnterCity(GameSession game)
    {
        game.WaitFor(LoginButton);
        game.Click(LoginButton);
        game.WaitFor(City + "AnchorBL/BottomLeft/BTN-Gift", Top + "BTN-AddCoin");
        Thread.Sleep(1000);
    }

    [Fact]
    public void TheGiftsShowThreePacksTheVipGiftIsClaimedAndAPackForMoneyStaysUnpaid()
    {
        // A veteran with 30 VIP days, so Gift1 shows the remaining-days text and an unclaimed
        // button.
        using (GameSession game = GameSession.Veteran(acc => acc.User.super_vip_times = 30))
        {
            EnterCity(game);
            game.Click(City + "AnchorBL/BottomLeft/BTN-Gift");
            game.WaitFor(Gift + "Gift1/GiftDes: label \"剩余30天可领取\"", Gift + "Gift1/BTN_Buy/state: sprite LAB-lingque001-normal",
                Gift + "Gift1/Reward: texture Gift_super", Gift + "Gift2/BTN_Buy/num: label \"6\"", Gift + "Gift2/GiftDes: label \"每日限购一次",
                Gift + "Gift3/BTN_Buy/num: label \"18\"", Gift + "Gift3/GiftDes: label \"限时角色礼包，剩余时间：");

            game.Click(Gift + "Gift1/BTN_Buy");
            // Claiming the VIP gift brings the top bar's diamonds to 100 and turns Gift1's button
            // to its claimed sprite.
            game.WaitFor(Box + "lab_text: label \"领取超值礼包成功\"", Gift + "Gift1/BTN_Buy/state: sprite LAB-yilingque001-normal", Top + "LB-Diamond: label \"100\"");
            game.Click(Box + "btn_sure2");

            // The daily pack costs money: an order, then the store, which answers unpaid.
            game.Click(Gift + "Gift2/BTN_Buy");
            game.WaitFor(Box + "lab_text: label \"购买失败，请重新购买\"", Gift + "Gift2/BTN_Buy/num: label \"6\"");
            lock (game.Server.Lock)
            {
                // The flags: the VIP gift is claimed (1), the money pack unpaid (0), and diamonds
                // stay at the 100 from the VIP gift.
                Assert.Equal(1, game.Account.User.super_vip_flag);
                Assert.Equal(0, game.Account.User.daily_gift_flag);
                Assert.Equal(100, game.Account.User.diamond);
            }
        }
    }

    [Fact]
    public void TheTopBarOpensTheShopTabsAndADiamondItemIsBought()
    {
        // Starts with 150 diamonds: 150 - 10 for vigor = 140, 140 - 100 for gold = 40, too few for
        // a second 100-diamond buy.
        using (GameSession game = GameSession.Veteran(acc => acc.User.diamond = 150))
        {
            EnterCity(game);
            game.Click(Top + "BTN-AddPower");
            game.WaitFor(Card + "bg/title: label \"一小瓶体力\"", CardRow + "#4/bg/title: label \"体力大礼包\"", Shop + "AnchorT/Top/LB-Power: label \"5\"");
            // The first card, 5 vigor for 10 diamonds (the card for money is the last).
            game.Click(Card + "payBtn");
            // Vigor goes from 5 to 10 and diamonds from 150 to 140.
            game.WaitFor(Box + "lab_text: label \"恭喜你成功购买一小瓶体力！\"", Shop + "AnchorT/Top/LB-Power: label \"10\"", Shop + "AnchorT/Top/LB-Diamond: label \"140\"");
            game.Click(Box + "btn_sure2");
            game.Click(Shop + "AnchorTopLeft/TopLeft/Btn_Back");
            game.Click(Top + "BTN-AddDiamond");
            game.WaitFor(Card + "bg/title: label \"60钻石\"", CardRow + "#6/bg/youhui/Label: label \"送600\"");
            game.Click(Shop + "AnchorTopLeft/TopLeft/Btn_Back");
            game.Click(Top + "BTN-AddCoin");
            // WaitFor returns the screen text, so the check below shows the diamond tab's cards
            // were replaced by the coin tab's.
            string screen = game.WaitFor(Card + "bg/title: label \"一袋金币\"", CardRow + "#4/bg/title: label \"金币宝库\"", CardRow + "#4/payBtn/price: label \"100\"",
                Shop + "AnchorT/Top/LB-Diamond: label \"140\"");
            Assert.DoesNotContain("60钻石", screen);

            // The last card, 80000 gold for 100 diamonds.
            game.Click(CardRow + "#4/payBtn");
            // 81000 coins is 80000 bought plus the 1000 held before the buy; diamonds fall from
            // 140 to 40.
            game.WaitFor(Box + "lab_text: label \"恭喜你成功购买金币宝库！\"", Shop + "AnchorT/Top/LB-Diamond: label \"40\"", Shop + "AnchorT/Top/LB-Coin: label \"81000\"",
                Top + "LB-Diamond: label \"40\"", Top + "LB-Coin: label \"81000\"");
            game.Click(Box + "btn_sure2");

            // Again, with 40 diamonds left: the tip box, whose OK goes to the diamond tab.
            game.Click(CardRow + "#4/payBtn");
            game.WaitFor(Box + "lab_text: label \"需要100钻石，钻石不足，是否前往购买？\"");
            // On this tip box the OK is btn_sure, not btn_sure2, and it opens the diamond tab
            // checked next.
            game.Click(Box + "btn_sure");
            game.WaitFor(Card + "bg/title: label \"60钻石\"");
            lock (game.Server.Lock)
            {
                // The server's gold and vigor match the labels shown: 81000 gold and 10 vigor.
                Assert.Equal(81000, game.Account.User.gold);
                Assert.Equal(10, game.Account.User.vigor);
            }
        }
    }
}
