/*
 * Provides the menu helpers that other tests use and checks the title flow: consents, sign-in,
 * touch to start, the top-menu labels, the quit prompt and the promotion frame. Click finds a
 * named object, sends it OnClick and runs one frame so the handler's effects are visible.
 * ToTheConsents boots over optional data and cloud folders and waits until the first consent popup
 * shows. Home continues from there through both consents, sign-in and touch to start.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    public static void Click(string name)
    {
        // GameObject.Find returns only active objects, so clicking a hidden button fails at this
        // assert instead of doing nothing.
        var go = GameObject.Find(name);
        Assert.NotNull(go);
        go.SendMessage("OnClick");
        Player.Frame();
    }

    // The home screen after a first start's consents, sign-in and touch to start; before sets up the save.
    public static UIRootMain Home(System.Action<SaveGameMgr> before = null)
    {
        var root = ToTheConsents();
        // The hook runs after boot but ahead of the consents, so a test can change the save before
        // the title flow goes on.
        if (before != null) before(GameMgr.Instance.sgMgr);
        Click("btnAgree");
        Click("btnAgree");
        Player.Step(2f);
        Click("btnTouchToStart");
        Player.Step(3f);
        Click("btnPopupClose");
        return root;
    }

    // The title as a first start in Korea reaches it: the logo, then the first consent popup.
    static UIRootMain ToTheConsents(string data = null, string cloud = null)
    {
        Boot.Start(data, cloud);
        Player.Step(5f);
        var root = Object.FindObjectOfType<UIRootMain>();
        Assert.True(root.titlePanel.gameObject.activeInHierarchy);
        Assert.True(root.titlePanel.spriteAge.gameObject.activeSelf);
        Assert.True(root.agreedPopup.gameObject.activeInHierarchy);
        return root;
    }

    [Fact]
    public void ThePlayerReachesTheHomeThroughTheConsentsSignInAndTouchToStart()
    {
        var root = ToTheConsents();
        var save = GameMgr.Instance.sgMgr;
        save.AddSoftCurrency(1200);
        save.AddHardCurrency(35);
        // Consuming 5 stamina must succeed, and it leaves stamina below the maximum, which the
        // top-menu check relies on later.
        Assert.True(save.TryConsumeStamina(5, GHelper.GetUnixTimestampWithUtc()));

        Assert.Equal("Terms of use", root.agreedPopup.labelTitle.text);
        Click("btnAgree");
        Assert.Equal("Personal data", root.agreedPopup.labelTitle.text);
        Click("btnAgree");
        // The second agreement records the personal-data flag. Two seconds later sign-in has
        // completed and the home panel is still hidden.
        Assert.True(save.HasSavedStatus(SavedFlags.eSavedFlagAgreedPerson));
        Player.Step(2f);
        Assert.True(GameMgr.Instance.gameSigner.authenticated);
        Assert.False(root.emptyPanel.gameObject.activeInHierarchy);

        Click("btnTouchToStart");
        Player.Step(3f);
        Assert.True(root.emptyPanel.gameObject.activeInHierarchy);
        Assert.False(root.titlePanel.gameObject.activeInHierarchy);
        Assert.Equal(save.stamina + "/" + root.uiTopMenu.cachedMaxStamina, root.uiTopMenu.labelStamina.text);
        Assert.True(save.stamina < root.uiTopMenu.cachedMaxStamina);
        Assert.Equal("1200", root.uiTopMenu.labelSoftCurrency.text);
        Assert.Equal("35", root.uiTopMenu.labelHardCurrency.text);

        // The home's Facebook button opens the game's page; the more-games one leaves the home as it was.
        var output = new System.IO.StringWriter();
        // Console.Out is swapped for a writer because the URL opening shows up as a line written
        // there; the finally restores it even if a click throws.
        var console = System.Console.Out;
        System.Console.SetOut(output);
        try { Click("btnFacebook"); Click("btnCallHome"); }
        finally { System.Console.SetOut(console); }
        Assert.Contains("OpenURL https://www.facebook.com/", output.ToString());
        Assert.True(root.emptyPanel.gameObject.activeInHierarchy);

        // The graphics notice's OK leads to the settings; back on the home asks to quit, and its OK quits.
        Click("btnPopupOK");
        Assert.True(root.GetComponentInChildren<UISettingPanel>().gameObject.activeSelf);
        Click("goBtnEmpty");
        // Escape is injected as a key press and needs a step before the home reacts with the quit
        // popup.
        Input.Press(KeyCode.Escape);
        Player.Step(0.1f);
        Assert.True(root.quitPopup.gameObject.activeInHierarchy);
        Click("btnQuitOK");
        Assert.True(Player.quit);
    }

    [Fact]
    public void ThePromotionFrameShrinksAwayWhenItsCountdownEndsAndShowsWholeWithTheNextPack()
    {
        var root = Home();
        var frame = root.emptyPanel.goPromotionPackageFrame;
        var promotion = GameMgr.Instance.promotionMgr.cachedSpd;
        Assert.True(frame.activeSelf);
        // An exposureTime of now ends the countdown, and two seconds later the frame has shrunk
        // away and is inactive.
        promotion.exposureTime = GHelper.GetUnixTimestampWithUtc();
        Player.Step(2f);
        Assert.False(frame.activeSelf);

        // With a new time ten minutes ahead, leaving for the shop and returning rebuilds the frame
        // at full scale instead of the shrunken one.
        promotion.exposureTime = GHelper.GetUnixTimestampWithUtc() + 600;
        Click("goBtnShop");
        Click("goBtnEmpty");
        Assert.True(frame.activeSelf);
        Assert.Equal(Vector3.one, frame.transform.localScale);
    }

    [Fact]
    public void ARefusedConsentQuitsAndTheNextStartAsksOnlyForTheMissingOne()
    {
        string data = Boot.NewFolder();
        ToTheConsents(data);
        Click("btnAgree");
        // Agreeing once and refusing the second consent quits unsigned. A second boot over the
        // same data folder opens at the second consent, so the first agreement was saved.
        Click("btnDisagree");
        Assert.True(Player.quit);
        Assert.False(GameMgr.Instance.gameSigner.authenticated);

        var root = ToTheConsents(data);
        Assert.Equal("Personal data", root.agreedPopup.labelTitle.text);
    }

    [Fact]
    public void ACloudSaveFromAnotherDeviceIsOfferedAtTheTitleAndTakingItReloadsTheTitle()
    {
        string cloud = Boot.NewFolder();
        // Both boots share only the cloud folder. The first signs in with 777 extra currency, and
        // the second, with no data folder of its own, is offered that save.
        ToTheConsents(null, cloud);
        GameMgr.Instance.sgMgr.AddSoftCurrency(777);
        Click("btnAgree");
        Click("btnAgree");
        Player.Step(2f);

        var root = ToTheConsents(null, cloud);
        Click("btnAgree");
        Click("btnAgree");
        Player.Step(2f);
        Assert.True(root.commonPopup.gameObject.activeInHierarchy);
        Assert.Equal("Cloud save", root.commonPopup.labelTitle.text);
        Click("btnPopupOK");
        Player.Step(3f);
        Assert.Equal(777, GameMgr.Instance.sgMgr.softCurrency);
        root = Object.FindObjectOfType<UIRootMain>();
        Assert.True(root.titlePanel.gameObject.activeInHierarchy);
        // Taking the cloud save reloads to the title with 777 currency, and the consent popup is
        // not shown again.
        Assert.False(root.agreedPopup.gameObject.activeInHierarchy);
    }
}
