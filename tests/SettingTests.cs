/*
 * Opens the settings panel from the home and checks its buttons: the sound, music and notification
 * toggles, the language switch, the forced sync and customer support. The restart checks boot
 * again over Application.persistentDataPath, the folder the home's game used, so they read back
 * what the settings wrote to disk. Settings clicks the home's settings button and waits half a
 * second before returning the panel.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingTests
{
    static UISettingPanel Settings(UIRootMain root)
    {
        MenuTests.Click("goBtnSetting");
        Player.Step(0.5f);
        return root.GetComponentInChildren<UISettingPanel>();
    }

    [Fact]
    public void EachToggleChangesItsSavedFlagAndTheChangeSurvivesARestart()
    {
        var root = MenuTests.Home();
        string data = Application.persistentDataPath;
        var setting = Settings(root);
        Assert.True(setting.goBtnSound.GetComponent<UIToggle>().value);
        MenuTests.Click("btnSound");
        MenuTests.Click("btnBGM");
        MenuTests.Click("btnNoti");
        var save = GameMgr.Instance.sgMgr;
        Assert.False(save.HasSavedStatus(SavedFlags.eSavedFlagSound));
        Assert.False(save.HasSavedStatus(SavedFlags.eSavedFlagBGM));
        Assert.False(save.HasSavedStatus(SavedFlags.eSavedFlagPush));
        // Turning sound off also sets NGUI's global sound volume to 0, not only the saved flag.
        Assert.Equal(0f, NGUITools.soundVolume);

        save = Boot.Start(data).sgMgr;
        Assert.False(save.HasSavedStatus(SavedFlags.eSavedFlagSound));
        Assert.False(save.HasSavedStatus(SavedFlags.eSavedFlagBGM));
        Assert.False(save.HasSavedStatus(SavedFlags.eSavedFlagPush));
        // The agreement flag from the home flow is still set after the restart, alongside the
        // three cleared toggles.
        Assert.True(save.HasSavedStatus(SavedFlags.eSavedFlagAgreedUse));
    }

    [Fact]
    public void TheLanguageButtonRelabelsTheScreensInTheNextLanguage()
    {
        var root = MenuTests.Home();
        var setting = Settings(root);
        Assert.Equal("Touch to start", root.titlePanel.labelTouchToStart.text);
        // The sync label contains a dash before the switch and none after, so it is rebuilt in the
        // new language too.
        Assert.Contains("-", setting.labelLastSyncTime.text);
        MenuTests.Click("btnLanguage");
        Player.Step(0.5f);
        Assert.Equal("kr", GameMgr.Instance.dataMgr.langCode);
        Assert.Equal("터치하여 시작", root.titlePanel.labelTouchToStart.text);
        Assert.DoesNotContain("-", setting.labelLastSyncTime.text);
        MenuTests.Click("goBtnMap");
        Player.Step(0.5f);
        // Screens opened after the switch, such as the map's stage names, come up in the new
        // language.
        Assert.Equal("외곽", root.GetComponentInChildren<UIStageItem>().labelStageName.text);
    }

    [Fact]
    public void TheSyncTimeAndTheLanguageSurviveARestart()
    {
        var root = MenuTests.Home();
        string data = Application.persistentDataPath;
        Settings(root);
        MenuTests.Click("btnSyncForce");
        Player.Step(1f);
        MenuTests.Click("btnLanguage");
        Player.Step(0.5f);
        // The sync time is read after both clicks, and the restart must read back the same value
        // along with language code kr.
        long synced = GameMgr.Instance.sgMgr.lastSyncTime;
        Assert.True(0 < synced);

        var game = Boot.Start(data);
        Assert.Equal(synced, game.sgMgr.lastSyncTime);
        Assert.Equal("kr", game.dataMgr.langCode);
    }

    [Fact]
    public void CustomerSupportPaysThisUsersGrantOnceAndASecondAskFindsNone()
    {
        var root = MenuTests.Home();
        var save = GameMgr.Instance.sgMgr;
        // Each line of grants.txt pairs a short user id with an amount; the other user's line must
        // be skipped and only this user's 30 paid.
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, "grants.txt"), new[] { "SOMEONE_ELSE 50", save.GetShortUserID() + " 30" });
        Settings(root);
        MenuTests.Click("btnSupport");
        MenuTests.Click("btnPopupOK");
        Player.Step(0.5f);
        Assert.Equal(30, save.hardCurrency);
        Assert.Equal("x 30", root.commonPopup.labelReward.text);
        Assert.Equal("30", root.uiTopMenu.labelHardCurrency.text);

        // With the grant used up, a second ask pays nothing: hard currency stays at 30 and the
        // failure popup's text is shown.
        MenuTests.Click("btnPopupOK");
        MenuTests.Click("btnSupport");
        MenuTests.Click("btnPopupOK");
        Player.Step(0.5f);
        Assert.Equal(30, save.hardCurrency);
        var data = GameMgr.Instance.dataMgr;
        Assert.Equal(data.GetLang(data.GetPopupTableData("POPUP_CUSTOMER_SUPPORT_FAILURE").contentKey), root.commonPopup.labelContent.text);
    }
}
