/*
 * Drives the weapon, power-up and character screens through menu clicks and checks prices,
 * balances, levels, equipment slots and the popups shown on a shortfall. Select clicks a tab, then
 * a category, then a grid item, stepping time between clicks so each panel is open before the next
 * one, and ends on a frame so the selection is shown. Balances are chosen so purchases succeed
 * until a set point and then fail, which shows that each cost was taken. Popup titles are compared
 * through ShopTests.Title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    // A tab, then its category, then the grid's item at index selected.
    static void Select(string tab, string category, Transform grid, int index)
    {
        MenuTests.Click(tab);
        Player.Step(0.2f);
        MenuTests.Click(category);
        Player.Step(0.2f);
        grid.GetChild(index).SendMessage("OnClick");
        Player.Frame();
    }

    [Fact]
    public void ABoughtWeaponIsPaidOwnedAndEquippedAndItsUpgradeIsPaidUntilTheMoneyRunsShort()
    {
        // 2600 covers the 2000 purchase (leaving 600) and one 500 upgrade (leaving 100), but not a
        // second upgrade.
        var root = MenuTests.Home(s => s.AddSoftCurrency(2600));
        var save = GameMgr.Instance.sgMgr;
        var weapon = root.weaponPanel;
        Select("goBtnWeapon", "btnWeaponSecondary", weapon.weaponScrollView.grid.transform, 0);
        Assert.Equal("2000", weapon.uiBuyFrame.labelPrice.text);
        MenuTests.Click("btnWeaponBuy");
        Assert.Equal(600, save.softCurrency);
        Assert.Equal("600", root.uiTopMenu.labelSoftCurrency.text);
        var shotgun = save.FindInvItemByID(111);
        // The bought gun is equipped straight into the secondary range slot.
        Assert.Equal(shotgun.sk, save.GetEquipmentSlot(GameEnums.eSlotRangeSecondary));
        Assert.True(weapon.uiUpgradeFrame.goRoot.activeSelf);
        Assert.True(weapon.uiUpgradeFrame.labelEquipped.enabled);

        Assert.Equal("500", weapon.uiUpgradeFrame.labelPrice.text);
        MenuTests.Click("btnWeaponUpgrade");
        Assert.Equal(2, shotgun.lv);
        Assert.Equal(100, save.softCurrency);
        Assert.Equal("+120", weapon.weaponStatusForUI.labelDamageTween.text);

        // With 100 left the second upgrade fails: the level stays 2, the bill shortfall popup
        // shows, and its OK opens the shop on the soft currency category.
        MenuTests.Click("btnWeaponUpgrade");
        Assert.Equal(2, shotgun.lv);
        Assert.Equal(ShopTests.Title("POPUP_NEED_BILL"), root.commonPopup.labelTitle.text);
        MenuTests.Click("btnPopupOK");
        Player.Step(0.5f);
        Assert.True(root.shopPanel.gameObject.activeSelf);
        Assert.Equal(GameEnums.eShopSoftCurrency, root.shopPanel.selectedShopItem.pitem.placeType);
    }

    [Fact]
    public void TheKickIsUpgradedLikeAGunAndTheGrenadeShowsItsDamage()
    {
        // 700 pays one 500 upgrade of the kick, leaving 200, and raises its damage from 20 to 30.
        var root = MenuTests.Home(s => s.AddSoftCurrency(700));
        var save = GameMgr.Instance.sgMgr;
        var weapon = root.weaponPanel;
        Select("goBtnWeapon", "btnWeaponMelee", weapon.weaponScrollView.grid.transform, 0);
        Assert.Equal("20", weapon.weaponStatusForUI.labelDamage.text);
        MenuTests.Click("btnWeaponUpgrade");
        Assert.Equal(2, save.FindInvItemByID(201).lv);
        Assert.Equal(200, save.softCurrency);
        Assert.Equal("30", weapon.weaponStatusForUI.labelDamage.text);

        // The throw category's first item shows a damage of 60.
        Select("goBtnWeapon", "btnWeaponThrow", weapon.weaponScrollView.grid.transform, 0);
        Assert.Equal("60", weapon.weaponStatusForUI.labelDamage.text);
    }

    [Fact]
    public void AHardCurrencyWeaponWaitsForItsStarsThenForTheConfirmation()
    {
        var root = MenuTests.Home(s => s.AddHardCurrency(100));
        var save = GameMgr.Instance.sgMgr;
        // The item at index 1 is paid in hard currency; the first buy attempt only shows the
        // need-star popup.
        Select("goBtnWeapon", "btnWeaponSecondary", root.weaponPanel.weaponScrollView.grid.transform, 1);
        MenuTests.Click("btnWeaponBuy");
        Assert.Equal(ShopTests.Title("POPUP_NEED_STAR"), root.commonPopup.labelTitle.text);
        MenuTests.Click("btnPopupClose");

        // Eight completed missions, ids 100101 to 100108, are added. Buying then asks for
        // confirmation, and closing it buys nothing.
        save.AddCompletionMissions(Enumerable.Range(0, 8).Select(i => new CompleteMission { missionID = 100101 + i }).ToList());
        MenuTests.Click("btnWeaponBuy");
        Assert.Equal(ShopTests.Title("POPUP_BUY_CONFIRM"), root.commonPopup.labelTitle.text);
        MenuTests.Click("btnPopupClose");
        Assert.Null(save.FindInvItemByID(112));
        MenuTests.Click("btnWeaponBuy");
        // OK on the confirmation takes 60 of the 100 hard currency, leaving 40, and equips the gun
        // in the secondary slot.
        MenuTests.Click("btnPopupOK");
        Assert.Equal(40, save.hardCurrency);
        Assert.Equal(save.FindInvItemByID(112).sk, save.GetEquipmentSlot(GameEnums.eSlotRangeSecondary));
    }

    [Fact]
    public void APowerUpLevelUpIsPaidInSoftCurrencyAndAShortfallAsksForTheShop()
    {
        // 150 pays one 100 level-up of the health item, leaving 50, which is not enough for the
        // next one.
        var root = MenuTests.Home(s => s.AddSoftCurrency(150));
        var save = GameMgr.Instance.sgMgr;
        var powerUp = root.powerupPanel;
        Select("goBtnPowerUp", "btnPowerUpDrop", powerUp.powerUpScrollView.grid.transform, 0);
        Assert.Equal("100", powerUp.labelPrice.text);
        MenuTests.Click("btnPowerUpUpgrade");
        Assert.Equal(2, save.GetLvAtAbilUseItem(GameEnums.eAbilUseItemHealth));
        Assert.Equal(50, save.softCurrency);
        // The item in the grid shows the new level, not just the save.
        Assert.Equal("2", powerUp.powerUpScrollView.grid.transform.GetChild(0).GetComponent<UIPowerUpItem>().labelCurLevel.text);

        MenuTests.Click("btnPowerUpUpgrade");
        Assert.Equal(2, save.GetLvAtAbilUseItem(GameEnums.eAbilUseItemHealth));
        Assert.Equal(ShopTests.Title("POPUP_NEED_BILL"), root.commonPopup.labelTitle.text);
    }

    [Fact]
    public void TheCharacterScreenShowsTheEquippedWeaponsTheHerosStatsAndTheHeroWithItsGun()
    {
        // Adds gun 111 at level 2 and equips it before the menu opens.
        var root = MenuTests.Home(s => s.EquipToSlot(s.AddItem(111, 2, 1, 0).sk));
        MenuTests.Click("goBtnCharacter");
        Player.Step(0.5f);
        var character = Object.FindObjectOfType<UICharacterPanel>();
        // The four weapon slots are listed in this order, with the secondary showing its level of
        // 2.
        Assert.Equal(new[] { "M1911", "M870", "Kick", "Grenade" }, character.weaponElements.Select(e => e.labelName.text));
        Assert.Equal("2", character.weaponElements[1].labelLevelNum.text);
        Assert.Equal("200", character.labelHP.text);
        var summary = character.GetComponentInChildren<UIHeroSummary>().GetComponentInChildren<HeroSummary>();
        // Single requires exactly one GunEFX named "101_lv1" among the summary's children.
        Assert.NotNull(summary.GetComponentsInChildren<GunEFX>().Single(g => g.name == "101_lv1"));
    }
}
