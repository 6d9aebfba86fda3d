/*
 * Boots over a fresh folder to check what a first start puts in the save. It then boots again over
 * the same folder to check that what was written is read back into a new SaveGameMgr. The tests
 * cover the seeded weapons, stage access, currencies, equipment slot, user id and experience
 * levels.
 */
using Xunit;

public class SaveTests
{
    [Fact]
    public void AFirstStartSeedsTheSaveAndASecondStartReadsItBack()
    {
        var folder = Boot.NewFolder();
        var game = Boot.Start(folder);
        var save = game.sgMgr;
        var conf = game.dataMgr.conf;
        foreach (var id in new[] { conf.baseWeaponID, conf.baseMeeleeWeaponID, conf.baseThrowWeaponID })
        {
            var owned = save.FindInvItemByID(id);
            Assert.NotNull(owned);
            Assert.True(save.IsEquipped(owned.sk));
        }
        Assert.True(save.HasStageACL(conf.defaultStages[0]));
        Assert.Equal(conf.defaultStages[0], save.currentStageID);

        save.AddSoftCurrency(1234);
        save.AddHardCurrency(7);
        var gun = save.AddItem(102, 1, 1, 0);
        Assert.True(save.EquipToSlot(gun.sk));

        var again = Boot.Start(folder).sgMgr;
        Assert.NotSame(save, again);
        Assert.Equal(1234, again.softCurrency);
        Assert.Equal(7, again.hardCurrency);
        Assert.Equal(gun.sk, again.GetEquipmentSlot(GameEnums.eSlotRangePrimary));
        Assert.Equal(save.userID, again.userID);
        // Four items: the three seeded base weapons plus the added gun 102.
        Assert.Equal(4, again.invs.Count);
    }

    [Fact]
    public void ANewUserIdIsShownAndKeptByTheNextSave()
    {
        var folder = Boot.NewFolder();
        var save = Boot.Start(folder).sgMgr;
        save.SetUserID("0b7c2f9e-5d1a-4e3b-9f60-a1b2c3d4e5f6");
        // The short id is the id's last dash-separated group in upper case; SaveToLocal then
        // writes the full id so the next boot reads it back.
        Assert.Equal("A1B2C3D4E5F6", save.GetShortUserID());
        save.SaveToLocal();
        Assert.Equal("0b7c2f9e-5d1a-4e3b-9f60-a1b2c3d4e5f6", Boot.Start(folder).sgMgr.userID);
    }

    [Fact]
    public void ExperienceRaisesTheLevelAcrossSeveralThresholdsUpToTheMaximum()
    {
        var game = Boot.Start();
        var save = game.sgMgr;
        // Exactly level 2's accumulated requirement makes the call return 2 and leaves level 3; a
        // million exp stops at the configured maximum level.
        Assert.Equal(2, save.SaveExp(game.dataMgr.GetHeroLv(2).accExpReq));
        Assert.Equal(3, save.heroLv);
        save.SaveExp(1000000);
        Assert.Equal(game.dataMgr.conf.heroMaxLevel, save.heroLv);
    }
}
