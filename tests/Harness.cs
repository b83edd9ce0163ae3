// What every test starts from: a new run of the game on the example's scenes, in a data folder of its own.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "dr-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();

    protected GameTest()
    {
        Directory.CreateDirectory(Data);
        Environment.SetEnvironmentVariable("GAMEOPS_URL", "http://127.0.0.1:9/"); // no server: the port is closed
        Host.DataPath = Data;
        Host.Log = Log.Add;
        Start();
    }

    /// A new start of the game with the same data folder (the engine's objects and scenes are made anew).
    protected void Start(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
    {
        Host.Reset();
        Host.Platform = platform;
        Managers.CHEAT = false;
        Scenes.Register();
    }

    /// Runs the example's typed commands.
    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    protected GameObject Find(string path)
    {
        return Commands.Find(path);
    }

    protected T Get<T>(string path) where T : Component
    {
        return Find(path).GetComponent<T>();
    }

    public void Dispose()
    {
        Host.Reset();
        Managers.CHEAT = false;
        InAppPurchaseManager.AnswerPaidForTest(null);
        AndroidInAppPurchaseManager.AnswerPaidForTest(null);
        Environment.SetEnvironmentVariable("GAMEOPS_URL", null);
        Directory.Delete(Data, true);
    }
}
