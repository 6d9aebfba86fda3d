using System.Linq;
using UnityEngine;
using Xunit;

public class DamageTests
{
    // A zombie from the pool, placed as the stage places them.
    public static ZombiePropertyCache Spawn(GameMgr game, string kind, float x, int stageID = 1001)
    {
        var go = game.reuseMgr.Use(Resources.Load<GameObject>("Zombies/" + kind), new Vector3(x, 0f, 0f), Quaternion.Euler(0f, -90f, 0f));
        go.GetComponent<ZombieBehaviour>().Ready(0, stageID);
        var zpc = go.GetComponent<ZombiePropertyCache>();
        game.stageMgr.activeZombies.Add(zpc);
        return zpc;
    }

    static void Press(string button, float hold = 0.1f)
    {
        var trigger = GameObject.Find(button);
        trigger.SendMessage("OnPress", true);
        Player.Step(hold);
        trigger.SendMessage("OnPress", false);
    }

    [Fact]
    public void ABulletTakesItsGunLevelsAttackDoubledOnACritical()
    {
        var game = StageTests.PlayStage();
        var gun = game.heroPropertyCache.holster.curRngWpn;
        var zombie = Spawn(game, "Walker", 6f);
        zombie.ai.enabled = false;
        gun.weaponData.crtRate = -100;
        Press("btnFire");
        Player.Step(1.5f);
        Assert.Equal(60 - 10, zombie.health.healthAmt);
        Assert.False(zombie.health.beHitParams.isCritical);
        Assert.Equal(GameEnums.eGunPistol, zombie.health.beHitParams.dmgOwner2);

        gun.weaponData.crtRate = 100;
        Press("btnFire");
        Player.Step(1.5f);
        Assert.Equal(50 - 20, zombie.health.healthAmt);
        Assert.True(zombie.health.beHitParams.isCritical);
    }
}
