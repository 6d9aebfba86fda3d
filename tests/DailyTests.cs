/*
 * Drives the daily missions screen from the home menu. It checks the progress shown on each item,
 * that each mission is paid once, that the all-done reward appears only after every mission is
 * paid, that the home badge clears once seen, and today's attendance reward. MenuTests.Home opens
 * with stamina already spent, and MissionTests.PlayADay completes the day. Paid checks a mission's
 * status and both balances after its reward.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DailyTests
{
    // The mission's reward, when it is money, is in the balances that were soft and hard before.
    static void Paid(DailyMission mission, long soft, long hard)
    {
        Assert.True(mission.HasStatus(MissionStatus.ePaid));
        // Reward ID 1 is soft currency and 2 is hard, so each balance grows by the quantity only
        // when the reward is of its kind; any other reward leaves both unchanged.
        Assert.Equal(soft + (mission.cachedRewardID == 1 ? mission.cachedRewardQty : 0), GameMgr.Instance.sgMgr.softCurrency);
        Assert.Equal(hard + (mission.cachedRewardID == 2 ? mission.cachedRewardQty : 0), GameMgr.Instance.sgMgr.hardCurrency);
    }

    [Fact]
    public void TheDailyScreenPaysEachMissionTheAllDoneRewardAndTodaysAttendanceOnceAndTheBadgesFollow()
    {
        var root = MenuTests.Home(s => s.TryConsumeStamina(10, GHelper.GetUnixTimestampWithUtc()));
        var game = GameMgr.Instance;
        var missions = game.missionMgr;
        Assert.True(root.emptyPanel.goDailyAlarm.activeSelf);
        Assert.Equal("!", root.emptyPanel.labelDailyAlarm.text);
        var kills = missions.dailyMissions.First(m => m.missionDailyData.missionType == GameEnums.eMissionDailyKillZombie);
        // Seven walker kills by pistol bullet are recorded directly, so the kill item should read
        // 7 out of its target.
        for (int i = 0; i < 7; ++i)
            missions.WriteAboutKillZombie(GameEnums.eZombieWalker, GameEnums.eDamageOwnerBullet, GameEnums.eGunPistol);
        MenuTests.Click("goBtnDailyAttend");
        Player.Step(1f);
        var items = root.GetComponentsInChildren<UIDailyMissionItem>();
        Assert.Equal(5, items.Length);
        // The kill mission's item is matched by the label text that its mission's GetContent
        // returns.
        var killItem = items.Single(i => i.labelContent.text == kills.GetContent());
        Assert.Equal("7/" + kills.cachedSDM.targetValue, killItem.labelProgress.text);
        Assert.True(killItem.goStartBtn.activeSelf);

        MissionTests.PlayADay(game);
        // After a full day is played, every item offers its collect button.
        Assert.All(items, i => Assert.True(i.goGotBtn.activeSelf));
        // The balances are read just before the click, so Paid measures only this reward.
        long soft = game.sgMgr.softCurrency, hard = game.sgMgr.hardCurrency;
        killItem.goGotBtn.SendMessage("OnClick");
        Player.Frame();
        Assert.True(killItem.goCheckBox.activeSelf);
        Paid(kills, soft, hard);
        Assert.Equal(game.sgMgr.softCurrency.ToString(), root.uiTopMenu.labelSoftCurrency.text);
        Assert.Equal(game.sgMgr.hardCurrency.ToString(), root.uiTopMenu.labelHardCurrency.text);
        // A second click must pay nothing more, so Paid still passes against the same balances.
        killItem.goGotBtn.SendMessage("OnClick");
        Paid(kills, soft, hard);

        var allDone = root.GetComponentInChildren<UIDailyMissionReward>();
        // With only one mission paid, the all-done button stays hidden.
        Assert.False(allDone.goGotBtn.activeSelf);
        foreach (var item in items.Where(i => i != killItem))
            item.goGotBtn.SendMessage("OnClick");
        Player.Frame();
        // Once every mission has been paid, the all-done button shows after a frame.
        Assert.True(allDone.goGotBtn.activeSelf);
        soft = game.sgMgr.softCurrency;
        hard = game.sgMgr.hardCurrency;
        MenuTests.Click("btnAllDoneGet");
        Assert.True(allDone.goCheckBox.activeSelf);
        // The all-done reward is checked like any mission, through GetDailyMissionComplete.
        Paid(missions.GetDailyMissionComplete(), soft, hard);

        // Seen, the badge is gone from the home; today's attendance, done by the stage clears of the day,
        // is paid once from the strip.
        var reward = root.GetComponentInChildren<UIDailyReward>(true);
        MenuTests.Click("goBtnEmpty");
        Player.Step(0.5f);
        Assert.False(root.emptyPanel.goDailyAlarm.activeSelf);
        MenuTests.Click("goBtnDailyAttend");
        Player.Step(1f);
        soft = game.sgMgr.softCurrency;
        MenuTests.Click("btnTodayReward");
        // Today's attendance pays 500 soft currency, after which the check box shows and the
        // button hides, so it cannot be taken twice.
        Assert.Equal(soft + 500, game.sgMgr.softCurrency);
        Assert.True(reward.goTodayCheckBox.activeSelf);
        Assert.False(reward.goTodayGotBtn.activeSelf);
    }
}
