/*
 * Plays stages with their scheduled spawns cleared, places zombies by hand, and drives the hero
 * through button presses and frame steps. It then checks movement, damage, kills, drops, grapples,
 * projectiles and stage-clear payouts. Play passes PlayStage a before hook that empties the
 * stage's spawn list, so the only zombies on the field are the ones a test spawns. Time advances
 * only through Player.Step and Player.Frame, so each position and health check depends on the
 * seconds stepped before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
    // The first stage with only the zombies a test places.
    static GameMgr Play(int stageID = 1010)
    {
        // The clear runs in the before hook, so it takes effect ahead of the stage starting.
        return StageTests.PlayStage(stageID, before: g => g.dataMgr.GetStagePropertyByID(stageID).spawns.Clear());
    }

    static void Hold(string button, float seconds)
    {
        StageTests.Press(button, seconds);
    }

    [Fact]
    public void AWalkerWalksUpToTheHeroAndHurtsIt()
    {
        var game = Play();
        var hero = game.heroPropertyCache.health;
        var walker = DamageTests.Spawn(game, "Walker", 8f);
        // Spawned 8 units out, after 5 s the walker should have halted between 3 and 3.5 rather
        // than walking through the hero.
        Player.Step(5f);
        Assert.InRange(walker.transform.position.x, 3f, 3.5f);
        Player.Step(2f);
        // Two more seconds must bring at least one hit of 10 or more, and the last hit must be
        // recorded as coming from a zombie.
        Assert.True(hero.healthAmt <= hero.maxHealthAmt - 10);
        Assert.Equal(GameEnums.eDamageOwnerZombie, hero.beHitParams.dmgOwner1);
    }

    [Fact]
    public void TheHeroWalksOnlyWhileAMoveKeyIsHeldAndTheWallStopsIt()
    {
        var game = Play();
        var hero = game.heroPropertyCache.transform;
        Hold("btnRight", 1f);
        float x = hero.position.x;
        // Once the key is released, the position has to stay exactly the same for a further
        // second, so there is no drift after key-up.
        Assert.True(x > 3f);
        Player.Step(1f);
        Assert.Equal(x, hero.position.x);
        Hold("btnLeft", 5f);
        // Five seconds of walking left would carry the hero well past its start, so landing near
        // -0.2 shows that the wall stops it.
        Assert.InRange(hero.position.x, -0.25f, -0.15f);
    }

    [Fact]
    public void AWalkerKilledDuringItsAttacksWindUpDealsNoDamage()
    {
        var game = Play();
        var hero = game.heroPropertyCache.health;
        var walker = DamageTests.Spawn(game, "Walker", 4f);
        var attack = walker.skillCommander.GetSkillCommand<SkillCommand>("Worker_Attack1");
        // Frames run until the attack reports ready, capped at 400 so that a skill which never
        // readies fails the asserts instead of hanging.
        for (int i = 0; i < 400 && !attack.HasFlag(SCFlags.eSCReady); ++i)
            Player.Frame();
        // A 1000-point bullet hit kills the walker mid wind-up. Three seconds later the hero is
        // unhurt and the skill is left in neither state.
        walker.health.OnBeHit(new BeHitParams { dmgOwner1 = GameEnums.eDamageOwnerBullet, dmgAmt = 1000 });
        Player.Step(3f);
        Assert.Equal(hero.maxHealthAmt, hero.healthAmt);
        Assert.False(attack.HasFlag(SCFlags.eSCReady | SCFlags.eSCActive));
    }

    [Fact]
    public void KillsByKicksAndBulletsAreCountedInTheRecordAndTheMissionsAndDropMoney()
    {
        var game = Play();
        // Melee attack 100 makes each kick lethal. The walkers' AI is off, so each stands at 3,
        // where the kick reaches.
        game.heroPropertyCache.lv.meleeAtk = 100;
        for (int i = 0; i < 3; ++i)
        {
            DamageTests.Spawn(game, "Walker", 3f).ai.enabled = false;
            StageTests.Press("btnKick", 0.6f);
        }
        // The ranged weapon's level data is edited directly so that one 60-point shot kills the
        // fourth walker.
        game.heroPropertyCache.holster.curRngWpn.weaponLvData.atk = 60;
        DamageTests.Spawn(game, "Walker", 6f).ai.enabled = false;
        StageTests.Press("btnFire");
        Player.Step(2f);

        Assert.Empty(game.stageMgr.activeZombies);
        Assert.Equal(4, game.resultMgr.killCounter[GameEnums.eZombieWalker]);
        // Each drop is either still lying as item id 1 or already picked up, with each 10 of
        // earned currency counted as one picked drop; four drops must exist in total.
        Assert.True(game.stageMgr.activePropItems.Count(p => p.itemID == 1) + game.resultMgr.earnedSoftCurrency.GetValue() / 10 >= 4);
        // This mix of kicks and one bullet completes exactly one stage mission, 100102.
        Assert.Equal(new[] { 100102 }, game.missionMgr.GetCompletedMissionStage().Select(c => c.missionID));
    }

    [Fact]
    public void MoneyThatLandsOnTheHeroBeforeItCanBePickedIsPickedOnceItCan()
    {
        var game = Play();
        var hero = game.heroPropertyCache;
        var walker = DamageTests.Spawn(game, "Walker", 5f);
        walker.ai.enabled = false;
        Player.Frame();
        // A lethal hit with no owner set still drops the walker's money, which the next line finds
        // as the single item with id 1.
        walker.health.OnBeHit(new BeHitParams { dmgAmt = 10000 });
        var money = game.stageMgr.activePropItems.Single(p => p.itemID == 1);
        // The money is frozen and placed just above the hero, so it overlaps the hero from its
        // first frame.
        money.GetComponent<Rigidbody>().velocity = Vector3.zero;
        money.transform.position = hero.transform.position + Vector3.up * 0.3f;
        Player.Step(0.3f);
        // At 0.3 s the money is still on the field. By 0.8 s it is gone and exactly dropMoney has
        // been earned, so an overlap that began early is picked up once pickup is allowed.
        Assert.Contains(money, game.stageMgr.activePropItems);
        Player.Step(0.5f);
        Assert.DoesNotContain(money, game.stageMgr.activePropItems);
        Assert.Equal(walker.pty.dropMoney, game.resultMgr.earnedSoftCurrency.GetValue());
    }

    [Fact]
    public void AThrowersProjectileDodgedLandsKickableAndAKickSendsItBackIntoTheThrower()
    {
        var game = Play(1020);
        var hero = game.heroPropertyCache;
        var thrower = DamageTests.Spawn(game, "Thrower", 7f);
        ThrowerProjectile projectile = null;
        // The handler captures the first thrown projectile, and frames run until one appears,
        // capped at 200.
        game.parentMgr.onCreatedThrowProjectile += p => projectile = p;
        for (int i = 0; i < 200 && projectile == null; ++i)
            Player.Frame();
        thrower.ai.enabled = false;
        // Stepping left dodges the throw. Two seconds later the projectile lies in its kickable
        // step and the hero is still at full health.
        StageTests.Press("btnLeft", 0.8f);
        Player.Step(2f);
        Assert.Equal(ProjectileStep.eProjectileKickable, projectile.ownerProjectileStep);
        Assert.Equal(hero.health.maxHealthAmt, hero.health.healthAmt);

        // The hero is placed 0.6 to the projectile's left and turned to face +x, toward the
        // thrower, so the kick sends the projectile back.
        hero.transform.position = new Vector3(projectile.transform.position.x - 0.6f, 0f, 0f);
        hero.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        StageTests.Press("btnKick");
        Assert.Equal(ProjectileStep.eProjectileKicked, projectile.ownerProjectileStep);
        Player.Step(2f);
        // The thrower loses exactly monsterDamage, and the hit's second owner marks it as a
        // thrower projectile.
        Assert.Equal(thrower.health.maxHealthAmt - projectile.monsterDamage, thrower.health.healthAmt);
        Assert.Equal(GameEnums.eThrowerProjectile, thrower.health.beHitParams.dmgOwner2);
    }

    [Fact]
    public void ABoomerReachingTheHeroExplodesHurtingItAndDying()
    {
        var game = Play(1030);
        var hero = game.heroPropertyCache.health;
        var boomer = DamageTests.Spawn(game, "Boomer", 5f);
        // The boomer walks in from 5 and explodes: it dies by suicide damage and the hero loses
        // exactly 40 to the explosion.
        Player.Step(6f);
        Assert.True(boomer.health.IsDead());
        Assert.Equal(GameEnums.eDamageOwnerSuicide, boomer.health.beHitParams.dmgOwner1);
        Assert.Equal(hero.maxHealthAmt - 40, hero.healthAmt);
        Assert.Equal(GameEnums.eDamageOwnerBoomerExplosion, hero.beHitParams.dmgOwner1);
    }

    [Fact]
    public void ABiterHoldsTheHeroUntilItsKeysArePressedEnoughTimes()
    {
        var game = Play();
        var hero = game.heroPropertyCache;
        var biter = DamageTests.Spawn(game, "Biter", 5f);
        for (int i = 0; i < 400 && !hero.beh.HasStatus(HeroStatus.eHeroStatusBeGrapple); ++i)
            Player.Frame();
        Assert.True(hero.beh.HasStatus(HeroStatus.eHeroStatusBeGrapple));
        Assert.True(biter.anim.GetBool(ZombieAIBase.hashIsGrapple));
        // Nine fire presses leave the hero held; one kick after them frees it within 0.2 s and
        // clears the biter's grapple animation flag.
        for (int i = 0; i < 9; ++i)
            StageTests.Press("btnFire");
        Assert.True(hero.beh.HasStatus(HeroStatus.eHeroStatusBeGrapple));
        StageTests.Press("btnKick");
        Player.Step(0.2f);
        Assert.False(hero.beh.HasStatus(HeroStatus.eHeroStatusBeGrapple));
        Assert.False(biter.anim.GetBool(ZombieAIBase.hashIsGrapple));
    }

    [Fact]
    public void ClearingABreakStagePaysItsExpAndMoneyAndOpensTheNextStage()
    {
        var game = Play();
        // Twelve seconds of walking right reach the end of an empty stage; by then the stage
        // manager may be gone or only marked ended.
        StageTests.Press("btnRight", 12f);
        Assert.True(game.stageMgr == null || game.stageMgr.isEnded);
        // From a fresh save the clear pays 300 currency and 60 exp, unlocks 1020 and makes it
        // current, and records one success for 1010.
        Assert.Equal(300, game.sgMgr.softCurrency);
        Assert.Equal(60, game.sgMgr.heroEXP);
        Assert.True(game.sgMgr.HasStageACL(1020));
        Assert.Equal(1, game.sgMgr.GetStageACL(1010).successCount);
        Assert.Equal(1020, game.sgMgr.currentStageID);
    }
}
