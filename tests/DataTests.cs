/*
 * Boots a game and checks the data manager's lookups against its loaded tables. A typed lookup
 * returns a row only when the id exists and the row has the requested type, and gives null
 * otherwise. The test also covers weapon levels, shop products, stages, monster HP, attendance
 * days and localized text.
 */
using Xunit;

public class DataTests
{
    [Fact]
    public void LookupsFindTypedRowsAndGiveNullForUnknownIds()
    {
        var data = Boot.Start().dataMgr;
        Assert.Null(data.GetItemDataByID<ItemData>(99999));
        // Id 101 exists, since it has weapon levels below, but its row is not WeaponMeleeData, so
        // the typed lookup yields null rather than failing a cast.
        Assert.Null(data.GetItemDataByID<WeaponMeleeData>(101));
        Assert.Equal(20, data.GetItemDataByID<WeaponMeleeData>(201).atk);
        Assert.Equal(GameEnums.eGunSR, data.GetWeaponType(data.GetItemDataByID<ItemData>(112)));
        Assert.Equal(GameEnums.eUnkown, data.GetWeaponType(data.GetItemDataByID<ItemData>(1)));
        Assert.Equal(5, data.cachedStaminaULItemID);
        Assert.Equal(3, data.GetItemDataByID<PromotionPack>(601).packages.Count);

        // Weapon 101 has three levels, so level 4 is past the end and gives null, as does any
        // level of an unknown id.
        Assert.Equal(3, data.GetWeaponMaxLv(101));
        Assert.Null(data.GetWeaponLv(101, 4));
        Assert.Null(data.GetWeaponLv(99999, 1));
        Assert.IsType<ItemLvGear>(data.GetItemLvData<ItemLv>(GameEnums.eAbilUseItemExGrear, 10));
        Assert.Null(data.GetItemLvData<ItemLvHealth>(GameEnums.eAbilUseItemExGrear, 1));

        Assert.Equal(601, data.FindProductItemByOnePFSKU("pack_starter").itemID);
        Assert.Null(data.FindProductItemByOnePFSKU("no_such_sku"));
        Assert.Equal(2, data.FindProductItemByShopID(201).itemID);

        var stage = data.GetStageByIndex(1, 2);
        Assert.Equal(2030, stage.stageID);
        Assert.Equal("STAGE_TYPE_DEFENCE", stage.linkStageTyPty.typeName);
        Assert.Equal(3, data.GetStageCountByEpIndex(0));
        Assert.Null(data.GetStagePropertyByID(9999));
        Assert.Equal(120, data.monsterHPTbl[1030][GameEnums.eZombieBoomer]);

        // Day 8 maps to index 0 and day 0 to index 6, as (day − 1) taken modulo 7 would give.
        Assert.Equal(0, data.DayToDailyAttendanceIndex(8));
        Assert.Equal(6, data.DayToDailyAttendanceIndex(0));
        var popup = data.GetPopupTableData("POPUP_NEED_BILL");
        Assert.Equal("You need more bills.", data.GetLang(popup.contentKey));
        Assert.Equal("NO_SUCH_KEY", data.GetLangWithOutLog("NO_SUCH_KEY"));
    }
}
