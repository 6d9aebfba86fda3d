/*
 * Checks the mission manager's daily, attendance and stage missions and the promotion pack choice,
 * mostly across restarts over one save folder. PlayADay sends the calls a day of play would send
 * (kills, stage clears, item uses and upgrades) and adds currency. That completes every daily
 * mission except the all-done one, which completes only once the others are paid. Tests call
 * TryReadyDailyMissions or TryReadyAttendanceMission before reading missions and pay through the
 * TryPay methods, which return false when there is nothing new to pay.
 */
using System.Linq;
using Xunit;

public class MissionTests
{
    // Finishes every daily mission but the all-done one through the events that play sends.
    public static void PlayADay(GameMgr game)
    {
        var missions = game.missionMgr;
        for (int i = 0; i < 100; ++i)
            missions.WriteAboutKillZombie(GameEnums.eZombieWalker, GameEnums.eDamageOwnerBullet, GameEnums.eGunPistol);
        for (int i = 0; i < 5; ++i)
            missions.WriteAboutStageClear(1010, 60f);
        game.sgMgr.AddSoftCurrency(5000);
        for (int i = 0; i < 3; ++i)
            missions.WriteAboutUse(GameEnums.eBoostExHP);
        missions.WriteAboutUpgrade(GameEnums.eGunPistol);
        missions.WriteAboutUpgrade(GameEnums.eBoostExHP);
        missions.WriteAboutUpgrade(GameEnums.eDropHealth);
    }

    [Fact]
    public void ADaysSixDailyMissionsAreKeptAcrossARestartAndEachPaysOnce()
    {
        var folder = Boot.NewFolder();
        var game = Boot.Start(folder);
        game.missionMgr.TryReadyDailyMissions();
        var ids = game.missionMgr.dailyMissions.Select(m => m.missionDailyData.missionID).ToList();
        Assert.Equal(6, ids.Count);
        // The grades come back in this exact order.
        Assert.Equal(new[] { 1, 1, 1, 2, 3, 9 }, game.missionMgr.dailyMissions.Select(m => m.missionDailyData.grade));

        // A restart over the same folder within the day must give back the same six ids, not a new
        // draw.
        game = Boot.Start(folder);
        game.missionMgr.TryReadyDailyMissions();
        Assert.Equal(ids, game.missionMgr.dailyMissions.Select(m => m.missionDailyData.missionID));

        PlayADay(game);
        var save = game.sgMgr;
        var allDone = game.missionMgr.GetDailyMissionComplete();
        // The all-done mission refuses to pay while the other five are unpaid.
        Assert.False(game.missionMgr.TryPayDailyMission(allDone));
        foreach (var mission in game.missionMgr.dailyMissions.Where(m => m != allDone))
        {
            long soft = save.softCurrency, hard = save.hardCurrency;
            Assert.True(game.missionMgr.TryPayDailyMission(mission));
            Assert.False(game.missionMgr.TryPayDailyMission(mission));
            // Reward id 1 adds to soft currency and id 2 to hard currency; any other reward id
            // changes neither.
            Assert.Equal(soft + (mission.cachedRewardID == 1 ? mission.cachedRewardQty : 0), save.softCurrency);
            Assert.Equal(hard + (mission.cachedRewardID == 2 ? mission.cachedRewardQty : 0), save.hardCurrency);
        }
        Assert.True(allDone.HasStatus(MissionStatus.eComplete));
        Assert.True(game.missionMgr.TryPayDailyMission(allDone));

        game = Boot.Start(folder);
        game.missionMgr.TryReadyDailyMissions();
        // After another restart all six missions read back as paid.
        Assert.All(game.missionMgr.dailyMissions, m => Assert.True(m.HasStatus(MissionStatus.ePaid)));
    }

    // An upgraded player's weapons and boosts leave no grade-3 mission, so the day has five; they are
    // kept, with what was paid, across another look and a restart.
    [Fact]
    public void AnUpgradedPlayersFiveDailyMissionsAreKeptWithWhatWasPaid()
    {
        var folder = Boot.NewFolder();
        var game = Boot.Start(folder);
        // Levels are set straight on the save before TryReadyDailyMissions draws the day's
        // missions.
        foreach (var item in game.sgMgr.invs)
            game.sgMgr.SetInvItemLv(item.sk, 16);
        foreach (var type in new[] { GameEnums.eAbilUseItemExHealth, GameEnums.eAbilUseItemExMagzine, GameEnums.eAbilUseItemExGrear, GameEnums.eAbilUseItemHealth, GameEnums.eAbilUseItemDamageUp, GameEnums.eAbilUseItemMagazineRate })
            game.sgMgr.SetLvAtAbilUseItem(type, 6);
        game.missionMgr.TryReadyDailyMissions();
        Assert.Equal(new[] { 1, 1, 1, 2, 9 }, game.missionMgr.dailyMissions.Select(m => m.missionDailyData.grade));
        var ids = game.missionMgr.dailyMissions.Select(m => m.missionDailyData.missionID).ToList();
        PlayADay(game);
        Assert.True(game.missionMgr.TryPayDailyMission(game.missionMgr.dailyMissions[0]));

        // Reading the missions again in the same session keeps the first mission paid, and after a
        // restart its second payment is refused.
        game.missionMgr.TryReadyDailyMissions();
        Assert.True(game.missionMgr.dailyMissions[0].HasStatus(MissionStatus.ePaid));
        game = Boot.Start(folder);
        game.missionMgr.TryReadyDailyMissions();
        Assert.Equal(ids, game.missionMgr.dailyMissions.Select(m => m.missionDailyData.missionID));
        Assert.False(game.missionMgr.TryPayDailyMission(game.missionMgr.dailyMissions[0]));
    }

    [Fact]
    public void TodaysAttendanceIsCompletedByAStageClearAndPaysOnce()
    {
        var game = Boot.Start();
        var missions = game.missionMgr;
        missions.TryReadyAttendanceMission();
        // A new save's attendance starts at day 1, and with no stage cleared yet there is nothing
        // to pay.
        Assert.Equal(1, missions.cachedSAM.day);
        Assert.False(missions.TryPayTodayAttendanceReward());

        // One clear of 1010 completes today's attendance, which pays 500 soft currency once.
        missions.WriteAboutStageClear(1010, 60f);
        long soft = game.sgMgr.softCurrency;
        Assert.True(missions.TryPayTodayAttendanceReward());
        Assert.False(missions.TryPayTodayAttendanceReward());
        Assert.Equal(soft + 500, game.sgMgr.softCurrency);
        Assert.True(missions.IsAttendanceCompletion());
    }

    [Fact]
    public void StageMissionsCountTheirTargetAndAreRecordedOnce()
    {
        var game = Boot.Start();
        var missions = game.missionMgr;
        // Stage 1010's missions are begun. Four bullet kills of walkers, a biter kill and a hero
        // damage report of 95 of 100 complete none of them.
        missions.BeginStageMissions(game.dataMgr.GetStagePropertyByID(1010).missionIDs);
        for (int i = 0; i < 4; ++i)
            missions.WriteAboutKillZombie(GameEnums.eZombieWalker, GameEnums.eDamageOwnerBullet, GameEnums.eGunPistol);
        missions.WriteAboutKillZombie(GameEnums.eZombieBiter, GameEnums.eDamageOwnerBullet, GameEnums.eGunPistol);
        missions.WriteAboutHeroDamage(95, 100);
        Assert.Empty(missions.GetCompletedMissionStage());

        missions.WriteAboutKillZombie(GameEnums.eZombieWalker, GameEnums.eDamageOwnerKick, GameEnums.eMeleeKick);
        missions.WriteAboutHeroDamage(80, 100);
        // A fifth walker kill, by kick, and a report of 80 of 100 complete 100101 and 100103. Each
        // completion is handed out once, so the next call returns none.
        Assert.Equal(new[] { 100101, 100103 }, missions.GetCompletedMissionStage().Select(c => c.missionID));
        Assert.Empty(missions.GetCompletedMissionStage());
        Assert.Equal(2, missions.CountCompletedMission());

        // Beginning the same stage's missions again keeps the completed count at 2 rather than
        // resetting it.
        missions.BeginStageMissions(game.dataMgr.GetStagePropertyByID(1010).missionIDs);
        Assert.Equal(2, missions.CountCompletedMission());
    }

    [Fact]
    public void ThePromotionOfferPicksAnUnboughtPackOfTheStageRange()
    {
        var game = Boot.Start();
        var promotion = game.promotionMgr;
        // For stage 2020 the offer is pack 602 or 603 and is marked viewed. Asking again at once
        // gives false, so a picked offer is not redrawn.
        Assert.True(promotion.UpdatePromotionPack(2020));
        Assert.Contains(promotion.cachedPromotionPack.id, new[] { 602, 603 });
        Assert.True(promotion.IsViewPromotionPackage(promotion.cachedPromotionPack.id));
        Assert.False(promotion.UpdatePromotionPack(2020));

        int first = promotion.cachedPromotionPack.id;
        // Buying the first pack leaves the other as the only choice, and once both are bought no
        // offer is made.
        promotion.BoughtPromotionPackage(first);
        Assert.True(promotion.UpdatePromotionPack(2020));
        Assert.Equal(first == 602 ? 603 : 602, promotion.cachedPromotionPack.id);
        promotion.BoughtPromotionPackage(promotion.cachedPromotionPack.id);
        Assert.False(promotion.UpdatePromotionPack(2020));
    }
}
