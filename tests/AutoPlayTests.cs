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
        hero.holster.curRngWpn.onReload += (gun, auto) => ++reloads;
        DamageTests.Spawn(game, "Walker", 3.1f);
        var stage = game.stageMgr;
        for (int i = 0; i < 60 && !stage.isEnded; ++i)
            Player.Step(1f);

        Assert.True(stage.isEnded);
        Assert.True(game.resultMgr.HasFlag(ResultFlags.eResultFlagSuccess));
        Assert.Equal(7, game.resultMgr.killCounter.Values.Sum());
        Assert.True(hero.transform.position.x >= 39f);
        Assert.True(reloads > 0);
        Assert.False(hero.autoPlay.isPlaying);
    }

    [Fact]
    public void TheSameStageWithoutAutoPlayDoesNothingByItself()
    {
        var game = StageTests.PlayStage(1010);
        var hero = game.heroPropertyCache;
        Player.Step(5f);
        Assert.False(hero.autoPlay.isPlaying);
        Assert.True(hero.transform.position.x <= 2f);
        Assert.Equal(12, hero.holster.curRngWpn.magRemainAmmo);
        Assert.Empty(game.resultMgr.killCounter);
    }
}
