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
        dispatcher.BindTaskAction<int>(n => ran.Add("second" + n + "@" + Time.frameCount))(2);
        Assert.Empty(ran);

        Player.Step(0.1f);
        Assert.Equal(new[] { "first@2", "second2@3" }, ran);

        dispatcher.ToTaskQueue(() => ran.Add("later@" + Time.frameCount));
        Player.Step(0.1f);
        Assert.Equal("later@7", ran[2]);
    }
}
