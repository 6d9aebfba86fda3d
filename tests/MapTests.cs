/*
 * Drives the main menu's stage map. From the home it opens the map, picks a stage by its position
 * in the scroll grid and presses select, which opens the ready screen only for an unlocked stage.
 * The second test plays a stage to its clear, then follows the result panel back to the map to
 * check that the next stage has opened.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests
{
    static Transform Stages(UIRootMain root)
    {
        return root.GetComponentInChildren<UIStageScrollView>().grid.transform;
    }

    // The map's stage at index selected, then the select button.
    static void Select(UIRootMain root, int index)
    {
        // OnClick on the grid child marks that stage as chosen, the select button acts on the
        // choice, and 0.2 s gives the ready panel time to open.
        Stages(root).GetChild(index).SendMessage("OnClick");
        MenuTests.Click("btnStageSelect");
        Player.Step(0.2f);
    }

    static void ToTheMap()
    {
        MenuTests.Click("goBtnMap");
        Player.Step(0.5f);
    }

    [Fact]
    public void AnOpenStageStartsFromTheMapThroughTheReadyScreenAndALockedOneDoesNot()
    {
        var root = MenuTests.Home();
        ToTheMap();
        var ready = root.GetComponentInChildren<UIReadyPanel>(true);
        Assert.True(Stages(root).GetChild(1).GetComponent<UIStageItem>().spriteLocked.gameObject.activeSelf);
        Select(root, 1);
        // Index 1 is locked on a new save, so select keeps the ready panel closed, even though the
        // current stage id still moves to 1020.
        Assert.False(ready.gameObject.activeSelf);
        Assert.Equal(1020, GameMgr.Instance.sgMgr.currentStageID);

        Select(root, 0);
        Assert.True(ready.gameObject.activeSelf);
        // The ready screen shows a cost of 5 stamina; after the start the save holds 16, so it had
        // 21 before.
        Assert.Equal("-5", ready.labelStaminaAmt.text);
        MenuTests.Click("btnStart");
        Player.Step(1f);
        Assert.Equal("Stage_1_1", SceneManager.GetActiveScene().name);
        Assert.Equal(16, GameMgr.Instance.sgMgr.stamina);
    }

    [Fact]
    public void AClearedStageComesBackToTheResultOfWhatWasPaidAndTheMapShowsTheNextStageOpen()
    {
        var root = MenuTests.Home(s => GameMgr.Instance.dataMgr.GetStagePropertyByID(1010).spawns.Clear());
        ToTheMap();
        Select(root, 0);
        MenuTests.Click("btnStart");
        Player.Step(1f);
        StageTests.Press("btnRight", 12f);
        Player.Step(2f);
        Assert.Equal(Menu.Scene, SceneManager.GetActiveScene().name);

        root = Object.FindObjectOfType<UIRootMain>();
        var result = root.GetComponentInChildren<UIResultPanel>();
        var paid = GameMgr.Instance.resultMgr;
        Assert.Equal(GameMgr.Instance.dataMgr.GetLang("Stage_Clear_Success"), result.stageClearElements.labelResultTitle.text);
        // The bill label shows earned money plus the clear bonus, and it also equals the saved
        // total, so nothing but this stage's pay is in the save.
        Assert.Equal((paid.earnedSoftCurrency.GetValue() + paid.clearBonusSoftCurrency.GetValue()).ToString(), result.stageClearElements.labelResultBill.text);
        Assert.Equal(GameMgr.Instance.sgMgr.softCurrency.ToString(), result.stageClearElements.labelResultBill.text);
        Assert.Equal(GameMgr.Instance.sgMgr.heroEXP.ToString(), result.stageClearElements.labelResultEXP.text);

        MenuTests.Click("btnBackToMap");
        Player.Step(0.5f);
        var next = Stages(root).GetChild(1).GetComponent<UIStageItem>();
        // After the clear the next stage's button is enabled, and selecting it now opens the ready
        // panel.
        Assert.True(next.button.enabled);
        Select(root, 1);
        Assert.True(root.GetComponentInChildren<UIReadyPanel>().gameObject.activeSelf);
    }
}
