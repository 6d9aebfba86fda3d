/*
 * Tests damage on stage 1010 with its own spawns cleared: bullets with and without a critical,
 * piercing and the overkill effect, the kick, death and healing, boosts with the damage-up drop,
 * and a revive. Zombies are placed with Spawn, and Still turns their AI off. Fire presses the fire
 * button and then steps the player so the shot can land. Between shots the gun's weapon and level
 * data are changed in place to force a critical, piercing or a given attack.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DamageTests
{
    // A zombie from the pool, placed as the stage places them.
    public static ZombiePropertyCache Spawn(GameMgr game, string kind, float x)
    {
        // The kind gets the eZombie prefix before it is mapped to the enum, so "Walker" gives
        // eZombieWalker.
        return game.stageMgr.Spawn(new ZombieSpawn { zombieType = GameEnumUtil.StringToEnum("eZombie" + kind), x = x });
    }

    // The first stage with none of its own zombies, for the ones a test places.
    static GameMgr Play(System.Action<GameMgr> before = null)
    {
        return StageTests.PlayStage(before: g =>
        {
            // The caller's hook runs after the spawns are cleared.
            g.dataMgr.GetStagePropertyByID(1010).spawns.Clear();
            if (before != null) before(g);
        });
    }

    static ZombiePropertyCache Still(GameMgr game, float x)
    {
        var zombie = Spawn(game, "Walker", x);
        // With its AI off, the zombie does nothing on its own, so its health changes only through
        // the test's hits.
        zombie.ai.enabled = false;
        return zombie;
    }

    static void Fire(float wait = 1.5f)
    {
        StageTests.Press("btnFire");
        // The default 1.5 s covers a near target; the piercing tests pass 2.5 s for walkers
        // further off.
        Player.Step(wait);
    }

    [Fact]
    public void ABulletTakesItsGunLevelsAttackDoubledOnACritical()
    {
        var game = Play();
        var gun = game.heroPropertyCache.holster.curRngWpn;
        var zombie = Still(game, 6f);
        // A crit rate of -100 rules out a critical, so 60 - 10 reads as the walker's health less
        // the pistol's attack of 10.
        gun.weaponData.crtRate = -100;
        Fire();
        Assert.Equal(60 - 10, zombie.health.healthAmt);
        Assert.False(zombie.health.beHitParams.isCritical);
        Assert.Equal(GameEnums.eGunPistol, zombie.health.beHitParams.dmgOwner2);

        // At 100 every shot is critical, so from the 50 left, twice the attack (20) leaves 30.
        gun.weaponData.crtRate = 100;
        Fire();
        Assert.Equal(50 - 20, zombie.health.healthAmt);
        Assert.True(zombie.health.beHitParams.isCritical);
    }

    [Fact]
    public void APiercingBulletHitsEachZombieInItsPathAndAKillPastTheOverkillShareShowsAsOne()
    {
        var game = Play();
        var gun = game.heroPropertyCache.holster.curRngWpn;
        gun.weaponData.crtRate = -100;
        // With penRate at 100 the shot pierces, so walkers at 5 and 7 each lose 10 of their 60.
        gun.weaponData.penRate = 100;
        var near = Still(game, 5f);
        var far = Still(game, 7f);
        Fire(2.5f);
        Assert.Equal(50, near.health.healthAmt);
        Assert.True(near.health.beHitParams.isPenetration);
        Assert.Equal(50, far.health.healthAmt);

        // At attack 45 both walkers drop to 5. Then attack 10 with penRate -1 stops at the near
        // one and kills it, while the far one stays at 5.
        gun.weaponLvData.atk = 45;
        Fire(2.5f);
        gun.weaponLvData.atk = 10;
        gun.weaponData.penRate = -1;
        Fire(2.5f);
        Assert.True(near.health.IsDead());
        Assert.Equal(5, far.health.healthAmt);
        // The near walker died from 10 damage on 5 health, which is not far enough past zero for
        // the overkill effect.
        Assert.DoesNotContain(near.efx.transform.Cast<Transform>(), t => t.name.StartsWith("Zombie_prefabOverkill"));
        // An attack of 60 against the far walker's 5 goes well past zero, so its kill adds the
        // overkill effect under efx.
        gun.weaponLvData.atk = 60;
        Fire(2.5f);
        Assert.True(far.health.IsDead());
        Assert.Contains(far.efx.transform.Cast<Transform>(), t => t.name.StartsWith("Zombie_prefabOverkill"));
    }

    [Fact]
    public void AKickTakesTheKicksLevelAttackPlusTheHeroLevelsMeleeAttackAndPushesTheZombieBack()
    {
        var game = Play();
        var zombie = Still(game, 3f);
        StageTests.Press("btnKick");
        Player.Step(0.5f);
        // The kick's 20 plus the hero level's melee 20, taken from 60.
        Assert.Equal(60 - (20 + 20), zombie.health.healthAmt);
        Assert.Equal(GameEnums.eDamageOwnerKick, zombie.health.beHitParams.dmgOwner1);
        // The kick pushes the walker from 3 to about 5.
        Assert.InRange(zombie.transform.position.x, 4.9f, 5.1f);
    }

    [Fact]
    public void HealthDiesOnceAtZeroAndHealsUpToItsMaximum()
    {
        var game = Play();
        var zombie = Still(game, 9f);
        int died = 0;
        zombie.health.onDie += () => ++died;
        // 70 damage takes the walker to zero. The second hit must not raise onDie again, and
        // health stays at 0 rather than going below it.
        zombie.health.OnBeHit(new BeHitParams { dmgAmt = 70 });
        zombie.health.OnBeHit(new BeHitParams { dmgAmt = 10 });
        Assert.Equal(1, died);
        Assert.Equal(0, zombie.health.healthAmt);

        var hero = game.heroPropertyCache.health;
        hero.OnBeHit(new BeHitParams { dmgAmt = 50 });
        // 50 damage and then a heal of 30 leave the hero 20 short of full; the heal of 1000 is
        // capped at the maximum.
        hero.Heal(30);
        Assert.Equal(hero.maxHealthAmt - 20, hero.healthAmt);
        hero.Heal(1000);
        Assert.Equal(hero.maxHealthAmt, hero.healthAmt);
    }

    [Fact]
    public void BoostsRaiseTheHerosHealthAndCutTheDamageItTakesAndTheDamageUpDropRaisesItsShots()
    {
        var game = Play(g =>
        {
            // Items 401 and 403 go into the save before the stage starts; by the time the stage
            // has started, 401 is gone from the inventory.
            g.sgMgr.AddItem(401, 1, 1, 0);
            g.sgMgr.AddItem(403, 1, 1, 0);
        });
        var hero = game.heroPropertyCache;
        // The base 200 plus 30 from the boost.
        Assert.Equal(200 + 30, hero.health.maxHealthAmt);
        Assert.Null(game.sgMgr.FindInvItemByID(401));

        // This walker keeps its AI and is placed at x 1, beside the hero; after 1.5 s the hero has
        // lost 8, the damage after the boost's cut.
        Spawn(game, "Walker", 1f);
        Player.Step(1.5f);
        Assert.Equal(230 - 8, hero.health.healthAmt);

        hero.heroBuff.ApplyBuff(BuffFactory.CreateByGameEnums(GameEnums.eDropDamageUp));
        hero.holster.curRngWpn.weaponData.crtRate = -100;
        var zombie = Still(game, 8f);
        Fire(2.5f);
        // With the damage-up buff and no critical, one shot takes 12 instead of the pistol's 10.
        Assert.Equal(60 - 12, zombie.health.healthAmt);
    }

    [Fact]
    public void AHeroWithoutItsSoundDiesOfAHitAndIsRevivedAllTheSame()
    {
        var game = Play();
        var hero = game.heroPropertyCache;
        // The hero's sound reference is cleared, so death and revive must work without it.
        hero.hs = null;
        hero.health.OnBeHit(new BeHitParams { dmgAmt = 1000 });
        Player.Frame();
        game.sgMgr.AddHardCurrency(5);
        GameObject.Find("btnRevive").SendMessage("OnClick");
        Assert.False(hero.health.IsDead());
        Assert.Null(GameObject.Find("RevivePanel"));
    }
}
