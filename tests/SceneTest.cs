using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the scene tests: a reset engine and the example's scene, built by the same code the
/// example runs.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        EngineLoop.Reset();
        GameScene.Build();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }

    protected static void Frames(int count) { Commands.Frames(count); }

    protected static void Press(string button) { Commands.Press(button); }

    /// <summary>What the action prints; fails if the engine caught an exception in game code.</summary>
    protected static string Capture(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        Assert.DoesNotContain("[exception]", log.ToString());
        return log.ToString();
    }

    /// <summary>The sound group of every voice playing now, in play order.</summary>
    protected static string[] PlayingSoundGroups()
    {
        return Array.ConvertAll(DarkTonic.MasterAudio.MasterAudio.GetPlayingVoices(), v => v.SoundGroup);
    }

    protected static T Find<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }
}
