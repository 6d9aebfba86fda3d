/*
 * Drives the shop the way a player does, clicking named buttons through MenuTests and advancing
 * time with Player, then checks balances, popups and the saved game. Select opens the shop, picks
 * a category button and an item in its grid, and waits for the panel to settle. Title looks up a
 * popup's title through the data manager, so the popup checks compare against the game's own text.
 * Each test starts from MenuTests.Home, and some pass it a change to apply to the save first.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    // The shop's category, then its item at index (as the grid shows them), selected.
    static UIShopPanel Select(UIRootMain root, string category, int index)
    {
        MenuTests.Click("goBtnShop");
        Player.Step(0.2f);
        // The button name is the category without its first character, so "eShopStamina" becomes
        // "btnShopStamina".
        MenuTests.Click("btn" + category.Substring(1));
        Player.Step(0.2f);
        var shop = root.shopPanel;
        // The index counts grid children in the order the grid holds them, and the item reacts to
        // the same OnClick message a real tap sends.
        shop.shopScrollView.grid.transform.GetChild(index).SendMessage("OnClick");
        Player.Step(1f);
        return shop;
    }

    // The title that a popup of the popup table shows.
    public static string Title(string popup)
    {
        var data = GameMgr.Instance.dataMgr;
        return data.GetLang(data.GetPopupTableData(popup).titleKey);
    }

    [Fact]
    public void SoftCurrencyBoughtWithHardCurrencyMovesBothBalancesAndIsSaved()
    {
        var root = MenuTests.Home(save => save.AddHardCurrency(50));
        var shop = Select(root, "eShopSoftCurrency", 0);
        Assert.Equal("10", shop.labelPrice.text);
        // Pressing buy alone leaves the balance at 50; it drops only after the popup's OK, from 50
        // to 40 for a price of 10.
        MenuTests.Click("btnBuy");
        Assert.Equal(50, GameMgr.Instance.sgMgr.hardCurrency);
        MenuTests.Click("btnPopupOK");
        Assert.Equal("40", root.uiTopMenu.labelHardCurrency.text);
        Assert.Equal("1000", root.uiTopMenu.labelSoftCurrency.text);

        // Booting again from the persistent data path reads the save back from disk, so these
        // asserts prove the purchase was written.
        var again = Boot.Start(Application.persistentDataPath).sgMgr;
        Assert.Equal(40, again.hardCurrency);
        Assert.Equal(1000, again.softCurrency);
    }

    [Fact]
    public void TheFreeChargeRefillsStaminaOnceAndThenWaitsForItsPeriod()
    {
        // Stamina starts 15 below full, so the free charge has something to refill; afterwards it
        // reads 21/21 and the free-charge count is 2.
        var root = MenuTests.Home(s => s.TryConsumeStamina(15, GHelper.GetUnixTimestampWithUtc()));
        var save = GameMgr.Instance.sgMgr;
        var shop = Select(root, "eShopStamina", 0);
        Assert.Equal(GameEnums.eChargingTimeCurrency, shop.selectedShopItem.pitem.payType);
        MenuTests.Click("btnBuy");
        Assert.Equal(21, save.stamina);
        Assert.Equal("21/21", root.uiTopMenu.labelStamina.text);
        Assert.Equal(2, GameMgr.Instance.slMgr.staminaFreeChargingRemainAmt);
        Player.Step(1f);

        // After using 10 stamina (21 to 11), the item is selected again; its buy button is
        // disabled, so the click leaves both stamina and the free-charge count unchanged.
        Assert.True(save.TryConsumeStamina(10, GHelper.GetUnixTimestampWithUtc()));
        shop.shopScrollView.grid.transform.GetChild(0).SendMessage("OnClick");
        Player.Frame();
        Assert.False(shop.goBuyBtn.GetComponent<UIButton>().isEnabled);
        MenuTests.Click("btnBuy");
        Assert.Equal(11, save.stamina);
        Assert.Equal(2, GameMgr.Instance.slMgr.staminaFreeChargingRemainAmt);
    }

    [Fact]
    public void ARealMoneyItemIsRefusedByTheStoreWithItsPopupAndGrantsNothing()
    {
        var root = MenuTests.Home();
        // With no purchase completed in the store, the sync popup shows, the wall panel is
        // inactive and no hard currency is granted.
        var shop = Select(root, "eShopHardCurrency", 1);
        Assert.Equal("$0.99", shop.labelPrice.text);
        MenuTests.Click("btnBuy");
        Assert.Equal(Title("POPUP_SHOP_SYNC"), root.commonPopup.labelTitle.text);
        Assert.True(root.commonPopup.gameObject.activeSelf);
        Assert.False(root.wallPanel.gameObject.activeSelf);
        Assert.Equal(0, GameMgr.Instance.sgMgr.hardCurrency);
    }

    [Fact]
    public void TooLittleCurrencyOpensTheShortfallPopupWhoseOKLeadsToTheCurrencysCategory()
    {
        // With only 5 hard currency the item at index 2 can't be paid for; OK on the shortfall
        // popup switches to the hard currency category and the balance stays 5.
        var root = MenuTests.Home(save => save.AddHardCurrency(5));
        var shop = Select(root, "eShopStamina", 2);
        MenuTests.Click("btnBuy");
        Assert.Equal(Title("POPUP_NEED_SKULLCOIN"), root.commonPopup.labelTitle.text);
        MenuTests.Click("btnPopupOK");
        Player.Step(0.5f);
        Assert.Equal(GameEnums.eShopHardCurrency, shop.selectedShopItem.pitem.placeType);
        Assert.Equal(5, GameMgr.Instance.sgMgr.hardCurrency);
    }
}
