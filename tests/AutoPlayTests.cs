/*
 * Tests the hero's AI auto-play on stages 1010 and 1030: a stage started with auto-play is fought
 * to a won end, the same stage without it stays idle, and the AI's key system drives reloading,
 * stopping and dodging. Stages come from StageTests.PlayStage. Play clears the stage's own spawns
 * so that only zombies placed with DamageTests.Spawn are present. Time moves on with Player.Step
 * in seconds or Player.Frame one frame at a time, and every loop is capped, so an AI that stalls
 * fails an assert instead of hanging.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AutoPlayTests
{
    [Fact]
    public void AStageStartedWithAutoPlayIsPlayedByTheAIAloneUntilItEnds()
    {
        var game = StageTests.PlayStage(1010, autoPlay: true);
        var hero = game.heroPropertyCache;
        Assert.True(hero.autoPlay.isPlaying);
        int reloads = 0;
        // Counts each reload of the current gun, so reloads > 0 at the end shows the AI reloaded
        // by itself.
        hero.holster.curRngWpn.onReload += (gun, auto) => ++reloads;
        DamageTests.Spawn(game, "Walker", 3.1f);
        var stage = game.stageMgr;
        // Runs at most 60 one-second steps and stops as soon as the stage ends, so the asserts
        // below see the end state.
        for (int i = 0; i < 60 && !stage.isEnded; ++i)
            Player.Step(1f);

        Assert.True(stage.isEnded);
        Assert.True(game.resultMgr.HasFlag(ResultFlags.eResultFlagSuccess));
        Assert.Equal(7, game.resultMgr.killCounter.Values.Sum());
        // Reaching x 39 or more shows the AI walked the hero through the stage rather than
        // fighting in place.
        Assert.True(hero.transform.position.x >= 39f);
        Assert.True(reloads > 0);
        Assert.False(hero.autoPlay.isPlaying);
    }

    [Fact]
    public void TheSameStageWithoutAutoPlayDoesNothingByItself()
    {
        // Without autoPlay, five seconds pass with no input: the hero stays near its start, still
        // has all 12 rounds and has killed nothing.
        var game = StageTests.PlayStage(1010);
        var hero = game.heroPropertyCache;
        Player.Step(5f);
        Assert.False(hero.autoPlay.isPlaying);
        Assert.True(hero.transform.position.x <= 2f);
        Assert.Equal(12, hero.holster.curRngWpn.magRemainAmmo);
        Assert.Empty(game.resultMgr.killCounter);
    }

    // A stage with only the zombies a test places, played by the AI.
    static GameMgr Play(int stageID = 1010)
    {
        // The spawns are cleared in the before hook, ahead of the stage's start, so only the
        // zombies a test spawns take part.
        return StageTests.PlayStage(stageID, autoPlay: true, before: g => g.dataMgr.GetStagePropertyByID(stageID).spawns.Clear());
    }

    [Fact]
    public void TheAIsReloadKeyReloadsTheGunAndTheHeroWalksOn()
    {
        var game = Play();
        var hero = game.heroPropertyCache;
        // Fire, then reload, each as a press and release, pushed into the key system as the AI's
        // own keys.
        foreach (var key in new[] { AIVK.AI_VK_FIRE_DOWN, AIVK.AI_VK_FIRE_UP, AIVK.AI_VK_RELOAD_DOWN, AIVK.AI_VK_RELOAD_UP })
            hero.autoPlay.keySystem.PushKeyEvent(key);
        Player.Step(2f);
        // A full magazine of 12 after two seconds means the reload completed after the shot.
        Assert.Equal(12, hero.holster.curRngWpn.magRemainAmmo);
        float x = hero.transform.position.x;
        Player.Step(0.5f);
        // Half a second later the hero is further right, so the AI walked on after reloading.
        Assert.True(hero.transform.position.x > x);
    }

    [Fact]
    public void AutoPlayStoppedJustAfterTheAIPushedAMoveKeyLeavesTheHeroStill()
    {
        var game = Play();
        var hero = game.heroPropertyCache;
        var keys = hero.autoPlay.keySystem;
        // The AI stops to shoot the walker, then walks on: stopped in the frame after that key.
        DamageTests.Spawn(game, "Walker", hero.transform.position.x + 4f);
        // Runs at most 600 frames, until a left or right key is held and passCount is above zero;
        // the assert after the loop fails the test if that never happens.
        for (int i = 0; i < 600 && !(keys.HasAIVK(AIVK.AI_VK_LEFT_DOWN | AIVK.AI_VK_RIGHT_DOWN) && 0 < keys.passCount); ++i)
            Player.Frame();
        Assert.True(0 < keys.passCount);
        hero.autoPlay.StopAutoPlay();
        // One frame lets the stop take effect before x is read; a whole second after that must
        // leave x unchanged.
        Player.Frame();
        float x = hero.transform.position.x;
        Player.Step(1f);
        Assert.Equal(x, hero.transform.position.x);
    }

    [Fact]
    public void AHeroWalkingLeftLetsGoOfLeftToWalkToADodgePointOnItsRight()
    {
        var game = Play(1030);
        var hero = game.heroPropertyCache;
        var keys = hero.autoPlay.keySystem;
        var stat = hero.autoPlay.stageStatSystem;
        // Walking back left to its post, the hero is thrown at from the left: the dodge point is on its right.
        hero.transform.position = new Vector3(9f, 0f, 0f);
        DamageTests.Spawn(game, "Thrower", 0f);
        for (int i = 0; i < 100; ++i)
        {
            Player.Frame();
            // Checked on each of the 100 frames, left and right are never held together, so the AI
            // lets go of left before it walks right.
            Assert.False(keys.HasAIVK(AIVK.AI_VK_LEFT_DOWN) && keys.HasAIVK(AIVK.AI_VK_RIGHT_DOWN));
        }
        // A nonzero tracing ID shows the AI followed a projectile, and the hero must end within
        // 0.1 of the avoider point the stat system chose.
        Assert.NotEqual(0, stat.tracingProjectileID);
        Assert.InRange(hero.transform.position.x - stat.projectileAvoiderX, -0.1f, 0.1f);
    }
}
