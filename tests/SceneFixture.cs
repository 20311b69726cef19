using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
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

    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int open(string path, int flags, int mode);
    [DllImport("libc")] static extern int close(int fd);

    /// <summary>What the native stand-ins print (to stdout) while the action runs.</summary>
    public static string Native(Action action)
    {
        Scene();
        string path = Path.GetTempFileName();
        Console.Out.Flush();
        int saved = dup(1);
        int file = open(path, 1 | 0x200, 0);
        dup2(file, 1);
        close(file);
        try
        {
            action();
        }
        finally
        {
            Console.Out.Flush();
            dup2(saved, 1);
            close(saved);
        }
        string output = File.ReadAllText(path);
        File.Delete(path);
        return output;
    }

    public static void Frames(int count)
    {
        Scene();
        EngineLoop.RunFrames(count);
    }
}
