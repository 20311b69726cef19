using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One scene for the whole run, built as the example builds it; tests drive it with the example's commands.
/// </summary>
public static class SceneFixture
{
    private static bool built;

    /// <summary>What Debug.Log* wrote since the scene was built; a test may clear it first.</summary>
    public static readonly List<string> Log = new List<string>();

    public static void Scene()
    {
        if (built) return;
        built = true;
        Environment.SetEnvironmentVariable("LAN_BROADCAST_ADDRESS", "127.0.0.1");
        Application.logMessageReceived += (message, stackTrace, type) => { lock (Log) Log.Add(message); };
        global::Scene.Build();
    }

    public static void Run(string command)
    {
        Scene();
        Commands.Run(command);
    }

    public static void Frames(int count)
    {
        Scene();
        EngineLoop.RunFrames(count);
    }
}
