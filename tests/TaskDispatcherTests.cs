/*
 * Checks that TaskDispatcher runs queued tasks on later frames, one per frame and in the order
 * queued. It also checks that a task which deactivates the dispatcher halts the rest, which run
 * once the dispatcher is active again. Each test resets Player's clock first. The assembly
 * attribute turns off parallel test runs, since the tests share that clock and the game's static
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TaskDispatcherTests
{
    [Fact]
    public void QueuedTasksRunOnLaterFramesOnePerFrameInOrder()
    {
        Player.Reset();
        var dispatcher = new GameObject("dispatcher").AddComponent<TaskDispatcher>();
        var ran = new List<string>();
        dispatcher.ToTaskQueue(() => ran.Add("first@" + Time.frameCount));
        // BindTaskAction returns a delegate; calling it with 2 queues the action with that
        // argument rather than running it.
        dispatcher.BindTaskAction<int>(n => ran.Add("second" + n + "@" + Time.frameCount))(2);
        Assert.Empty(ran);

        Player.Step(0.1f);
        // The first task runs on frame 2 and the second on frame 3, one task per frame.
        Assert.Equal(new[] { "first@2", "second2@3" }, ran);

        dispatcher.ToTaskQueue(() => ran.Add("later@" + Time.frameCount));
        Player.Step(0.1f);
        // The frame count moved on during the earlier step, so a task queued now runs on frame 7.
        Assert.Equal("later@7", ran[2]);
    }

    // A task that deactivates its dispatcher stops the batch; active again, the dispatcher runs the rest, and
    // later tasks, each once.
    [Fact]
    public void ABatchStoppedByDeactivationRunsItsRestOnceWhenActiveAgain()
    {
        Player.Reset();
        var dispatcher = new GameObject("dispatcher").AddComponent<TaskDispatcher>();
        var ran = new List<string>();
        // This task deactivates the dispatcher's own object, so b and c do not run while it is
        // inactive.
        dispatcher.ToTaskQueue(() => { ran.Add("a"); dispatcher.gameObject.SetActive(false); });
        dispatcher.ToTaskQueue(() => ran.Add("b"));
        dispatcher.ToTaskQueue(() => ran.Add("c"));
        Player.Step(0.1f);
        Assert.Equal(new[] { "a" }, ran);

        // After reactivation, b and c each run once and d follows them.
        dispatcher.gameObject.SetActive(true);
        Player.Step(0.1f);
        Assert.Equal(new[] { "a", "b", "c" }, ran);
        dispatcher.ToTaskQueue(() => ran.Add("d"));
        Player.Step(0.1f);
        Assert.Equal(new[] { "a", "b", "c", "d" }, ran);
    }
}
