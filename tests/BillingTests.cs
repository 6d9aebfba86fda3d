/*
 * Tests purchases through the game's biller: an unpaid purchase is refused, a paid one grants what
 * its product row lists, and an unknown SKU grants nothing. Buy subscribes to onPurchaseResult
 * only around a single PurchaseProduct call and reads the result straight after it, so a null
 * result means no answer arrived during the call.
 */
using OnePF;
using Xunit;

public class BillingTests
{
    static bool? Buy(GameMgr game, string sku, bool paid)
    {
        bool? result = null;
        System.Action<bool, Purchase> listener = (success, purchase) => result = success;
        game.biller.onPurchaseResult += listener;
        // Without this call the store refuses the purchase, as the first test shows.
        if (paid) OpenIAB.PayNextPurchase(sku);
        game.biller.PurchaseProduct(sku);
        // The listener is removed before returning, so a later purchase in the same game cannot
        // write into this call's result.
        game.biller.onPurchaseResult -= listener;
        return result;
    }

    [Fact]
    public void TheStoreRefusesAnUnpaidPurchaseAndGrantsNothing()
    {
        var game = Boot.Start();
        Assert.False(Buy(game, "hard_currency_10", false));
        Assert.Equal(0, game.sgMgr.hardCurrency);
        Assert.False(game.biller.HasStatus(BillerStatus.eNeedToConfirmByPurchase | BillerStatus.eNeedToConsumeByPurchase));
        Assert.Empty(game.biller.GetAllPurchases());
    }

    [Fact]
    public void APaidPurchaseGrantsWhatItsProductRowSays()
    {
        var game = Boot.Start();
        var save = game.sgMgr;
        Assert.True(Buy(game, "hard_currency_60", true));
        Assert.Equal(60, save.hardCurrency);

        Assert.True(Buy(game, "stamina_unlimited_2h", true));
        var unlimited = save.FindInvItemByID(5);
        // Item 5 runs out about two hours (7200 s) from now; the 10-second band leaves room for
        // the time the purchase took.
        Assert.InRange(unlimited.euts - GHelper.GetUnixTimestampWithUtc(), 7190, 7200);
        bool infinite;
        // While the item is held, even 1000 stamina counts as available and is reported as
        // infinite.
        Assert.True(save.HasStamina(1000, out infinite));
        Assert.True(infinite);

        Assert.True(Buy(game, "pack_hunter", true));
        Assert.NotNull(save.FindInvItemByID(112));
        // 120 is the 60 bought earlier plus 60 more from the pack.
        Assert.Equal(120, save.hardCurrency);
        Assert.Equal(5, save.FindInvItemByID(402).num);
        Assert.Contains(603, game.promotionMgr.cachedSpd.purcharseList);
    }

    [Fact]
    public void APaidPurchaseOfAnUnknownSkuGrantsNothing()
    {
        var game = Boot.Start();
        Assert.False(Buy(game, "no_such_product", true));
        Assert.Equal(0, game.sgMgr.hardCurrency);
        // The save still holds the three inventory entries it started with.
        Assert.Equal(3, game.sgMgr.invs.Count);
    }
}
