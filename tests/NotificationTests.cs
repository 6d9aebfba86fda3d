using Xunit;

public class NotificationTests
{
    [Fact]
    public void TheStaminaFullNotificationIsPendingWhileFullIsAnHourOrMoreAwayAndCancelledOnceFull()
    {
        var game = Boot.Start();
        var save = game.sgMgr;
        int full = game.dataMgr.GetHeroLv(save.heroLv).stamina + save.staminaEx;
        long chargeTime = game.dataMgr.conf.staminaChargeTime;
        int id = GCVs.NOTIID_WHEN_STAMINA_IS_FULL;

        // A fresh save starts empty, so the start schedules one for when it is full, ten seconds after.
        Assert.Equal(0, save.stamina);
        var noti = LocalNotification.Scheduled[id];
        Assert.Equal(full * chargeTime + 10, noti.delay);
        Assert.Equal(game.dataMgr.GetLangWithOutLog("LocalNotiTitle1"), noti.title);
        Assert.Equal(game.dataMgr.GetLangWithOutLog("LocalNotiMSG1"), noti.message);

        save.ChargeStamina(full, 0);
        Assert.False(LocalNotification.Scheduled.ContainsKey(id));

        // Six short of full is exactly an hour at 600 s a point; five short is under an hour.
        Assert.True(save.TryConsumeStamina(6, GHelper.GetUnixTimestampWithUtc()));
        Assert.Equal(6 * chargeTime + 10, LocalNotification.Scheduled[id].delay);
        save.ChargeStamina(1, 0);
        Assert.False(LocalNotification.Scheduled.ContainsKey(id));

        Assert.True(save.TryConsumeStamina(10, GHelper.GetUnixTimestampWithUtc()));
        Assert.Equal(15 * chargeTime + 10, LocalNotification.Scheduled[id].delay);
        save.ChargeStamina(full, 0);
        Assert.False(LocalNotification.Scheduled.ContainsKey(id));
    }
}
