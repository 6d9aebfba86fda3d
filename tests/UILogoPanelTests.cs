/*
 * Checks that UILogoPanel.Ready calls onComplete only after its sequence has run on Player's
 * clock: not by 0.06 seconds, but within 0.1 to 0.15 seconds.
 */
using UnityEngine;
using Xunit;

public class UILogoPanelTests
{
    [Fact]
    public void ReadyHandsOverOnlyAfterItsSequenceHasRunOnThePlayersClock()
    {
        Player.Reset();
        var logo = new GameObject("logoPanel").AddComponent<UILogoPanel>();
        float completedAt = -1f;
        logo.onComplete = () => completedAt = Time.time;

        logo.Ready();
        Player.Step(0.06f);
        Assert.Equal(-1f, completedAt);

        Player.Step(0.2f);
        Assert.InRange(completedAt, 0.1f, 0.15f);
    }
}
