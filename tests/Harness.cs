// What every test starts from: a new run of the game on the example's scenes, in a data folder of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static state (Host, Managers.CHEAT, the GAMEOPS_URL variable), which is why the
/// assembly turns off parallel test runs.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A folder of its own for each test, so no test reads another's saved progress.
    /// </summary>
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "dr-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();
    protected GameOpsServer.Server Server;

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
        // Every start begins with cheats off, whatever the previous run set.
        Managers.CHEAT = false;
        Scenes.Register();
    }

    /// The GameOps server stand-in on a free port of this machine, with the game's default config or the one given.
    protected void StartServer(string config = null)
    {
        int port = FreePort();
        string file = Path.Combine(Data, "server_config.json");
        // The config goes in the data folder, so Dispose deletes it with the rest.
        File.WriteAllText(file, config ?? DefaultConfig);
        Server = new GameOpsServer.Server();
        Server.Start(port, file);
        // The game is pointed at the server only after it is listening.
        Environment.SetEnvironmentVariable("GAMEOPS_URL", "http://127.0.0.1:" + port + "/");
    }

    protected static int FreePort()
    {
        // Port 0 lets the system pick an unused port. It is read back, then the listener is
        // stopped so the server can bind it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    protected static string DefaultConfig { get { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "gameops_config.json")); } }

    /// The types of the events the server got, in order.
    protected List<string> Events() { return Server.Events.Select(e => (string)e["event_type"]).ToList(); }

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
        // Static state that outlives a test is put back here, since all tests run one after
        // another in one process.
        if (Server != null) Server.Stop();
        Host.Reset();
        Managers.CHEAT = false;
        InAppPurchaseManager.AnswerPaidForTest(null);
        AndroidInAppPurchaseManager.AnswerPaidForTest(null);
        Environment.SetEnvironmentVariable("GAMEOPS_URL", null);
        // The recursive delete removes the saves and the server config together.
        Directory.Delete(Data, true);
    }
}
