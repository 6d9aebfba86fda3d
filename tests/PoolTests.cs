/*
 * Checks ReuseMgr's pooling. Use activates a distinct copy of a prefab at the given pose, and
 * Disuse deactivates it so that the next Use returns that same object. An object the pool never
 * handed out is destroyed by the following frame.
 */
using UnityEngine;
using Xunit;

public class PoolTests
{
    [Fact]
    public void ThePoolHandsOutCopiesAndTakesThemBackForReuse()
    {
        Boot.Start();
        var pool = new GameObject("ReuseMgr").AddComponent<ReuseMgr>();
        var prefab = Resources.Asset("Test/Bullet");

        var first = pool.Use(prefab, new Vector3(1, 2, 0), Quaternion.identity);
        var second = pool.Use(prefab, Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, second);
        Assert.True(first.activeInHierarchy);
        Assert.Equal(new Vector3(1, 2, 0), first.transform.position);

        pool.Disuse(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.Use(prefab, Vector3.zero, Quaternion.identity));

        var stranger = new GameObject("stranger");
        pool.Disuse(stranger);
        Player.Frame();
        Assert.True(stranger == null);
    }
}
