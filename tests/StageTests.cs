/*
 * Plays stages end to end from a booted game: stamina cost, the hero's loadout, a boost mission,
 * firing, reloading, swapping guns, a grenade, and death followed by revive. PlayStage boots,
 * fills stamina, runs an optional hook, then sets the stage id and starts the stage. The hook runs
 * before the stage loads, so any change it makes to the save or the stage data is already in
 * place. Press holds a UI button by sending OnPress true, stepping time, then sending OnPress
 * false.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
    // A stage loaded as the ready screen loads it from the menu, stamina full.
    public static GameMgr PlayStage(int stageID = 1010, bool autoPlay = false, System.Action<GameMgr> before = null)
    {
        var game = Boot.Start();
        Player.Step(1f);
        // Stamina is filled first so the stage's cost can always be paid; the first test then
        // expects 21 - 5 left.
        game.sgMgr.ChargeStamina(100, 0);
        // The hook runs after the stamina charge and before SetCurrentStageID and TryPlayStage.
        if (before != null) before(game);
        game.sgMgr.SetCurrentStageID(stageID);
        var stage = game.dataMgr.GetStagePropertyByID(stageID);
        Assert.True(game.TryPlayStage(stage.sceneName, stage.stamina, false, autoPlay));
        Player.Step(1f);
        return game;
    }

    public static void Press(string button, float hold = 0.1f)
    {
        var trigger = GameObject.Find(button);
        // The button counts as held only for the stepped time between the press and the release
        // messages.
        trigger.SendMessage("OnPress", true);
        Player.Step(hold);
        trigger.SendMessage("OnPress", false);
    }

    [Fact]
    public void TryPlayStageSpendsTheStaminaAndLoadsTheStageWithItsHero()
    {
        var game = PlayStage();
        Assert.Equal(21 - 5, game.sgMgr.stamina);
        Assert.Equal("Stage_1_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        var hero = game.heroPropertyCache;
        Assert.NotNull(hero);
        Assert.Equal(100 + 100, hero.health.maxHealthAmt);
        Assert.Equal(101, hero.holster.curRngWpn.weaponData.id);
        Assert.True(game.resultMgr.HasFlag(ResultFlags.eResultFlagPlay));
    }

    [Fact]
    public void ABoostUsedAtTheStartCompletesTheUseABoostMissionAndTheResultShowsTheInterstitial()
    {
        var game = PlayStage(1030, before: g =>
        {
            // Only the first spawn entry of stage 1030 is kept. The test then kills
            // activeZombies[0] with 1000 bullet damage and steps 10 seconds to reach the result.
            g.sgMgr.AddItem(401, 1, 1, 0);
            var spawns = g.dataMgr.GetStagePropertyByID(1030).spawns;
            spawns.RemoveRange(1, spawns.Count - 1);
        });
        Assert.Contains(100302, game.missionMgr.GetCompletedMissionStage().Select(c => c.missionID));
        game.stageMgr.activeZombies[0].health.OnBeHit(new BeHitParams { dmgOwner1 = GameEnums.eDamageOwnerBullet, dmgAmt = 1000 });
        Player.Step(10f);
        // The test reads an ad pass count of zero as the interstitial having been shown.
        Assert.Equal(0, game.adMgr.passCount);
    }

    [Fact]
    public void FireSpendsAmmoReloadRefillsAfterTheReloadTimeAndSwapDrawsTheOtherGun()
    {
        // A second gun is added and equipped so the swap button has something to draw.
        var game = PlayStage(before: g => g.sgMgr.EquipToSlot(g.sgMgr.AddItem(111, 1, 1, 0).sk));
        var holster = game.heroPropertyCache.holster;
        var pistol = holster.curRngWpn;
        Press("btnFire");
        Player.Step(0.5f);
        // One 0.1 second press of fire spends one round, taking the pistol from 12 to 11.
        Assert.Equal(11, pistol.magRemainAmmo);
        var first = game.stageMgr.activeZombies[0];
        Assert.Equal(GameEnums.eDamageOwnerBullet, first.health.beHitParams.dmgOwner1);
        Assert.True(first.health.healthAmt < first.health.maxHealthAmt);

        Press("btnReload");
        // Half a second into the reload the magazine is still 11; by 1.5 seconds it is back to 12.
        Player.Step(0.5f);
        Assert.Equal(11, pistol.magRemainAmmo);
        Player.Step(1f);
        Assert.Equal(12, pistol.magRemainAmmo);

        Press("btnSwap");
        Assert.Equal(111, holster.curRngWpn.weaponData.id);
        Assert.False(pistol.gameObject.activeSelf);
        // The range weapon category parameter must be 2 once the other gun is drawn.
        Assert.Equal(0, game.heroPropertyCache.anim.GetInteger(HeroStateMachine.hashRangeWeaponCate) - 2);
    }

    [Fact]
    public void AThrownGrenadeExplodesOnTheTerrainAhead()
    {
        var game = PlayStage();
        // The walker's AI is switched off so only the grenade acts on it.
        var zombie = DamageTests.Spawn(game, "Walker", 7f);
        zombie.ai.enabled = false;
        Press("btnGrenade");
        // One throw lowers the grenade count shown on the button to 2.
        Assert.Equal("2", GameObject.Find("btnGrenade").GetComponent<UIBtnGrenade>().labelQty.text);
        Player.Step(3f);
        Assert.True(zombie.health.IsDead());
        Assert.Equal(GameEnums.eDamageOwnerGrenade, zombie.health.beHitParams.dmgOwner1);
        // Once the grenade has exploded, no Grenade object is left in the scene.
        Assert.Null(Object.FindObjectOfType<Grenade>());
    }

    [Fact]
    public void AHeroAtZeroHealthDiesAndTheRevivePanelRevivesForHardCurrency()
    {
        var game = PlayStage();
        var hero = game.heroPropertyCache;
        // The hit sets no damage owner, only an amount far above the hero's health.
        hero.health.OnBeHit(new BeHitParams { dmgAmt = 1000 });
        Player.Frame();
        var panel = GameObject.Find("RevivePanel");
        Assert.NotNull(panel);
        Assert.Equal("-5", panel.GetComponent<UIRevivePanel>().labelHardCurrency.text);

        // With no hard currency, revive fails: the hero stays dead and the panel stays open.
        GameObject.Find("btnRevive").SendMessage("OnClick");
        Assert.True(hero.health.IsDead());
        Assert.NotNull(GameObject.Find("RevivePanel"));

        // Adding 7 lets the 5 cost be paid, leaving 2; the hero returns at full health, the panel
        // closes and the next revival price is 15.
        game.sgMgr.AddHardCurrency(7);
        GameObject.Find("btnRevive").SendMessage("OnClick");
        Assert.False(hero.health.IsDead());
        Assert.Equal(hero.health.maxHealthAmt, hero.health.healthAmt);
        Assert.Equal(2, game.sgMgr.hardCurrency);
        Assert.Null(GameObject.Find("RevivePanel"));
        Assert.Equal(15, game.resultMgr.GetRevivalPrice());
    }
}
