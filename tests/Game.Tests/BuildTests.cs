/*
 * Checks two engine services: a UI message dispatch reaches its listeners in the order they were
 * added, including one added by another listener during that same dispatch. It also checks that
 * the object pool hands back a returned instance, renamed to its prefab and active again, before
 * it creates a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildTests
{
    /// <summary>
    /// Each test starts on a fresh engine, so listeners and pooled objects left by earlier tests
    /// are gone.
    /// </summary>
    public BuildTests() { TestScene.Reset(); }

    [Fact]
    public void MessagesReachListenersInOrderIncludingOneAddedDuringDispatch()
    {
        List<string> heard = new List<string>();
        UIMessageProcess.OnMessage late = m => heard.Add("late");
        UIMessageProcess.instance.AddListener(m => heard.Add("first " + m.messageID));
        UIMessageProcess.instance.AddListener(m => { heard.Add("second"); UIMessageProcess.instance.AddListener(late); });

        UIMessageProcess.instance.ProcessMessage(new UIMessage { messageID = UIMessageDefine.MyRankLoad });

        Assert.Equal(new[] { "first MyRankLoad", "second", "late" }, heard);
    }

    [Fact]
    public void PoolHandsBackAReturnedObjectUnderItsPrefabName()
    {
        GameObjectPool pool = new GameObject("Pool").AddComponent<GameObjectPool>();
        GameObject prefab = new GameObject("Kunai");

        GameObject first = pool.GetItem(prefab);
        pool.ReturnItem(first);
        GameObject again = pool.GetItem(prefab);

        Assert.Same(first, again);
        Assert.Equal("Kunai", again.name);
        Assert.True(again.activeSelf);
        Assert.NotSame(again, pool.GetItem(prefab));
    }
}
